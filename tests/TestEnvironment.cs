using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using BelleVia.Configuration;
using BelleVia.Modules;
using Ninject;
using Terranova.API;
using TicketServerStandIn;

// The tests share one database file and one display: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BelleVia.Tests
{
    /// <summary>
    /// What the tests share: the program's own wiring, with its REST endpoint pointed at the
    /// ticketing server stand-in on a free loopback port, and a database made anew.
    /// </summary>
    public static class TestEnvironment
    {
        public static string OutputPath(string fileName)
        {
            return ApplicationEnvironment.QualifyPath(fileName);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static TicketServer StartServer()
        {
            var server = new TicketServer();
            server.Start(FreePort(), OutputPath("data.txt"), Path.GetTempFileName());
            return server;
        }

        /// <summary>
        /// The paths of the processes running now, to tell later which scanner wedges a test started.
        /// </summary>
        public static string[] RunningProcesses()
        {
            return ProcessCE.GetProcesses().Select(p => p.FullPath).ToArray();
        }

        /// <summary>
        /// The screens start the scanner's wedge when none runs; this ends those a test started.
        /// </summary>
        public static void EndWedgesStartedSince(string[] processesBefore)
        {
            foreach (ProcessInfo process in ProcessCE.GetProcesses().Where(p => p.FullPath.Contains("Wedge") && !processesBefore.Contains(p.FullPath)))
                process.Kill();
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return root.Controls.Find(name, true).OfType<T>().Single();
        }

        /// <summary>
        /// A private field of a screen (its controls and state).
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(owner);
        }

        /// <summary>
        /// What a tap does; PictureBox has no PerformClick.
        /// </summary>
        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        public static void PressKey(Form form, Keys key)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(key) });
        }

        /// <summary>
        /// Runs a statement with parameters on the database the program uses.
        /// </summary>
        public static object Sql(string sql, params object[] parameters)
        {
            using (var connection = new System.Data.SqlServerCe.SqlCeConnection("Data Source=" + OutputPath("PellavanAC.sdf")))
            using (var command = new System.Data.SqlServerCe.SqlCeCommand(sql, connection))
            {
                connection.Open();
                for (int i = 0; i < parameters.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, parameters[i]);
                if (!sql.StartsWith("SELECT"))
                    return command.ExecuteNonQuery();
                using (var resultSet = command.ExecuteResultSet(System.Data.SqlServerCe.ResultSetOptions.Scrollable))
                    return resultSet.Read() && resultSet.GetValue(0) != System.DBNull.Value ? resultSet.GetValue(0) : null;
            }
        }

        /// <summary>
        /// The kernel the program builds (DefaultModule), over an empty database; with a server,
        /// every endpoint points at it, otherwise at a port where nothing listens.
        /// </summary>
        public static StandardKernel CreateKernel(TicketServer server = null)
        {
            File.Delete(OutputPath("PellavanAC.sdf"));
            File.WriteAllLines(OutputPath("Config.dat"), new[] { "User=", "Password=", "Env=PRO" });
            var kernel = new StandardKernel(new DefaultModule());
            int port = server != null ? server.Port : 9;
            foreach (var endpoint in kernel.Get<IApplicationConfiguration>().RestApi.Endpoints)
                endpoint.Url = "http://127.0.0.1:" + port + "/api/1.0/proxy/restProxy/";
            GlobalVar.IsLocalUser = false;
            // No licence registered: each test registers what it needs.
            Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", true).DeleteSubKeyTree("Pellavan", false);
            return kernel;
        }
    }
}
