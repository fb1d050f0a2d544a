/*
 * Runs a ticket check-in screen: a scanned or typed code is read from textBoxBarcode when Enter is
 * pressed, and its length and the current mode pick one of three checks. A 15-character code in
 * barcode mode goes to validateECI, a multiple of 14 characters in QR mode goes to validateQR, and
 * 14 characters in barcode mode goes to validate. Each check looks tickets up through one static
 * SqlCeConnection opened in the constructor, marks accepted ones, shows one of several stacked
 * result picture boxes whose Paint handlers draw localized text, and plays a sound. The Up and
 * Down keys switch mode and swap which scanner wedge process runs. Exit stops sync, starts a
 * background sync run, releases the connection and shows the event view.
 */
namespace BelleVia.Ui.Views
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Data.SqlServerCe;
    using System.ComponentModel;
    using System.Data.Common;
    using System.Diagnostics;
    using System.Text;
    using System.Threading;
    using BelleVia.Domain;
    using BelleVia.Data;
    using BelleVia.Service;
    using BelleVia.Localization;
    using System.Collections.Generic;
    using BelleVia.Ui.Presenters;
    using Terranova;
    using Terranova.API;
    using System.Drawing.Drawing2D;
    using System.Linq;

    /// <summary>
    /// The connection and the valid-ticket counter are static, so every instance of this form in
    /// the process shares them, and the running total survives closing and reopening the screen.
    /// </summary>
    public class EntradaForm : TranslatableForm
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(EntradaForm));

        /// <summary>
        /// Passed as the flags argument of every PlaySound call in this form, each time with a file
        /// path as the sound name.
        /// </summary>
        private const int SndFilename = 0x20000;

        protected EntradaForm()
        {
        }

        /// <summary>
        /// barCodeMode and QRMode are always set as an opposite pair by enableBarCodeMode and
        /// enableQRMode. textBoxBarcode_KeyPress reads both to route input, so setting one without
        /// the other would let a code match two branches or none.
        /// </summary>
        private bool barCodeMode = true;
        private bool QRMode = false;
        private bool _isBigResolution = false;
        /// <summary>
        /// Opened by InitDatabaseConnection and disposed by Exit. Every lookup and update in this
        /// form runs on it, so none of them can be called before the constructor has opened it.
        /// </summary>
        private static SqlCeConnection connection;
        /// <summary>
        /// Only UpdateCounter changes it, by adding the given amount. It is never reset here.
        /// </summary>
        private static int validTicketsCounter = 0;
        /// <summary>
        /// Holds the update date of the ticket most recently read by ValidateBarcode, or null.
        /// pictureBoxResultAlerta_Paint reads it later, when the box repaints.
        /// </summary>
        private string fechaAct;

        /// <summary>
        /// enableBarCodeMode and enableQRMode compare this path with each running process's
        /// FullPath using exact string equality, so the text must match the process path character
        /// for character.
        /// </summary>
        private string scanWedgePath = "\\Program Files\\Power Tools\\ScanWedge.exe";

        private string scanManWedgePath = "\\Program Files\\Power Tools\\ScanManWedge.exe";

        private readonly IDeviceService _deviceService;
        private readonly RestClientContext _restClientContext;
        private readonly IRestClientFactory _restClientFactory;
        private readonly SyncDB _syncDB;

        /// <summary>
        /// Count of valid tickets in the last QR read. validateQR writes it before showing a QR
        /// box, and both QR Paint handlers draw it as the large number.
        /// </summary>
        private int entradasCorrectasEnQr = 0;

        private System.ComponentModel.IContainer components = null;
        private TextBox textBoxBarcode;
        private Label labelEntrada;
        private PictureBox pictureBoxResultOk;
        private PictureBox pictureBoxResultOkBig;
        private PictureBox pictureBoxResultMal;
        private PictureBox pictureBoxResultMalBig;
        private PictureBox pictureBoxResultAlerta;
        private PictureBox pictureBoxResultAlertaBig;
        private BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter ca_eventoTableAdapter;
        private PictureBox pictureBoxResultAlertaPuerta;
        private Label labelCounterText;
        private Label labelCounter;
        private Label labelIdTicket;
        private Label labelIdTicketText;
        private PictureBox pictureBoxQrOk;
        private PictureBox pictureBoxQrAlert;
        private Label labelEvent;
        private Label labelSesion;
        private PictureBox barCode;
        private PictureBox barCode2D;
        private PictureBox barCodeEnabled;
        private PictureBox barCode2DEnabled;
        private PictureBox pictureConfig;
        private Panel panel1;

        /// <summary>
        /// The order matters: the mode icons and text box must exist before enableBarCodeMode, and
        /// the connection must be open before the event info read and the lookup below.
        /// </summary>
        public EntradaForm(ViewContext context, IDeviceService deviceService,
                           RestClientContext restClientContext, IRestClientFactory restClientFactory,
                           SyncDB syncDB)
            : base(context)
        {
            _deviceService = deviceService;
            _restClientContext = restClientContext;
            _restClientFactory = restClientFactory;
            _syncDB = syncDB;

            Cursor.Current = Cursors.WaitCursor;
            
            int width = Screen.PrimaryScreen.Bounds.Width;

            // Screens wider than 240 pixels use the "Big" result boxes. Every show/hide pair below
            // toggles the normal and Big box from this flag; the QR boxes have no Big variant.
            _isBigResolution = width > 240;

            if (_isBigResolution)
                logger.Debug("EntradaForm - IsBigResolution: True - LabelEventSizeWidth: 140, labelSessionSizeWidth: 100, LabelSessionLocationPointX: 140.");
            else
                logger.Debug("EntradaForm - IsBigResolution: False - LabelEventSizeWidth: 113, labelSessionSizeWidth: 100, LabelSessionLocationPointX: 129.");

            // Touches textBoxBarcode and the four mode icons, so the controls built by
            // InitializeComponent must already exist when this line runs.
            this.enableBarCodeMode();
            #region InitializeComponents

            logger.Info("EntradaForm - Entrada al Control Entrada");
            // Sync stays enabled while this screen is open. Exit turns it off again with
            // disableSync and syncEnable = false.
            _syncDB.syncEnable = true;
            _syncDB.enableSync();
            // Replaces the static connection. If opening fails, the error is shown and
            // construction carries on, and GetCurrentEventInfo and ValidateBarcode below still use
            // this connection.
            InitDatabaseConnection();
            UserStatus.ShowConnectionMode();

            // Create Border Colors For Text Controls
            ControlBorder tb1Border = new ControlBorder(this.textBoxBarcode) { BorderColor = Color.Black, RoundSize = new Size(5, 5) };

            // Add Event Handlers For Drawing PictureBoxes
            this.pictureBoxResultOk.Paint += new PaintEventHandler(this.pictureBoxResult_Paint);
            // The normal and Big boxes of each pair share one handler. The handler picks its
            // drawing rectangle from _isBigResolution, not from the sender.
            this.pictureBoxResultOkBig.Paint += new PaintEventHandler(this.pictureBoxResult_Paint);
            this.pictureBoxQrOk.Paint += new PaintEventHandler(this.pictureBoxQrOk_Paint);
            this.pictureBoxResultAlerta.Paint += new PaintEventHandler(this.pictureBoxResultAlerta_Paint);
            this.pictureBoxResultAlertaBig.Paint += new PaintEventHandler(this.pictureBoxResultAlerta_Paint);
            this.pictureBoxQrAlert.Paint += new PaintEventHandler(this.pictureBoxQrAlert_Paint);
            this.pictureBoxResultMal.Paint += new PaintEventHandler(this.pictureBoxResultMal_Paint);
            this.pictureBoxResultMalBig.Paint += new PaintEventHandler(this.pictureBoxResultMal_Paint);
            this.pictureBoxResultAlertaPuerta.Paint += new PaintEventHandler(this.pictureBoxResultAlertaPuerta_Paint);

            // The value has the form "title_formattedDate". With no event rows it is just "_", so
            // both labels become empty strings. The date has no '_', so the last one splits them
            // even when the title holds one.
            String eventSessionInfo = GetCurrentEventInfo();

            this.labelEvent.Text = eventSessionInfo.Substring(0, eventSessionInfo.LastIndexOf('_'));
            this.labelSesion.Text = eventSessionInfo.Substring(eventSessionInfo.LastIndexOf('_') + 1);
            // The running total is static; show it again when the screen is opened anew.
            this.UpdateCounter(0);

            #endregion
            // The return value is discarded. The call runs one lookup of the code "0" on the new
            // connection, and its only lasting effects are the log line and fechaAct, which it
            // resets and fills only when such a row exists.
            this.ValidateBarcode("0");
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// base.Initialize runs before the designer controls are created, so base set-up cannot
        /// rely on them.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// One resource string serves as both the window title and the upper-cased heading label.
        /// </summary>
        protected override void InitializeLocalizableResources(ILocalizableResource resourceSet)
        {
            base.InitializeLocalizableResources(resourceSet);

            this.Text = resourceSet.GetString("ENTRADA_FORM_TITLE", true);
            labelEntrada.Text = resourceSet.GetString("ENTRADA_FORM_TITLE", true).ToUpper();
            labelCounterText.Text = resourceSet.GetString("ENTRADA_FORM_ENTRADAS_VALIDADAS", true);
            labelIdTicketText.Text = resourceSet.GetString("ENTRADA_FORM_CODIGO", true);
        }

        /// <summary>
        /// Wired to the form's KeyDown, and KeyPreview is true, so arrow keys reach this handler
        /// even while the text box has focus. On laser devices both keys are ignored and the mode
        /// does not change here.
        /// </summary>
        public void mode(object sender, KeyEventArgs e)
        {
            if (!GlobalVar.LaserDevice)
            {
                if (e.KeyCode == Keys.Up)
                {
                    this.enableBarCodeMode();
                }
                else if (e.KeyCode == Keys.Down)
                {
                    this.enableQRMode();
                }
            }
        }

        /// <summary>
        /// One pass over the process list both detects a running ScanWedge and kills every
        /// ScanManWedge. ScanWedge is started only when no process with its exact path was found,
        /// so repeated Up presses do not start extra copies.
        /// </summary>
        private void enableBarCodeMode()
        {

            Boolean scanWedgeIsRun = false;

            ProcessInfo[] procesInfoArray = ProcessCE.GetProcesses();

            for (int i = 0; i < procesInfoArray.Length; i++)
            {
                ProcessInfo procesInfo = procesInfoArray[i];
                if (procesInfo.FullPath.Equals(scanWedgePath))
                    scanWedgeIsRun = true;

                if (procesInfo.FullPath.Equals(scanManWedgePath))
                    procesInfo.Kill();
            }

            if (!scanWedgeIsRun)
            {
                Process.Start(scanWedgePath, "");
            }

            // Clearing the box drops any partly read code so it is not routed under the new mode.
            // Focus keeps the next scan landing in the text box.
            textBoxBarcode.Text = "";
            textBoxBarcode.Focus();

            // The enabled barcode icon and the plain 2D icon are shown. enableQRMode shows the
            // opposite pair.
            barCode2D.Visible = true;
            barCode2DEnabled.Visible = false;
            barCode.Visible = false;
            barCodeEnabled.Visible = true;

            QRMode = false;
            barCodeMode = true;

            logger.Debug("EntradaForm - Enable Barcode Mode");

        }

        /// <summary>
        /// Mirrors enableBarCodeMode with the wedge roles swapped. On a laser device no process is
        /// touched and all four icons are hidden, yet QRMode is still switched on.
        /// </summary>
        private void enableQRMode()
        {
            if (!GlobalVar.LaserDevice)
            {
                Boolean scanManWedgeIsRun = false;

                ProcessInfo[] procesInfoArray = ProcessCE.GetProcesses();

                for (int i = 0; i < procesInfoArray.Length; i++)
                {
                    ProcessInfo procesInfo = procesInfoArray[i];

                    if (procesInfo.FullPath.Equals(scanManWedgePath))
                        scanManWedgeIsRun = true;

                    if (procesInfo.FullPath.Equals(scanWedgePath))
                        procesInfo.Kill();
                }

                if (!scanManWedgeIsRun)
                {
                    Process.Start(scanManWedgePath, "");
                }
                barCode2D.Visible = false;
                barCode2DEnabled.Visible = true;
                barCode.Visible = true;
                barCodeEnabled.Visible = false;
            }
            else
            {
                barCode2D.Visible = false;
                barCode2DEnabled.Visible = false;
                barCode.Visible = false;
                barCodeEnabled.Visible = false;
            }
            textBoxBarcode.Text = "";
            textBoxBarcode.Focus();

            QRMode = true;
            barCodeMode = false;

            logger.Debug("EntradaForm - Enable QR Mode");
        }

        /// <summary>
        /// Adds one to the count column of the first row found for this ECI session id. With no
        /// row, nothing changes. Convert.ToInt32 parses the digits, so "07" becomes 7, and a
        /// non-numeric value throws a FormatException that the caller catches.
        /// </summary>
        private void setEciTicketValidated(string codeEci)
        {
            using (SqlCeCommand command = new SqlCeCommand(Constant.SelectEcibyIdSesionEci, connection))
            {
                command.Parameters.Add("@idSesionEci", Convert.ToInt32(codeEci));
                using (var results = command.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
                {
                    if (results.HasRows)
                    {
                        results.Read();
                        results.SetInt32(results.GetOrdinal("count"), results.GetInt32(results.GetOrdinal("count")) + 1);
                        results.Update();
                    }
                    
                }
            }
        }

        /// <summary>
        /// Writes status 8 together with the current time and this device's id. Status 8 is what
        /// ValidateBarcode later reports as already validated, so a second scan of the same code is
        /// rejected. With no row, nothing is written.
        /// </summary>
        private void SetTicketValidated(string code)
        {
            using (SqlCeCommand command = new SqlCeCommand(Constant.SelectByCode, connection))
            {
                command.Parameters.Add("@codebar", code);
                using (var results = command.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
                {
                    if (results.HasRows)
                    {
                        results.Read();
                        //creando la fecha para insertar en la BD
                        string fecha = DateTime.Now.ToString(Constant.FormatoFecha);
                        results.SetInt32(results.GetOrdinal("estado"), 8);
                        results.SetString(results.GetOrdinal("fechaActualizacion"), fecha);
                        results.SetString(results.GetOrdinal("terminalAct"), _deviceService.getDeviceId());
                        results.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Returns 1 when the first matching row's idSesion equals the SessionId of any selected
        /// access point, and -1 when there is no row or no match. Only the session is compared, not
        /// the door or the event as in ValidateBarcode.
        /// </summary>
        private int ValidateEciSession(string codeEci)
        {


            using (SqlCeCommand command = new SqlCeCommand(Constant.SelectEcibyIdSesionEci, connection))
            {
                command.Parameters.Add("@idSesionEci", Convert.ToInt32(codeEci));
                using (var results = command.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
                {
                    if (results.HasRows)
                    {

                        int idSesion = 0;
                        results.Read();
                        idSesion = results.GetInt32(results.GetOrdinal("idSesion"));
                        
                            if (GlobalVar.SelectedAccessPoints.Any(a => a.SessionId==idSesion))
                                return 1;
                    }
                    return -1;
                }
            }


        }

        /// <summary>
        /// Returns 1 for status 1 with a selected access point that matches door, event and
        /// session; 2 for status 1 without such a point; 8 for already validated; and -1 for no row
        /// or any other status. For example, a row with door 3, event 10 and session 20 gives 1 if
        /// a selected point has Id 3, EventId 10 and SessionId 20, and gives 2 if the only such
        /// point has Id 4.
        /// </summary>
        private int ValidateBarcode(string code)
        {
            using (SqlCeCommand command = new SqlCeCommand(Constant.SelectByCode, connection))
            {
                command.Parameters.Add("@codebar", code);
                using (var results = command.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
                {
                    if (results.HasRows)
                    {

                        logger.Debug(code + " - validar entrada - Entrada encontrada");
                        results.Read();
                        string localidad = results.GetString(results.GetOrdinal("idLocalidad"));
                        int idEvento = results.GetInt32(results.GetOrdinal("idEvento"));
                        int idSesion = results.GetInt32(results.GetOrdinal("idSesion"));
                        int estado = results.GetInt32(results.GetOrdinal("estado"));
                        int puertaAcceso = results.GetInt32(results.GetOrdinal("idPuntoAcceso"));
                        // pictureBoxResultAlerta_Paint reads fechaAct; a ticket without a date
                        // leaves it null, so no earlier ticket's date shows.
                        fechaAct = null;
                        // GetString cannot read a null column, so the date is read only when it is
                        // not DBNull.
                        if (!DBNull.Value.Equals(results.GetValue(results.GetOrdinal("fechaActualizacion"))))
                            fechaAct = results.GetString(results.GetOrdinal("fechaActualizacion"));

                        if (estado == 1)
                        {
                            if (GlobalVar.SelectedAccessPoints.Any(a => a.Id == puertaAcceso && a.EventId == idEvento && a.SessionId == idSesion))
                            {
                                logger.Debug(localidad + " - validar entrada - Entrada con estado 1 - Valida");
                                return 1;
                            }
                            else
                            {
                                logger.Debug(localidad + " - validar entrada - Entrada con estado 1 - Puerta Incorrecta");
                                return 2;
                            }
                        }
                        // Any status other than 1 or 8 falls through to -1 and gets the same log
                        // line as a code with no row.
                        if (estado == 8)
                        {
                            logger.Debug(localidad + " - validar entrada - Entrada con estado 8 - Validada");
                            return 8;
                        }

                    }
                    logger.Debug(string.IsNullOrEmpty(code) ? "CodeNullOrEmpty" : code + " - validar entrada - No Rows - No existe");
                    return -1;
                }
            }
        }

        /// <summary>
        /// Builds a fresh connection from the designer table adapter's connection string and stores
        /// it in the static field, replacing any earlier one. Disposing the previous connection is
        /// left to Exit.
        /// </summary>
        private void InitDatabaseConnection()
        {
            connection = new SqlCeConnection(ca_eventoTableAdapter.Connection.ConnectionString);
            try
            {
                connection.Open();
            }
            catch (Exception ex)
            {
                logger.Error("Error. Conectar BD", ex);
                MessageBox.Show(String.Format(ResourceSet.GetString("ERROR_CONECTAR_BBDD", true), ex.Message));
            }
        }

        /// <summary>
        /// Shows the code with the default localized caption. The two-argument overload lets
        /// validateQR show a count under its own caption instead.
        /// </summary>
        private void MostrarCodigoEntrada(String codigo)
        {
            labelIdTicket.Visible = true;
            labelIdTicket.Text = codigo;
            labelIdTicketText.Visible = true;
            labelIdTicketText.Text = ResourceSet.GetString("ENTRADA_FORM_CODIGO", true);
        }

        private void MostrarCodigoEntrada(String codigo, String texto)
        {
            labelIdTicket.Visible = true;
            labelIdTicket.Text = codigo;
            labelIdTicketText.Visible = true;
            labelIdTicketText.Text = texto;
        }

        private void UpdateCounter()
        {
            UpdateCounter(1);
        }

        /// <summary>
        /// The "000" format pads to at least three digits, so 7 shows as "007" while 1234 shows in
        /// full. A call with 0 only refreshes the label.
        /// </summary>
        private void UpdateCounter(int numero)
        {
            validTicketsCounter += numero;
            labelCounter.Text = string.Format("{0:000}", validTicketsCounter);
        }

        /// <summary>
        /// Only the first event row is used. The title and formatted date are joined with "_" for
        /// the constructor to split. With no rows, both parts are null and the result is just "_".
        /// </summary>
        private string GetCurrentEventInfo()
        {
            String evento = null;
            String fecha = null;
            using (var results = EventDao.FindAll(connection))
            {
                if (results.HasRows)
                {
                    results.ReadFirst();
                    evento = results.GetString(results.GetOrdinal("tituloEvento"));
                    fecha = Utils.getFormattedDatetime(results.GetString(results.GetOrdinal("fechaSesion")));
                }
            }
            return evento + "_" + fecha;
        }

        /// <summary>
        /// Cuts the code into consecutive 14-character tickets and drops any leftover tail. A
        /// 28-character code gives characters 0–13 and 14–27, and a 30-character code also gives
        /// two tickets, ignoring the last 2 characters. textBoxBarcode_KeyPress only passes lengths
        /// that are multiples of 14 and at least 14.
        /// </summary>
        private List<String> ParseTickets(String code)
        {
            List<String> tickets = new List<string>();
            int lengthTicket = 14;
            int nTickets = code.Length / lengthTicket;
            for (int i = 0; i < nTickets; i++)
            {
                tickets.Add(code.Substring(i * lengthTicket, lengthTicket));
            }
            return tickets;
        }

        #region PictureBoxesPaint

        /// <summary>
        /// The text is drawn over the box's stretched image, at the top left of the rectangle.
        /// </summary>
        private void pictureBoxResult_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    string text = ResourceSet.GetString("ENTRADA_CORRECTA", true);
                    using (Font font = new Font("Tahoma", 10, FontStyle.Bold))
                    {
                        e.Graphics.DrawString(text, font, brush, this._isBigResolution ? pictureBoxResultOkBig.ClientRectangle : pictureBoxResultOk.ClientRectangle, stringFormat);
                    }
                }
            }
        }

        /// <summary>
        /// The heading is formatted with a fixed 0. The real count is drawn separately in a
        /// 28-point font, and the leading newline and spaces push it below the heading and toward
        /// the middle.
        /// </summary>
        private void pictureBoxQrOk_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    using (Font font = new Font("Tahoma", 10, FontStyle.Bold))
                    {
                        var text = ResourceSet.GetString("ENTRADA_CORRECTAS", true);
                        e.Graphics.DrawString(String.Format(text, 0), font, brush, this.pictureBoxQrOk.ClientRectangle, stringFormat);
                        using (Font font2 = new Font("Tahoma", 28, FontStyle.Bold))
                        {
                            StringBuilder sb = new StringBuilder("\n        " + entradasCorrectasEnQr);
                            e.Graphics.DrawString(sb.ToString(), font2, brush, this.pictureBoxQrOk.ClientRectangle, stringFormat);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Draws into pictureBoxQrOk's rectangle; both QR boxes have the same size and location in
        /// InitializeComponent. The number shown is entradasCorrectasEnQr, which is 0 or a partial
        /// count whenever this box is shown.
        /// </summary>
        private void pictureBoxQrAlert_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    using (Font font = new Font("Tahoma", 10, FontStyle.Bold))
                    {
                        var text = ResourceSet.GetString("ENTRADAS_YA_VALIDADAS", true);
                        e.Graphics.DrawString(text, font, brush, this.pictureBoxQrOk.ClientRectangle, stringFormat);
                        using (Font font2 = new Font("Tahoma", 28, FontStyle.Bold))
                        {
                            StringBuilder sb = new StringBuilder("\n        " + entradasCorrectasEnQr);
                            e.Graphics.DrawString(sb.ToString(), font2, brush, this.pictureBoxQrOk.ClientRectangle, stringFormat);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// The formatted date is split on '-' into date and time parts for the two placeholders, so
        /// it must contain a '-', or fechaHora[1] is out of range. When fechaAct is null, both
        /// placeholders show "-".
        /// </summary>
        private void pictureBoxResultAlerta_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    string text = ResourceSet.GetString("ENTRADA_YA_VALIDADA", true);
                    string texto = string.Empty;
                    if (fechaAct != null)
                    {
                        string[] fechaHora = Utils.getFormattedDatetime(fechaAct).Split('-');
                        texto = String.Format(text, fechaHora[0].Trim(), fechaHora[1].Trim());
                    }
                    else
                    {
                        texto = String.Format(text, "-", "-");
                    }
                    using (Font font = new Font("Tahoma", 10, FontStyle.Bold))
                    {
                        e.Graphics.DrawString(texto, font, brush, _isBigResolution ? pictureBoxResultAlertaBig.ClientRectangle : pictureBoxResultAlerta.ClientRectangle, stringFormat);
                    }
                }
            }
        }

        /// <summary>
        /// The door alert has no Big variant, so it always draws into its own single box.
        /// </summary>
        private void pictureBoxResultAlertaPuerta_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;

                    string text = ResourceSet.GetString("PUERTA_INCORRECTA", true);

                    using (Font font = new Font("Tahoma", 10, FontStyle.Bold))
                    {
                        e.Graphics.DrawString(text, font, brush, pictureBoxResultAlertaPuerta.ClientRectangle, stringFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Uses white text, unlike the black text of the other boxes, drawn over the error image.
        /// </summary>
        private void pictureBoxResultMal_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.White))
            {
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;

                    string text = ResourceSet.GetString("ENTRADA_NO_VALIDA", true);

                    using (Font font = new Font("Tahoma", 10, FontStyle.Bold))
                    {
                        e.Graphics.DrawString(text, font, brush, _isBigResolution ? pictureBoxResultMalBig.ClientRectangle : pictureBoxResultMal.ClientRectangle, stringFormat);
                    }
                }
            }
        }


        #endregion

        private void pictureConfig_Click_1(object sender, System.EventArgs e)
        {
            Exit();
        }

        private void buttonSalir_Click_1(object sender, System.EventArgs e)
        {
            Exit();
        }

        /// <summary>
        /// Sync is disabled first, then one sync run starts on a separate thread that is not waited
        /// for, so the screen change below does not block on it. The static connection is disposed
        /// but left non-null, and the next form's InitDatabaseConnection replaces it.
        /// </summary>
        public override void Exit()
        {
            this._syncDB.disableSync();
            logger.Info("Salida de Control Entrada");
            Thread syncThread = new Thread(_syncDB.executeSync);
            syncThread.Start();
            if (connection != null)
            {
                connection.Dispose();
                connection.Close();
            }
            this._syncDB.syncEnable = false;
            EventPresenter eventPresenter = new EventPresenter(Context, _deviceService, _restClientContext, _restClientFactory, _syncDB, new EventView(Context));
            eventPresenter.View.Show();
            Close();
        }

        /// <summary>
        /// Only Enter acts. Every result box is hidden first so that only the outcome of this read
        /// stays visible. Length checks run in order: 15 in barcode mode goes to ECI; a multiple of
        /// 14, at least 14, in QR mode goes to QR; and 14 in barcode mode goes to single-ticket
        /// validation. For example, 14 characters in QR mode go to the QR path as one ticket, while
        /// 15 characters in QR mode or 28 in barcode mode give the error box.
        /// </summary>
        private void textBoxBarcode_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != (char)Keys.Enter)
            {
                return;
            }

            //Ocultar Avisos
            pictureBoxResultOk.Visible = false;
            pictureBoxResultOkBig.Visible = false;
            pictureBoxResultAlerta.Visible = false;
            pictureBoxResultAlertaBig.Visible = false;
            pictureBoxResultMal.Visible = false;
            pictureBoxResultMalBig.Visible = false;
            pictureBoxResultAlertaPuerta.Visible = false;
            pictureBoxQrAlert.Visible = false;
            pictureBoxQrOk.Visible = false;


            if (this.textBoxBarcode.Text.Trim().Length == 15 && barCodeMode)
            {
                validateECI();
            }
            else if (this.textBoxBarcode.Text.Trim().Length % 14 == 0 && this.textBoxBarcode.Text.Trim().Length >= 14 && QRMode)
            {
                validateQR();
            }
            else if (this.textBoxBarcode.Text.Trim().Length == 14 && barCodeMode)
            {
                this.validate();
            }
            else
            {

                pictureBoxResultMalBig.Visible = this._isBigResolution;
                pictureBoxResultMal.Visible = !this._isBigResolution;
                PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                logger.Error(String.Format("Error. Lectura codigo de barras: '{0}'.", textBoxBarcode.Text.Trim()));
            }
            // The validators read textBoxBarcode.Text themselves, so the box must be cleared only
            // after they return.
            this.textBoxBarcode.Text = string.Empty;
        }

        /// <summary>
        /// Only characters 4 and 5 decide the outcome. For "112345xxxxxxxxx", the provider is "1",
        /// the reservation part is "123" and the lookup uses "45", which becomes session 45. The
        /// other parts are only parsed. No code label is shown and the valid-ticket counter is not
        /// changed on this path.
        /// </summary>
        private void validateECI()
        {
            try
            {
                var codigoEntrada = this.textBoxBarcode.Text.Trim();
                var idproveedor = codigoEntrada.Substring(0, 1);
                var identificadorReservaDerecho = codigoEntrada.Substring(1, 3);
                var numeroParticipanteEventoDerecho = codigoEntrada.Substring(4, 2);
                logger.Debug("Codigo ECI: " + codigoEntrada);
                switch (this.ValidateEciSession(numeroParticipanteEventoDerecho))
                {
                    case 1:
                        //Mostrar aviso de Entrada Correcta
                        pictureBoxResultOk.Visible = !_isBigResolution;
                        pictureBoxResultOkBig.Visible = _isBigResolution;
                        // The count is raised only after the session check passed, so failed ECI
                        // reads leave it untouched.
                        setEciTicketValidated(numeroParticipanteEventoDerecho);
                        PlaySound("\\Windows\\beep", IntPtr.Zero, SndFilename);
                        logger.Info(codigoEntrada.Trim() + " - entrada ECI validada");
                        break;
                    case -1:
                        //Mostrar aviso de Error
                        pictureBoxResultMalBig.Visible = _isBigResolution;
                        pictureBoxResultMal.Visible = !_isBigResolution;
                        PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                        // ValidateEciSession returns only 1 or -1, so this branch covers every failed
                        // ECI lookup.
                        logger.Info(codigoEntrada.Trim() + " - entrada ECI no existe");
                        break;

                    default:
                        pictureBoxResultMalBig.Visible = _isBigResolution;
                        pictureBoxResultMal.Visible = !_isBigResolution;
                        PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                        logger.Info(codigoEntrada.Trim() + " - entrada ECI no existe (default)");
                        break;
                }
                this.textBoxBarcode.Focus();

            }
            catch (Exception ex)
            {
                pictureBoxResultMalBig.Visible = _isBigResolution;
                pictureBoxResultMal.Visible = !_isBigResolution;
                PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                logger.Error("Error. Lectura codigo de barras eci", ex);
            }
        }

        /// <summary>
        /// Checks every ticket in the code first and marks them as used only when all of them are
        /// valid (status 1). Otherwise none is marked and the counter is not touched. A ticket
        /// repeated inside one code is one ticket: it is checked, marked and counted once.
        /// </summary>
        private void validateQR()
        {
            try
            {
                // Distinct keeps first occurrences in their original order, so a 28-character code
                // holding the same ticket twice becomes one ticket.
                List<String> idTickets = ParseTickets(this.textBoxBarcode.Text.Trim()).Distinct().ToList();
                int EntradasCorrectas = 0;
                int EntradasYaValidadas = 0;
                string lastTicketValidated = string.Empty;

                foreach (string ticket in idTickets)
                {
                    // Each call also overwrites fechaAct, so after the loop it holds the last
                    // ticket's date.
                    int status = this.ValidateBarcode(ticket);
                    if (status == 1)
                    {


                            EntradasCorrectas++;


                    }
                    else if (status == 8)
                    {
                        EntradasYaValidadas++;
                        lastTicketValidated = ticket;
                    }
                }
                // Set before any box is shown, because the QR Paint handlers read it when the box
                // becomes visible.
                entradasCorrectasEnQr = EntradasCorrectas;
                if (idTickets.Count > 0)
                {
                    if (EntradasCorrectas == idTickets.Count)
                    {
                        foreach (string ticket in idTickets)
                        {
                            this.SetTicketValidated(ticket);
                        }
                        //Mostrar aviso de Entrada Correcta
                        // The QR boxes have no Big variant, so they show at every resolution.
                        pictureBoxQrOk.Visible = true;
                        PlaySound("\\Windows\\beep", IntPtr.Zero, SndFilename);
                        // The counter grows by the number of distinct tickets, so 3 tickets in one
                        // code add 3.
                        UpdateCounter(idTickets.Count);
                        MostrarCodigoEntrada(idTickets.Count.ToString(), ResourceSet.GetString("ENTRADAS", true) ?? "Entradas:");
                    }
                    else if (EntradasCorrectas == 0)
                    {
                        // No ticket is valid here. If at least one was already used, the QR alert
                        // appears; if all were missing or in another state, the plain error box
                        // appears.
                        if (EntradasYaValidadas > 0)
                        {
                            pictureBoxQrAlert.Visible = true;
                            PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                            MostrarCodigoEntrada(idTickets.Count.ToString(), ResourceSet.GetString("VALIDADAS", true) ?? "Validadas:");
                        }
                        else
                        {
                            pictureBoxResultMalBig.Visible = _isBigResolution;
                            pictureBoxResultMal.Visible = !_isBigResolution;
                            PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                            MostrarCodigoEntrada(string.Empty);
                        }

                    }
                    else
                    {
                        // This is a mixed result. For example, with 3 tickets of which 2 are valid
                        // and 1 already validated, "2 / 3" is shown and no ticket is marked.
                        pictureBoxQrAlert.Visible = true;
                        PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                        MostrarCodigoEntrada(EntradasCorrectas + " / " + idTickets.Count.ToString(), ResourceSet.GetString("ENTRADAS", true) ?? "Entradas:"); 
                    }
                }
                else
                {
                    //Mostrar aviso de Error
                    pictureBoxResultMalBig.Visible = _isBigResolution;
                    pictureBoxResultMal.Visible = !_isBigResolution;
                    PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                    MostrarCodigoEntrada(string.Empty);
                }
                this.textBoxBarcode.Focus();
            }
            catch (Exception ex)
            {
                pictureBoxResultMalBig.Visible = _isBigResolution;
                pictureBoxResultMal.Visible = !_isBigResolution;
                PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                logger.Error("Error. Lectura codigo de barras qr", ex);
            }
        }

        /// <summary>
        /// Handles one 14-character ticket. Only status 1 marks the ticket and adds 1 to the
        /// counter; statuses 2 and 8 and every other value leave the database unchanged.
        /// </summary>
        private void validate()
        {
            
            try
            {
                string codigoEntrada = textBoxBarcode.Text.Trim();
                int status = ValidateBarcode(codigoEntrada);

                switch (status)
                {
                    case 1:

                        //Mostrar aviso de Entrada Correcta
                        pictureBoxResultOk.Visible = !_isBigResolution;
                        pictureBoxResultOkBig.Visible = _isBigResolution;
                        SetTicketValidated(codigoEntrada);
                        logger.Debug(codigoEntrada + " - validar entrada - Actualizada BD con nuevo estado");
                        PlaySound("\\Windows\\beep", IntPtr.Zero, SndFilename);
                        UpdateCounter();
                        logger.Info(codigoEntrada.Trim() + " - entrada validada");
                        break; 
                    case 2:
                        // textBoxBarcode.Text still holds the code here, because
                        // textBoxBarcode_KeyPress clears it only after this method returns.
                        logger.Debug(textBoxBarcode.Text + " - validar entrada - Entrada con estado 1 pero puerta incorrecta");
                        pictureBoxResultAlertaPuerta.Visible = true;
                        PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                        break;
                    case 8:
                        logger.Debug(textBoxBarcode.Text + " - validar entrada - Entrada con estado 8");
                        pictureBoxResultAlerta.Visible = !_isBigResolution;
                        pictureBoxResultAlertaBig.Visible = _isBigResolution;
                        PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                        break;
                    default:
                        //Mostrar aviso de Error
                        pictureBoxResultMalBig.Visible = _isBigResolution;
                        pictureBoxResultMal.Visible = !_isBigResolution;
                        PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                        break;
                }
                // The code label is shown for every status, including missing codes, but not when
                // an exception was caught.
                MostrarCodigoEntrada(codigoEntrada);
                this.textBoxBarcode.Focus();
            }
            catch (Exception ex)
            {
                pictureBoxResultMalBig.Visible = this._isBigResolution;
                pictureBoxResultMal.Visible = !this._isBigResolution;
                PlaySound("\\Windows\\error", IntPtr.Zero, SndFilename);
                
                logger.Error("Error. Lectura codigo de barras normal", ex);
            }
        }

        /// <summary>
        /// Disposes only the designer components. The static connection is released by Exit, not
        /// here.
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
        /// Every result box shares location (12, 122) and size 220x114, so the boxes are stacked
        /// and visibility alone decides which one shows. MaxLength 1400 caps QR input at 100
        /// tickets of 14 characters.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntradaForm));
            this.textBoxBarcode = new System.Windows.Forms.TextBox();
            this.labelEntrada = new System.Windows.Forms.Label();
            this.pictureBoxResultOk = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultOkBig = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultMal = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultMalBig = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultAlerta = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultAlertaBig = new System.Windows.Forms.PictureBox();
            this.ca_eventoTableAdapter = new BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter();
            this.pictureBoxResultAlertaPuerta = new System.Windows.Forms.PictureBox();
            this.labelCounterText = new System.Windows.Forms.Label();
            this.labelCounter = new System.Windows.Forms.Label();
            this.labelIdTicket = new System.Windows.Forms.Label();
            this.labelIdTicketText = new System.Windows.Forms.Label();
            this.pictureBoxQrOk = new System.Windows.Forms.PictureBox();
            this.pictureBoxQrAlert = new System.Windows.Forms.PictureBox();
            this.labelEvent = new System.Windows.Forms.Label();
            this.labelSesion = new System.Windows.Forms.Label();
            this.barCode = new System.Windows.Forms.PictureBox();
            this.barCode2D = new System.Windows.Forms.PictureBox();
            this.barCodeEnabled = new System.Windows.Forms.PictureBox();
            this.barCode2DEnabled = new System.Windows.Forms.PictureBox();
            this.pictureConfig = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxBarcode
            // 
            this.textBoxBarcode.Location = new System.Drawing.Point(18, 51);
            this.textBoxBarcode.MaxLength = 1400;
            this.textBoxBarcode.Name = "textBoxBarcode";
            this.textBoxBarcode.Size = new System.Drawing.Size(212, 21);
            this.textBoxBarcode.TabIndex = 1;
            this.textBoxBarcode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxBarcode_KeyPress);
            // 
            // labelEntrada
            // 
            this.labelEntrada.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelEntrada.Location = new System.Drawing.Point(12, 2);
            this.labelEntrada.Name = "labelEntrada";
            this.labelEntrada.Size = new System.Drawing.Size(196, 20);
            this.labelEntrada.Text = "CONTROL ACCESO";
            // 
            // pictureBoxResultOk
            // 
            this.pictureBoxResultOk.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultOk.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultOk.Image")));
            this.pictureBoxResultOk.Location = new System.Drawing.Point(12, 122);
            this.pictureBoxResultOk.Name = "pictureBoxResultOk";
            this.pictureBoxResultOk.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultOk.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultOk.Visible = false;
            // 
            // pictureBoxResultOkBig
            // 
            this.pictureBoxResultOkBig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultOkBig.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultOkBig.Image")));
            this.pictureBoxResultOkBig.Location = new System.Drawing.Point(12, 122);
            this.pictureBoxResultOkBig.Name = "pictureBoxResultOkBig";
            this.pictureBoxResultOkBig.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultOkBig.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultOkBig.Visible = false;
            // 
            // pictureBoxResultMal
            // 
            this.pictureBoxResultMal.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultMal.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultMal.Image")));
            this.pictureBoxResultMal.Location = new System.Drawing.Point(12, 122);
            this.pictureBoxResultMal.Name = "pictureBoxResultMal";
            this.pictureBoxResultMal.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultMal.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultMal.Visible = false;
            // 
            // pictureBoxResultMalBig
            // 
            this.pictureBoxResultMalBig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultMalBig.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultMalBig.Image")));
            this.pictureBoxResultMalBig.Location = new System.Drawing.Point(12, 122);
            this.pictureBoxResultMalBig.Name = "pictureBoxResultMalBig";
            this.pictureBoxResultMalBig.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultMalBig.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultMalBig.Visible = false;
            // 
            // pictureBoxResultAlerta
            // 
            this.pictureBoxResultAlerta.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultAlerta.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultAlerta.Image")));
            this.pictureBoxResultAlerta.Location = new System.Drawing.Point(12, 122);
            this.pictureBoxResultAlerta.Name = "pictureBoxResultAlerta";
            this.pictureBoxResultAlerta.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultAlerta.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultAlerta.Visible = false;
            // 
            // pictureBoxResultAlertaBig
            // 
            this.pictureBoxResultAlertaBig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultAlertaBig.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultAlertaBig.Image")));
            this.pictureBoxResultAlertaBig.Location = new System.Drawing.Point(12, 122);
            this.pictureBoxResultAlertaBig.Name = "pictureBoxResultAlertaBig";
            this.pictureBoxResultAlertaBig.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultAlertaBig.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultAlertaBig.Visible = false;
            // 
            // ca_eventoTableAdapter
            // 
            this.ca_eventoTableAdapter.ClearBeforeFill = true;
            // 
            // pictureBoxResultAlertaPuerta
            // 
            this.pictureBoxResultAlertaPuerta.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultAlertaPuerta.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultAlertaPuerta.Image")));
            this.pictureBoxResultAlertaPuerta.Location = new System.Drawing.Point(12, 122);
            this.pictureBoxResultAlertaPuerta.Name = "pictureBoxResultAlertaPuerta";
            this.pictureBoxResultAlertaPuerta.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultAlertaPuerta.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultAlertaPuerta.Visible = false;
            // 
            // labelCounterText
            // 
            this.labelCounterText.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelCounterText.Location = new System.Drawing.Point(8, 77);
            this.labelCounterText.Name = "labelCounterText";
            this.labelCounterText.Size = new System.Drawing.Size(128, 20);
            this.labelCounterText.Text = "Entradas validadas:";
            this.labelCounterText.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelCounter
            // 
            this.labelCounter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCounter.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelCounter.Location = new System.Drawing.Point(142, 77);
            this.labelCounter.Name = "labelCounter";
            this.labelCounter.Size = new System.Drawing.Size(88, 20);
            this.labelCounter.Text = "000";
            this.labelCounter.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelIdTicket
            // 
            this.labelIdTicket.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelIdTicket.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelIdTicket.Location = new System.Drawing.Point(68, 99);
            this.labelIdTicket.Name = "labelIdTicket";
            this.labelIdTicket.Size = new System.Drawing.Size(162, 20);
            this.labelIdTicket.Text = "0";
            this.labelIdTicket.Visible = false;
            // 
            // labelIdTicketText
            // 
            this.labelIdTicketText.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelIdTicketText.Location = new System.Drawing.Point(12, 99);
            this.labelIdTicketText.Name = "labelIdTicketText";
            this.labelIdTicketText.Size = new System.Drawing.Size(50, 20);
            this.labelIdTicketText.Text = "Código:";
            this.labelIdTicketText.Visible = false;
            // 
            // pictureBoxQrOk
            // 
            this.pictureBoxQrOk.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxQrOk.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxQrOk.Image")));
            this.pictureBoxQrOk.Location = new System.Drawing.Point(12, 122);
            this.pictureBoxQrOk.Name = "pictureBoxQrOk";
            this.pictureBoxQrOk.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxQrOk.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxQrOk.Visible = false;
            // 
            // pictureBoxQrAlert
            // 
            this.pictureBoxQrAlert.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxQrAlert.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxQrAlert.Image")));
            this.pictureBoxQrAlert.Location = new System.Drawing.Point(12, 122);
            this.pictureBoxQrAlert.Name = "pictureBoxQrAlert";
            this.pictureBoxQrAlert.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxQrAlert.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxQrAlert.Visible = false;
            // 
            // labelEvent
            // 
            this.labelEvent.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelEvent.Location = new System.Drawing.Point(12, 28);
            this.labelEvent.Name = "labelEvent";
            this.labelEvent.Size = new System.Drawing.Size(115, 20);
            this.labelEvent.Text = "Evento";
            // 
            // labelSesion
            // 
            this.labelSesion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSesion.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelSesion.Location = new System.Drawing.Point(128, 28);
            this.labelSesion.Name = "labelSesion";
            this.labelSesion.Size = new System.Drawing.Size(102, 20);
            this.labelSesion.Text = "Sesion";
            this.labelSesion.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // barCode
            // 
            this.barCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.barCode.Image = ((System.Drawing.Image)(resources.GetObject("barCode.Image")));
            this.barCode.Location = new System.Drawing.Point(57, 246);
            this.barCode.Name = "barCode";
            this.barCode.Size = new System.Drawing.Size(18, 24);
            // 
            // barCode2D
            // 
            this.barCode2D.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.barCode2D.Image = ((System.Drawing.Image)(resources.GetObject("barCode2D.Image")));
            this.barCode2D.Location = new System.Drawing.Point(168, 246);
            this.barCode2D.Name = "barCode2D";
            this.barCode2D.Size = new System.Drawing.Size(18, 24);
            // 
            // barCodeEnabled
            // 
            this.barCodeEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.barCodeEnabled.Image = ((System.Drawing.Image)(resources.GetObject("barCodeEnabled.Image")));
            this.barCodeEnabled.Location = new System.Drawing.Point(57, 246);
            this.barCodeEnabled.Name = "barCodeEnabled";
            this.barCodeEnabled.Size = new System.Drawing.Size(18, 24);
            // 
            // barCode2DEnabled
            // 
            this.barCode2DEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.barCode2DEnabled.Image = ((System.Drawing.Image)(resources.GetObject("barCode2DEnabled.Image")));
            this.barCode2DEnabled.Location = new System.Drawing.Point(168, 246);
            this.barCode2DEnabled.Name = "barCode2DEnabled";
            this.barCode2DEnabled.Size = new System.Drawing.Size(18, 24);
            // 
            // pictureConfig
            // 
            this.pictureConfig.Image = ((System.Drawing.Image)(resources.GetObject("pictureConfig.Image")));
            this.pictureConfig.Location = new System.Drawing.Point(214, 5);
            this.pictureConfig.Name = "pictureConfig";
            this.pictureConfig.Size = new System.Drawing.Size(16, 17);
            this.pictureConfig.Click += new System.EventHandler(this.pictureConfig_Click_1);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelEntrada);
            this.panel1.Controls.Add(this.pictureBoxResultOk);
            this.panel1.Controls.Add(this.pictureBoxResultOkBig);
            this.panel1.Controls.Add(this.pictureBoxResultMalBig);
            this.panel1.Controls.Add(this.textBoxBarcode);
            this.panel1.Controls.Add(this.pictureBoxResultMal);
            this.panel1.Controls.Add(this.labelCounter);
            this.panel1.Controls.Add(this.pictureBoxResultAlertaBig);
            this.panel1.Controls.Add(this.labelCounterText);
            this.panel1.Controls.Add(this.pictureBoxResultAlertaPuerta);
            this.panel1.Controls.Add(this.labelEvent);
            this.panel1.Controls.Add(this.pictureBoxResultAlerta);
            this.panel1.Controls.Add(this.labelIdTicketText);
            this.panel1.Controls.Add(this.pictureBoxQrOk);
            this.panel1.Controls.Add(this.labelIdTicket);
            this.panel1.Controls.Add(this.pictureBoxQrAlert);
            this.panel1.Controls.Add(this.labelSesion);
            this.panel1.Controls.Add(this.barCode);
            this.panel1.Controls.Add(this.barCodeEnabled);
            this.panel1.Controls.Add(this.barCode2D);
            this.panel1.Controls.Add(this.barCode2DEnabled);
            this.panel1.Controls.Add(this.pictureConfig);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 22);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 272);
            // 
            // EntradaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.KeyPreview = true;
            this.Name = "EntradaForm";
            this.Text = "Control Acceso";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.mode);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
