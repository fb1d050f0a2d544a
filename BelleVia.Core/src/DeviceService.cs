using System.Linq;
using Microsoft.Win32;

namespace BelleVia
{
    /// <summary>
    /// Asks the device for its serial number; a device without one (a laser-scanner terminal)
    /// is known by the DeviceId registered with its licence.
    /// </summary>
    public class DeviceService : IDeviceService
    {
        private string _deviceId;

        public string getDeviceId()
        {
            if (_deviceId == null)
            {
                string serialNumber;
                if (TryGetSerialNumber(out serialNumber))
                    return _deviceId = serialNumber;
                using (var key = Registry.LocalMachine.OpenSubKey(@"Software\Pellavan"))
                {
                    // Not cached until registered: the licence screen writes it later.
                    var registryDeviceId = key == null ? null : key.GetValue("DeviceId") as string;
                    if (string.IsNullOrEmpty(registryDeviceId))
                        return string.Empty;
                    _deviceId = registryDeviceId;
                }
            }
            return _deviceId;
        }

        public string getNumericDeviceId(string deviceId)
        {
            return new string((deviceId ?? string.Empty).Where(char.IsDigit).ToArray());
        }

        public bool TryGetSerialNumber(out string serialNumber)
        {
            serialNumber = PlatformAPI.GetDeviceSerialNumber();
            return !string.IsNullOrEmpty(serialNumber);
        }
    }
}
