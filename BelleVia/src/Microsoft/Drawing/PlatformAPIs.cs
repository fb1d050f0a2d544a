using System;
using System.Drawing;

namespace Microsoft.Drawing
{
    /// <summary>
    /// Contains wrappers for all exported GDI32 API methods
    /// </summary>
    public class PlatformAPIs
    {

        /// <summary>
        /// Display a bitmap with pixel alpha transparency
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        public static extern int AlphaBlend(
            //HDC hdcDest
            IntPtr hdcDest,
            //int xDest
            int xDest,
            //int yDest 
            int yDest,
            //int cxDest
            int cxDest,
            //int cyDest
            int cyDest,
            //HDC hdc Src
            IntPtr hdcSrc,
            //int xSrc
            int xSrc,
            //int ySrc
            int ySrc,
            //int cxSrc
            int cxSrc,
            //int cySrc
            int cySrc,
            //BLENDFUNCTION blendFunction
            BlendFunction blendFunction);

        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        public static extern bool BitBlt(IntPtr hObject, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hObjSource, int nXSrc, int nYSrc, TernaryRasterOperations dwRop);

        /// <summary>
        /// Blends the whole image at (x, y) at its own size with one constant opacity: 0 is
        /// invisible, 255 is opaque, and 128 is about half. AlphaFormat 0 ignores per-pixel alpha,
        /// and BlendOp 0 is source-over.
        /// </summary>
        public static void DrawAlpha(Graphics gx, System.Drawing.Bitmap image, byte transp, int x, int y)
        {
            using (Graphics gMask = Graphics.FromImage(image))
            {
                // Both device contexts stay held for the AlphaBlend call. They are released before
                // the using block disposes gMask.
                IntPtr hdcDest = gx.GetHdc();
                IntPtr MaskDC = gMask.GetHdc();

                BlendFunction blendFunct = new BlendFunction();
                blendFunct.BlendOp = 0;
                blendFunct.BlendFlags = 0;
                blendFunct.SourceConstantAlpha = transp;
                blendFunct.AlphaFormat = 0;
                AlphaBlend(hdcDest, x, y, image.Width, image.Height, MaskDC, 0, 0, image.Width, image.Height, blendFunct);
                gx.ReleaseHdc(hdcDest);
                gMask.ReleaseHdc(MaskDC);
            }
        }
    }
}
