/*
 * Wraps a ResourceManager for the class T in an ILocalizableResource that shares the factory's
 * GlobalizationConfigurationElement, so every lookup uses whatever CultureName that element holds
 * at the moment of the call.
 */
using System.Globalization;
using System.Resources;
using BelleVia.Configuration;

namespace BelleVia.Localization
{
    /// <summary>
    /// Hands out the resources of a class in the configured culture, read again on every call so
    /// a change of culture shows at once.
    /// </summary>
    public class LocalizableResourceFactory : ILocalizableResourceFactory
    {
        private readonly GlobalizationConfigurationElement _globalization;

        public LocalizableResourceFactory(GlobalizationConfigurationElement globalization)
        {
            _globalization = globalization;
        }

        public ILocalizableResource Create<T>()
        {
            // A new ResourceManager is built on each Create call; nothing is cached between calls.
            return new LocalizableResource(new ResourceManager(typeof(T)), _globalization);
        }

        private class LocalizableResource : ILocalizableResource
        {
            private readonly ResourceManager _resourceManager;
            private readonly GlobalizationConfigurationElement _globalization;

            public LocalizableResource(ResourceManager resourceManager, GlobalizationConfigurationElement globalization)
            {
                _resourceManager = resourceManager;
                _globalization = globalization;
            }

            public string GetString(string name, bool returnNull = false)
            {
                var text = _resourceManager.GetString(name, CultureInfo.GetCultureInfo(_globalization.CultureName));
                // A key with no text in that culture or its fallbacks comes back as the key
                // itself, e.g. "EVENTS_SELPUERTA", or as null when returnNull is true.
                return text ?? (returnNull ? null : name);
            }
        }
    }
}
