/*
 * Runs a ticket-checking screen: a scanned code typed into textBoxBarcode and ended with Enter is
 * looked up in a local SQL Server Compact database. The outcome is shown as a picture box with
 * text and a sound, and for QR scans also as a count. Two modes are chosen with the Up and Down
 * keys: barcode mode takes exactly one 14-character code, while QR mode splits the input into
 * 14-character tickets and tallies them through ValidateBarcode. The key handler stores the lookup
 * fields and the QR count on the form, and the Paint handler of whichever result box becomes
 * visible reads them. Every result box except pictureBoxQrAlert waits two seconds in Paint and
 * then calls Exit, which closes the shared static connection and the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using Terranova.API;
using System.Diagnostics;
using System.Threading;
using System.Drawing.Drawing2D;
using BelleVia.PellavanACDataSetTableAdapters;
using BelleVia.Localization;

namespace BelleVia.Ui.Views
{
    /// <summary>
    /// Texts with a resource key go through ResourceSet.GetString, and the literal after ?? is used
    /// when the lookup returns null.
    /// </summary>
    public class InfoForm : TranslatableForm
    {
        private ControlBorder textBoxBorder;
        /// <summary>
        /// Static, so all instances share one connection: each constructor assigns a new one, and
        /// any instance's Exit disposes whichever one is current.
        /// </summary>
        private static SqlCeConnection connection;
        /// <summary>
        /// Event, session and seat details from the latest lookup: the key handler writes them and
        /// the Ok and Alerta Paint handlers read them. They are never cleared between scans, so a
        /// missing session row leaves earlier values in place.
        /// </summary>
        private string tituloEvento;
        private string nombreSesion;
        private string fechaSesion;
        private string sector;
        private string fila;
        private string columna;
        /// <summary>
        /// Access date, written by both the single-code lookup and ValidateBarcode, but only when
        /// the column is not null.
        /// </summary>
        private string fechaAct;
        private bool isBigResolution = false;
        /// <summary>
        /// barCodeMode and QRMode are always set as a pair by enableBarCodeMode and enableQRMode,
        /// so exactly one is true, and the constructor starts in barcode mode.
        /// </summary>
        private bool barCodeMode = true;
        private bool QRMode = false;
        /// <summary>
        /// Compared exactly against ProcessCE full paths: ScanWedge is kept running for barcode
        /// mode, ScanManWedge for QR mode.
        /// </summary>
        private string scanWedgePath = "\\Program Files\\Power Tools\\ScanWedge.exe";
        private string scanManWedgePath = "\\Program Files\\Power Tools\\ScanManWedge.exe";
        /// <summary>
        /// Number of tickets with state 1 in the latest QR scan, drawn large by both QR Paint
        /// handlers.
        /// </summary>
        private int entradasCorrectasEnQr = 0;
        private System.Windows.Forms.TextBox textBoxBarcode;
        private System.Windows.Forms.PictureBox pictureBoxResultAlerta;
        private System.Windows.Forms.PictureBox pictureBoxResultAlertaBig;
        private System.Windows.Forms.PictureBox pictureBoxResultMal;
        private System.Windows.Forms.PictureBox pictureBoxResultMalBig;
        private System.Windows.Forms.PictureBox pictureBoxResultOk;
        private System.Windows.Forms.PictureBox pictureBoxResultOkBig;
        private System.Windows.Forms.Label labelFormSubTitle;
        private BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter ca_eventoTableAdapter;
        private System.Windows.Forms.PictureBox barCodeEnabled;
        private System.Windows.Forms.PictureBox barCode2DEnabled;
        private System.Windows.Forms.PictureBox barCode;
        private System.Windows.Forms.PictureBox barCode2D;
        private System.Windows.Forms.PictureBox pictureBoxQrOk;
        private System.Windows.Forms.PictureBox pictureBoxQrAlert;
        private System.Windows.Forms.Label labelIdTicket;
        private System.Windows.Forms.Label labelCodigo;
        private MainMenu mainMenu1;
        private PictureBox pictureBox1;
        private Panel panel1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Passes nothing to the base and skips resolution detection, connection setup and Paint
        /// wiring.
        /// </summary>
        protected InfoForm() : base()
        {
        }

        public InfoForm(ViewContext context)
            : base(context)
        {
            int width = Screen.PrimaryScreen.Bounds.Width;
            isBigResolution = false;
            // Screens wider than 240 pixels use the Big result boxes. Each single-ticket show step
            // sets the normal box to !isBigResolution and the Big box to isBigResolution, so
            // exactly one of the pair is visible. The QR boxes have no Big variant.
            if (width > 240)
            {
                isBigResolution = true;
            }
            // The body uses textBoxBarcode, the picture boxes and ca_eventoTableAdapter, so those
            // controls must already exist through Initialize and InitializeComponent before this
            // point.
            enableBarCodeMode();
            initDatabaseConnection();
            UserStatus.ShowConnectionMode();

            textBoxBorder = new ControlBorder(this.textBoxBarcode);
            this.textBoxBorder.BorderColor = Color.Black;
            this.textBoxBorder.RoundSize = new Size(5, 5);

            // Result text is drawn in Paint, which runs once a box is made visible. Each Ok,
            // Alerta and Mal pair shares one handler, and that handler picks its rectangle from
            // isBigResolution.
            this.pictureBoxResultOk.Paint += new PaintEventHandler(pictureBoxResult_Paint);
            this.pictureBoxResultOkBig.Paint += new PaintEventHandler(pictureBoxResult_Paint);

            this.pictureBoxResultAlerta.Paint += new PaintEventHandler(pictureBoxResultAlerta_Paint);
            this.pictureBoxResultAlertaBig.Paint += new PaintEventHandler(pictureBoxResultAlerta_Paint);

            this.pictureBoxResultMal.Paint += new PaintEventHandler(pictureBoxResultMal_Paint);
            this.pictureBoxResultMalBig.Paint += new PaintEventHandler(pictureBoxResultMal_Paint);

            this.pictureBoxQrOk.Paint += new PaintEventHandler(pictureBoxQrOk_Paint);
            this.pictureBoxQrAlert.Paint += new PaintEventHandler(pictureBoxQrAlert_Paint);
            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Base setup comes first, then the designer controls are built, so later steps that reach
        /// these controls find them created.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the designer's literal texts with localized ones, and the subtitle is forced to
        /// upper case.
        /// </summary>
        protected override void InitializeLocalizableResources(ILocalizableResource resourceSet)
        {
            base.InitializeLocalizableResources(resourceSet);

            this.Text = resourceSet.GetString("INFO_FORM_TITLE", true);
            this.labelFormSubTitle.Text = resourceSet.GetString("INFO_FORM_SUB_TITLE", true).ToUpper();

            this.labelCodigo.Text = resourceSet.GetString("INFO_FORM_CODIGO", true);
        }

        /// <summary>
        /// Draws the accepted-ticket details into the visible Ok box, then blocks the UI thread for
        /// two seconds and closes the form, so each successful single scan ends the screen. A null
        /// fila or columna prints as #.
        /// </summary>
        private void pictureBoxResult_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new System.Drawing.SolidBrush(Color.Black))
            {
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    // Placeholders {0} to {5} take title, session, formatted session date, sector,
                    // row and seat, and a localized format must keep that order.
                    string format = ResourceSet.GetString("ENTRADA_CORRECTA_EVENTO", true) ?? "\n ENTRADA CORRECTA\n Evento: {0}\n Sesion: {1}\n Fecha: {2}\n Sector: {3}\n Fila: {4} - Asiento: {5}\n";
                    string message = String.Format(format,
                        tituloEvento, nombreSesion, Utils.getFormattedDatetime(fechaSesion), sector, fila ?? "#", columna ?? "#");
                    e.Graphics.DrawString(message, Font, brush, isBigResolution ? this.pictureBoxResultOkBig.ClientRectangle : this.pictureBoxResultOk.ClientRectangle, stringFormat);

                }
            }
            System.Threading.Thread.Sleep(2000);
            Exit();
        }



        /// <summary>
        /// Draws the QR success caption, then the entradasCorrectasEnQr count on its own line in a
        /// 28-point font, then waits two seconds and closes the form. For example, three valid
        /// tickets draw 3 under the caption.
        /// </summary>
        private void pictureBoxQrOk_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new System.Drawing.SolidBrush(Color.Black))
            {
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    using (Font drawFont = new Font("Tahoma", 10, FontStyle.Bold))
                    {
                        string format = ResourceSet.GetString("ENTRADA_CORRECTAS", true) ?? "\n ENTRADAS CORRECTAS\n Accesos:\n      {0}";
                        string message = String.Format(format, 0);
                        e.Graphics.DrawString(message, drawFont, brush, this.pictureBoxQrOk.ClientRectangle, stringFormat);
                        using (Font numberDrawFont = new System.Drawing.Font("Tahoma", 28, FontStyle.Bold))
                        {
                            StringBuilder numberMessage = new StringBuilder("\n        " + entradasCorrectasEnQr);
                            e.Graphics.DrawString(numberMessage.ToString(), numberDrawFont, brush, isBigResolution ? this.pictureBoxResultOkBig.ClientRectangle : this.pictureBoxQrOk.ClientRectangle, stringFormat);
                        }
                    }

                }
            }
            System.Threading.Thread.Sleep(2000);
            Exit();
        }


        /// <summary>
        /// Uses the same two-font layout as the QR success box but has no pause and no Exit, so the
        /// form stays open for the next scan.
        /// </summary>
        private void pictureBoxQrAlert_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new System.Drawing.SolidBrush(Color.Black))
            {
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    using (Font drawFont = new Font("Tahoma", 10, FontStyle.Bold))
                    {
                        string format = ResourceSet.GetString("ENTRADAS_YA_VALIDADAS", true) ?? "\n ENTRADAS YA VALIDADAS\n Accesos: \n      {0}";
                        e.Graphics.DrawString(format, drawFont, brush, this.pictureBoxQrOk.ClientRectangle, stringFormat);
                        using (Font numberDrawFont = new System.Drawing.Font("Tahoma", 28, FontStyle.Bold))
                        {
                            StringBuilder numberMessage = new StringBuilder("\n        " + entradasCorrectasEnQr);
                            e.Graphics.DrawString(String.Format(numberMessage.ToString(), entradasCorrectasEnQr), numberDrawFont, brush, isBigResolution ? this.pictureBoxResultOkBig.ClientRectangle : this.pictureBoxQrOk.ClientRectangle, stringFormat);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like the Ok handler but adds the access date as {6} through
        /// Utils.getFormattedDatetimeOrDefault, then also waits two seconds and exits.
        /// </summary>
        private void pictureBoxResultAlerta_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new System.Drawing.SolidBrush(Color.Black))
            {
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    string format = ResourceSet.GetString("ENTRADA_VALIDA_EVENTO", true) ?? "\n ENTRADA YA VALIDADA\n Evento: {0}\n Sesion: {1}\n Fecha: {2}\n Sector: {3}\n Fila: {4} - Asiento: {5}\n Fecha acceso: {6}\n";
                    string message = String.Format(format,
                        tituloEvento, nombreSesion, Utils.getFormattedDatetime(fechaSesion), sector, fila ?? "#", columna ?? "#", Utils.getFormattedDatetimeOrDefault(fechaAct));
                    e.Graphics.DrawString(message, this.Font, brush, isBigResolution ? this.pictureBoxResultAlertaBig.ClientRectangle : this.pictureBoxResultAlerta.ClientRectangle, stringFormat);
                }
            }
            System.Threading.Thread.Sleep(2000);
            Exit();
        }

        /// <summary>
        /// Draws only the fixed not-valid message in white over the error image, then waits two
        /// seconds and calls Exit.
        /// </summary>
        private void pictureBoxResultMal_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new System.Drawing.SolidBrush(Color.White))
            {
                using (StringFormat stringFormat = new StringFormat())
                {                    
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    string message = ResourceSet.GetString("ENTRADA_NO_VALIDA", true) ?? "\n ENTRADA NO VALIDA\n";
                    using (Font drawFont = new Font("Tahoma", 10, FontStyle.Bold))
                    {
                        e.Graphics.DrawString(message, this.Font, brush, isBigResolution ? this.pictureBoxResultMalBig.ClientRectangle : this.pictureBoxResultMal.ClientRectangle, stringFormat);
                    }
                }
            }
            System.Threading.Thread.Sleep(2000);
            Exit();
        }

        /// <summary>
        /// Wired to pictureBox1, the small image in the title row, so clicking it closes the form
        /// through Exit.
        /// </summary>
        private void buttonSalir_Click(object sender, EventArgs e)
        {
            this.Exit();
        }

        private void textBoxBarcode_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter starts a check, and other keys go on into the text box.
            if (e.KeyChar == '\r')
            {
                // Every result box and both count labels are hidden first, so only this scan's
                // outcome is shown.
                this.pictureBoxResultOk.Visible = false;
                this.pictureBoxResultOkBig.Visible = false;
                this.pictureBoxResultAlerta.Visible = false;
                this.pictureBoxResultAlertaBig.Visible = false;
                this.pictureBoxResultMal.Visible = false;
                this.pictureBoxResultMalBig.Visible = false;
                this.pictureBoxQrAlert.Visible = false;
                this.pictureBoxQrOk.Visible = false;
                this.labelIdTicket.Visible = false;
                this.labelCodigo.Visible = false;

                String localidad = String.Empty;
                // The QR path accepts any whole multiple of 14 characters: 28 characters become
                // two tickets, while 20 characters match neither branch and only clear the box.
                if (textBoxBarcode.Text.Trim().Length % 14 == 0 && textBoxBarcode.Text.Trim().Length >= 14 && QRMode)
                {
                    this.validateQR();
                }
                // The barcode path needs exactly 14 characters, and because the mode flags are
                // exclusive at most one branch runs.
                if (textBoxBarcode.Text.Trim().Length == 14 && barCodeMode)
                {
                    localidad = textBoxBarcode.Text.Trim();
                    try
                    {
                        using (SqlCeCommand cmd = new SqlCeCommand(Constant.SelectByCode, connection))
                        {
                            // The code is bound as a parameter of Constant.SelectByCode, so it is
                            // never spliced into the SQL text.
                            cmd.Parameters.Add("@codebar", localidad);
                            using (SqlCeResultSet resultSet = cmd.ExecuteResultSet(ResultSetOptions.Scrollable))
                            {
                                if (resultSet.HasRows)
                                {
                                    // Only the first matching row is read.
                                    resultSet.Read();
                                    localidad = resultSet.GetString(resultSet.GetOrdinal("idLocalidad"));
                                    int idEvento = resultSet.GetInt32(resultSet.GetOrdinal("idEvento"));
                                    int idSesion = resultSet.GetInt32(resultSet.GetOrdinal("idSesion"));
                                    int estado = resultSet.GetInt32(resultSet.GetOrdinal("estado"));
                                    sector = resultSet.GetString(resultSet.GetOrdinal("nombreSector"));
                                    fila = resultSet.GetString(resultSet.GetOrdinal("fila"));
                                    columna = resultSet.GetString(resultSet.GetOrdinal("columna"));
                                    // A null access date leaves fechaAct as set by an earlier
                                    // scan, and the Alerta box then shows that older value.
                                    if (!DBNull.Value.Equals(resultSet.GetValue(resultSet.GetOrdinal("fechaActualizacion"))))
                                    {
                                        fechaAct = resultSet.GetString(resultSet.GetOrdinal("fechaActualizacion"));
                                    }
                                    // A second query fetches session name, session date and event
                                    // title by event and session ids, and with no row those fields
                                    // keep earlier values.
                                    using (SqlCeCommand cmd2 = new SqlCeCommand(Constant.SelectSesionByIds, connection))
                                    {
                                        cmd2.Parameters.Add("@idEvento", idEvento);
                                        cmd2.Parameters.Add("@idSesion", idSesion);
                                        using (SqlCeResultSet resultSesionSet = cmd2.ExecuteResultSet(ResultSetOptions.Scrollable))
                                        {
                                            if (resultSesionSet.HasRows)
                                            {
                                                resultSesionSet.Read();
                                                nombreSesion = resultSesionSet.GetString(resultSesionSet.GetOrdinal("nombreSesion"));
                                                fechaSesion = resultSesionSet.GetString(resultSesionSet.GetOrdinal("fechaSesion"));
                                                tituloEvento = resultSesionSet.GetString(resultSesionSet.GetOrdinal("tituloEvento"));
                                            }
                                            // 0 EXITADO, 1 ENTRADA CORRECTA, 4 INUTILIZADA, 8 VALIDADA
                                            if (estado == 1)
                                            {
                                                // Only Visible is set here, and the box's Paint
                                                // handler draws the details, pauses and exits.
                                                this.pictureBoxResultOk.Visible = !isBigResolution;
                                                this.pictureBoxResultOkBig.Visible = isBigResolution;
                                                PlaySound("\\Windows\\beep", IntPtr.Zero, 131072);
                                            }
                                            else
                                            {
                                                // Any other state (0, 4 or 8) is an alert, as
                                                // ValidateBarcode reports it in QR mode.
                                                this.pictureBoxResultAlerta.Visible = !isBigResolution;
                                                this.pictureBoxResultAlertaBig.Visible = isBigResolution;
                                                PlaySound("\\Windows\\error", IntPtr.Zero, 131072);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // No row exists for the code, so the not-valid box is shown.
                                    this.pictureBoxResultMal.Visible = !isBigResolution;
                                    this.pictureBoxResultMalBig.Visible = isBigResolution;
                                    PlaySound("\\Windows\\error", IntPtr.Zero, 131072);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is wrapped and rethrown, and the text box is then left
                        // uncleared.
                        throw new Exception(ex.ToString(), ex);
                    }
                }
                // The box is cleared after every Enter whose lookup did not throw, ready for the
                // next scan.
                this.textBoxBarcode.Text = String.Empty;

            }
        }

        /// <summary>
        /// Shows the count labels: codigo goes into labelIdTicket, and texto replaces labelCodigo's
        /// localized caption.
        /// </summary>
        private void MostrarCodigoEntrada(string codigo, string texto){
            labelIdTicket.Visible = true;
            labelIdTicket.Text = codigo;
            labelCodigo.Visible = true;
            labelCodigo.Text = texto;
        }

        /// <summary>
        /// Validates every 14-character ticket in the text box and chooses one outcome for the
        /// whole batch.
        /// </summary>
        private void validateQR()
        {

            List<string> tickets = ParseTickets(this.textBoxBarcode.Text.Trim());
            int numOk = 0;
            int numAlert = 0;
            String code = String.Empty;
            foreach (String ticket in tickets)
            {
                // 1 counts as valid and 8 (any state other than 1) as already used, while -1 (not
                // found) counts in neither tally.
                int valid = ValidateBarcode(ticket);
                if (valid == 1)
                {
                    numOk++;
                }
                else if (valid == 8)
                {
                    numAlert++;
                    code = ticket;
                }
            }
            // Stored before any box is shown, so the QR Paint handlers draw this scan's count.
            entradasCorrectasEnQr = numOk;
            if (tickets.Count > 0)
            {
                // All valid shows the success box, none valid with some found shows the alert box,
                // none found shows the not-valid box, and a mix shows the alert with valid /
                // total. For example, 3 tickets with 2 valid and 1 unknown show 2 / 3.
                if (numOk == tickets.Count)
                {
                    // The QR boxes have no Big variant, so they show at every resolution.
                    this.pictureBoxQrOk.Visible = true;
                    PlaySound("\\Windows\\beep", IntPtr.Zero, 131072);
                    MostrarCodigoEntrada(tickets.Count.ToString(), ResourceSet.GetString("ENTRADAS", true) ?? "Entradas:");
                }
                else
                {
                    if (numOk == 0)
                    {
                        if (numAlert > 0)
                        {
                            this.pictureBoxQrAlert.Visible = true;
                            PlaySound("\\Windows\\error", IntPtr.Zero, 131072);
                            MostrarCodigoEntrada(tickets.Count.ToString(), ResourceSet.GetString("VALIDADAS", true) ?? "Validadas:");
                        }
                        else {
                            this.pictureBoxResultMal.Visible = !isBigResolution;
                            this.pictureBoxResultMalBig.Visible = isBigResolution;
                            PlaySound("\\Windows\\error", IntPtr.Zero, 131072);
                        }
                    }
                    else
                    {
                        this.pictureBoxQrAlert.Visible = true;
                        PlaySound("\\Windows\\error", IntPtr.Zero, 131072);
                        MostrarCodigoEntrada(numOk + " / " + tickets.Count.ToString(), ResourceSet.GetString("ENTRADAS", true) ?? "Entradas:");
                    }
                }

            }
            // Focus goes back to the text box so the next scan lands there.
            this.textBoxBarcode.Focus();
        }

        /// <summary>
        /// Splits the code into consecutive 14-character chunks, and integer division drops any
        /// tail: 30 characters give two tickets and the last 2 are ignored. Input shorter than 14
        /// characters gives an empty list.
        /// </summary>
        private List<string> ParseTickets(string code){
            List<string> tickets = new List<string>();
            int times = code.Length / 14;
            for (int i=0;i<times;i++)
            {
                tickets.Add(code.Substring(i * 14, 14));
            }
            return tickets;
        }

        /// <summary>
        /// Closes the static connection when one was created, then the form. The Ok, Alerta, Mal
        /// and QR success Paint handlers and the title image all end here.
        /// </summary>
        public override void Exit()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection.Close();
            }
            base.Close();
        }

        /// <summary>
        /// Takes only the connection string from the designer table adapter. If Open fails, a
        /// message box shows the localized error with the exception message as {0}, and the
        /// connection stays assigned but unopened.
        /// </summary>
        private void initDatabaseConnection()
        {
            connection = new SqlCeConnection(ca_eventoTableAdapter.Connection.ConnectionString);
            try
            {
                connection.Open();
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format( ResourceSet.GetString("ERROR_CONECTAR_BBDD", true), ex.Message ) );
            }
        }

        

        /// <summary>
        /// Checks one ticket without writing to it and returns 1 for state 1, 8 for any other state
        /// and -1 when no row matches. As a side effect it updates fechaAct when the column is not
        /// null. The query result must include idPuntoAcceso, since its ordinal is looked up.
        /// </summary>
        private int ValidateBarcode(String code)
        {

            using (SqlCeCommand cmd = new SqlCeCommand(Constant.SelectByCode, connection))
            {
                cmd.Parameters.Add("@codebar", code);
                using (SqlCeResultSet resultSet = cmd.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
                {
                    string localidad = String.Empty;
                    if (resultSet.HasRows)
                    {
                        resultSet.Read();
                        localidad = resultSet.GetString(resultSet.GetOrdinal("idLocalidad"));
                        int idEvento = resultSet.GetInt32(resultSet.GetOrdinal("idEvento"));
                        int idSesion = resultSet.GetInt32(resultSet.GetOrdinal("idSesion"));
                        int estado = resultSet.GetInt32(resultSet.GetOrdinal("estado"));
                        int idPuntoAcceso = resultSet.GetInt32(resultSet.GetOrdinal("idPuntoAcceso"));
                        if (!DBNull.Value.Equals(resultSet.GetValue(resultSet.GetOrdinal("fechaActualizacion"))))
                        {
                            fechaAct = resultSet.GetString(resultSet.GetOrdinal("fechaActualizacion"));
                        }
                        // 0 EXITADO, 1 ENTRADA CORRECTA, 4 INUTILIZADA, 8 VALIDADA
                        if (estado == 1)
                        {
                            return 1;
                        }
                        else
                        {
                            return 8;
                        }
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
        }

        /// <summary>
        /// Makes ScanWedge the wedge for barcode scans: kills any ScanManWedge process, starts
        /// ScanWedge unless it was found running, clears the text box and shows the barcode icon
        /// pair.
        /// </summary>
        private void enableBarCodeMode()
        {
            bool isrun = false;
            ProcessInfo[] myprocess = ProcessCE.GetProcesses();
            foreach (ProcessInfo pi in myprocess)
            {                                                
                // Matching is by exact full path, so a path that differs in any way is not
                // recognized.
                if (pi.FullPath.Equals(scanWedgePath))
                {
                    isrun = true;
                }
                if (pi.FullPath.Equals(scanManWedgePath))
                {
                    pi.Kill();
                }
            }
            if (!isrun)
            {
                Process.Start(scanWedgePath, "");
            }
            this.textBoxBarcode.Text = "";
            this.textBoxBarcode.Focus();
            this.barCode2DEnabled.Visible = false;
            this.barCode.Visible = false;
            this.barCodeEnabled.Visible = true;
            this.barCode2D.Visible = true;
            QRMode = false;
            barCodeMode = true;
        }

        /// <summary>
        /// Form KeyDown handler. With KeyPreview on, the arrow keys switch mode even while the text
        /// box has focus: Up selects barcode mode, Down selects QR mode, and other keys do nothing.
        /// </summary>
        public void mode(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                enableBarCodeMode();
            }
            else if (e.KeyCode == Keys.Down)
            {
                enableQRMode();
            }
        }

        /// <summary>
        /// Mirrors enableBarCodeMode for QR scans. When GlobalVar.LaserDevice is set, the wedge
        /// processes are left untouched but the icons and flags still switch.
        /// </summary>
        private void enableQRMode()
        {            
                if (!GlobalVar.LaserDevice)
                {
                    bool isrun = false;
                    ProcessInfo[] myprocess = ProcessCE.GetProcesses();
                    foreach (ProcessInfo pi in myprocess)
                    {                        
                        if (pi.FullPath.Equals(scanManWedgePath))
                        {
                            isrun = true;
                        }
                        if (pi.FullPath.Equals(scanWedgePath))
                        {
                            pi.Kill();
                        }
                    }
                    if (!isrun)
                    {
                        Process.Start(scanManWedgePath, "");
                    }
                }
                this.textBoxBarcode.Text = "";
                this.textBoxBarcode.Focus();
                this.barCode2DEnabled.Visible = true;
                this.barCode.Visible = true;
                this.barCodeEnabled.Visible = false;
                this.barCode2D.Visible = false;
                QRMode = true;
                barCodeMode = false;
        }

        private void pictureConfig_Click_1(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes only the designer components container; the database connection is released in
        /// Exit, not here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modifyes
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoForm));
            this.textBoxBarcode = new System.Windows.Forms.TextBox();
            this.pictureBoxResultAlerta = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultAlertaBig = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultMal = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultMalBig = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultOk = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultOkBig = new System.Windows.Forms.PictureBox();
            this.pictureBoxQrOk = new System.Windows.Forms.PictureBox();
            this.labelIdTicket = new System.Windows.Forms.Label();
            this.labelCodigo = new System.Windows.Forms.Label();
            this.pictureBoxQrAlert = new System.Windows.Forms.PictureBox();
            this.labelFormSubTitle = new System.Windows.Forms.Label();
            this.ca_eventoTableAdapter = new BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter();
            this.barCodeEnabled = new System.Windows.Forms.PictureBox();
            this.barCode2DEnabled = new System.Windows.Forms.PictureBox();
            this.barCode = new System.Windows.Forms.PictureBox();
            this.barCode2D = new System.Windows.Forms.PictureBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxBarcode
            // 
            this.textBoxBarcode.Location = new System.Drawing.Point(12, 38);
            this.textBoxBarcode.Name = "textBoxBarcode";
            this.textBoxBarcode.Size = new System.Drawing.Size(218, 21);
            this.textBoxBarcode.TabIndex = 1;
            this.textBoxBarcode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxBarcode_KeyPress);
            // 
            // pictureBoxResultAlerta
            // 
            this.pictureBoxResultAlerta.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultAlerta.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultAlerta.Image")));
            this.pictureBoxResultAlerta.Location = new System.Drawing.Point(12, 92);
            this.pictureBoxResultAlerta.Name = "pictureBoxResultAlerta";
            this.pictureBoxResultAlerta.Size = new System.Drawing.Size(220, 144);
            this.pictureBoxResultAlerta.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultAlerta.Visible = false;
            // 
            // pictureBoxResultAlertaBig
            // 
            this.pictureBoxResultAlertaBig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultAlertaBig.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultAlertaBig.Image")));
            this.pictureBoxResultAlertaBig.Location = new System.Drawing.Point(12, 92);
            this.pictureBoxResultAlertaBig.Name = "pictureBoxResultAlertaBig";
            this.pictureBoxResultAlertaBig.Size = new System.Drawing.Size(220, 144);
            this.pictureBoxResultAlertaBig.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultAlertaBig.Visible = false;
            // 
            // pictureBoxResultMal
            // 
            this.pictureBoxResultMal.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultMal.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultMal.Image")));
            this.pictureBoxResultMal.Location = new System.Drawing.Point(12, 92);
            this.pictureBoxResultMal.Name = "pictureBoxResultMal";
            this.pictureBoxResultMal.Size = new System.Drawing.Size(220, 144);
            this.pictureBoxResultMal.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultMal.Visible = false;
            // 
            // pictureBoxResultMalBig
            // 
            this.pictureBoxResultMalBig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultMalBig.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultMalBig.Image")));
            this.pictureBoxResultMalBig.Location = new System.Drawing.Point(12, 92);
            this.pictureBoxResultMalBig.Name = "pictureBoxResultMalBig";
            this.pictureBoxResultMalBig.Size = new System.Drawing.Size(220, 144);
            this.pictureBoxResultMalBig.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultMalBig.Visible = false;
            // 
            // pictureBoxResultOk
            // 
            this.pictureBoxResultOk.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultOk.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultOk.Image")));
            this.pictureBoxResultOk.Location = new System.Drawing.Point(12, 92);
            this.pictureBoxResultOk.Name = "pictureBoxResultOk";
            this.pictureBoxResultOk.Size = new System.Drawing.Size(220, 144);
            this.pictureBoxResultOk.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultOk.Visible = false;
            // 
            // pictureBoxResultOkBig
            // 
            this.pictureBoxResultOkBig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxResultOkBig.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultOkBig.Image")));
            this.pictureBoxResultOkBig.Location = new System.Drawing.Point(12, 92);
            this.pictureBoxResultOkBig.Name = "pictureBoxResultOkBig";
            this.pictureBoxResultOkBig.Size = new System.Drawing.Size(220, 144);
            this.pictureBoxResultOkBig.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxResultOkBig.Visible = false;
            // 
            // pictureBoxQrOk
            // 
            this.pictureBoxQrOk.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxQrOk.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxQrOk.Image")));
            this.pictureBoxQrOk.Location = new System.Drawing.Point(12, 92);
            this.pictureBoxQrOk.Name = "pictureBoxQrOk";
            this.pictureBoxQrOk.Size = new System.Drawing.Size(220, 144);
            this.pictureBoxQrOk.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxQrOk.Visible = false;
            // 
            // labelIdTicket
            // 
            this.labelIdTicket.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelIdTicket.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelIdTicket.Location = new System.Drawing.Point(71, 69);
            this.labelIdTicket.Name = "labelIdTicket";
            this.labelIdTicket.Size = new System.Drawing.Size(159, 20);
            this.labelIdTicket.Text = "0";
            this.labelIdTicket.Visible = false;
            // 
            // labelCodigo
            // 
            this.labelCodigo.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelCodigo.Location = new System.Drawing.Point(12, 69);
            this.labelCodigo.Name = "labelCodigo";
            this.labelCodigo.Size = new System.Drawing.Size(53, 20);
            this.labelCodigo.Text = "Código:";
            this.labelCodigo.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.labelCodigo.Visible = false;
            // 
            // pictureBoxQrAlert
            // 
            this.pictureBoxQrAlert.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxQrAlert.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxQrAlert.Image")));
            this.pictureBoxQrAlert.Location = new System.Drawing.Point(12, 92);
            this.pictureBoxQrAlert.Name = "pictureBoxQrAlert";
            this.pictureBoxQrAlert.Size = new System.Drawing.Size(220, 144);
            this.pictureBoxQrAlert.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxQrAlert.Visible = false;
            // 
            // labelFormSubTitle
            // 
            this.labelFormSubTitle.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelFormSubTitle.Location = new System.Drawing.Point(12, 4);
            this.labelFormSubTitle.Name = "labelFormSubTitle";
            this.labelFormSubTitle.Size = new System.Drawing.Size(196, 20);
            this.labelFormSubTitle.Text = "INFORMACIÓN";
            // 
            // ca_eventoTableAdapter
            // 
            this.ca_eventoTableAdapter.ClearBeforeFill = true;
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
            this.barCode2DEnabled.Size = new System.Drawing.Size(16, 24);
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
            this.barCode2D.Size = new System.Drawing.Size(16, 24);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(214, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 17);
            this.pictureBox1.Click += new System.EventHandler(this.buttonSalir_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelFormSubTitle);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.textBoxBarcode);
            this.panel1.Controls.Add(this.pictureBoxResultOk);
            this.panel1.Controls.Add(this.labelCodigo);
            this.panel1.Controls.Add(this.pictureBoxResultAlertaBig);
            this.panel1.Controls.Add(this.labelIdTicket);
            this.panel1.Controls.Add(this.pictureBoxResultOkBig);
            this.panel1.Controls.Add(this.barCodeEnabled);
            this.panel1.Controls.Add(this.pictureBoxResultMalBig);
            this.panel1.Controls.Add(this.barCode2DEnabled);
            this.panel1.Controls.Add(this.pictureBoxQrAlert);
            this.panel1.Controls.Add(this.barCode);
            this.panel1.Controls.Add(this.pictureBoxResultAlerta);
            this.panel1.Controls.Add(this.barCode2D);
            this.panel1.Controls.Add(this.pictureBoxResultMal);
            this.panel1.Controls.Add(this.pictureBoxQrOk);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 22);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 272);
            // 
            // InfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "InfoForm";
            this.Text = "Información Entrada";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.mode);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
