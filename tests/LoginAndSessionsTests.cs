/*
 * Opens the login and sessions screens from the program's Ninject wiring and drives them as an
 * operator would, against a TicketServer listening on a loopback port. The constructor builds a
 * fresh server, kernel and empty database for each test, registers a licence in the registry and
 * resets the GlobalVar statics the screens read. Dispose closes every open form, kills any scanner
 * wedge started during the test, removes the registry subtree and stops the server. OpenLogin and
 * SignIn set properties, click buttons and pump the message loop with Application.DoEvents so that
 * handlers finish before the assertions run. MessageBoxAnswerer answers the modal boxes that
 * appear in the meantime.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using BelleVia.Configuration;
using BelleVia.Domain.ViewModels;
using BelleVia.PellavanACDataSetTableAdapters;
using BelleVia.Runtime;
using BelleVia.Service;
using BelleVia.Ui.Presenters;
using BelleVia.Ui.Views;
using Ninject;
using TicketServerStandIn;
using Xunit;
using static BelleVia.Tests.TestEnvironment;

namespace BelleVia.Tests
{
    /// <summary>
    /// The login and the sessions screen, opened behind the licence from the program's
    /// own wiring, against the ticketing server stand-in.
    /// </summary>
    [Collection("WinForms")]
    public class LoginAndSessionsTests : IDisposable
    {
        /// <summary>
        /// The same value goes into the registry and into GlobalVar.LicenseKey, and the server-user
        /// test expects it to be appended to the password hash.
        /// </summary>
        private const string License = "ABCDE-1234-5678-9ABC";

        private readonly TicketServer _server;
        private readonly StandardKernel _kernel;
        private readonly ApplicationRuntimeContext _context;
        private readonly ViewContext _viewContext;
        /// <summary>
        /// Paths of the processes that were running before the test; Dispose compares against them
        /// so that only wedges started by this test are killed.
        /// </summary>
        private readonly string[] _processesBefore;

        public LoginAndSessionsTests()
        {
            _server = TestEnvironment.StartServer();
            // The server must be started first because CreateKernel points every REST endpoint at
            // server.Port.
            _kernel = TestEnvironment.CreateKernel(_server);
            _context = _kernel.Get<ApplicationRuntimeContext>();
            _viewContext = _kernel.Get<ViewContext>();
            // The snapshot is taken before any screen opens, since the screens may start the
            // wedge.
            _processesBefore = RunningProcesses();

            // What an accepted licence leaves behind: the key and this terminal's id.
            using (Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software")) { }
            // This must come after CreateKernel, which deletes the Pellavan registry subtree.
            _context.RegistryService.RegisterKey(License, "1331930051");
            GlobalVar.LicenseKey = License;
            // GlobalVar is static and outlives each test. The name is cleared so that the name
            // shown after sign-in can only come from this sign-in.
            GlobalVar.NombreUsuario = null;
            // An empty list leaves every gate checked on the sessions screen, unless a test sets
            // its own selection first.
            GlobalVar.SelectedAccessPoints = new List<AccessPointViewModel>();
        }

        public void Dispose()
        {
            // A copy is enumerated, because disposing a form removes it from Application.OpenForms
            // during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
            EndWedgesStartedSince(_processesBefore);
            // Passing false makes deletion of an already absent subtree a no-op rather than an
            // exception.
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"Software\Pellavan", false);
            _kernel.Dispose();
            _server.Stop();
        }

        // --- Login -------------------------------------------------------------------------

        [Fact]
        public void LocalUser_InAnyCase_OpensTheSessionsScreenOffline()
        {
            var local = _context.ApplicationConfiguration.LocalAuthentication;

            // Both the name and the password are lowercased, so the sign-in succeeds only if the
            // local check ignores case. The name is then kept exactly as it was typed.
            EventView sessions = SignIn(OpenLogin(), local.Username.ToLower(), local.Password.ToLower());

            Assert.NotNull(sessions);
            Assert.True(GlobalVar.IsLocalUser);
            Assert.Equal(local.Username.ToLower(), GlobalVar.NombreUsuario);
            Assert.Equal("OFFLINE", Find<Label>(sessions, "labelModo").Text);
            Assert.Equal(local.Username.ToLower(), Find<Label>(sessions, "labelNombreUsuario").Text);
        }

        [Fact]
        public void ServerUser_SignsWithTheMd5OfThePasswordAndTheLicence_AndIsFilledInNextTime()
        {
            EventView sessions = SignIn(OpenLogin(), "maria", "secreto");

            Assert.NotNull(sessions);
            Assert.False(GlobalVar.IsLocalUser);
            // The password becomes the 32 lowercase hex characters of its MD5 hash followed
            // directly by the licence, with no separator between them.
            Assert.Equal(Md5Hex("secreto") + License, _context.RestClientContext.Password);
            // The user entity is the name followed by a pipe.
            Assert.Equal("maria|", _context.RestClientContext.UserEntity);
            // The name shown is the server's answer.
            Assert.Equal("maria", GlobalVar.NombreUsuario);
            Assert.Equal("maria", Find<Label>(sessions, "labelNombreUsuario").Text);
            // Signing in saves the name to Config.dat, which CreateKernel had reset to an empty
            // "User=" line.
            Assert.Contains("User=maria", File.ReadAllText(TestEnvironment.OutputPath("Config.dat")));

            // A new login screen reads the saved credentials back and fills in both boxes.
            LoginView next = OpenLogin();
            Assert.Equal("maria", next.Username);
            Assert.Equal("secreto", next.Password);
        }

        [Fact]
        public void EmptyUserAndPassword_TheServerRefuses_AccessDenied()
        {
            LoginView login = OpenLogin();

            using (var boxes = new MessageBoxAnswerer(DialogResult.OK))
            {
                // Empty credentials are still sent to the server rather than being rejected on the
                // device. The server refuses them, so no sessions screen opens.
                Assert.Null(SignIn(login, "", ""));
                Assert.Equal(new[] { login.ResourceSet.GetString("LOGIN_ACCESO_DENEGADO_TITULO") }, boxes.Captions);
                // The access-denied box has a single button.
                Assert.Equal(new[] { 1 }, boxes.ButtonCounts);
            }
            Assert.False(login.IsDisposed);
            // A refused sign-in leaves no user in the profile cache.
            Assert.True(string.IsNullOrEmpty(_context.ApplicationProfileCache.Username));
        }

        [Fact]
        public void ServerDown_OffersRetryOrCancel_AndCancelEndsTheProgram()
        {
            // Each endpoint is repointed after the kernel is built, so the login can no longer
            // reach any server.
            foreach (var endpoint in _context.ApplicationConfiguration.RestApi.Endpoints)
                endpoint.Url = "http://127.0.0.1:9/api/1.0/proxy/restProxy/";
            LoginView login = OpenLogin();

            using (var boxes = new MessageBoxAnswerer(DialogResult.Retry, DialogResult.Cancel))
            {
                // The first error box is answered Retry, which only returns control to the
                // still-open login; the test has to click Enter again.
                Assert.Null(SignIn(login, "maria", "secreto"));
                Assert.False(login.IsDisposed);

                Assert.Null(SignIn(login, "maria", "secreto"));
                // Each of the two boxes offered two buttons, Retry and Cancel.
                Assert.Equal(new[] { 2, 2 }, boxes.ButtonCounts);
            }
            // Application.Exit closes every form.
            Assert.True(login.IsDisposed);
        }

        // --- Sessions screen ---------------------------------------------------------------

        [Fact]
        public void SessionsScreen_ListsTheEventsSessionsAndGatesOfTheDatabase()
        {
            // Rows of one event are apart in the table; the screen keeps them under one header.
            FillDatabase();

            // The events, sessions and gates come from FillDatabase, where the rows of event 101
            // are separated by the row of event 102.
            EventView sessions = SignInLocally();

            Panel list = Find<Panel>(sessions, "panelListado");
            // Sorting by Top and then Left puts the controls in the order the operator reads them:
            // the event name, then each session's name, its date and time, and its gates.
            List<Control> rows = list.Controls.Cast<Control>().Where(c => c.Visible).OrderBy(c => c.Top).ThenBy(c => c.Left).ToList();
            Assert.Equal(new[]
            {
                "Concierto de Primavera",
                "Sesion noche", "14/12/2026 - 21:00", "Puerta Norte", "Puerta Sur",
                "Sesion tarde", "16/12/2026 - 18:00", "Puerta Norte", "Puerta Taquillas",
                "Feria",
                "Matinal", "20/12/2026 - 12:00"
            }, rows.Select(c => c.Text));
            // Exactly two controls are dark red, the same count as the events in the database.
            Assert.Equal(2, rows.Count(c => c.BackColor == Color.DarkRed));
            Assert.All(rows.OfType<CheckBox>(), c => Assert.True(c.Checked));
            var gate = (AccessPointViewModel)rows.OfType<CheckBox>().Last().Tag;
            // Each gate checkbox carries its AccessPointViewModel in Tag, with the gate, event and
            // session ids.
            Assert.Equal(new object[] { 366, 101, 2002 }, new object[] { gate.Id, gate.EventId, gate.SessionId });
        }

        [Fact]
        public void SessionsScreen_BackFromAccessControl_ChecksItsGatesInEverySession()
        {
            // The gate rows deliberately reuse gate 364 in two sessions, so the check state has to
            // be decided per row.
            FillDatabase();
            // The gates the last access control validated against, one of each session.
            GlobalVar.SelectedAccessPoints = new List<AccessPointViewModel>
            {
                new AccessPointViewModel { Id = 365, EventId = 101, SessionId = 2001 },
                new AccessPointViewModel { Id = 366, EventId = 101, SessionId = 2002 }
            };

            EventView sessions = SignInLocally();

            // Gate 364, "Puerta Norte", is absent from the selection, so it ends up unchecked in
            // both sessions, while the other gates stay checked.
            Assert.Equal(new[] { "Puerta Sur", "Puerta Taquillas" },
                         Find<Panel>(sessions, "panelListado").Controls.OfType<CheckBox>().Where(c => c.Checked).Select(c => c.Text));
        }

        [Fact]
        public void SessionsScreen_WithNoEvent_SaysSo()
        {
            // Without FillDatabase, the database that CreateKernel recreated holds no events.
            EventView sessions = SignInLocally();

            Label message = Find<Label>(sessions, "labelSesionCargada");
            Assert.True(message.Visible);
            Assert.Equal(sessions.ResourceSet.GetString("EVENTS_NO_EVENTOS"), message.Text);
        }

        [Fact]
        public void ControlAcceso_OpensAccessControlForTheCheckedGates()
        {
            FillDatabase();
            EventView sessions = SignInLocally();
            // First picks the session 2001 row, so 364/2001 is the only gate dropped; the expected
            // ids below bear this out.
            Find<Panel>(sessions, "panelListado").Controls.OfType<CheckBox>().First(c => c.Text == "Puerta Norte").Checked = false;

            // MenuItems[1] is the access-control item on this menu.
            sessions.Menu.MenuItems[1].PerformClick();

            Assert.Equal(new[] { "365/2001", "364/2002", "366/2002" },
                         GlobalVar.SelectedAccessPoints.Select(a => a.Id + "/" + a.SessionId));
            // Opening access control replaces the sessions screen with a single EntradaForm.
            Assert.Single(Application.OpenForms.OfType<EntradaForm>());
            Assert.True(sessions.IsDisposed);
        }

        [Fact]
        public void ControlAcceso_WithNoGateChecked_AsksForOne()
        {
            FillDatabase();
            EventView sessions = SignInLocally();
            foreach (CheckBox gate in Find<Panel>(sessions, "panelListado").Controls.OfType<CheckBox>())
                gate.Checked = false;

            using (var boxes = new MessageBoxAnswerer(DialogResult.OK))
            {
                sessions.Menu.MenuItems[1].PerformClick();
                Assert.Equal(new[] { sessions.ResourceSet.GetString("EVENTS_SELEVENTO") }, boxes.Captions);
            }
            Assert.False(sessions.IsDisposed);
            // With nothing selected, the screen stays open and no access-control form opens.
            Assert.Empty(Application.OpenForms.OfType<EntradaForm>());
        }

        [Fact]
        public void SettingsPicture_OpensTheConfiguration()
        {
            EventView sessions = SignInLocally();

            // A PictureBox has no PerformClick, so Click raises OnClick through reflection.
            Click(Find<PictureBox>(sessions, "pictureConfig"));

            Assert.Single(Application.OpenForms.OfType<ConfigForm>());
            Assert.True(sessions.IsDisposed);
        }

        [Fact]
        public void Volver_GoesBackToTheLogin()
        {
            LoginView first = OpenLogin();
            // A server user is used so that the saved name has something to fill in on the way
            // back.
            EventView sessions = SignIn(first, "maria", "secreto");

            sessions.Menu.MenuItems[0].PerformClick();

            Assert.True(sessions.IsDisposed);
            // The login that opens on the way back is a new form, not the one the test opened.
            LoginView again = Application.OpenForms.OfType<LoginView>().Single(v => v != first);
            Assert.Equal("maria", again.Username);
        }

        [Fact]
        public void UserPicture_LogsOutAfterYes()
        {
            EventView sessions = SignInLocally();
            PictureBox user = Find<PictureBox>(sessions, "pictureUser");

            using (var boxes = new MessageBoxAnswerer(DialogResult.No, DialogResult.Yes))
            {
                // The first confirmation is answered No, and the screen stays open.
                Click(user);
                Assert.False(sessions.IsDisposed);

                Click(user);
                // Yes on the second confirmation closes the screen, and exactly two boxes were
                // shown.
                Assert.Equal(2, boxes.Captions.Count);
            }
            Assert.True(sessions.IsDisposed);
        }

        // --- Helpers -----------------------------------------------------------------------

        private LoginView OpenLogin()
        {
            var view = new LoginView(_viewContext);
            // The presenter receives the view together with the services from the same runtime
            // context; the test keeps only the view.
            new LoginPresenter(_viewContext, _context.RestClientContext, _context.RestClientFactory, _context.DeviceService, _context.SyncDB, view);
            view.Show();
            // Pumping once lets the view's load handlers run before the caller reads fields such
            // as Username.
            Application.DoEvents();
            return view;
        }

        /// <summary>The sessions screen the login opened, or null.</summary>
        private static EventView SignIn(LoginView login, string username, string password)
        {
            login.Username = username;
            login.Password = password;
            Find<Button>(login, "buttonEnter").PerformClick();
            Application.DoEvents();
            // The result is null when the sign-in was refused or failed. SingleOrDefault would
            // throw if two sessions screens were open, which Dispose prevents between tests.
            return Application.OpenForms.OfType<EventView>().SingleOrDefault();
        }

        private EventView SignInLocally()
        {
            var local = _context.ApplicationConfiguration.LocalAuthentication;
            // The configured credentials are used here in their exact case.
            return SignIn(OpenLogin(), local.Username, local.Password);
        }

        private static void FillDatabase()
        {
            // The event rows hold the event id, session id, start time, event name and session
            // name. The gate rows hold the gate id, name, event id and session id.
            string[] rows =
            {
                "INSERT INTO ca_evento VALUES (101, 2001, '2026-12-14T21:00:00', 'Concierto de Primavera', 'Sesion noche')",
                "INSERT INTO ca_evento VALUES (102, 3001, '2026-12-20T12:00:00', 'Feria', 'Matinal')",
                "INSERT INTO ca_evento VALUES (101, 2002, '2026-12-16T18:00:00', 'Concierto de Primavera', 'Sesion tarde')",
                "INSERT INTO ca_puntoAcceso VALUES (364, 'Puerta Norte', 101, 2001)",
                "INSERT INTO ca_puntoAcceso VALUES (365, 'Puerta Sur', 101, 2001)",
                "INSERT INTO ca_puntoAcceso VALUES (364, 'Puerta Norte', 101, 2002)",
                "INSERT INTO ca_puntoAcceso VALUES (366, 'Puerta Taquillas', 101, 2002)"
            };
            // The connection string comes from the program's own table adapter, so the rows land
            // in the same file the screens read.
            using (var connection = new SqlCeConnection(new ca_eventoTableAdapter().Connection.ConnectionString))
            {
                connection.Open();
                foreach (string row in rows)
                    using (var command = new SqlCeCommand(row, connection))
                        command.ExecuteNonQuery();
            }
        }

        private static string Md5Hex(string text)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Answers, in order, the message boxes the code shows: a WinForms timer, which runs inside
        /// the box's own modal loop, finds the box among the open forms and closes it with the next
        /// answer, noting its caption and how many buttons it had.
        /// </summary>
        private sealed class MessageBoxAnswerer : IDisposable
        {
            private readonly Queue<DialogResult> _answers;
            /// <summary>
            /// This is the WinForms timer, so ticks arrive on the UI thread even while a message
            /// box runs its own modal loop.
            /// </summary>
            private readonly Timer _timer = new Timer { Interval = 100 };

            public List<string> Captions { get; } = new List<string>();
            public List<int> ButtonCounts { get; } = new List<int>();

            public MessageBoxAnswerer(params DialogResult[] answers)
            {
                _answers = new Queue<DialogResult>(answers);
                _timer.Tick += OnTick;
                _timer.Start();
            }

            private void OnTick(object sender, EventArgs e)
            {
                // Message boxes are recognised by the prefix of their type name.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.GetType().FullName.StartsWith("System.Windows.Forms.MessageBox"));
                // A box whose DialogResult is already set is waiting to close, and skipping it
                // stops the next tick from answering it twice. Once the answers run out, boxes
                // stay open.
                if (box == null || box.DialogResult != DialogResult.None || _answers.Count == 0)
                    return;
                Captions.Add(box.Text);
                // Only direct Button children of the box are counted.
                ButtonCounts.Add(box.Controls.OfType<Button>().Count());
                // Setting DialogResult on a modal form closes it and makes it return this answer.
                box.DialogResult = _answers.Dequeue();
            }

            public void Dispose()
            {
                // Boxes shown after disposal are no longer answered.
                _timer.Dispose();
            }
        }
    }
}
