/*
 * P/Invoke declarations into coredll.dll for events, handles, sound and kernel I/O control.
 * GetDeviceSerialNumber wraps the device-id I/O control call and turns the bytes it returns into a
 * hex string.
 */
using System;
using System.Runtime.InteropServices;

namespace BelleVia
{
    /// <summary>
    /// Calls into the Windows CE core library.
    /// </summary>
    public static class PlatformAPI
    {
        private const int IOCTL_HAL_GET_DEVICEID = 0x01010054;

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport("coredll.dll")]
        public static extern int PlaySound(string szSound, IntPtr hModule, int flags);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool KernelIoControl(int dwIoControlCode, IntPtr lpInBuf, int nInBufSize, byte[] lpOutBuf, int nOutBufSize, ref int lpBytesReturned);

        /// <summary>
        /// The device's serial number, or null when the device reports none.
        /// </summary>
        public static string GetDeviceSerialNumber()
        {
            // At most 256 bytes of device id can be received into this buffer.
            var buffer = new byte[256];
            int returned = 0;
            // A failed call or zero returned bytes gives null, and DeviceService then falls back
            // to the registry id.
            if (!KernelIoControl(IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0, buffer, buffer.Length, ref returned) || returned == 0)
                return null;
            // Each returned byte becomes two uppercase hex digits with the dashes removed, so
            // bytes 0x1A, 0x2B give "1A2B". Bytes past the returned count are ignored.
            return BitConverter.ToString(buffer, 0, returned).Replace("-", string.Empty);
        }
    }
}
