/*
 * Detects a second running copy of the application by creating a named manual-reset event and
 * reading the last Win32 error right after. The handle stays open until Dispose, so other
 * instances see it only while this object is alive.
 */
using System;
using System.Runtime.InteropServices;

namespace BelleVia
{
    class AppExecutionManager : IDisposable
    {
        private bool isSingleInstance;
        public bool IsSingleInstance
        {
            get {
                return isSingleInstance;
            }
            private set {
                isSingleInstance = value;
            }
        }
        private IntPtr _eventHandle = IntPtr.Zero;
        public AppExecutionManager(string appName)
        {
            _eventHandle = PlatformAPI.CreateEvent(IntPtr.Zero, true, false, appName + "Event");
            // Any nonzero last error after the create call is taken to mean another process
            // already owns the named event.
            IsSingleInstance = Marshal.GetLastWin32Error() == 0;
        }
        public void Dispose()
        {
            if (_eventHandle != IntPtr.Zero)
            {
                PlatformAPI.CloseHandle(_eventHandle);
            }
        }
    }
}
