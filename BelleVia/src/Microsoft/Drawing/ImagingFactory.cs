/*
 * Creates one COM imaging factory from a fixed CLSID the first time GetImaging is called. It
 * caches the instance in a static field so later calls return the same object.
 */
using System;
using System.Drawing.Imaging;

namespace Microsoft.Drawing
{
    public static class ImagingFactory
    {
        private static IImagingFactory factory;

        public static IImagingFactory GetImaging()
        {
            if (factory == null)
            {
                factory = (IImagingFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));
            }
            return factory;
        }
    }
}
