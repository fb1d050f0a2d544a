/*
 * Asks the Windows CE connection manager for a connection to the Internet destination network and
 * blocks until it connects or the configured Timeout, in milliseconds, runs out. EntryName,
 * Operator and AccessPointName are only logged; only Timeout reaches the native call. Any result
 * other than success with a connected status throws InvalidOperationException.
 */
using System;
using System.Runtime.InteropServices;
using BelleVia.Configuration;

namespace BelleVia.Runtime
{
    /// <summary>
    /// Brings up the mobile data connection to the Internet through the Windows CE connection
    /// manager, waiting up to the configured timeout.
    /// </summary>
    public class ConnMgrA
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ConnMgrA));
        /// <summary>
        /// Flag telling the connection manager that guidDestNet is the field set in the request.
        /// </summary>
        private const int CONNMGR_PARAM_GUIDDESTNET = 0x1;
        private const int CONNMGR_PRIORITY_USERINTERACTIVE = 0x8000;
        /// <summary>
        /// Only this status value counts as connected; every other status is treated as failure.
        /// </summary>
        private const int CONNMGR_STATUS_CONNECTED = 0x10;
        /// <summary>
        /// The connection manager's well-known Internet destination network.
        /// </summary>
        private static readonly Guid IID_DestNetInternet = new Guid("436EF144-B4FB-4863-A041-8F905A62C572");

        /// <summary>
        /// Sequential layout keeps the field order of the native connection-info structure, and
        /// cbSize gives the API its size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct ConnectionInfo
        {
            public int cbSize;
            public int dwParams;
            public int dwFlags;
            public int dwPriority;
            /// <summary>
            /// A managed bool marshals as a 4-byte BOOL by default, matching the native field
            /// width.
            /// </summary>
            public bool bExclusive;
            public bool bDisabled;
            public Guid guidDestNet;
            public IntPtr hWnd;
            public int uMsg;
            public IntPtr lParam;
            public int ulMaxCost;
            public int ulMinRcvBw;
            public int ulMaxConnLatency;
        }

        [DllImport("cellcore.dll")]
        private static extern int ConnMgrEstablishConnectionSync(ref ConnectionInfo connectionInfo, out IntPtr connection, int timeout, out int status);

        private readonly ConnectionConfigurationElement _connection;

        public ConnMgrA(ConnectionConfigurationElement connection)
        {
            _connection = connection;
        }

        public void Connect()
        {
            logger.Info("Conexión " + _connection.EntryName + " (" + _connection.Operator + ", " + _connection.AccessPointName + ")");
            // Fields not set here stay zero, so there are no flags, no window notification and no
            // cost or bandwidth limits.
            var info = new ConnectionInfo
            {
                cbSize = Marshal.SizeOf(typeof(ConnectionInfo)),
                dwParams = CONNMGR_PARAM_GUIDDESTNET,
                dwPriority = CONNMGR_PRIORITY_USERINTERACTIVE,
                guidDestNet = IID_DestNetInternet
            };
            IntPtr connection;
            int status;
            int result = ConnMgrEstablishConnectionSync(ref info, out connection, _connection.Timeout, out status);
            // The message shows both values in hex, so a nonzero result or a status other than
            // 0x10 can be read from it.
            if (result != 0 || status != CONNMGR_STATUS_CONNECTED)
                throw new InvalidOperationException(string.Format("No se ha podido conectar (0x{0:X}, estado 0x{1:X})", result, status));
        }
    }
}
