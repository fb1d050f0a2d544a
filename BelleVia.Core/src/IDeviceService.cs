namespace BelleVia
{
    public interface IDeviceService
    {
        /// <summary>
        /// The terminal id: the device's serial number, or the id kept in the registry.
        /// </summary>
        string getDeviceId();
        string getNumericDeviceId(string deviceId);
        bool TryGetSerialNumber(out string serialNumber);
    }
}
