/*
 * Runs the core library through a Ninject kernel from TestEnvironment, mostly against a local
 * ticket server that each test instance starts and Dispose stops. The tests cover signed REST
 * calls and the status events they raise, licence registration, and database synchronisation
 * through SyncDB. The synchronisation tests start from KernelWithValidatedTicket, which registers
 * the key, sets the password and seeds one event, two ca_registro date rows and one pending seat.
 * Each test then adds rows or a trigger, runs a pass and reads the result back through
 * TestEnvironment.Sql. Tests given a null server or no server check that failures come back as
 * error text and leave data pending.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using BelleVia.Configuration;
using BelleVia.Data;
using BelleVia.Data.Initializers;
using BelleVia.Events;
using BelleVia.Service;
using Ninject;
using TicketServerStandIn;
using Xunit;

namespace BelleVia.Tests
{
    /// <summary>
    /// The core library's jobs against the ticketing server stand-in: signed REST calls, the
    /// licence, and the synchronisation of the local database.
    /// </summary>
    [Collection("WinForms")]
    public class CoreLibraryTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own
        /// server.
        /// </summary>
        private readonly TicketServer _server = TestEnvironment.StartServer();

        /// <summary>
        /// Runs after each test and stops that test's server.
        /// </summary>
        public void Dispose()
        {
            _server.Stop();
        }

        /// <summary>
        /// Subscribes a list to StatusChangedEventData on the kernel's event bus and returns it.
        /// The list fills as events arrive, in arrival order, so it must be taken before the call
        /// being watched or earlier statuses are lost.
        /// </summary>
        private static List<StatusTypes> RecordStatus(StandardKernel kernel)
        {
            var statuses = new List<StatusTypes>();
            kernel.Get<IEventBus>().Register<StatusChangedEventData>(e => statuses.Add(e.Value));
            return statuses;
        }

        [Fact]
        public void SignedCallReturnsTheBodyAndReportsConnected()
        {
            using (var kernel = TestEnvironment.CreateKernel(_server))
            {
                var statuses = RecordStatus(kernel);
                // Registers the key and device id that the other server tests also use, before any
                // REST call is made.
                kernel.Get<IRegistryService>().RegisterKey("ABCDE-1234-5678-9ABC", "1331930051");
                var context = kernel.Get<RestClientContext>();
                context.UserEntity = "ana|";
                context.Password = "secret";
                // The signed call returns the response body as a string.
                Assert.Equal("ana", kernel.Get<IRestClientFactory>().Create().CallRest("validateUser"));
                // For one successful call exactly two statuses are expected, Connecting and then
                // Connected. Nothing comes before them because the list was registered just above.
                Assert.Equal(new List<StatusTypes> { StatusTypes.Connecting, StatusTypes.Connected }, statuses);
            }
        }

        [Fact]
        public void RefusalsAndAnUnreachableServerBecomeErrorTexts()
        {
            using (var kernel = TestEnvironment.CreateKernel(_server))
            {
                var statuses = RecordStatus(kernel);
                kernel.Get<IRegistryService>().RegisterKey("ABCDE-1234-5678-9ABC", "1331930051");
                // A user entity made only of the bar is refused by the server. CallRest returns
                // that refusal as the text 'Error 500' and does not throw.
                kernel.Get<RestClientContext>().UserEntity = "|";
                kernel.Get<RestClientContext>().Password = "secret";
                Assert.Equal("Error 500", kernel.Get<IRestClientFactory>().Create().CallRest("validateUser"));
                // Only the last recorded status is checked: after the refusal the client reports
                // Disconnected.
                Assert.Equal(StatusTypes.Disconnected, statuses[statuses.Count - 1]);
                // A method without a body is sent too.
                Assert.Equal("Error: MethodNotAllowed", kernel.Get<IRestClientFactory>().Create().CallRest("validateUser", HttpMethods.OPTIONS));
            }
            // This kernel is built with no server, so nothing answers its calls.
            using (var kernel = TestEnvironment.CreateKernel())
            {
                kernel.Get<RestClientContext>().Password = "secret";
                var client = kernel.Get<IRestClientFactory>().Create();
                // An unanswered call also comes back as text that starts with 'Error: ' instead of
                // an exception.
                Assert.StartsWith("Error: ", client.CallRest("session/2001/tickets"));
                // CallRestValidate must fail in a different way from the refused call. It must
                // return neither 'OK' nor the 'Error 500' that a running server gives.
                var validation = client.CallRestValidate();
                Assert.NotEqual("OK", validation);
                Assert.NotEqual("Error 500", validation);
            }
        }

        [Fact]
        public void PutSendsItsBodyAndAnUncompressedReplyIsRead()
        {
            // The listener uses its own port from TestEnvironment.FreePort, not the ticket
            // server's.
            int port = TestEnvironment.FreePort();
            using (var listener = new HttpListener())
            using (var kernel = TestEnvironment.CreateKernel())
            {
                // A server that answers with the body it got, not compressed.
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // BeginGetContext handles a single request. The callback reads the request body as
                // UTF-8, writes the same bytes back with no content encoding, then closes the
                // response.
                listener.BeginGetContext(result =>
                {
                    HttpListenerContext ctx = listener.EndGetContext(result);
                    byte[] body = Encoding.UTF8.GetBytes(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }, null);
                // Every configured endpoint is rewritten so the client reaches the listener
                // whichever endpoint it uses.
                foreach (var endpoint in kernel.Get<IApplicationConfiguration>().RestApi.Endpoints)
                    endpoint.Url = "http://127.0.0.1:" + port + "/api/1.0/proxy/restProxy/";
                kernel.Get<RestClientContext>().Password = "secret";

                // A PUT with a text/plain body. The reply equals the sent text only if the client
                // both sent the body and read the uncompressed reply.
                Assert.Equal("ST;20010000000012;364;8", kernel.Get<IRestClientFactory>().Create().CallRest("updateTickets", HttpMethods.PUT, "ST;20010000000012;364;8", "text/plain"));
            }
        }

        [Fact]
        public void LicenceIsRegisteredAndRefusedByTheServer()
        {
            using (var kernel = TestEnvironment.CreateKernel(_server))
            {
                var registry = kernel.Get<IRegistryService>();
                // A new kernel has no licence, so this must be false before RegisterKey.
                Assert.False(registry.IsApplicationLicenseInstalled());

                registry.RegisterKey("ABCDE-1234-5678-9ABC", "1331930051");

                // This device reports no serial number, so it is a laser device known by the id.
                Assert.True(registry.IsApplicationLicenseInstalled());
                Assert.True(registry.IsLaserDevice());
                Assert.Equal("1331930051", kernel.Get<IDeviceService>().getDeviceId());
                // ValidateKey goes to the server, which refuses it. The refusal comes back as the
                // text 'Error 500'.
                Assert.Equal("Error 500", kernel.Get<ILicenseService>().ValidateKey("ABCDE-1234-5678-9ABC"));
            }
        }

        /// <summary>
        /// Builds a kernel ready for a sync pass; the caller must dispose it. IDaoFactory is
        /// resolved before the inserts, since a DaoFactory creates the missing database from the
        /// schema when built.
        /// </summary>
        private static StandardKernel KernelWithValidatedTicket(TicketServer server)
        {
            var kernel = TestEnvironment.CreateKernel(server);
            kernel.Get<IDaoFactory>();
            kernel.Get<IRegistryService>().RegisterKey("ABCDE-1234-5678-9ABC", "1331930051");
            kernel.Get<RestClientContext>().Password = "secret";
            TestEnvironment.Sql("INSERT INTO ca_evento VALUES (101, 2001, '2030-01-01T21:00:00', 'Concierto', 'Noche')");
            // Row 1 holds the receive date that the tests check after a pass, and row 0 is checked
            // by the offline test. Both start null, so the tests can tell whether a pass wrote
            // them.
            TestEnvironment.Sql("INSERT INTO ca_registro VALUES (0, 'fechaEnvio', NULL)");
            TestEnvironment.Sql("INSERT INTO ca_registro VALUES (1, 'fechaRecepcion', NULL)");
            // The INSERT names no columns, so the 13 values go in schema order. The last value, 0,
            // is updateR2 and marks the seat as not yet sent.
            TestEnvironment.Sql("INSERT INTO ca_localidad VALUES ('20010000000012', 364, 101, 2001, NULL, NULL, 'Platea', 'F', '13', 8, '2030-01-01T20:30:00', '1331930051', 0)");
            return kernel;
        }

        [Fact]
        public void SyncUploadsValidationsAndDownloadsChangedTickets()
        {
            using (var kernel = KernelWithValidatedTicket(_server))
            {
                // A ticket the server does not send back down keeps what only this terminal has.
                TestEnvironment.Sql("INSERT INTO ca_localidad VALUES ('20010000000099', 364, 101, 2001, 7, 3, 'Palco', 'A', '2', 8, '2030-01-01T20:31:00', '1331930051', 0)");
                // One pass uploads the pending seat and then downloads the session's tickets.
                kernel.Get<SyncDB>().executeSync();

                // The server log must hold the seat's line: the device id, the ticket id and the
                // 364 and 8 values from the seeded row.
                Assert.Contains(";1331930051;20010000000012;364;8;", File.ReadAllText(_server.LogFile));
                // Both seats end with updateR2 = 1. The uploaded seat is marked after the upload,
                // and the seat the server never sent back keeps its own sector.
                Assert.Equal(1L, System.Convert.ToInt64(TestEnvironment.Sql("SELECT updateR2 FROM ca_localidad WHERE idLocalidad = @p0", "20010000000012")));
                Assert.Equal(1L, System.Convert.ToInt64(TestEnvironment.Sql("SELECT updateR2 FROM ca_localidad WHERE idLocalidad = @p0", "20010000000099")));
                Assert.Equal("Palco", TestEnvironment.Sql("SELECT nombreSector FROM ca_localidad WHERE idLocalidad = @p0", "20010000000099"));
                // The session's other tickets come down from the server.
                Assert.Equal(1L, System.Convert.ToInt64(TestEnvironment.Sql("SELECT estado FROM ca_localidad WHERE idLocalidad = @p0", "20010000000011")));
                // A complete pass writes the receive date into row 1.
                Assert.NotNull(TestEnvironment.Sql("SELECT fecha FROM ca_registro WHERE idRegistro = 1"));
            }
        }

        [Fact]
        public void AFailedStoreLeavesTheReceiveDateForTheNextPass()
        {
            using (var kernel = KernelWithValidatedTicket(_server))
            {
                // A second session of event 101, so the download also tries to store tickets for
                // session 2002.
                TestEnvironment.Sql("INSERT INTO ca_evento VALUES (101, 2002, '2030-01-03T18:00:00', 'Concierto', 'Tarde')");
                // The first session's tickets are stored; the second session's cannot be.
                TestEnvironment.Sql("CREATE TRIGGER lleno BEFORE INSERT ON ca_localidad WHEN NEW.idSesion = 2002 BEGIN SELECT RAISE(ABORT, 'lleno'); END");

                // The trigger aborts the inserts for session 2002 partway through the pass.
                kernel.Get<SyncDB>().executeSync();

                // Because storing failed, row 1's date stays null and the next pass fetches again.
                Assert.Null(TestEnvironment.Sql("SELECT fecha FROM ca_registro WHERE idRegistro = 1"));
            }
        }

        [Fact]
        public void EarlierSyncSendsEachSessionUnderItsEventLineAndMarksTheSentSeatsOnly()
        {
            using (var kernel = KernelWithValidatedTicket(_server))
            {
                TestEnvironment.Sql("INSERT INTO ca_evento VALUES (101, 2002, '2030-01-03T18:00:00', 'Concierto', 'Tarde')");
                // A pending seat in session 2002 with discount 3 in the sixth column. Its seat
                // values are checked later to show that marking leaves them unchanged.
                TestEnvironment.Sql("INSERT INTO ca_localidad VALUES ('20020000000022', 364, 101, 2002, NULL, 3, 'Platea', 'A', '2', 8, '2030-01-03T17:30:00', '1331930051', 0)");
                // The earlier, static SyncDB of the BelleVia exe (internal). Its REST call needs the earlier
                // resources, which are not here, so the steps of a pass are run one by one: the
                // upload is built, then the sent seats are marked as after an OK.
                System.Type earlierSync = typeof(REST).Assembly.GetType("BelleVia.SyncDB");
                // The steps work on the database file directly, through a connection to
                // PellavanAC.sdf in the test output folder.
                using (var connection = new System.Data.SqlServerCe.SqlCeConnection("Data Source=" + TestEnvironment.OutputPath("PellavanAC.sdf")))
                {
                    connection.Open();
                    // getLocalDatabaseBlacklist builds the upload text from the connection and the
                    // current time. Each session's seats follow their own EV line.
                    string message = (string)earlierSync.GetMethod("getLocalDatabaseBlacklist", BindingFlags.NonPublic | BindingFlags.Static)
                        .Invoke(null, new object[] { connection, System.DateTime.Now });
                    Assert.Contains("EV;101;2001;;;\nST;20010000000012;", message);
                    Assert.Contains("EV;101;2002;;;\nST;20020000000022;", message);

                    // updateTicketResponse is given the static seatsUpdated field that the build
                    // step filled, so only the seats listed there are marked.
                    earlierSync.GetMethod("updateTicketResponse", BindingFlags.NonPublic | BindingFlags.Static)
                        .Invoke(null, new[] { connection, earlierSync.GetField("seatsUpdated", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) });
                }

                // The two seats that were sent are now marked. The sector of one and the discount
                // of the other keep their values.
                Assert.Equal(2L, System.Convert.ToInt64(TestEnvironment.Sql("SELECT COUNT(*) FROM ca_localidad WHERE updateR2 = 1")));
                Assert.Equal("Platea", TestEnvironment.Sql("SELECT nombreSector FROM ca_localidad WHERE idLocalidad = @p0", "20010000000012"));
                Assert.Equal(3L, System.Convert.ToInt64(TestEnvironment.Sql("SELECT idDescuento FROM ca_localidad WHERE idLocalidad = @p0", "20020000000022")));
            }
        }

        [Fact]
        public void ValidationsStayPendingWhileTheServerIsDown()
        {
            // A null server gives a kernel with nothing to reach.
            using (var kernel = KernelWithValidatedTicket(null))
            {
                kernel.Get<SyncDB>().executeSync();

                // The seat stays at updateR2 = 0 and row 0's date stays null, so the next pass
                // sends the seat again.
                Assert.Equal(0L, System.Convert.ToInt64(TestEnvironment.Sql("SELECT updateR2 FROM ca_localidad WHERE idLocalidad = @p0", "20010000000012")));
                Assert.Null(TestEnvironment.Sql("SELECT fecha FROM ca_registro WHERE idRegistro = 0"));
            }
        }

        [Fact]
        public void TimerSynchronisesUntilDisabled()
        {
            using (var kernel = KernelWithValidatedTicket(_server))
            {
                var syncDB = kernel.Get<SyncDB>();
                // The flag is set before enableSync starts the timer.
                syncDB.syncEnable = true;
                syncDB.enableSync();
                // Polls up to 50 times, 100 ms apart, for about five seconds in all. It stops as
                // soon as a timer pass has marked the seat as sent.
                for (int i = 0; i < 50 && System.Convert.ToInt64(TestEnvironment.Sql("SELECT updateR2 FROM ca_localidad WHERE idLocalidad = @p0", "20010000000012")) == 0; i++)
                    Thread.Sleep(100);
                // The timer is stopped before the kernel is disposed.
                syncDB.disableSync();

                Assert.Equal(1L, System.Convert.ToInt64(TestEnvironment.Sql("SELECT updateR2 FROM ca_localidad WHERE idLocalidad = @p0", "20010000000012")));
            }
        }
    }
}
