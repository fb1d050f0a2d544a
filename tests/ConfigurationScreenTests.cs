/*
 * Drives the configuration screen end to end through its real controls. Each test builds the form
 * over a fresh kernel and database with OpenConfigForm, then clicks its buttons or menu items.
 * Before each click it queues answers in a DialogDriver for the modal windows that click will
 * open. The driver's timer ticks inside those modal loops, hands each modal to the oldest queued
 * step, and records message texts, captions and button sets for the test to assert on. Results are
 * checked by counting rows through TestEnvironment.Sql and by finding which new forms are open.
 * Dispose undoes what a test started: new forms, the server, the kernel, temporary files and new
 * processes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelleVia.Configuration;
using BelleVia.Data;
using BelleVia.Ui.Views;
using Microsoft.Win32;
using Ninject;
using TicketServerStandIn;
using Xunit;
using static BelleVia.Tests.TestEnvironment;

namespace BelleVia.Tests
{
    /// <summary>
    /// The configuration screen behind the licence: ConfigForm made from the program's
    /// kernel, the ticketing server stand-in, .dat files and a database made here. Message boxes,
    /// the file dialog and the modal report and ticket screens are answered by a DialogDriver.
    /// </summary>
    [Collection("WinForms")]
    public class ConfigurationScreenTests : IDisposable
    {
        /// <summary>
        /// Forms already open when this instance is made; Dispose and OpenForm subtract them so
        /// that only forms the test opened are disposed or found.
        /// </summary>
        private readonly List<Form> _formsBefore = Application.OpenForms.Cast<Form>().ToList();
        private readonly List<string> _tempFiles = new List<string>();
        /// <summary>
        /// Process snapshot handed to EndWedgesStartedSince, so that only processes begun during
        /// this test are ended.
        /// </summary>
        private readonly string[] _processesBefore = RunningProcesses();
        /// <summary>
        /// Stays null in tests that pass no server to OpenConfigForm, which is why Dispose checks
        /// it.
        /// </summary>
        private TicketServer _server;
        private StandardKernel _kernel;
        private DialogDriver _dialogs;

        /// <summary>
        /// The driver is stopped first so that its timer cannot tick while the forms below are
        /// being disposed.
        /// </summary>
        public void Dispose()
        {
            if (_dialogs != null)
                _dialogs.Dispose();
            // ToList copies the set first, because disposing a form changes Application.OpenForms
            // while it would still be enumerated.
            foreach (Form form in Application.OpenForms.Cast<Form>().Except(_formsBefore).ToList())
                form.Dispose();
            if (_server != null)
                _server.Stop();
            if (_kernel != null)
                _kernel.Dispose();
            foreach (string file in _tempFiles)
                File.Delete(file);
            EndWedgesStartedSince(_processesBefore);
        }

        // ---- Job 1: online load ----

        [Fact]
        public void OnlineLoad_StoresTheCheckedSessionAndReturnsToTheSessionsScreen()
        {
            // The assignment inside the argument keeps the server in _server, so Dispose stops it.
            ConfigForm form = OpenConfigForm(_server = TestEnvironment.StartServer());
            // An older session, 9999, is stored before the load; the assertions below show that
            // the load removed it.
            Execute("INSERT INTO ca_evento VALUES (999, 9999, '2015-03-28T21:00:00', 'Viejo', 'Vieja')");
            Execute("INSERT INTO ca_localidad (idLocalidad, idEvento, idSesion, estado) VALUES ('99990000000001', 999, 9999, 1)");

            // The search fills the cBoxSesion array with one check box per session the server
            // offers.
            Click(form, "buttonBuscarEventos");
            CheckBox[] sessions = Field<CheckBox[]>(form, "cBoxSesion");
            // Both sessions of the data file fall within the 15 days, sorted by date.
            Assert.Equal(new[] { "Sesion noche", "Sesion tarde" }, sessions.Select(c => c.Text).ToArray());
            // Index 0 is "Sesion noche", as the sorted order just asserted shows.
            sessions[0].Checked = true;

            // Two message boxes are expected in order: Yes confirms the load, then OK closes the
            // closing message, which is why Messages[1] is that message.
            _dialogs.Expect(DialogDriver.Answer(DialogResult.Yes), DialogDriver.Answer(DialogResult.OK));
            Field<MenuItem>(form, "menuItemCargar").PerformClick();
            // An empty queue proves that both expected boxes actually appeared.
            Assert.Empty(_dialogs.Pending);
            Assert.Equal(form.ResourceSet.GetString("CONFIG_FORM_EVENT_LOAD_MESSAGE", true), _dialogs.Messages[1]);

            Assert.Equal(0, Count("SELECT COUNT(*) FROM ca_localidad WHERE idSesion = 9999"));
            // All 6 stored tickets belong to session 2001, with no terminal, no update flag and no
            // access date yet.
            Assert.Equal(6, Count("SELECT COUNT(*) FROM ca_localidad"));
            Assert.Equal(6, Count("SELECT COUNT(*) FROM ca_localidad WHERE idEvento = 101 AND idSesion = 2001 AND terminalAct = '' AND updateR2 = 0 AND fechaActualizacion IS NULL"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM ca_localidad WHERE idLocalidad = '20010000000013' AND idPuntoAcceso = 364 AND idPromocion = 7 AND nombreSector = 'Platea' AND fila = 'G' AND columna = '1' AND estado = 1"));
            // A ticket in state 4 keeps that state when stored.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM ca_localidad WHERE idLocalidad = '20010000000016' AND estado = 4"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM ca_evento WHERE idEvento = 101 AND idSesion = 2001 AND nombreSesion = 'Sesion noche'"));
            // Only one event row remains, so the old event 999 was removed along with its tickets.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM ca_evento"));
            Assert.Equal(2, Count("SELECT COUNT(*) FROM ca_puntoAcceso WHERE idEvento = 101 AND idSesion = 2001"));
            Assert.Equal(2, Count("SELECT COUNT(*) FROM ca_registro WHERE fecha IS NOT NULL"));

            // A successful load closes ConfigForm and leaves an EventView that shows the session
            // and its door.
            Assert.True(form.IsDisposed);
            EventView eventView = OpenForm<EventView>();
            Assert.Contains("Sesion noche", Texts(eventView));
            Assert.Contains("Puerta Norte", Texts(eventView));
        }

        [Fact]
        public void OnlineLoad_StoresASessionOfMoreThanOneBatchOfTickets()
        {
            // 2500 tickets: two full batches of 1000 and the rest.
            var data = new List<string> { "evento;101;Concierto", "sesion;101;2001;1;21:00;Sesion noche", "puerta;2001;364;Norte" };
            // Codes run from 20010000000000 to 20010000002499; even indexes get state 1 and odd
            // ones state 8, so 1250 of each.
            for (int i = 0; i < 2500; i++)
                data.Add("entrada;2001;" + (20010000000000L + i) + ";364;" + (i % 2 == 0 ? 1 : 8) + ";;;Platea;F;" + i);
            _server = new TicketServer();
            // Each TicketServer listens on a free port, reads the data file and logs to its own
            // file.
            _server.Start(FreePort(), TempFile(".txt", data.ToArray()), TempFile(".log"));
            ConfigForm form = OpenConfigForm(_server);
            Click(form, "buttonBuscarEventos");
            Field<CheckBox[]>(form, "cBoxSesion")[0].Checked = true;

            _dialogs.Expect(DialogDriver.Answer(DialogResult.Yes), DialogDriver.Answer(DialogResult.OK));
            Field<MenuItem>(form, "menuItemCargar").PerformClick();

            // All 2500 rows arrive, so the batches are joined and none is lost or stored twice.
            Assert.Equal(2500, Count("SELECT COUNT(*) FROM ca_localidad"));
            // Tickets already validated on the server are not sent back by this terminal.
            Assert.Equal(1250, Count("SELECT COUNT(*) FROM ca_localidad WHERE estado = 8 AND updateR2 = 1"));
        }

        [Fact]
        public void Load_WithNothingChecked_SaysSo_AndCancelGoesBackToTheButtons()
        {
            _server = TestEnvironment.StartServer();
            // Every request the server receives is written to this writer, so the test can see
            // which paths the form called.
            var requests = new StringWriter();
            _server.Trace = requests;
            ConfigForm form = OpenConfigForm(_server);
            Click(form, "buttonBuscarEventos");

            _dialogs.Expect(DialogDriver.Answer(DialogResult.OK));
            Field<MenuItem>(form, "menuItemCargar").PerformClick();
            // Exactly one message is shown, and no tickets request follows, so the form checks the
            // selection before asking the server.
            Assert.Equal(new[] { form.ResourceSet.GetString("CONFIG_FORM_EVENT_LOAD_NOT_SELECTED_MESSAGE", true) }, _dialogs.Messages);
            Assert.DoesNotContain("/tickets", requests.ToString());

            // Cancel at this point returns to the search button instead of closing the form,
            // unlike Cancel_OutsideThePicker.
            Field<MenuItem>(form, "menuItemCancelar").PerformClick();
            Assert.False(form.IsDisposed);
            Assert.True(Field<Button>(form, "buttonBuscarEventos").Visible);
            Assert.False(Field<MenuItem>(form, "menuItemCargar").Enabled);
        }

        [Fact]
        public void Search_AnsweredWithError500_SaysThereIsNothingAvailable()
        {
            // The only session is 40 days ahead, so eventsSearch finds none and answers 500.
            string data = TempFile(".txt", "evento;101;Lejano", "sesion;101;2001;40;21:00;Sesion lejana");
            // With this data file, the search finds nothing within its range.
            _server = new TicketServer();
            _server.Start(FreePort(), data, TempFile(".log"));
            ConfigForm form = OpenConfigForm(_server);

            _dialogs.Expect(DialogDriver.Answer(DialogResult.OK));
            Click(form, "buttonBuscarEventos");
            // The message box is the only modal, and the search button stays visible for another
            // search.
            Assert.Equal(new[] { form.ResourceSet.GetString("CONFIG_FORM_NO_EVENTS_AVAILABLE") }, _dialogs.Messages);
            Assert.True(Field<Button>(form, "buttonBuscarEventos").Visible);
        }

        [Fact]
        public void Search_WithTheServerDown_OffersRetryOrCancel()
        {
            // No server is started, so the search cannot connect.
            ConfigForm form = OpenConfigForm(null);

            // Retry is the only answer queued; if a second box appeared, it would stay unanswered
            // until the driver's timeout.
            _dialogs.Expect(DialogDriver.Answer(DialogResult.Retry));
            Click(form, "buttonBuscarEventos");
            Assert.Empty(_dialogs.Pending);
            // Buttons[0] is the set ButtonsOf inferred from the box's button texts.
            Assert.Equal(MessageBoxButtons.RetryCancel, _dialogs.Buttons[0]);
            // Retry leaves the screen as it was, for another try.
            Assert.False(form.IsDisposed);
            Assert.True(Field<Button>(form, "buttonBuscarEventos").Visible);
        }

        // ---- Job 2: file load ----

        [Fact]
        public void FileLoad_EmptiesTheTablesAndImportsTheDatFile_SeatsTakeTheirEventLine_AndMayLackAPromotion()
        {
            // Each asiento line follows the evento line it belongs to; the last seat leaves its
            // promotion and discount fields empty.
            string file = TempFile(".dat",
                "header;0;2015-03-24T12:55:46",
                "evento;101;2001;20150328 2100;Concierto de Primavera;Sesion noche",
                "puntoAcceso;364;Puerta Norte",
                "asiento;00000000230809;364;1;;0;0;Platea;F;12",
                "evento;102;2010;20150402 2030;Teatro Clasico;Estreno",
                "puntoAcceso;370;Puerta Principal",
                "asiento;00000000230810;370;8;2015-03-24T12:00:00;0;0;Patio;A;1",
                "asiento;00000000230811;370;1;;;;Patio;A;2");
            ConfigForm form = OpenConfigForm(null);
            // This row must be gone after the import, since only the file's 3 seats remain.
            Execute("INSERT INTO ca_localidad (idLocalidad, idEvento, idSesion, estado) VALUES ('99990000000001', 999, 9999, 1)");

            // Yes confirms, PickFile answers the file dialog, and OK closes the closing message.
            // PickFile records nothing, so Captions[1] is that last box.
            _dialogs.Expect(DialogDriver.Answer(DialogResult.Yes), DialogDriver.PickFile(file), DialogDriver.Answer(DialogResult.OK));
            Click(form, "buttonArchivo");
            Assert.Empty(_dialogs.Pending);
            Assert.Equal(form.ResourceSet.GetString("CONFIG_FORM_FILE_LOAD_TITLE", true), _dialogs.Captions[1]);

            Assert.Equal(3, Count("SELECT COUNT(*) FROM ca_localidad"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM ca_localidad WHERE idLocalidad = '00000000230809' AND idEvento = 101 AND idSesion = 2001 AND idPuntoAcceso = 364"));
            // No promotion and no discount: 0, as the online load stores them.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM ca_localidad WHERE idLocalidad = '00000000230811' AND idPromocion = 0 AND idDescuento = 0 AND idSesion = 2010"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM ca_localidad WHERE idLocalidad = '00000000230810' AND idEvento = 102 AND idSesion = 2010 AND estado = 8"));
            // The evento line's compact date and time are stored in ISO form.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM ca_evento WHERE idEvento = 102 AND idSesion = 2010 AND fechaSesion = '2015-04-02T20:30:00'"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM ca_puntoAcceso WHERE idPuntoAcceso = 370 AND idEvento = 102 AND idSesion = 2010"));
            Assert.True(form.IsDisposed);
            Assert.Contains("Teatro Clasico", Texts(OpenForm<EventView>()));
        }

        [Fact]
        public void FileLoad_WithALineTheParserRejects_ShowsTheError()
        {
            // The seat's access point field is not a number, which is the line the parser rejects.
            string file = TempFile(".dat",
                "evento;101;2001;20150328 2100;Concierto de Primavera;Sesion noche",
                "asiento;00000000230809;PUERTA;1;;0;0;Platea;F;12");
            ConfigForm form = OpenConfigForm(null);

            _dialogs.Expect(DialogDriver.Answer(DialogResult.Yes), DialogDriver.PickFile(file), DialogDriver.Answer(DialogResult.OK));
            Click(form, "buttonArchivo");
            Assert.Empty(_dialogs.Pending);
            // The second message box carries the file error caption instead of the load title.
            Assert.Equal(form.ResourceSet.GetString("ERROR_FILE_LOAD_TITLE", true), _dialogs.Captions[1]);
            // No seat is stored, and ConfigForm stays open after the error.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM ca_localidad"));
            Assert.False(form.IsDisposed);
        }

        // ---- Job 3: report ----

        [Fact]
        public void Report_CountsPerSessionTheTicketsThisTerminalValidated_AndTheEciCount()
        {
            ConfigForm form = OpenConfigForm(null);
            // Only tickets whose terminal equals this device id count as validated here.
            string deviceId = _kernel.Get<IDeviceService>().getDeviceId();
            Execute("INSERT INTO ca_evento VALUES (101, 2001, '2015-03-28T21:00:00', 'Concierto de Primavera', 'Sesion noche')");
            Execute("INSERT INTO ca_evento VALUES (101, 2002, '2015-03-29T18:00:00', 'Concierto de Primavera', 'Sesion tarde')");
            Execute("INSERT INTO ca_evento VALUES (102, 2010, '2015-04-02T20:30:00', 'Teatro Clasico', 'Estreno')");
            // Session 2001: two tickets in state 8 from this terminal count. One from another
            // terminal and one in state 1 do not, so its counter reads 2.
            AddTicket("20010000000011", 2001, 8, deviceId);
            AddTicket("20010000000012", 2001, 8, deviceId);
            AddTicket("20010000000013", 2001, 8, "OTRO" + deviceId);
            AddTicket("20010000000014", 2001, 1, deviceId);
            // Session 2002 has one ticket that is not validated, so it shows 0, plus the ECI count
            // of 5 inserted next.
            AddTicket("20020000000021", 2002, 1, deviceId);
            Execute("INSERT INTO ca_eci (idSesion, idSesionEci, [count]) VALUES (2002, 900, 5)");

            string[] headers = null, counters = null;
            InformeForm informe = null;
            // The report screen is read inside its own modal loop and then closed with Exit, so
            // that Click can return.
            _dialogs.Expect(DialogDriver.On<InformeForm>(f =>
            {
                informe = f;
                Control[] labels = Descendants(f).OfType<Label>().ToArray();
                headers = labels.Where(l => l.Name.StartsWith("lbEvent")).Select(l => l.Text).ToArray();
                counters = labels.Where(l => l.Name.StartsWith("lblCounter")).Select(l => l.Text).ToArray();
                f.Exit();
            }));
            Click(form, "buttonInforme");
            Assert.Empty(_dialogs.Pending);

            string validadas = informe.ResourceSet.GetString("VALIDADAS", true);
            string eci = informe.ResourceSet.GetString("VALIDADAS_ECI", true);
            // One header per event: sessions 2001 and 2002 share event 101, so three counters sit
            // under two headers. Session 2010 has no tickets and shows 0.
            Assert.Equal(new[] { "Concierto de Primavera", "Teatro Clasico" }, headers);
            Assert.Equal(new[] { validadas + " 2", validadas + " 0\n" + eci + " 5", validadas + " 0" }, counters);
        }

        // ---- Job 4: ticket information ----

        [Fact]
        public void TicketInfo_ShowsAValidTicketWithItsSessionAndSeat_ThenClosesItself()
        {
            ConfigForm form = OpenConfigForm(null);
            AddInfoData();

            // Scan opens the information screen, reads what it shows for the code, and waits for
            // it to close itself.
            Dictionary<string, object> shown = Scan(form, "20010000000011");

            Assert.Equal("pictureBoxResultOk", shown["result"]);
            Assert.Equal("Concierto de Primavera", shown["tituloEvento"]);
            Assert.Equal("Sesion noche", shown["nombreSesion"]);
            Assert.Equal("2015-03-28T21:00:00", shown["fechaSesion"]);
            Assert.Equal(new object[] { "Platea", "F", "12" }, new[] { shown["sector"], shown["fila"], shown["columna"] });
        }

        [Fact]
        public void TicketInfo_TellsAUsedTicketWithItsAccessDate_ADisabledOne_AndAnUnknownCode()
        {
            ConfigForm form = OpenConfigForm(null);
            AddInfoData();
            // The empty terminal argument means no terminal has recorded this ticket.
            AddTicket("20010000000015", 2001, 4, "");

            // Ticket 12 was stored by AddInfoData in state 8 with an access date, so it reads as
            // used.
            Dictionary<string, object> used = Scan(form, "20010000000012");
            Assert.Equal("pictureBoxResultAlerta", used["result"]);
            Assert.Equal("2015-03-28T21:40:00", used["fechaAct"]);

            // State 4 (disabled) is an alert too, as in QR mode.
            Assert.Equal("pictureBoxResultAlerta", Scan(form, "20010000000015")["result"]);

            // A code that is not in the table gives the "Mal" result.
            Assert.Equal("pictureBoxResultMal", Scan(form, "20019999999999")["result"]);
        }

        [Fact]
        public void TicketInfo_DownSwitchesToQrMode_WhichLooksUpEveryCodeOfTheScan_UpSwitchesBack()
        {
            ConfigForm form = OpenConfigForm(null);
            AddInfoData();
            bool qrAfterDown = false, barcodeAfterUp = false;
            string count = null, shownBox = null;

            _dialogs.Expect(DialogDriver.On<InfoForm>(f =>
            {
                // Down, Up, Down: checks that Up returns to barcode mode before switching to QR
                // mode again.
                PressKey(f, Keys.Down);
                PressKey(f, Keys.Up);
                barcodeAfterUp = Field<bool>(f, "barCodeMode") && !Field<bool>(f, "QRMode");
                PressKey(f, Keys.Down);
                qrAfterDown = Field<bool>(f, "QRMode");
                // Two 14-character codes are sent as one scan; both exist in state 1, so the count
                // label reads 2 and the result is OK.
                TypeCode(f, "20010000000011" + "20010000000014");
                count = Field<Label>(f, "labelIdTicket").Text;
                shownBox = VisibleResult(f);
                f.Exit();
            }));
            Click(form, "buttonInfoEntrada");
            Assert.Empty(_dialogs.Pending);

            Assert.True(barcodeAfterUp);
            Assert.True(qrAfterDown);
            Assert.Equal("2", count);
            // The QR box at every screen width (the tests' screen is wider than 240 pixels).
            Assert.Equal("pictureBoxQrOk", shownBox);
        }

        // ---- Job 5: cancel ----

        [Fact]
        public void Cancel_OutsideThePicker_GoesToANewLogin()
        {
            ConfigForm form = OpenConfigForm(null);

            // Outside the session picker, Cancel closes the form and opens a new LoginView.
            Field<MenuItem>(form, "menuItemCancelar").PerformClick();

            Assert.True(form.IsDisposed);
            Assert.True(OpenForm<LoginView>().Visible);
        }

        // ---- helpers ----

        /// <summary>
        /// ConfigForm made as the program makes it after the licence and the sign-in, over a new
        /// database; the terminal has the device id the licence screen registers.
        /// </summary>
        private ConfigForm OpenConfigForm(TicketServer server)
        {
            // Made on the test's thread, whose message loops its timer ticks in.
            _dialogs = new DialogDriver();
            // A new kernel per call; a null server gives a kernel with no reachable ticket server.
            _kernel = TestEnvironment.CreateKernel(server);
            // The device id is written before the data store and services are resolved, so the
            // device service returns it.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Pellavan"))
                key.SetValue("DeviceId", "TERM0001");
            // Creates the database that every SQL helper in this class uses.
            _kernel.Get<IDataStoreFactory>().Create();
            var restClientContext = _kernel.Get<RestClientContext>();
            RestApiEndpointConfigurationElement endpoint;
            // The endpoint is chosen by the profile's environment name.
            _kernel.Get<IApplicationConfiguration>().RestApi.Endpoints.TryGetByName(_kernel.Get<IApplicationProfileCache>().Environment, out endpoint);
            restClientContext.Endpoint = endpoint;
            // User and hashed password are set as the sign-in would leave them, so REST calls
            // carry credentials.
            restClientContext.UserEntity = "ADMIN|";
            restClientContext.Password = Utils.GetMD5("ADMIN");
            var form = new ConfigForm(_kernel.Get<ViewContext>(), restClientContext, _kernel.Get<IRestClientFactory>(),
                _kernel.Get<IDeviceService>(), _kernel.Get<BelleVia.Data.SyncDB>());
            // DoEvents lets the shown form handle its queued messages before the test clicks
            // anything.
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Session 2001 gets three tickets: 11 and 14 in state 1, and 12 in state 8 with an access
        /// date and terminal T1. The direct insert uses AddTicket's column order.
        /// </summary>
        private void AddInfoData()
        {
            Execute("INSERT INTO ca_evento VALUES (101, 2001, '2015-03-28T21:00:00', 'Concierto de Primavera', 'Sesion noche')");
            AddTicket("20010000000011", 2001, 1, "");
            Execute("INSERT INTO ca_localidad VALUES ('20010000000012', 364, 101, 2001, 0, 0, 'Platea', 'F', '13', 8, '2015-03-28T21:40:00', 'T1', 0)");
            AddTicket("20010000000014", 2001, 1, "");
        }

        /// <summary>Opens the ticket information screen from ConfigForm, scans one code and reports
        /// what the screen found; the screen must then close itself.</summary>
        private Dictionary<string, object> Scan(ConfigForm form, string code)
        {
            // No Exit is called here; the screen must close itself, and TimedOut shows whether the
            // driver had to close it after 15 s.
            var shown = new Dictionary<string, object>();
            _dialogs.Expect(DialogDriver.On<InfoForm>(f =>
            {
                TypeCode(f, code);
                shown["result"] = VisibleResult(f);
                foreach (string name in new[] { "tituloEvento", "nombreSesion", "fechaSesion", "sector", "fila", "columna", "fechaAct" })
                    shown[name] = Field<string>(f, name);
            }));
            Click(form, "buttonInfoEntrada");
            Assert.Empty(_dialogs.Pending);
            Assert.False(_dialogs.TimedOut, "the ticket information screen did not close itself");
            return shown;
        }

        /// <summary>The wedge types the code into the focused box and presses Enter.</summary>
        private static void TypeCode(Form form, string code)
        {
            // The text is set directly, then the protected OnKeyPress is invoked by reflection
            // with '\r', raising the box's KeyPress handlers as an Enter key would.
            TextBox box = Field<TextBox>(form, "textBoxBarcode");
            box.Text = code;
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(box, new object[] { new KeyPressEventArgs('\r') });
        }

        /// <summary>Name of the result picture the screen shows ("Big" suffix dropped), or null.</summary>
        private static string VisibleResult(Form form)
        {
            // The first visible result or QR picture is taken. Dropping "Big" makes the large and
            // small variants give the same name, so assertions hold at any screen size.
            PictureBox shown = Descendants(form).OfType<PictureBox>()
                .FirstOrDefault(p => p.Visible && (p.Name.StartsWith("pictureBoxResult") || p.Name.StartsWith("pictureBoxQr")));
            return shown == null ? null : shown.Name.Replace("Big", "");
        }

        private static void Click(Form form, string button)
        {
            // If the click opens a modal window, PerformClick returns only after the driver has
            // closed it; DoEvents then processes what is left in the queue.
            Field<Button>(form, button).PerformClick();
            Application.DoEvents();
        }

        private T OpenForm<T>() where T : Form
        {
            Application.DoEvents();
            // Single throws unless exactly one new form of type T is open.
            return Application.OpenForms.OfType<T>().Except(_formsBefore.OfType<T>()).Single();
        }

        /// <summary>
        /// Depth-first, each control before its own children.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        private static List<string> Texts(Control parent)
        {
            return Descendants(parent).Select(c => c.Text).ToList();
        }

        private static void Execute(string sql, params object[] values)
        {
            TestEnvironment.Sql(sql, values);
        }

        private static void AddTicket(string code, int session, int estado, string terminal)
        {
            // Positional insert: access point 364, event 101, sector Platea, row F and seat 12 are
            // fixed, with a null access date and a zero last column.
            Execute("INSERT INTO ca_localidad VALUES (@p0, 364, 101, @p1, 0, 0, 'Platea', 'F', '12', @p2, NULL, @p3, 0)", code, session, estado, terminal);
        }

        private static int Count(string sql)
        {
            // Convert accepts whatever numeric type the scalar query returns.
            return Convert.ToInt32(TestEnvironment.Sql(sql));
        }

        private string TempFile(string extension, params string[] lines)
        {
            // A new GUID per file keeps parallel or repeated runs apart; the path is recorded so
            // Dispose deletes it.
            string path = Path.Combine(Path.GetTempPath(), "bellevia-" + Guid.NewGuid().ToString("N") + extension);
            File.WriteAllLines(path, lines);
            _tempFiles.Add(path);
            return path;
        }

        /// <summary>
        /// Answers the modal windows the screens open, in the order expected, from a WinForms timer
        /// (it ticks inside their modal loops). Message boxes are Mono's MessageBoxForm: their text,
        /// caption and buttons are recorded. A modal window left unanswered for 15 s is closed (a
        /// message box with OK) and TimedOut set, so a test fails instead of hanging.
        /// </summary>
        private sealed class DialogDriver : IDisposable
        {
            /// <summary>
            /// The timer ticks every 100 ms, and it also ticks inside modal loops on the same
            /// thread.
            /// </summary>
            private readonly Timer _timer = new Timer { Interval = 100 };
            /// <summary>
            /// The modal seen on the last tick; a change of modal restarts the 15 s clock in
            /// _waitingSince.
            /// </summary>
            private Form _waitingFor;
            private DateTime _waitingSince;
            /// <summary>
            /// Guards against re-entry: a step can run a nested modal loop (for example
            /// PerformClick on Open, or an action that shows a screen), and the timer keeps ticking
            /// inside it.
            /// </summary>
            private bool _busy;

            public DialogDriver()
            {
                Pending = new Queue<Func<DialogDriver, Form, bool>>();
                Messages = new List<string>();
                Captions = new List<string>();
                Buttons = new List<MessageBoxButtons>();
                _timer.Tick += OnTick;
                _timer.Start();
            }

            public Queue<Func<DialogDriver, Form, bool>> Pending { get; private set; }
            public List<string> Messages { get; private set; }
            public List<string> Captions { get; private set; }
            public List<MessageBoxButtons> Buttons { get; private set; }
            public bool TimedOut { get; private set; }

            public void Expect(params Func<DialogDriver, Form, bool>[] steps)
            {
                foreach (var step in steps)
                    Pending.Enqueue(step);
            }

            public void Dispose()
            {
                _timer.Stop();
                _timer.Dispose();
            }

            private void OnTick(object sender, EventArgs e)
            {
                if (_busy)
                    return;
                _busy = true;
                try
                {
                    // Of the visible modal forms, the last one opened is the topmost, so it is the
                    // one waiting for input.
                    Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    if (modal != _waitingFor)
                    {
                        _waitingFor = modal;
                        _waitingSince = DateTime.Now;
                    }
                    // With no modal open, the clock has already been reset above and there is
                    // nothing to answer.
                    if (modal == null)
                        return;
                    // A step returns false when the form is not the kind it handles. It then stays
                    // queued while the timeout runs.
                    if (Pending.Count > 0 && Pending.Peek()(this, modal))
                    {
                        Pending.Dequeue();
                        // The clock restarts after each answer, so the next step gets a full 15 s.
                        _waitingSince = DateTime.Now;
                    }
                    else if (DateTime.Now - _waitingSince > TimeSpan.FromSeconds(15))
                    {
                        TimedOut = true;
                        // Message boxes are closed with OK and other windows with Cancel, so that
                        // the calling code continues down a plain path.
                        modal.DialogResult = IsMessageBox(modal) ? DialogResult.OK : DialogResult.Cancel;
                        modal.Close();
                    }
                }
                finally
                {
                    _busy = false;
                }
            }

            private static bool IsMessageBox(Form form)
            {
                // Matched by type name, not by type, because the message box form is Mono's own
                // class.
                return form.GetType().Name == "MessageBoxForm";
            }

            public static Func<DialogDriver, Form, bool> Answer(DialogResult answer)
            {
                return (driver, form) =>
                {
                    if (!IsMessageBox(form))
                        return false;
                    // The message text is in a private field. A null is recorded when that field
                    // is missing, so Messages stays index-aligned with Captions and Buttons.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    driver.Messages.Add(text == null ? null : (string)text.GetValue(form));
                    driver.Captions.Add(form.Text);
                    driver.Buttons.Add(ButtonsOf(form));
                    // Setting DialogResult on a modal form ends its modal loop, which returns this
                    // answer to the MessageBox.Show call.
                    form.DialogResult = answer;
                    return true;
                };
            }

            /// <summary>
            /// Inferred from the English button texts: Retry with Abort gives AbortRetryIgnore and
            /// Retry alone gives RetryCancel. Yes gives YesNo or YesNoCancel, and otherwise the
            /// result is OK or OKCancel.
            /// </summary>
            private static MessageBoxButtons ButtonsOf(Form form)
            {
                string[] texts = form.Controls.OfType<Button>().Select(b => b.Text).ToArray();
                if (texts.Contains("Retry"))
                    return texts.Contains("Abort") ? MessageBoxButtons.AbortRetryIgnore : MessageBoxButtons.RetryCancel;
                if (texts.Contains("Yes"))
                    return texts.Contains("Cancel") ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo;
                return texts.Contains("Cancel") ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK;
            }

            /// <summary>Mono's file dialog: the path goes into the file-name box, then Open.</summary>
            public static Func<DialogDriver, Form, bool> PickFile(string path)
            {
                return (driver, form) =>
                {
                    // The exact ComboBox type and the editable DropDown style pick out the
                    // file-name box among the dialog's combo boxes.
                    ComboBox fileName = Descendants(form).OfType<ComboBox>()
                        .FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                    Button open = Descendants(form).OfType<Button>().FirstOrDefault(b => b.Text == "Open");
                    // Message boxes, and dialogs without both controls, are left to later ticks or
                    // the timeout.
                    if (IsMessageBox(form) || fileName == null || open == null)
                        return false;
                    fileName.Text = path;
                    open.PerformClick();
                    return true;
                };
            }

            /// <summary>Acts on a modal screen of type T (the report or the ticket information).</summary>
            public static Func<DialogDriver, Form, bool> On<T>(Action<T> action) where T : Form
            {
                return (driver, form) =>
                {
                    // Any other modal form makes the step return false, so it waits for a screen
                    // of type T.
                    var screen = form as T;
                    if (screen == null)
                        return false;
                    action(screen);
                    return true;
                };
            }
        }
    }
}
