/*
 * Registry access contract for license and device checks, license registration with a device id,
 * and key lookups by parent key or by name alone.
 */
using Microsoft.Win32;
using log4net;

namespace BelleVia.Service
{
    public interface IRegistryService
    {
        bool IsApplicationLicenseInstalled();
        bool IsLaserDevice();
        bool KeyExists(RegistryKey parentKey, string keyName);
        bool KeyExists(string keyName);
        void RegisterKey(string license, string deviceId);
        /// <summary>
        /// TryOpenKey returns whether the key was opened and passes the opened key back through the
        /// out parameter.
        /// </summary>
        bool TryOpenKey(RegistryKey parentKey, string keyName, out RegistryKey key);
        bool TryOpenKey(string keyName, out RegistryKey registryKey);
    }
}
