/*
 * Stores licence data in a fixed subkey under HKLM and answers questions about it. RegisterKey
 * always writes the licence, but writes the LaserDevice flag and the device id only when the
 * device service finds no serial number. IsApplicationLicenseInstalled needs both licence and
 * device id to be non-empty, while IsLaserDevice only needs the flag to exist. All lookups go
 * through TryOpenKey, which turns any exception into false.
 */
using Microsoft.Win32;

namespace BelleVia.Service
{
    /// <summary>
    /// Reads and writes licence and device details under HKLM Software\Pellavan; writing needs
    /// administrator rights.
    /// </summary>
    public class RegistryService : IRegistryService
    {
        private readonly IDeviceService _deviceService;

        public RegistryService(IDeviceService deviceService)
        {
            _deviceService = deviceService;
        }

        public void RegisterKey(string license, string deviceId)
        {
            // CreateSubKey opens the subkey if it already exists, so repeated registration
            // overwrites the values in place.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software", true).CreateSubKey("Pellavan"))
            {
                key.SetValue("License", license, RegistryValueKind.String);
                string serialNumber;
                if(!_deviceService.TryGetSerialNumber(out serialNumber))
                {
                    key.SetValue("LaserDevice", "1", RegistryValueKind.String);
                    key.SetValue("DeviceId", deviceId, RegistryValueKind.String);
                }
                key.Flush();
            }
        }

        public bool IsApplicationLicenseInstalled()
        {
            RegistryKey key = null;
            if (TryOpenKey(@"SOFTWARE\Pellavan", out key) || TryOpenKey(@"Software\Pellavan", out key))
            {
                var license = key.GetValue("License") as string;
                var deviceId = key.GetValue("DeviceId") as string;
                // A licence written without a DeviceId value, as RegisterKey leaves it when a
                // serial number is found, makes this return false.
                return !string.IsNullOrEmpty(license) && !string.IsNullOrEmpty(deviceId);
            }
            return false;
        }

        public bool IsLaserDevice()
        {
            RegistryKey key;
            if (TryOpenKey(@"SOFTWARE\Pellavan", out key) || TryOpenKey(@"Software\Pellavan", out key))
            {
                using (new DisposableRegistryKey(key))
                {
                    var laserDevice = key.GetValue("LaserDevice");
                    // Only presence counts; any stored value, even an empty string, makes this
                    // true.
                    return laserDevice != null;
                }
            }
            return false;
        }

        public bool KeyExists(string keyName)
        {
            return KeyExists(Registry.LocalMachine, keyName);
        }

        public bool KeyExists(RegistryKey parentKey, string keyName)
        {
            RegistryKey key;
            var result = TryOpenKey(parentKey, keyName, out key);
            // The out key is null whenever opening failed, so it is closed only after a successful
            // open.
            if (key != null)
                key.Close();

            return result;
        }

        public bool TryOpenKey(string keyName, out RegistryKey registryKey)
        {
            return TryOpenKey(Registry.LocalMachine, keyName, out registryKey);
        }

        /// <summary>
        /// Any exception from OpenSubKey, such as one from missing permissions, is swallowed and
        /// reported as false, with key left null.
        /// </summary>
        public bool TryOpenKey(RegistryKey parentKey, string keyName, out RegistryKey key)
        {
            key = null;
            try
            {
                key = parentKey.OpenSubKey(keyName);
                return key != null;
            }
            catch
            { }

            return false;
        }
    }
}
