using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelleVia.Configuration;
using BelleVia.Data;
using BelleVia.Domain.ViewModels;
using BelleVia.Runtime;
using BelleVia.Ui.Presenters;
using BelleVia.Ui.Views;
using Ninject;
using Terranova.API;
using TicketServerStandIn;
using Xunit;
using static BelleVia.Tests.TestEnvironment;

namespace BelleVia.Tests
{
    using EntradaForm = BelleVia.Ui.Views.EntradaForm;
    using SyncDB = BelleVia.Data.SyncDB;

    /// <summary>
    /// Access control (EntradaForm) behind the licence, opened as the program opens it
    /// (sign-in against the ticketing server stand-in, sessions screen, "Control Acceso") over a
    /// database holding session 2001 of the stand-in's data file.
    /// </summary>
    [Collection("WinForms")]
    public class AccessControlTests : IDisposable
    {
        /// <summary>
        /// Terminal id registered with the licence; scans by this terminal are expected in
        /// terminalAct and in the server's validation log lines.
        /// </summary>
        private const string Terminal = "1331930051";

        /// <summary>
        /// xUnit builds a new instance for every test, so every test gets its own server from
        /// StartServer.
        /// </summary>
        private readonly TicketServer _server = TestEnvironment.StartServer();
        /// <summary>
        /// Holds the server's one line per request; the Leaving test waits on it to see the first
        /// changedTickets request.
        /// </summary>
        private readonly StringWriter _requests = new StringWriter();
        private readonly StandardKernel _kernel;
        private readonly ApplicationRuntimeContext _context;
        /// <summary>
        /// Taken before the test runs so that Dispose can pass it to EndWedgesStartedSince.
        /// </summary>
        private readonly string[] _processesBefore = RunningProcesses();

        public AccessControlTests()
        {
            // Synchronized because the server writes from its listener thread while the test reads
            // the text from the UI thread.
            _server.Trace = TextWriter.Synchronized(_requests);
            _kernel = TestEnvironment.CreateKernel(_server);
            _context = _kernel.Get<ApplicationRuntimeContext>();
            // A minute between sync passes, so a test sees the first pass and little more; the
            // sync tests lower this to 300 ms before opening the screen.
            _context.ApplicationConfiguration.Synchronization.TimerPeriod = 60000;
            // Makes sure HKLM\Software exists before RegisterKey runs; Dispose later deletes
            // Software\Pellavan.
            using (Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software")) { }
            _context.RegistryService.RegisterKey("ABCDE-1234-5678-9ABC", Terminal);
            GlobalVar.LicenseKey = "ABCDE-1234-5678-9ABC";
            GlobalVar.LaserDevice = false;
            // GlobalVar is static and outlives each test instance, so the selection is reset here.
            GlobalVar.SelectedAccessPoints = new List<AccessPointViewModel>();
            // Must run before the inserts below, which write into the store's tables.
            _kernel.Get<IDataStoreFactory>().Create();

            // Session 2001 as the online load leaves it, an event stored after it, and two ECI sessions.
            TestEnvironment.Sql("INSERT INTO ca_evento VALUES (101, 2001, '2026-12-14T21:00:00', 'Concierto_Primavera', 'Sesion noche')");
            TestEnvironment.Sql("INSERT INTO ca_evento VALUES (102, 3001, '2026-12-20T12:00:00', 'Feria', 'Matinal')");
            TestEnvironment.Sql("INSERT INTO ca_puntoAcceso VALUES (364, 'Puerta Norte', 101, 2001)");
            TestEnvironment.Sql("INSERT INTO ca_puntoAcceso VALUES (365, 'Puerta Sur', 101, 2001)");
            TestEnvironment.Sql("INSERT INTO ca_registro VALUES (0, 'fechaEnvio', @p0)", Now());
            TestEnvironment.Sql("INSERT INTO ca_registro VALUES (1, 'fechaRecepcion', @p0)", Now());
            // ECI session 7 belongs to session 2001 and 8 to session 3001, both starting at count
            // 0; session 3001 has no gate row here.
            TestEnvironment.Sql("INSERT INTO ca_eci VALUES (2001, 7, 0)");
            TestEnvironment.Sql("INSERT INTO ca_eci VALUES (3001, 8, 0)");
            // Each entry is ticket:gate:status, so tickets 11 to 13 are at gate 364 and 14 to 16
            // at gate 365, all unused (1) except 16, which is used (8).
            foreach (var t in new[] { "11:364:1", "12:364:1", "13:364:1", "14:365:1", "15:365:1", "16:365:8" })
            {
                string[] f = t.Split(':');
                // The code is the 12-character prefix plus the suffix, e.g. "11" gives
                // 20010000000011. Only the used ticket gets a date and a 1 in the last column; the
                // others get NULL and 0.
                TestEnvironment.Sql("INSERT INTO ca_localidad VALUES (@p0, @p1, 101, 2001, 0, 0, 'Platea', 'F', '12', @p2, @p3, '', @p4)",
                    "200100000000" + f[0], int.Parse(f[1]), int.Parse(f[2]), f[2] == "8" ? (object)"2026-12-12T20:15:00" : DBNull.Value, f[2] == "8" ? 1 : 0);
            }
        }

        public void Dispose()
        {
            // Stops further passes first, so no new pass can take the lock while the loop below
            // waits.
            _context.SyncDB.disableSync();
            // Wait out a pass still running (the last one on leaving, or a timer's), before the next
            // test makes the database anew; the pass may be waiting on this thread to show its status.
            object locker = typeof(SyncDB).GetField("_locker", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Tries with a 50 ms timeout and pumps messages between tries, so a pass blocked on
            // this thread can finish and release the lock.
            while (!System.Threading.Monitor.TryEnter(locker, 50))
                Application.DoEvents();
            // Released at once; taking the lock only proved that no pass was running.
            System.Threading.Monitor.Exit(locker);
            // Copied with ToList because disposing a form removes it from OpenForms during the
            // loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
            EndWedgesStartedSince(_processesBefore);
            // The false argument means no exception when the key is already gone.
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"Software\Pellavan", false);
            _kernel.Dispose();
            // Stopped last, after any sync pass that might still call it has been waited out.
            _server.Stop();
        }

        [Fact]
        public void Barcode_ValidWrongGateUsedUnknown_AndTheHeader()
        {
            // Unchecking Puerta Sur leaves only Puerta Norte (364), so tickets 11 to 13 can pass
            // and 14 to 16 are at an unselected gate.
            EntradaForm form = OpenAccessControl("Puerta Sur");
            Assert.Equal("Concierto_Primavera", Field<Label>(form, "labelEvent").Text);
            Assert.Equal("14/12/2026 - 21:00", Field<Label>(form, "labelSesion").Text);
            // Read as a baseline instead of assuming the screen starts at zero.
            int counter = Counter(form);

            Assert.Equal("pictureBoxResultOk", Scan(form, "20010000000011"));
            Assert.Equal("20010000000011", Field<Label>(form, "labelIdTicket").Text);
            Assert.Equal(counter + 1, Counter(form));
            // The scan writes the row at once: status 8, this terminal and an update time.
            Assert.Equal(1L, Count("estado = 8 AND terminalAct = @p1 AND fechaActualizacion IS NOT NULL", "20010000000011", Terminal));

            // 15 is unused at the gate left unchecked.
            Assert.Equal("pictureBoxResultAlertaPuerta", Scan(form, "20010000000015"));
            Assert.Equal(1L, Count("estado = 1", "20010000000015"));

            // Used here a moment ago, and used on the 12th at 20:15: the day and time come from the row.
            Assert.Equal("pictureBoxResultAlerta", Scan(form, "20010000000011"));
            Assert.Equal(TestEnvironment.Sql("SELECT fechaActualizacion FROM ca_localidad WHERE idLocalidad = '20010000000011'"), Field<string>(form, "fechaAct"));
            Assert.Equal("pictureBoxResultAlerta", Scan(form, "20010000000016"));
            Assert.Equal("12/12/2026 - 20:15", Utils.getFormattedDatetime(Field<string>(form, "fechaAct")));
            // Used, with no date: none shows.
            TestEnvironment.Sql("INSERT INTO ca_localidad VALUES ('20010000000017', 364, 101, 2001, 0, 0, 'Platea', 'F', '13', 8, NULL, '', 1)");
            Assert.Equal("pictureBoxResultAlerta", Scan(form, "20010000000017"));
            Assert.Null(Field<string>(form, "fechaAct"));

            // An unknown code of the right length shows the red result and still names the ticket,
            // but it adds nothing to the counter.
            Assert.Equal("pictureBoxResultMal", Scan(form, "20019999999999"));
            Assert.Equal("20019999999999", Field<Label>(form, "labelIdTicket").Text);
            Assert.Equal(counter + 1, Counter(form));
        }

        [Fact]
        public void Eci_CountsASessionOfASelectedGate_AndRejectsAnother()
        {
            EntradaForm form = OpenAccessControl();

            // Characters 4-5 are the ECI session: 07 is session 2001, 08 is 3001 (no gate selected).
            Assert.Equal("pictureBoxResultOk", Scan(form, "100007000000000"));
            Assert.Equal("pictureBoxResultMal", Scan(form, "100008000000000"));

            // Only the count of the accepted ECI session moves; [count] is bracketed to keep it
            // from being read as the SQL function.
            Assert.Equal(1L, Convert.ToInt64(TestEnvironment.Sql("SELECT [count] FROM ca_eci WHERE idSesionEci = 7")));
            Assert.Equal(0L, Convert.ToInt64(TestEnvironment.Sql("SELECT [count] FROM ca_eci WHERE idSesionEci = 8")));
        }

        [Fact]
        public void Qr_AllValidAreUsedAndCounted_ARepeatedTicketOnce_AMixChangesNothing()
        {
            EntradaForm form = OpenAccessControl();
            // Down switches to QR mode, which must also leave the wedge running, listed here under
            // its Windows CE style path.
            PressKey(form, Keys.Down);
            Assert.True(Field<bool>(form, "QRMode"));
            Assert.Contains(ProcessCE.GetProcesses(), p => p.FullPath == "\\Program Files\\Power Tools\\ScanManWedge.exe");
            int counter = Counter(form);

            // 28 characters are read as two 14-character tickets, 12 and 13. The label shows how
            // many tickets were let in, and the counter rises by two.
            Assert.Equal("pictureBoxQrOk", Scan(form, "2001000000001220010000000013"));
            Assert.Equal("2", Field<Label>(form, "labelIdTicket").Text);
            Assert.Equal(counter + 2, Counter(form));
            Assert.Equal(2L, Convert.ToInt64(TestEnvironment.Sql("SELECT COUNT(*) FROM ca_localidad WHERE idLocalidad IN (@p0, @p1) AND estado = 8", "20010000000012", "20010000000013")));

            // 14 is unused, 12 is now used.
            Assert.Equal("pictureBoxQrAlert", Scan(form, "2001000000001420010000000012"));
            // "1 / 2" means one of the two tickets is usable. The whole code is refused, so 14
            // stays unused and the counter does not move.
            Assert.Equal("1 / 2", Field<Label>(form, "labelIdTicket").Text);
            Assert.Equal(counter + 2, Counter(form));
            Assert.Equal(1L, Count("estado = 1", "20010000000014"));

            // The same ticket three times in one code is one ticket: one person, counted once.
            Assert.Equal("pictureBoxQrOk", Scan(form, "200100000000112001000000001120010000000011"));
            Assert.Equal("1", Field<Label>(form, "labelIdTicket").Text);
            Assert.Equal(counter + 3, Counter(form));
        }

        [Fact]
        public void AnyOtherLength_IsRejected_AndTheBoxIsCleared()
        {
            EntradaForm form = OpenAccessControl();

            // 13 characters is neither a ticket (14) nor an ECI code (15).
            Assert.Equal("pictureBoxResultMal", Scan(form, "2001000000001"));
            PressKey(form, Keys.Down);
            // In QR mode, 18 characters is not a whole number of 14-character tickets.
            Assert.Equal("pictureBoxResultMal", Scan(form, "200100000000112001"));
            Assert.Equal("", Field<TextBox>(form, "textBoxBarcode").Text);
        }

        [Fact]
        public void Sync_WhileOpen_SendsTheValidationsAndReceivesOtherTerminalsChanges()
        {
            // Set before the screen opens so that its sync timer runs every 300 ms.
            _context.ApplicationConfiguration.Synchronization.TimerPeriod = 300;
            EntradaForm form = OpenAccessControl();

            Scan(form, "20010000000011");
            // Sent straight to the server as terminal T2, so this terminal must receive it as a
            // changed ticket.
            Upload("T2", "20010000000014", 365);

            // updateR2 = 1 on ticket 11 stands for its validation having been sent; status 8 with
            // updateR2 = 1 on ticket 14 stands for T2's change having arrived.
            WaitFor(() => Count("updateR2 = 1", "20010000000011") == 1 && Count("estado = 8 AND updateR2 = 1", "20010000000014") == 1);
            // Server log lines are time;terminal;code;gate;estado;fecha;result, so this matches
            // ticket 11 uploaded as used at gate 364.
            Assert.Contains(";" + Terminal + ";20010000000011;364;8;", File.ReadAllText(_server.LogFile));
            Assert.False(form.IsDisposed);
        }

        /// <summary>
        /// The report and the ticket information, opened from settings and closed, leave nothing
        /// behind on the event bus that stops the synchronisation.
        /// </summary>
        [Fact]
        public void Sync_AfterTheReportAndTheTicketInfoWereOpenedFromSettings_StillSendsTheValidations()
        {
            _context.ApplicationConfiguration.Synchronization.TimerPeriod = 300;
            // The gear picture on the sessions screen opens settings.
            Click(Field<PictureBox>(SignIn(), "pictureConfig"));
            ConfigForm settings = Application.OpenForms.OfType<ConfigForm>().Single();
            // The report and ticket info screens open modally, so PerformClick blocks until they
            // close. This timer ticks inside their message loop and exits any modal
            // TranslatableForm, which lets each click return.
            using (var closer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                closer.Tick += (sender, e) => Application.OpenForms.OfType<TranslatableForm>().Where(f => f.Modal).ToList().ForEach(f => f.Exit());
                closer.Start();
                Field<Button>(settings, "buttonInforme").PerformClick();
                Field<Button>(settings, "buttonInfoEntrada").PerformClick();
            }
            // The gear on settings returns to the sessions screen; that screen's second menu item
            // then opens access control.
            Click(Field<PictureBox>(settings, "pictureConfig"));
            Application.OpenForms.OfType<EventView>().Single().Menu.MenuItems[1].PerformClick();
            Application.DoEvents();

            Scan(Application.OpenForms.OfType<EntradaForm>().Single(), "20010000000011");

            // Passes only if sync still uploads after those screens have opened and closed.
            WaitFor(() => File.Exists(_server.LogFile) && File.ReadAllText(_server.LogFile).Contains(";" + Terminal + ";20010000000011;364;8;"));
        }

        [Fact]
        public void Leaving_StopsTheTimer_SyncsOnceMore_ReturnsToSessions_AndTheCounterSurvives()
        {
            EntradaForm form = OpenAccessControl();
            // The timer's first pass runs at once; the next would be a minute later.
            WaitFor(() => _requests.ToString().Contains("changedTickets"));
            Scan(form, "20010000000012");
            string counter = Field<Label>(form, "labelCounter").Text;

            // The gear on access control leaves the screen.
            Click(Field<PictureBox>(form, "pictureConfig"));

            // Read by reflection: leaving the screen must clear SyncDB's timer field.
            Assert.Null(Field<System.Threading.Timer>(_context.SyncDB, "threadingTimer"));
            // Only the final pass made on leaving can upload this validation, since the timer is
            // gone.
            WaitFor(() => File.Exists(_server.LogFile) && File.ReadAllText(_server.LogFile).Contains("20010000000012"));
            Assert.True(form.IsDisposed);
            EventView sessions = Application.OpenForms.OfType<EventView>().Single();

            sessions.Menu.MenuItems[1].PerformClick();
            EntradaForm again = Application.OpenForms.OfType<EntradaForm>().Single();
            // The count shown survives closing and reopening the screen.
            Assert.Equal(counter, Field<Label>(again, "labelCounter").Text);
        }

        /// <summary>
        /// The earlier screens of the BelleVia exe, on this 1024-pixel screen (their Big pictures).
        /// </summary>
        [Fact]
        public void Earlier_AccessControl_EciOfNoNumberIsRejected_QrShowsTheQrBoxes()
        {
            // The local user's saved gates are 364 and 365 of session 2001.
            Form form = OpenEarlier("EntradaForm", 364, 365);

            // 15 characters make it an ECI code, but "ab" stands where the ECI session number
            // goes.
            Assert.Equal("pictureBoxResultMal", Scan(form, "1000ab000000000"));

            PressKey(form, Keys.Down);
            Assert.Equal("pictureBoxQrOk", Scan(form, "2001000000001220010000000013"));
            Assert.Equal("pictureBoxQrAlert", Scan(form, "2001000000001420010000000012"));
        }

        [Fact]
        public void Earlier_Info_QrShowsTheQrBoxes_AValidTicketItsBox()
        {
            Form form = OpenEarlier("InfoForm");

            PressKey(form, Keys.Down);
            Assert.Equal("pictureBoxQrOk", Scan(form, "2001000000001220010000000013"));
            // A single used ticket read in QR mode still shows the QR alert.
            Assert.Equal("pictureBoxQrAlert", Scan(form, "20010000000016"));
            Assert.Equal("pictureBoxQrAlert", Scan(form, "2001000000001620010000000012"));

            // Up returns to barcode mode.
            PressKey(form, Keys.Up);
            Assert.Equal("pictureBoxResultOk", Scan(form, "20010000000011"));
        }

        [Fact]
        public void Earlier_Sessions_TickTheSavedGatesOfEverySession()
        {
            // A gate of the other session, which is left unsaved.
            TestEnvironment.Sql("INSERT INTO ca_puntoAcceso VALUES (366, 'Puerta Este', 102, 3001)");
            Form form = OpenEarlier("EventsForm", 364);

            // Boxes are named cBoxAP_gate_event_session; only 364 is saved, so only its box is
            // ticked.
            Assert.True(Find<CheckBox>(form, "cBoxAP_364_101_2001").Checked);
            Assert.False(Find<CheckBox>(form, "cBoxAP_365_101_2001").Checked);
            Assert.False(Find<CheckBox>(form, "cBoxAP_366_102_3001").Checked);
        }

        // --- Helpers -----------------------------------------------------------------------

        /// <summary>
        /// An earlier screen of the BelleVia exe (internal there, so made by reflection) for a local user whose
        /// saved gates of session 2001 are the given ones. Its texts come from the Ui strings, as the
        /// resources its Load reads are not in the exe.
        /// </summary>
        private static Form OpenEarlier(string screen, params int[] gates)
        {
            Assembly exe = typeof(BaseForm).Assembly;
            Type globals = exe.GetType("BelleVia.GlobalVar");
            // The exe's own BelleVia.GlobalVar, reached by reflection.
            globals.GetProperty("IsLocalUser").SetValue(null, true);
            var selection = (System.Collections.IList)globals.GetProperty("AccessPointSelection").GetValue(null);
            // Cleared first because the list is static and may still hold an earlier test's gates.
            selection.Clear();
            foreach (int gate in gates)
                selection.Add(Activator.CreateInstance(exe.GetType("BelleVia.AccessPoint"), gate, "", 101, 2001));
            // Fills BaseForm's static literal with the Ui strings in the invariant culture.
            typeof(BaseForm).GetField("literal", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null,
                BelleVia.Localization.Resources.Ui.ResourceManager.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, true));
            // The true argument lets Activator use a non-public constructor.
            var form = (Form)Activator.CreateInstance(exe.GetType("BelleVia." + screen), true);
            // Removal needs a delegate equal to the subscribed one, meaning the same method bound
            // to this form; after that, BaseForm_Load does not run on Show.
            form.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form,
                typeof(BaseForm).GetMethod("BaseForm_Load", BindingFlags.NonPublic | BindingFlags.Instance));
            form.Show();
            return form;
        }

        /// <summary>Signs in against the server, leaves the named gates unchecked and opens access control.</summary>
        private EntradaForm OpenAccessControl(params string[] uncheckedGates)
        {
            EventView sessions = SignIn();
            // Gates are the check boxes on panelListado, matched by their text.
            foreach (CheckBox gate in sessions.Controls.Find("panelListado", true)[0].Controls.OfType<CheckBox>().Where(c => uncheckedGates.Contains(c.Text)))
                gate.Checked = false;
            // The second menu item opens access control; DoEvents lets the screen finish opening
            // before it is looked up.
            sessions.Menu.MenuItems[1].PerformClick();
            Application.DoEvents();
            return Application.OpenForms.OfType<EntradaForm>().Single();
        }

        /// <summary>Signs in against the server; returns the sessions screen.</summary>
        private EventView SignIn()
        {
            var viewContext = _kernel.Get<ViewContext>();
            var login = new LoginView(viewContext);
            // Not stored: the test only needs the presenter built with the view before the click.
            new LoginPresenter(viewContext, _context.RestClientContext, _context.RestClientFactory, _context.DeviceService, _context.SyncDB, login);
            login.Show();
            login.Username = "maria";
            login.Password = "secreto";
            login.Controls.Find("buttonEnter", true).OfType<Button>().Single().PerformClick();
            // Lets the sign-in finish and the sessions screen open before it is looked up.
            Application.DoEvents();
            return Application.OpenForms.OfType<EventView>().Single();
        }

        /// <summary>
        /// What the wedge does: the code into the box, then Enter. Returns the result picture shown
        /// ("Big" dropped), after checking the box was cleared.
        /// </summary>
        private static string Scan(Form form, string code)
        {
            TextBox box = Field<TextBox>(form, "textBoxBarcode");
            box.Text = code;
            // Invokes the protected OnKeyPress, which raises KeyPress as if Enter were typed.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyPressEventArgs('\r') });
            // Every scan, accepted or refused, must leave the box empty for the next one.
            Assert.Equal("", box.Text);
            // The earlier screens of the BelleVia exe hold their pictures on the form itself.
            PictureBox shown = form.Controls.Find("panel1", true).DefaultIfEmpty(form).First().Controls.OfType<PictureBox>()
                .SingleOrDefault(p => p.Visible && (p.Name.StartsWith("pictureBoxResult") || p.Name.StartsWith("pictureBoxQr")));
            // Null when no picture is visible; for example, pictureBoxResultOkBig comes back as
            // pictureBoxResultOk.
            return shown == null ? null : shown.Name.Replace("Big", "");
        }

        private static int Counter(Form form)
        {
            // labelCounter must hold a plain integer, or the parse throws.
            return int.Parse(Field<Label>(form, "labelCounter").Text);
        }

        /// <summary>Rows of the ticket @p0 that match the condition.</summary>
        private static long Count(string condition, params object[] values)
        {
            // The ticket code is @p0, and the condition may use @p1 onwards, e.g.
            // Count("terminalAct = @p1", code, Terminal).
            return Convert.ToInt64(TestEnvironment.Sql("SELECT COUNT(*) FROM ca_localidad WHERE idLocalidad = @p0 AND (" + condition + ")", values));
        }

        /// <summary>A validation uploaded to the server by another terminal.</summary>
        private void Upload(string terminal, string code, int gate)
        {
            using (var client = new WebClient())
            {
                client.Headers["Authorization"] = "OB_HMAC x";
                client.Headers["OB_Date"] = Now();
                client.Headers["OB_Terminal"] = terminal;
                client.UploadData("http://127.0.0.1:" + _server.Port + "/updateTickets", System.Text.Encoding.UTF8.GetBytes(
                    "TR;2;" + Now() + "\nEV;101;2001;;;\nST;" + code + ";" + gate + ";8;" + Now() + ";;;;;\n"));
            }
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Up to 100 tries 100 ms apart, about ten seconds, pumping messages so that work
            // queued to the UI thread can run.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            // Checked once more so that a timeout fails the test with the condition still false.
            Assert.True(condition());
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss");
        }

    }
}
