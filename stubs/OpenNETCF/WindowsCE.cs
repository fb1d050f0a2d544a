// Stand-in for OpenNETCF.WindowsCE power notifications: this host never suspends, so the
// events are kept but never raised.
namespace OpenNETCF.WindowsCE
{
    public delegate void DeviceNotification();

    public static class PowerManagement
    {
        public static event DeviceNotification PowerDown;
        public static event DeviceNotification PowerUp;
    }
}
