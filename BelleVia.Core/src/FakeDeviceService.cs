/*
 * Answers the device-service calls from a serial number and a registry id given at construction.
 * It uses no hardware, no registry and no caching.
 */
using System.Linq;

namespace BelleVia
{
    /// <summary>
    /// A device with fixed values, for the acceptance wiring.
    /// </summary>
    public class FakeDeviceService : IDeviceService
    {
        private readonly string _deviceSerialNumber;
        private readonly string _registryDeviceId;

        public FakeDeviceService(string deviceSerialNumber, string registryDeviceId)
        {
            _deviceSerialNumber = deviceSerialNumber;
            _registryDeviceId = registryDeviceId;
        }

        public string getDeviceId()
        {
            // A null or empty serial gives the registry id as passed, which may itself be null or
            // empty.
            return string.IsNullOrEmpty(_deviceSerialNumber) ? _registryDeviceId : _deviceSerialNumber;
        }

        public string getNumericDeviceId(string deviceId)
        {
            // Keeps only the digits, so "CE-1331930051" gives "1331930051", and null gives "".
            return new string((deviceId ?? string.Empty).Where(char.IsDigit).ToArray());
        }

        public bool TryGetSerialNumber(out string serialNumber)
        {
            serialNumber = _deviceSerialNumber;
            return !string.IsNullOrEmpty(serialNumber);
        }
    }
}
