/*
 * Lets an operator fill the local SQL Server Compact database with events, access points and
 * seats, either from the REST gateway or from a semicolon-separated .dat file, and opens the
 * report and ticket-info dialogs. The online path asks for sessions in the next 15 days, parses
 * the answer into in-memory lists and shows one checkbox per session. Loading then deletes the
 * stored data, fetches each chosen session's tickets, parses them (seats are written during
 * parsing, in batches) and stores the register rows, events and access points. The file path
 * deletes the data the same way and then inserts each recognised line straight into the tables
 * through TableDirect result sets. Every database step shares one static connection, opened by the
 * constructor and closed by Exit, which then shows the event view. Deleting must come before
 * either load, and parseResponse must run before showAvailableEvents or storeTickets, since both
 * read the lists it fills.
 */
using BelleVia.Data;
using BelleVia.Domain.Entities;
using BelleVia.Localization;
using BelleVia.utils;
using log4net;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Collections;
using BelleVia.Ui.Presenters;

namespace BelleVia.Ui.Views
{
    /// <summary>
    /// The five lists, lastUpdateTime and cBoxSesion carry state from parseResponse to
    /// showAvailableEvents, the load handlers and storeTickets; each parse rebuilds them rather
    /// than keeping data per session.
    /// </summary>
    public class ConfigForm : TranslatableForm
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ConfigForm));
        /// <summary>
        /// Filled only by parseResponse, which clears all five lists before reading a response, so
        /// after a multi-session load they hold only the last session's data.
        /// </summary>
        private List<AccessPoint> puntosAcceso = new List<AccessPoint>();
        private List<Event> eventos = new List<Event>();
        private List<Promotion> promociones = new List<Promotion>();
        private List<Discount> descuentos = new List<Discount>();
        /// <summary>
        /// Seats are written to the database by WhitelistUpdater.InsertSeats from inside
        /// parseResponse, once when the list reaches 1000 entries and again after the last line;
        /// storeTickets writes no seats itself.
        /// </summary>
        private List<Seat> asientos = new List<Seat>();
        /// <summary>
        /// Static, so every instance shares it. InitDatabaseConnection creates and opens it,
        /// loadFile and storeTickets reopen it when it is closed, removeDatabaseData uses it as it
        /// is, and Exit closes and disposes it.
        /// </summary>
        private static SqlCeConnection connection = null;
        /// <summary>
        /// True while the session checkboxes are on screen; menuItemCancelar_Click reads it to
        /// choose between hiding the list and going back to the login view.
        /// </summary>
        private bool mostrarMenuListadoSesiones = false;
        /// <summary>
        /// Third field of the response's header line, kept by parseResponse and written by
        /// storeTickets into both ca_registro rows; when no header line arrives it keeps what the
        /// previous parse left, which is null at first.
        /// </summary>
        private string lastUpdateTime;
        /// <summary>
        /// Index i always pairs with eventos[i]: showAvailableEvents sorts eventos before building
        /// the array, and the load handlers read eventos[i].SessionId for each checked box.
        /// </summary>
        private CheckBox[] cBoxSesion;
        /// <summary>
        /// These four dependencies are passed on to EventPresenter in Exit and to LoginPresenter in
        /// menuItemCancelar_Click; the factory also creates a new REST client for every call made
        /// in this form.
        /// </summary>
        private readonly RestClientContext _restClientContext;
        private readonly IRestClientFactory _restClientFactory;
        private readonly IDeviceService _deviceService;
        private readonly SyncDB _syncDB;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonBuscarEventos;
        private System.Windows.Forms.Button buttonArchivo;
        private System.Windows.Forms.Label labelListadoSesiones;
        private System.Windows.Forms.Panel panelEventos;
        private PellavanACDataSet pellavanACDataSet;
        private System.Windows.Forms.BindingSource ca_eventoBindingSource;
        /// <summary>
        /// Only its Connection.ConnectionString is used here, by InitDatabaseConnection, to build
        /// the shared connection.
        /// </summary>
        private BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter ca_eventoTableAdapter;
        private System.Windows.Forms.Label labelFormTitle;
        private System.Windows.Forms.PictureBox pictureConfig;
        private System.Windows.Forms.Label labelOperaciones;
        private System.Windows.Forms.Button buttonInforme;
        private System.Windows.Forms.Button buttonInfoEntrada;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label labelInformativoProgressBar;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemCargar;
        private System.Windows.Forms.MenuItem menuItemCancelar;
        private System.Windows.Forms.Panel panel1;


        /// <summary>
        /// Constructor for Resharper only
        /// </summary>
        protected ConfigForm() { }

        /// <summary>
        /// Initialize GUI form and database if required
        /// </summary>
        public ConfigForm(ViewContext context, RestClientContext restClientContext, IRestClientFactory restClientFactory, IDeviceService deviceService, SyncDB syncDB)
            : base(context)
        {
            _restClientContext = restClientContext;
            _restClientFactory = restClientFactory;
            _deviceService = deviceService;
            _syncDB = syncDB;

            // Reads ca_eventoTableAdapter, which exists only after InitializeComponent has run
            // through Initialize, so the controls must be built before this line.
            InitDatabaseConnection();

            //Show connection mode in status bar
            UserStatus.ShowConnectionMode();
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Creates every designer control, so it must run before any code that sets their texts
            // or reads the table adapter.
            InitializeComponent();
        }

        /// <summary>
        /// Localizes static text strings
        /// </summary>
        protected override void InitializeLocalizableResources(ILocalizableResource resourceSet)
        {
            base.InitializeLocalizableResources(resourceSet);
            Text = resourceSet.GetString("CONFIG_FORM_TITLE", true);
            labelFormTitle.Text = resourceSet.GetString("CONFIG_FORM_TITLE", true).ToUpper(); // Form title is uppercase

            // This label's text is later replaced by mostrarListadoSesiones and
            // ocultarListadoSesiones, which use different keys.
            labelListadoSesiones.Text = resourceSet.GetString("CONFIG_FORM_SESSIONES_TITLE", true);
            buttonBuscarEventos.Text = resourceSet.GetString("CONFIG_FORM_BUTTON_ONLINE_TEXT", true);
            buttonArchivo.Text = resourceSet.GetString("CONFIG_FORM_BUTTON_ARCHIVO_TEXT", true);

            labelOperaciones.Text = resourceSet.GetString("CONFIG_FORM_OPERACIONES_TITLE", true);
            buttonInforme.Text = resourceSet.GetString("CONFIG_FORM_BUTTON_INFORME_TEXT", true);
            buttonInfoEntrada.Text = resourceSet.GetString("CONFIG_FORM_BUTTON_INFOTICKET_TEXT", true);

            labelInformativoProgressBar.Text = resourceSet.GetString("CONFIG_FORM_PROGRESSBAR_LABEL_TEXT", true);

            // menuItemCargar starts disabled in the designer and is enabled only when the session
            // list is shown.
            menuItemCargar.Text = resourceSet.GetString("CONFIG_FORM_BUTTON_CARGAR_TEXT", true);
            menuItemCancelar.Text = resourceSet.GetString("CONFIG_FORM_BUTTON_CANCELAR_TEXT", true);
        }

        /// <summary>
        /// Carga de eventos de la pasarela
        /// </summary>
        private void buttonBuscarEventos_Click(object sender, EventArgs e)
        {
            // CallRest returns its string synchronously, so the UI thread blocks under the wait
            // cursor until the gateway answers.
            Cursor.Current = Cursors.WaitCursor;

            DateTime from = DateTime.Now;
            // The search window runs from now to 15 days ahead, and only the date part of each end
            // is sent.
            DateTime to = from.AddDays(15);
            string url_to = to.ToString("yyyy-MM-dd");

            string query = "eventsSearch?dateFrom=" + from.ToString("yyy-MM-dd") + "&dateTo=" + url_to;

            string response = _restClientFactory.Create().CallRest(query, HttpMethods.GET);
            Cursor.Current = Cursors.Default;

            // The client reports failures as text starting with "Error". A server error is matched
            // exactly as "Error 500", because InternalServerError casts to 500, and it is reported
            // as no events being available.
            if (!response.StartsWith("Error"))
            {
                // Parsing must come before mostrarListadoSesiones, because showAvailableEvents
                // builds its checkboxes from the eventos list that parseResponse refills.
                parseResponse(response);
                mostrarListadoSesiones();
            }
            else if (response.Equals("Error " + ((int)System.Net.HttpStatusCode.InternalServerError).ToString()))
            {
                MessageBox.Show(ResourceSet.GetString("CONFIG_FORM_NO_EVENTS_AVAILABLE"), ResourceSet.GetString("CONFIG_FORM_ERROR_CONNECTION_API"));
            }
            else
            {
                // The response text is inserted into the localized message. Cancel ends the whole
                // application, while Retry only closes the box and leaves the form as it was, so
                // the user retries by pressing the button again.
                DialogResult dr = MessageBox.Show(string.Format(ResourceSet.GetString("CONFIG_FORM_CONNECTION_PROBLEMS_MESSAGE"), response),
                    ResourceSet.GetString("CONFIG_FORM_ERROR_CONNECTION_API"),
                    MessageBoxButtons.RetryCancel,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1);

                if (dr == DialogResult.Cancel)
                    Application.Exit();
            }
        }

        private void mostrarListadoSesiones()
        {
            // Hides the main buttons so that the dynamically built session panel can take their
            // place near the top of panel1.
            buttonBuscarEventos.Visible = false;
            buttonArchivo.Visible = false;
            labelOperaciones.Visible = false;
            buttonInforme.Visible = false;
            buttonInfoEntrada.Visible = false;

            labelListadoSesiones.Text = ResourceSet.GetString("CONFIG_FORM_SESSIONES_SELECCIONAR", true);

            // The width decides the layout: above 240 pixels the panel and its rows use the larger
            // sizes, otherwise the compact ones.
            int resolutionWidth = Screen.PrimaryScreen.Bounds.Width;

            // A new panel is created on every call and replaces the field's reference.
            initializePanelEventos(resolutionWidth);

            showAvailableEvents();

            panelEventos.Visible = true;
            // Loading becomes possible only from here on, once showAvailableEvents has filled
            // cBoxSesion.
            menuItemCargar.Enabled = true;
            mostrarMenuListadoSesiones = true;

            AutoScaleMode = AutoScaleMode.Dpi; 
            Refresh();
        }

        private void initializePanelEventos(int resolutionWidth)
        {
            this.panelEventos = new System.Windows.Forms.Panel(); // Must be created progamatically since it is made dynamically
            this.panelEventos.Name = "panelEventos";
            this.panelEventos.AutoScroll = true;
            this.panelEventos.Location = new System.Drawing.Point(10, 75);

            // For example, a 480-pixel-wide screen gets the 450 by 300 panel, and a 240-pixel one
            // gets 220 by 150.
            if (resolutionWidth > 240)
            {
                this.panelEventos.Size = new System.Drawing.Size(450, 300);
            }
            else
            {
                this.panelEventos.Size = new System.Drawing.Size(220, 150);
            }

            // Kept hidden while showAvailableEvents fills it; mostrarListadoSesiones makes it
            // visible afterwards.
            this.panelEventos.Visible = false;
            // Added to panel1 rather than to the form, so it sits inside the scrolling panel that
            // fills the form, together with the other controls.
            this.panel1.Controls.Add(panelEventos);
            Refresh();
        }

        /// <summary>
        /// Undoes mostrarListadoSesiones: restores the buttons and the label text, clears the list
        /// flag and disables loading.
        /// </summary>
        private void ocultarListadoSesiones()
        {
            buttonBuscarEventos.Visible = true;
            buttonArchivo.Visible = true;
            labelOperaciones.Visible = true;
            buttonInforme.Visible = true;
            buttonInfoEntrada.Visible = true;

            labelListadoSesiones.Text = ResourceSet.GetString("CONFIG_FORM_SESSIONES_CARGAR", true);
            mostrarMenuListadoSesiones = false;
            menuItemCargar.Enabled = false;

            panelEventos.Visible = false;
            // After disposal the field refers to a disposed panel until mostrarListadoSesiones
            // creates a new one, so nothing should touch panelEventos in between.
            panelEventos.Dispose();
          }

        /// <summary>
        /// Carga de ficheros .dat
        /// </summary>
        private void buttonArchivo_Click(object sender, EventArgs e)
        {
            // Asks first because answering Yes wipes the stored data before any file is chosen.
            DialogResult dr = MessageBox.Show(ResourceSet.GetString("CONFIG_FORM_BUTTON_ARCHIVO_QUESTION_MESSAGE", true),
                ResourceSet.GetString("CONFIG_FORM_BUTTON_ARCHIVO_QUESTION_TITLE", true),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);

            if (dr == DialogResult.Yes)
            {
                // The deletion runs before the file dialog opens, so cancelling the dialog leaves
                // the tables empty; a failed deletion goes straight to the event view through
                // Exit.
                if (!removeDatabaseData())
                {
                    Exit();
                }
                else
                    loadFile();
            }
        }

        private bool removeDatabaseData()
        {
            // prop is the share of the bar per delete. With the default Maximum of 100 it is 100 /
            // 6 ≈ 16.67, and after the third delete IncrementProgressBar(16.67, 3) sets the bar to
            // Math.Round(50.0) = 50.
            int topOperations = 6; // Total number of DELETE commands performed in RemoveDatabaseData()
            double prop = (double)progressBar1.Maximum / topOperations;
            int removeOperations = 0;

            progressBar1.Value = 0;
            // Refresh repaints the label at once, since the deletes then run on the UI thread with
            // no painting in between.
            labelInformativoProgressBar.Text = ResourceSet.GetString("CONFIG_FORM_PROGRESSBAR_BORRAR_DATOS", true);
            labelInformativoProgressBar.Refresh();

            try
            {
                // The six deletes run one after another on the shared connection, which must
                // already be open. No transaction is used, so a failure part-way leaves the
                // earlier tables emptied.
                using (SqlCeCommand command = new SqlCeCommand(Constant.DeleteEvento, connection))
                {
                    command.ExecuteNonQuery();
                    removeOperations++;
                    IncrementProgressBar(prop, removeOperations);
                }

                using (SqlCeCommand command = new SqlCeCommand(Constant.DeleteLocalidad, connection))
                {
                    command.ExecuteNonQuery();
                    removeOperations++;
                    IncrementProgressBar(prop, removeOperations);
                }

                using (SqlCeCommand command = new SqlCeCommand(Constant.DeleteDescuento, connection))
                {
                    command.ExecuteNonQuery();
                    removeOperations++;
                    IncrementProgressBar(prop, removeOperations);
                }

                using (SqlCeCommand command = new SqlCeCommand(Constant.DeletePromocion, connection))
                {
                    command.ExecuteNonQuery();
                    removeOperations++;
                    IncrementProgressBar(prop, removeOperations);
                }

                using (SqlCeCommand command = new SqlCeCommand(Constant.DeletePuntoAcceso, connection))
                {
                    command.ExecuteNonQuery();
                    removeOperations++;
                    IncrementProgressBar(prop, removeOperations);
                }
                
                using (SqlCeCommand command = new SqlCeCommand(Constant.DeleteRegistro, connection))
                {
                    command.ExecuteNonQuery();
                    removeOperations++;
                    IncrementProgressBar(prop, removeOperations);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("ERROR en RemoveDatabaseData", ex);
                MessageBox.Show(ex.Message, ResourceSet.GetString("ERROR_BBDD_TITLE", true), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }
        }

        /// <summary>
        /// Se lanza el Seleccionador de archivos de Windows CE
        /// </summary>
        private void loadFile()
        {
            // Starts in the user's documents folder and lists only .dat files.
            OpenFileDialog openFileDialog1 = new OpenFileDialog
            {
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                Filter = "DAT Files (*.dat)|*.dat",
                FilterIndex = 1
            };

            // Any result other than OK does nothing further.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                SqlCeResultSet asientoResult = null;
                SqlCeResultSet puntoAccesoResult = null;
                SqlCeResultSet eventoResult = null;
                try
                {
                    // The connection may have been closed since the constructor opened it, so it
                    // is reopened before the result sets are created.
                    if (connection.State == ConnectionState.Closed)
                    {
                        connection.Open();
                    }
                    using (var sr = new StreamReader(openFileDialog1.FileName))
                    {
                        String line;
                        Int32 eventoId = 0, eventoSessionId = 0;
                        // TableDirect opens the whole table by name as an updatable, scrollable
                        // result set. The three sets stay open for the entire file, so each line
                        // becomes one Insert without any SQL text.
                        var puntoAccesoCommand = new SqlCeCommand("ca_puntoAcceso", connection);
                        puntoAccesoCommand.CommandType = CommandType.TableDirect;
                        puntoAccesoResult = puntoAccesoCommand.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable);
                        // Read moves onto the first row before any insert, and each later Insert
                        // uses KeepCurrentPosition, so the cursor does not follow the new rows.
                        puntoAccesoResult.Read();
                        var eventoCommand = new SqlCeCommand("ca_evento", connection);
                        eventoCommand.CommandType = CommandType.TableDirect;
                        eventoResult = eventoCommand.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable);
                        eventoResult.Read();
                        var localidadCommand = new SqlCeCommand("ca_localidad", connection);
                        localidadCommand.CommandType = CommandType.TableDirect;
                        asientoResult = localidadCommand.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable);
                        asientoResult.Read();

                        // A failure on any line throws out of this loop to the catch below. The
                        // rows inserted before it stay in the tables, and later lines are not
                        // read.
                        while ((line = sr.ReadLine()) != null)
                        {
                            // The first field must be the exact name of a Constant.LineType
                            // member. Enum.IsDefined compares names case-sensitively, and lines
                            // that do not match are skipped.
                            var tokens = line.Split(';');

                            if (Enum.IsDefined(typeof(Constant.LineType), tokens[0]))
                            {
                                switch (Utils.StringToEnum<Constant.LineType>(tokens[0]))
                                {
                                    // Header lines carry nothing this loader needs, unlike
                                    // parseResponse, which keeps the header's third field.
                                    case Constant.LineType.header: // no hacemos nada
                                        break;
                                    case Constant.LineType.evento:
                                        Event evento = new Event();
                                        evento.Id = Convert.ToInt32(tokens[1]);
                                        // eventoId and eventoSessionId carry over to the following
                                        // lines, so an event line must come before its access
                                        // points and seats. Those that appear before any event
                                        // line get 0 for both.
                                        eventoId = evento.Id;
                                        evento.SessionId = Convert.ToInt32(tokens[2]);
                                        eventoSessionId = evento.SessionId;
                                        // The date field is read by position: four year digits,
                                        // two month, two day, one separator character that is
                                        // skipped, then two hour and two minute digits. It is
                                        // rebuilt as year-month-dayThour:minute:00. A field
                                        // shorter than 13 characters makes Substring throw and
                                        // ends the whole load.
                                        var fechaSesionEncoded = tokens[3];
                                        var fYear = fechaSesionEncoded.Substring(0, 4);
                                        var fMonth = fechaSesionEncoded.Substring(4, 2);
                                        var fDay = fechaSesionEncoded.Substring(6, 2);
                                        var fHour = fechaSesionEncoded.Substring(9, 2);
                                        var fMinutes = fechaSesionEncoded.Substring(11, 2);
                                        var sb = new StringBuilder(fYear);
                                        sb.Append("-").Append(fMonth).Append("-").Append(fDay).Append("T").Append(fHour).Append(":").Append(fMinutes).Append(":00");
                                        evento.SessionDate = sb.ToString();
                                        // Quotes are replaced by spaces rather than removed, so a
                                        // quoted title keeps a space at each end; the value is not
                                        // trimmed.
                                        evento.EventTitle = tokens[4].Replace('"', ' ');
                                        evento.SessionName = tokens[5].Replace('"', ' ');
                                        try
                                        {
                                            var eventoRecord = eventoResult.CreateRecord();
                                            // Ordinals follow the ca_evento column order: id,
                                            // session id, session date, event title and session
                                            // name.
                                            eventoRecord.SetInt32(0, evento.Id);
                                            eventoRecord.SetInt32(1, evento.SessionId);
                                            eventoRecord.SetString(2, evento.SessionDate);
                                            eventoRecord.SetString(3, evento.EventTitle);
                                            eventoRecord.SetString(4, evento.SessionName);
                                            eventoResult.Insert(eventoRecord, DbInsertOptions.KeepCurrentPosition);
                                        }
                                        catch (Exception rowEx)
                                        {
                                            // The command is disposed and the error is rethrown
                                            // with its full text, so the outer catch logs it and
                                            // the finally block still disposes the result set.
                                            eventoCommand.Dispose();
                                            eventoCommand = null;
                                            throw new Exception(rowEx.ToString(), rowEx);
                                        }
                                        break;
                                    case Constant.LineType.puntoAcceso:
                                        //20150321: Evitamos un bug en el que el nombre del punto de acceso es demasiado largo y excede los 50 caracteres de la columna
                                        var nombreAccessPoint = tokens[2].Replace('"', ' ');
                                        // Names longer than 40 characters keep their first 40;
                                        // shorter ones pass unchanged.
                                        if (nombreAccessPoint.Length > 40)
                                        {
                                            nombreAccessPoint = nombreAccessPoint.Substring(0, 40);
                                        }

                                        // The access point takes its id from the second field and
                                        // belongs to the event and session of the closest earlier
                                        // event line.
                                        var puntoAcceso = new AccessPoint(Convert.ToInt32(tokens[1]), nombreAccessPoint, eventoId, eventoSessionId);
                                        try
                                        {
                                            var puntoAccesoRecord = puntoAccesoResult.CreateRecord();
                                            puntoAccesoRecord.SetInt32(0, puntoAcceso.Id);
                                            puntoAccesoRecord.SetString(1, puntoAcceso.Name);
                                            puntoAccesoRecord.SetInt32(2, puntoAcceso.EventId);
                                            puntoAccesoRecord.SetInt32(3, puntoAcceso.SessionId);
                                            puntoAccesoResult.Insert(puntoAccesoRecord, DbInsertOptions.KeepCurrentPosition);
                                        }
                                        catch (Exception rowEx)
                                        {
                                            puntoAccesoCommand.Dispose();
                                            puntoAccesoCommand = null;
                                            throw new Exception(rowEx.ToString(), rowEx);
                                        }
                                        break;
                                    case Constant.LineType.asiento:
                                        // Seat lines need at least ten fields, and tokens 5 to 9
                                        // may be empty; an empty promotion or discount is stored
                                        // as 0, as the online load does.
                                        var asiento = new Seat { EventId = eventoId, SessionId = eventoSessionId };
                                        // The ticket code is stored as read, while parseResponse
                                        // trims it.
                                        asiento.TicketCode = tokens[1];
                                        asiento.AccesPointId = Convert.ToInt32(tokens[2]);
                                        asiento.Status = Convert.ToInt32(tokens[3]);
                                        asiento.LastUpdate = tokens[4];
                                        // Each optional field is converted only when it is
                                        // non-empty; a non-numeric promotion or discount makes
                                        // Convert.ToInt32 throw and ends the load.
                                        if (tokens[5].Length > 0)
                                            asiento.PromotionId = Convert.ToInt32(tokens[5]);
                                        if (tokens[6].Length > 0)
                                            asiento.DiscountId = Convert.ToInt32(tokens[6]);
                                        // Unlike Row and Column, an empty sector leaves Sector at
                                        // the Seat's initial value instead of setting
                                        // string.Empty.
                                        if (tokens[7].Length > 0)
                                            asiento.Sector = tokens[7].Replace('"', ' ');
                                        if (tokens[8].Length > 0)
                                            asiento.Row = tokens[8].Replace('"', ' ');
                                        else
                                            asiento.Row = string.Empty;
                                        if (tokens[9].Length > 0)
                                            asiento.Column = tokens[9].Replace('"', ' ');
                                        else
                                            asiento.Column = string.Empty;

                                        try
                                        {
                                            var asientoRecord = asientoResult.CreateRecord();
                                            asientoRecord.SetString(0, asiento.TicketCode);
                                            // These four nullable properties were all assigned
                                            // above, so Value has a value to return. Ordinals
                                            // follow the ca_localidad column order: ticket code,
                                            // access point, event, session, promotion, discount,
                                            // sector, row, column, status and last update.
                                            asientoRecord.SetInt32(1, asiento.AccesPointId.Value);
                                            asientoRecord.SetInt32(2, asiento.EventId.Value);
                                            asientoRecord.SetInt32(3, asiento.SessionId.Value);
                                            asientoRecord.SetInt32(4, asiento.PromotionId.GetValueOrDefault());
                                            asientoRecord.SetInt32(5, asiento.DiscountId.GetValueOrDefault());
                                            asientoRecord.SetString(6, asiento.Sector);
                                            asientoRecord.SetString(7, asiento.Row);
                                            asientoRecord.SetString(8, asiento.Column);
                                            asientoRecord.SetInt32(9, asiento.Status.Value);
                                            asientoRecord.SetString(10, asiento.LastUpdate);
                                            asientoResult.Insert(asientoRecord, DbInsertOptions.KeepCurrentPosition);
                                        }
                                        catch (Exception rowEx)
                                        {
                                            // Seat failures show a parser message here and then,
                                            // after the rethrow, the outer load-error message, so
                                            // the user sees two boxes.
                                            MessageBox.Show(rowEx.Message, ResourceSet.GetString("ERROR_FILE_PARSER_TITLE", true),
                                                            MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                                            MessageBoxDefaultButton.Button1);
                                            throw new Exception(rowEx.ToString(), rowEx);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        // Commands are disposed only after every line has been read; the result
                        // sets are left to the finally block.
                        localidadCommand.Dispose();
                        localidadCommand = null;
                        eventoCommand.Dispose();
                        eventoCommand = null;
                        puntoAccesoCommand.Dispose();
                        puntoAccesoCommand = null;
                        Cursor.Current = Cursors.Default;
                        MessageBox.Show(ResourceSet.GetString("CONFIG_FORM_FILE_LOAD_MESSAGE", true), ResourceSet.GetString("CONFIG_FORM_FILE_LOAD_TITLE", true));
                        // Only a complete load leaves the form. After a failure, the catch below
                        // shows the error and the form stays open, with whatever rows were already
                        // inserted.
                        Exit();
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("ERROR en carga de archivo", ex);
                    MessageBox.Show(ex.Message, ResourceSet.GetString("ERROR_FILE_LOAD_TITLE", true), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                finally
                {
                    // Runs after both success and failure; each set is checked for null because
                    // the failure may come before it was opened.
                    if (asientoResult != null)
                        asientoResult.Dispose();
                    if (puntoAccesoResult != null)
                        puntoAccesoResult.Dispose();
                    if (eventoResult != null)
                        eventoResult.Dispose();
                }
            }
        }

        private void parseResponse(string response)
        {
            // Same carry-over as in loadFile: access points and seats take the ids of the closest
            // earlier event line, or 0 before any event line.
            Int32 eventoId = 0, eventoSessionId = 0;

            // All five lists start empty, so each response replaces what the previous one left.
            puntosAcceso.Clear();
            eventos.Clear();
            promociones.Clear();
            descuentos.Clear();
            asientos.Clear();

            // Splitting on '\n' alone leaves any '\r' at the end of each line's last field.
            var responseLines = response.Split('\n');
            // prop is the bar share per line. For example, 500 lines with the default Maximum of
            // 100 give 0.2, which sends IncrementProgressBar into its scaled branch.
            double prop = (double)progressBar1.Maximum / responseLines.Length;
            int lineOperations = 0;

            progressBar1.Value = 0;
            labelInformativoProgressBar.Text = ResourceSet.GetString("CONFIG_FORM_PROGRESSBAR_RECUPERANDO_DATOS", true);
            labelInformativoProgressBar.Refresh();

            foreach (var line in responseLines)
            {
                var tokens = line.Split(';');
                // The recognised types here are header, evento, puntoAcceso, promocion, descuento
                // and asiento; a defined type without a case below is only counted for progress.
                if (Enum.IsDefined(typeof(Constant.LineType), tokens[0]))
                {
                    switch (Utils.StringToEnum<Constant.LineType>(tokens[0]))
                    {
                        case Constant.LineType.header:
                            // If several header lines arrive, the third field of the last one
                            // wins.
                            lastUpdateTime = tokens[2];
                            break;
                        case Constant.LineType.evento:
                            // The session date is kept exactly as received, whereas loadFile
                            // rebuilds it from a packed form.
                            var fechaSesionEncoded = tokens[3];
                            var evento = new Event
                            {
                                Id = Convert.ToInt32(tokens[1]),
                                SessionId = Convert.ToInt32(tokens[2]),
                                SessionDate = fechaSesionEncoded,
                                EventTitle = tokens[4].Replace('"', ' '),
                                SessionName = tokens[5].Replace('"', ' ')
                            };
                            eventoId = evento.Id;
                            eventoSessionId = evento.SessionId;

                            eventos.Add(evento);
                            break;
                        case Constant.LineType.puntoAcceso:
                            var nombreAccessPoint = tokens[2].Replace('"', ' ');
                            if (nombreAccessPoint.Length > 40)
                                nombreAccessPoint = nombreAccessPoint.Substring(0, 40);
                            var puntoAcceso = new AccessPoint(Convert.ToInt32(tokens[1]), nombreAccessPoint, eventoId, eventoSessionId);
                            puntosAcceso.Add(puntoAcceso);
                            break;
                        case Constant.LineType.promocion:
                            var promocion = new Promotion
                            {
                                Id = Convert.ToInt32(tokens[1]),
                                Name = tokens[2].Replace('"', ' '),
                            };
                            promociones.Add(promocion);
                            break;
                        case Constant.LineType.descuento:
                            var descuento = new Discount
                            {
                                Id = Convert.ToInt32(tokens[1]),
                                Name = tokens[2].Replace('"', ' '),
                            };
                            descuentos.Add(descuento);
                            break;
                        case Constant.LineType.asiento:
                            //000000000002308094";"364";"0";"20150324125546";"0";"0";"";"";""
                            asientos.Add(new Seat
                            {
                                EventId = eventoId,
                                SessionId = eventoSessionId,
                                AccesPointId = Convert.ToInt32(tokens[2]),
                                TicketCode = tokens[1].Trim(),
                                Status = Convert.ToInt32(tokens[3]),
                                LastUpdate = tokens[4].Length > 0 ? tokens[4] : null,
                                PromotionId = tokens[5].Length > 0 ? Convert.ToInt32(tokens[5]) : 0,
                                DiscountId = tokens[6].Length > 0 ? Convert.ToInt32(tokens[6]) : 0,
                                Sector = tokens[7].Length > 0 ? tokens[7].Trim().Replace('"', ' ') : string.Empty,
                                Row = tokens[8].Length > 0 ? tokens[8].Trim().Replace('"', ' ') : string.Empty,
                                Column = tokens[9].Length > 0 ? tokens[9].Replace('"', ' ') : string.Empty
                            });
                            // At exactly 1000 seats the list goes to WhitelistUpdater.InsertSeats
                            // with the shared connection, while the remaining lines are still to
                            // be read.
                            if (asientos.Count == 1000)
                            {
                                WhitelistUpdater.InsertSeats(asientos, connection);
                            }
                            break;
                    }
                }
                // Progress advances once per line, recognised or not, including an empty final
                // line after a trailing '\n'.
                IncrementProgressBar(prop, ++lineOperations);
            }
            // A final call after the loop passes whatever seats the list still holds, even when it
            // is empty.
            WhitelistUpdater.InsertSeats(asientos, connection);
        }

        private void showAvailableEvents()
        {
            AutoScaleMode = AutoScaleMode.Dpi; 
            Refresh();
            
            // The same 240-pixel threshold as in initializePanelEventos chooses the row sizes and
            // spacing.
            int resolutionWidth = Screen.PrimaryScreen.Bounds.Width;

            // The array is sized to the event count before sorting, and sorting does not change
            // the count, so each event gets exactly one checkbox slot.
            cBoxSesion = new CheckBox[eventos.Count()];

            int currentEventId = 0;
            // On large screens the first row starts 80 pixels down; on small ones it starts at the
            // top.
            int top = resolutionWidth > 240 ? 80 : 0;

            Font fontEvent = new Font("Tahoma", 9, FontStyle.Regular);
            Font fontDatetime = new Font("Tahoma", 8, FontStyle.Regular);
            Font fontSesion = new Font("Tahoma", 8, FontStyle.Regular);
            Size sizeLblEvent = resolutionWidth > 240 ? new Size(450, 40) : new Size(205, 18);
            Size sizeLblDatetime = resolutionWidth > 240 ? new Size(200, 40) : new Size(100, 18);
            Size sizeChckBoxSesion = resolutionWidth > 240 ? new Size(200, 40) : new Size(100, 18);
            int topInterval = resolutionWidth > 240 ? 40 : 20;
            int eventInterval = resolutionWidth > 240 ? 45 : 25;
            int horizontalDistance = resolutionWidth > 240 ? 210 : 100;

            // Dates are compared as strings, so the order is chronological only when every date
            // shares one fixed-width, year-first format. The sort is in place, which is what keeps
            // cBoxSesion[i] paired with eventos[i].
            eventos.Sort((x, y) => String.Compare(x.SessionDate, y.SessionDate));

            for (int i = 0; i < eventos.Count(); i++)
            {
                // A heading is added whenever the Id differs from the previous element's, so the
                // sessions of one event share a heading only when the date sort leaves them
                // adjacent. currentEventId starts at 0, so the first event gets a heading unless
                // its Id is 0.
                if (currentEventId != eventos.ElementAt(i).Id)
                {
                    panelEventos.Controls.Add(new Label
                    {
                        Name = "lbEvent" + i,
                        Font = fontEvent,
                        BackColor = Color.DarkRed,
                        ForeColor = Color.White,
                        Location = new Point(0, top),
                        Size = sizeLblEvent,
                        Text = eventos.ElementAt(i).EventTitle
                    });

                    // For example, on a small screen the heading goes at 0 and top becomes 25; the
                    // first session's row goes at 25 and top becomes 45, so a second session of
                    // the same event sits at 45.
                    top += eventInterval;
                }

                    // The checkbox sits at the left, and the session's date label sits on the same
                    // row at horizontalDistance, 210 or 100 pixels across.
                    cBoxSesion[i] = new CheckBox
                    {
                        Name = "cBoxSesion" + i,
                        Font = fontSesion,
                        Location = new Point(0, top),
                        Size = sizeChckBoxSesion,
                        Text = eventos.ElementAt(i).SessionName
                    };            
                          
                    panelEventos.Controls.Add(cBoxSesion[i]);

                    panelEventos.Controls.Add(new Label
                    {
                        Name = "lblSesionDatetime" + i,
                        Font = fontDatetime,
                        Location = new Point(horizontalDistance, top),
                        Size = sizeLblDatetime,
                        Text = Utils.getFormattedDatetime(eventos.ElementAt(i).SessionDate),
                        TextAlign = ContentAlignment.TopRight
                    });

                    // Each session row moves the next one down by topInterval, 40 or 20 pixels.
                    top += topInterval;

                currentEventId = eventos.ElementAt(i).Id;
            }

        }

        private void storeTickets()
        {
            try
            {
                // The connection may have been closed by an earlier step, so it is reopened first.
                if (connection.State == ConnectionState.Closed)
                {
                    connection.Open();
                }

                int count = 0;
                progressBar1.Value = 0;
                // The bar share divides the maximum by all seats, events and access points of the
                // last parse; with 80 seats, 15 events, 5 access points and a Maximum of 100, prop
                // is 1.0.
                double prop = (double)progressBar1.Maximum / (asientos.Count + eventos.Count + puntosAcceso.Count);
                labelInformativoProgressBar.Text = ResourceSet.GetString("CONFIG_FORM_PROGRESSBAR_GUARDANDO_DATOS", true);
                labelInformativoProgressBar.Refresh();

                // With TableDirect, the CommandText set next replaces the name given here with the
                // table to open, and IndexName chooses the index that Seek searches.
                var registroCommand = new SqlCeCommand("InsertRegister", connection);
                registroCommand.CommandType = CommandType.TableDirect;
                registroCommand.CommandText = "ca_registro";
                registroCommand.IndexName = "PK_ca_registro";
                var registroResult = registroCommand.ExecuteResultSet(ResultSetOptions.Updatable);

                try
                {
                    int registroId = 0; // El registroId es siempre fijo igual a 0 o 1		
                    if (registroResult.Seek(DbSeekOptions.FirstEqual, registroId)) // Seek 'id' de ca_registro para detectar si existe ya el registro o no (y por tanto updatearlo o insertarlo)
                    {
                        // After a successful Seek, Read moves onto the found row so that SetValues
                        // and Update apply to it.
                        registroResult.Read();
                        // SetValues assigns by position, so the row's first three columns receive
                        // the id, the text "fechaEnvio" and lastUpdateTime.
                        registroResult.SetValues(registroId, "fechaEnvio", lastUpdateTime);
                        registroResult.Update();
                    }
                    else
                    {
                        SqlCeUpdatableRecord registroRecord = registroResult.CreateRecord();
                        registroRecord.SetValues(registroId, "fechaEnvio", lastUpdateTime);
                        registroResult.Insert(registroRecord);
                    }

                    // Row 1 is updated or inserted the same way with "fechaRecepcion", so both
                    // rows end up holding the same lastUpdateTime.
                    registroId = 1;
                    if (registroResult.Seek(DbSeekOptions.FirstEqual, registroId))
                    {
                        registroResult.Read();
                        registroResult.SetValues(registroId, "fechaRecepcion", lastUpdateTime);
                        registroResult.Update();
                    }
                    else
                    {
                        SqlCeUpdatableRecord registroRecord = registroResult.CreateRecord();
                        registroRecord.SetValues(registroId, "fechaRecepcion", lastUpdateTime);
                        registroResult.Insert(registroRecord);
                    }
                }
                finally
                {
                    // Disposed even when the update or insert fails; the exception still reaches
                    // the outer catch and skips the event and access point steps.
                    if (registroResult != null)
                        registroResult.Dispose();
                    registroCommand.Dispose();
                }

                var eventoCommand = new SqlCeCommand("InsertEvent", connection);
                eventoCommand.CommandType = CommandType.TableDirect;
                eventoCommand.CommandText = "ca_evento";
                // Seek below passes two key values for this index, the event id and then the
                // session id, so an event is matched on both together.
                eventoCommand.IndexName = "PK__ca_evento__0000000000000177";
                var eventoResult = eventoCommand.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable);

                try
                {
                    foreach (var evento in eventos)
                    {
                        var eventoIdKey = evento.Id;
                        var sessionIdKey = evento.SessionId;
                        // An existing (Id, SessionId) row is overwritten with the new values;
                        // otherwise a new row is inserted, so loading one session again does not
                        // add a second row for it.
                        if (eventoResult.Seek(DbSeekOptions.FirstEqual, eventoIdKey, sessionIdKey))
                        {
                            eventoResult.Read();
                            eventoResult.SetValues(eventoIdKey,
                                                   sessionIdKey,
                                                   evento.SessionDate,
                                                   evento.EventTitle,
                                                   evento.SessionName);
                            eventoResult.Update();
                        }
                        else
                        {
                            SqlCeUpdatableRecord eventoRecord = eventoResult.CreateRecord();
                            eventoRecord.SetValues(eventoIdKey,
                                                   sessionIdKey,
                                                   evento.SessionDate,
                                                   evento.EventTitle,
                                                   evento.SessionName);
                            eventoResult.Insert(eventoRecord);
                        }
                        // Events and access points share one counter, so the bar keeps advancing
                        // across both loops.
                        IncrementProgressBar(prop, ++count);
                    }
                }
                finally
                {
                    if (eventoResult != null)
                        eventoResult.Dispose();
                    eventoCommand.Dispose();
                }

                var puntoAccesoCommand = new SqlCeCommand("InsertGate", connection);
                puntoAccesoCommand.CommandType = CommandType.TableDirect;
                puntoAccesoCommand.CommandText = "ca_puntoAcceso";
                puntoAccesoCommand.IndexName = "PK__ca_puntoAcceso__00000000000001B1";
                var puntoAccesoResult = puntoAccesoCommand.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable);

                try
                {
                    // Access points are inserted without a Seek, unlike events, so a key already
                    // in the table makes Insert throw and ends storeTickets in the catch below.
                    foreach (var puntoAcceso in puntosAcceso)
                    {
                        SqlCeUpdatableRecord puntoAccesoRecord = puntoAccesoResult.CreateRecord();
                        puntoAccesoRecord.SetValues(puntoAcceso.Id,
                                                    puntoAcceso.Name,
                                                    puntoAcceso.EventId,
                                                    puntoAcceso.SessionId
                                                   );
                        puntoAccesoResult.Insert(puntoAccesoRecord);
                        count++;
                        IncrementProgressBar(prop, count);
                    }
                }
                finally
                {
                    if (puntoAccesoResult != null)
                        puntoAccesoResult.Dispose();
                    puntoAccesoCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error en la carga del evento", ex);
                MessageBox.Show(ex.Message, ResourceSet.GetString("ERROR_EVENT_LOAD_TITLE", true), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Turns a step count into a bar value. When prop is below 1, the rounded product is
        /// multiplied by 5; otherwise it is used as is. With prop 0.2 and value 13, Math.Round(2.6)
        /// = 3 becomes 15; with prop 16.67 and value 4, Math.Round(66.67) gives 67.
        /// </summary>
        private void IncrementProgressBar(double prop, int value)
        {
            int realValue = 0;

            if (prop < 1)
            {
                realValue = (int)Math.Round(prop * value) * 5;
            }
            else
            {
                realValue = (int)Math.Round(prop * value);
            }

            // The bar only moves forward, and values above 100 are ignored, which keeps them
            // within the default Maximum.
            if (realValue > progressBar1.Value)
            {
                if (realValue <= 100)
                {
                    progressBar1.Value = realValue;
                }
            }
        }

        /// <summary>
        /// Botón "Listado aceptado"
        /// </summary>
        private void buttonCargar_Click(object sender, EventArgs e)
        {
            string response = string.Empty;
            IEnumerator enumerator;

            // Session ids are copied out before loading, because parseResponse clears eventos and
            // mostrarListadoSesiones rebuilds cBoxSesion inside the loop below.
            ArrayList sessionIdArrayList = new ArrayList();
            bool found = false;
            // Checkbox i stands for eventos[i], the pairing kept by showAvailableEvents.
            for (int i = 0; i < cBoxSesion.Length; i++)
            {
                if (cBoxSesion[i].Checked)
                {
                    sessionIdArrayList.Add(eventos[i].SessionId);
                    found = true;
                }
            }

            if (found)
            {
                DialogResult dr = MessageBox.Show(ResourceSet.GetString("CONFIG_FORM_LOAD_QUESTION_MESSAGE", true),
                    ResourceSet.GetString("CONFIG_FORM_LOAD_QUESTION_TITLE", true),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1);

                if (dr == DialogResult.Yes)
                {
                    progressBar1.Value = 0;
                    progressBar1.Visible = true;
                    panelEventos.Visible = false;
                    labelListadoSesiones.Visible = false;
                    labelInformativoProgressBar.Visible = true;
                    Refresh();

                    Cursor.Current = Cursors.WaitCursor;

                    DateTime start = DateTime.Now;
                    // Everything stored is deleted before the first session is fetched; if that
                    // fails, no session is fetched and the form leaves through Exit.
                    if (!removeDatabaseData())
                    {
                        Exit();
                    }
                    else
                    {
                        logger.Info("removeDatabase tiempo: " + (DateTime.Now - start));
                        
                        // Sessions are fetched one at a time in checkbox order; session 42, for
                        // example, is requested as "session/42/tickets".
                        enumerator = sessionIdArrayList.GetEnumerator();

                        while (enumerator.MoveNext())
                        {
                            int sessionId = (int)enumerator.Current;

                            var sb = new StringBuilder("session/").Append(sessionId).Append("/tickets");

                            start = DateTime.Now;
                            response = _restClientFactory.Create().CallRest(sb.ToString(), HttpMethods.GET);
                            logger.Info("/tickets length: " + response.Length);
                            logger.Info("/tickets tiempo: " + (DateTime.Now - start));

                            if (!response.StartsWith("Error"))
                            {
                                start = DateTime.Now;
                                parseResponse(response);
                                logger.Info("parseResponse tiempo: " + (DateTime.Now - start));
                                // Rebuilds the session panel from the tickets response just
                                // parsed; the loop is unaffected because it iterates over the
                                // copied ids.
                                mostrarListadoSesiones();
                                // storeTickets runs only after an answer that was parsed: after an
                                // error the lists still hold the previous session's data.
                                start = DateTime.Now;
                                storeTickets();
                                logger.Info("storeTickets tiempo: " + (DateTime.Now - start));
                            }
                            else if (response.Equals("Error " + ((int)System.Net.HttpStatusCode.InternalServerError).ToString()))
                            {
                                MessageBox.Show(ResourceSet.GetString("CONFIG_FORM_NO_TICKETS_AVAILABLE"), ResourceSet.GetString("CONFIG_FORM_ERROR_CONNECTION_API"));
                            }
                            else
                            {
                                DialogResult dr2 = MessageBox.Show(string.Format(ResourceSet.GetString("CONFIG_FORM_CONNECTION_PROBLEMS_MESSAGE"), response),
                                    ResourceSet.GetString("CONFIG_FORM_ERROR_CONNECTION_API"),
                                    MessageBoxButtons.RetryCancel,
                                    MessageBoxIcon.Warning,
                                    MessageBoxDefaultButton.Button1);

                                // Cancel ends the application. Retry only closes the box, and the
                                // loop continues with the next session without fetching this one
                                // again.
                                if (dr2 == DialogResult.Cancel)
                                    Application.Exit();
                            }
                        }

                        // The completion message and Exit run after every selected session has
                        // been tried, whether or not each one loaded.
                        Cursor.Current = Cursors.Default;
                        MessageBox.Show(ResourceSet.GetString("CONFIG_FORM_EVENT_LOAD_MESSAGE", true), ResourceSet.GetString("CONFIG_FORM_EVENT_LOAD_TITLE", true));
                        progressBar1.Visible = false;
                        Exit();
                    }
                }
            }
            else
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceSet.GetString("CONFIG_FORM_EVENT_LOAD_NOT_SELECTED_MESSAGE", true), ResourceSet.GetString("CONFIG_FORM_EVENT_LOAD_TITLE", true));
            }
        }

        /// <summary>
        /// Closes the shared connection, opens the event view with the same dependencies and closes
        /// this form; every successful load and every failed deletion ends here.
        /// </summary>
        public override void Exit()
        {
            //Cerramos la conexion con la base de datos antes de volver al EventForm
            if (connection != null)
            {
                // Because the connection is static and disposed here, a later ConfigForm has to
                // build a new one, which its constructor does.
                connection.Close();
                connection.Dispose();
            }
            
            var eventPresenter = new EventPresenter(Context, _deviceService, _restClientContext, _restClientFactory, _syncDB, new EventView(Context));
            // The event view is shown before this form closes, so a form stays visible during the
            // switch.
            eventPresenter.View.Show();
            Close();
        }

        #region Database connectivity
        /// <summary>
        /// Initialize connection to database
        /// </summary>
        public void InitDatabaseConnection()
        {
            try
            {
                // The connection string comes from the designer's table adapter, so this
                // connection and the dataset point at the same database.
                connection = new SqlCeConnection(ca_eventoTableAdapter.Connection.ConnectionString);
                connection.Open();
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format(ResourceSet.GetString("ERROR_CONECTAR_BBDD", true), e.Message));
            }
        }

        #endregion

        private void pictureConfig_Click(object sender, EventArgs e)
        {
            // Clicking the title-row picture leaves through Exit, which closes the connection and
            // opens the event view.
            Exit();
        }

        private void buttonCancelar_Click(object sender, EventArgs e)
        {
            // Only hides the session list and brings back the main buttons.
            ocultarListadoSesiones();
        }

        private void buttonInforme_Click(object sender, EventArgs e)
        {
            // Each dialog is shown modally and disposed as soon as it closes.
            using (var informeForm = new InformeForm(Context, _deviceService))
            {
                informeForm.ShowDialog();
            }
        }

        private void buttonInfoEntrada_Click(object sender, EventArgs e)
        {
            using (var infoForm = new InfoForm(Context))
            {
                infoForm.ShowDialog();
            }
        }

        private void menuItemCancelar_Click(object sender, EventArgs e)
        {
            // While the session list is shown, Cancel only hides it; otherwise it leaves this form
            // for a new login view.
            if (mostrarMenuListadoSesiones)
            {
                ocultarListadoSesiones();
            }
            else
            {
                // The login presenter gets the same dependencies, and the shared connection is not
                // closed on this path, unlike in Exit.
                var loginPresenter = new LoginPresenter(Context, _restClientContext, _restClientFactory, _deviceService, _syncDB, new LoginView(Context));
                loginPresenter.View.Show();
                Close();
            }
        }

        /// <summary>
        /// Reachable only after mostrarListadoSesiones has enabled the menu item, by which time
        /// cBoxSesion has been built.
        /// </summary>
        private void menuItemCargar_Click(object sender, EventArgs e)
        {
            string response = string.Empty;
            IEnumerator enumerator;

            ArrayList sessionIdArrayList = new ArrayList();
            bool found = false;
            for (int i = 0; i < cBoxSesion.Length; i++)
            {
                if (cBoxSesion[i].Checked)
                {
                    sessionIdArrayList.Add(eventos[i].SessionId);
                    found = true;
                }
            }

            if (found)
            {
                DialogResult dr = MessageBox.Show(ResourceSet.GetString("CONFIG_FORM_LOAD_QUESTION_MESSAGE", true),
                    ResourceSet.GetString("CONFIG_FORM_LOAD_QUESTION_TITLE", true),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1);

                if (dr == DialogResult.Yes)
                {
                    // The bar is reset and shown, and the session panel hidden, before the long
                    // steps start; Refresh paints this at once because the work below runs on the
                    // UI thread.
                    progressBar1.Value = 0;
                    progressBar1.Visible = true;
                    panelEventos.Visible = false;
                    labelListadoSesiones.Visible = false;
                    labelInformativoProgressBar.Visible = true;
                    Refresh();

                    Cursor.Current = Cursors.WaitCursor;

                    DateTime start = DateTime.Now;
                    if (!removeDatabaseData())
                    {
                        // Even a failed deletion is logged with its elapsed time before leaving.
                        logger.Info("removeDatabase error tiempo: " + (DateTime.Now - start));
                        Exit();
                    }
                    else
                    {
                        logger.Info("removeDatabase tiempo: " + (DateTime.Now - start));

                        enumerator = sessionIdArrayList.GetEnumerator();

                        while (enumerator.MoveNext())
                        {
                            int sessionId = (int)enumerator.Current;

                            var sb = new StringBuilder("session/").Append(sessionId).Append("/tickets");

                            start = DateTime.Now;
                            response = _restClientFactory.Create().CallRest(sb.ToString(), HttpMethods.GET);
                            logger.Info("/tickets length: " + response.Length);
                            logger.Info("/tickets tiempo: " + (DateTime.Now - start));

                            if (!response.StartsWith("Error"))
                            {
                                start = DateTime.Now;
                                parseResponse(response);
                                logger.Info("parseResponse tiempo: " + (DateTime.Now - start));
                                mostrarListadoSesiones();
                                // storeTickets runs only after an answer that was parsed: after an
                                // error the lists still hold the previous session's data.
                                start = DateTime.Now;
                                storeTickets();
                                logger.Info("storeTickets tiempo: " + (DateTime.Now - start));
                            }
                            else if (response.Equals("Error " + ((int)System.Net.HttpStatusCode.InternalServerError).ToString()))
                            {
                                MessageBox.Show(ResourceSet.GetString("CONFIG_FORM_NO_TICKETS_AVAILABLE"), ResourceSet.GetString("CONFIG_FORM_ERROR_CONNECTION_API"));
                            }
                            else
                            {
                                DialogResult dr2 = MessageBox.Show(string.Format(ResourceSet.GetString("CONFIG_FORM_CONNECTION_PROBLEMS_MESSAGE"), response),
                                    ResourceSet.GetString("CONFIG_FORM_ERROR_CONNECTION_API"),
                                    MessageBoxButtons.RetryCancel,
                                    MessageBoxIcon.Warning,
                                    MessageBoxDefaultButton.Button1);

                                if (dr2 == DialogResult.Cancel)
                                    Application.Exit();
                            }
                        }

                        Cursor.Current = Cursors.Default;
                        MessageBox.Show(ResourceSet.GetString("CONFIG_FORM_EVENT_LOAD_MESSAGE", true), ResourceSet.GetString("CONFIG_FORM_EVENT_LOAD_TITLE", true));
                        progressBar1.Visible = false;
                        Exit();
                    }
                }
            }
            else
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceSet.GetString("CONFIG_FORM_EVENT_LOAD_NOT_SELECTED_MESSAGE", true),
                                ResourceSet.GetString("CONFIG_FORM_EVENT_LOAD_TITLE", true));
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer container's components before the base form's own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout for a 240 by 268 client area. The texts set here are replaced by
        /// InitializeLocalizableResources, and panelEventos is not created here but in
        /// initializePanelEventos.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigForm));
            this.buttonBuscarEventos = new System.Windows.Forms.Button();
            this.buttonArchivo = new System.Windows.Forms.Button();
            this.labelListadoSesiones = new System.Windows.Forms.Label();
            this.pellavanACDataSet = new PellavanACDataSet();
            this.ca_eventoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.ca_eventoTableAdapter = new BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter();
            this.labelFormTitle = new System.Windows.Forms.Label();
            this.pictureConfig = new System.Windows.Forms.PictureBox();
            this.labelOperaciones = new System.Windows.Forms.Label();
            this.buttonInforme = new System.Windows.Forms.Button();
            this.buttonInfoEntrada = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.labelInformativoProgressBar = new System.Windows.Forms.Label();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemCargar = new System.Windows.Forms.MenuItem();
            this.menuItemCancelar = new System.Windows.Forms.MenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pellavanACDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ca_eventoBindingSource)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonBuscarEventos
            // 
            this.buttonBuscarEventos.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.buttonBuscarEventos.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonBuscarEventos.Location = new System.Drawing.Point(18, 83);
            this.buttonBuscarEventos.Name = "buttonBuscarEventos";
            this.buttonBuscarEventos.Size = new System.Drawing.Size(100, 40);
            this.buttonBuscarEventos.TabIndex = 6;
            this.buttonBuscarEventos.Text = "Online";
            this.buttonBuscarEventos.Click += new System.EventHandler(this.buttonBuscarEventos_Click);
            // 
            // buttonArchivo
            // 
            this.buttonArchivo.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.buttonArchivo.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonArchivo.Location = new System.Drawing.Point(124, 83);
            this.buttonArchivo.Name = "buttonArchivo";
            this.buttonArchivo.Size = new System.Drawing.Size(100, 40);
            this.buttonArchivo.TabIndex = 7;
            this.buttonArchivo.Text = "Archivo";
            this.buttonArchivo.Click += new System.EventHandler(this.buttonArchivo_Click);
            // 
            // labelListadoSesiones
            // 
            this.labelListadoSesiones.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelListadoSesiones.Location = new System.Drawing.Point(8, 56);
            this.labelListadoSesiones.Name = "labelListadoSesiones";
            this.labelListadoSesiones.Size = new System.Drawing.Size(216, 20);
            this.labelListadoSesiones.Text = "Sesiones";
            // 
            // pellavanACDataSet
            // 
            this.pellavanACDataSet.DataSetName = "PellavanACDataSet";
            this.pellavanACDataSet.Prefix = "";
            this.pellavanACDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // ca_eventoBindingSource
            // 
            this.ca_eventoBindingSource.DataMember = "ca_evento";
            this.ca_eventoBindingSource.DataSource = this.pellavanACDataSet;
            // 
            // ca_eventoTableAdapter
            // 
            this.ca_eventoTableAdapter.ClearBeforeFill = true;
            // 
            // labelFormTitle
            // 
            this.labelFormTitle.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelFormTitle.Location = new System.Drawing.Point(15, 28);
            this.labelFormTitle.Name = "labelFormTitle";
            this.labelFormTitle.Size = new System.Drawing.Size(192, 20);
            this.labelFormTitle.Text = "ADMINISTRACIÓN";
            // 
            // pictureConfig
            // 
            this.pictureConfig.Image = ((System.Drawing.Image)(resources.GetObject("pictureConfig.Image")));
            this.pictureConfig.Location = new System.Drawing.Point(209, 30);
            this.pictureConfig.Name = "pictureConfig";
            this.pictureConfig.Size = new System.Drawing.Size(16, 17);
            this.pictureConfig.Click += new System.EventHandler(this.pictureConfig_Click);
            // 
            // labelOperaciones
            // 
            this.labelOperaciones.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelOperaciones.Location = new System.Drawing.Point(8, 126);
            this.labelOperaciones.Name = "labelOperaciones";
            this.labelOperaciones.Size = new System.Drawing.Size(216, 20);
            this.labelOperaciones.Text = "Operaciones";
            // 
            // buttonInforme
            // 
            this.buttonInforme.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.buttonInforme.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonInforme.Location = new System.Drawing.Point(18, 149);
            this.buttonInforme.Name = "buttonInforme";
            this.buttonInforme.Size = new System.Drawing.Size(100, 40);
            this.buttonInforme.TabIndex = 16;
            this.buttonInforme.Text = "Informe";
            this.buttonInforme.Click += new System.EventHandler(this.buttonInforme_Click);
            // 
            // buttonInfoEntrada
            // 
            this.buttonInfoEntrada.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.buttonInfoEntrada.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonInfoEntrada.Location = new System.Drawing.Point(124, 149);
            this.buttonInfoEntrada.Name = "buttonInfoEntrada";
            this.buttonInfoEntrada.Size = new System.Drawing.Size(100, 40);
            this.buttonInfoEntrada.TabIndex = 29;
            this.buttonInfoEntrada.Text = "Info Ticket";
            this.buttonInfoEntrada.Click += new System.EventHandler(this.buttonInfoEntrada_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(43, 217);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(164, 20);
            this.progressBar1.Visible = false;
            // 
            // labelInformativoProgressBar
            // 
            this.labelInformativoProgressBar.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelInformativoProgressBar.Location = new System.Drawing.Point(43, 198);
            this.labelInformativoProgressBar.Name = "labelInformativoProgressBar";
            this.labelInformativoProgressBar.Size = new System.Drawing.Size(164, 16);
            this.labelInformativoProgressBar.Text = "label1";
            this.labelInformativoProgressBar.Visible = false;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemCargar);
            this.mainMenu1.MenuItems.Add(this.menuItemCancelar);
            // 
            // menuItemCargar
            // 
            this.menuItemCargar.Enabled = false;
            this.menuItemCargar.Text = "";
            this.menuItemCargar.Click += new System.EventHandler(this.menuItemCargar_Click);
            // 
            // menuItemCancelar
            // 
            this.menuItemCancelar.Text = "Cancelar";
            this.menuItemCancelar.Click += new System.EventHandler(this.menuItemCancelar_Click);
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.pictureConfig);
            this.panel1.Controls.Add(this.labelFormTitle);
            this.panel1.Controls.Add(this.labelInformativoProgressBar);
            this.panel1.Controls.Add(this.buttonArchivo);
            this.panel1.Controls.Add(this.progressBar1);
            this.panel1.Controls.Add(this.buttonBuscarEventos);
            this.panel1.Controls.Add(this.buttonInforme);
            this.panel1.Controls.Add(this.labelListadoSesiones);
            this.panel1.Controls.Add(this.buttonInfoEntrada);
            this.panel1.Controls.Add(this.labelOperaciones);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 268);
            // 
            // ConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Menu = this.mainMenu1;
            this.Name = "ConfigForm";
            this.Text = "Administración";
            ((System.ComponentModel.ISupportInitialize)(this.pellavanACDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ca_eventoBindingSource)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
