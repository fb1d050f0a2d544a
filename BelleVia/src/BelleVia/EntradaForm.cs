/*
 * Runs an access-control screen that checks scanned tickets against a local SQL Server Compact
 * database. When Enter is pressed in textBoxBarcode, the trimmed text is sorted by length: 15
 * characters is an ECI ticket in barcode mode, a multiple of 14 in QR mode is a batch of
 * 14-character codes, and exactly 14 in barcode mode is a single ticket. Every lookup and update
 * goes through one static connection that the constructor opens and Exit disposes. Accepted
 * tickets are written back as estado 8 with a timestamp and terminal id. The outcome is shown by
 * making one of several stacked picture boxes visible, and each box's Paint handler draws its
 * text. Up and Down keys switch between barcode and QR mode by starting or killing the matching
 * scanner wedge process.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using log4net;
using BelleVia.PellavanACDataSetTableAdapters;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Threading;
using Terranova.API;


namespace BelleVia {
	/// <summary>
	/// The constants OK, PUERTA_INCORRECTA and ENTRADA_VALIDADA are the result codes shared by the
	/// validation methods and the KeyPress switch, and -1 means any other outcome.
	/// </summary>
	internal class EntradaForm : BaseForm {

        private static readonly ILog logger = LogManager.GetLogger(typeof(EntradaForm));
        /// <summary>
        /// This counter is static, so it is shared by every instance and keeps its value when the
        /// screen is closed and reopened. Single tickets add 1 and an accepted QR batch adds its
        /// ticket count.
        /// </summary>
        static int validTicketsCounter = 0;
        /// <summary>
        /// Both paths are compared exactly against ProcessInfo.FullPath, and the mode methods keep
        /// at most one of the two wedge programs running.
        /// </summary>
        static String scanWedgePath = "\\Program Files\\Power Tools\\ScanWedge.exe";
        static String scanManWedgePath = "\\Program Files\\Power Tools\\ScanManWedge.exe";

        /// <summary>
        /// Gates the 15- and 14-character branches of KeyPress. After either enable method runs it
        /// is the opposite of QRMode.
        /// </summary>
        private bool barCodeMode = true;

        private IContainer components;
        private TextBox textBoxBarcode;
        private Label labelEntrada;
        private PictureBox pictureBoxResultOk;
        private PictureBox pictureBoxResultOkBig;
        private PictureBox pictureBoxResultMal;
        private PictureBox pictureBoxResultMalBig;
        private PictureBox pictureBoxResultAlerta;
        private PictureBox pictureBoxResultAlertaBig;
        private PellavanACDataSetTableAdapters.ca_eventoTableAdapter ca_eventoTableAdapter;
        /// <summary>
        /// Static, so a newly constructed form replaces the connection held by the class. All reads
        /// and updated result sets in this class go through it.
        /// </summary>
        private static SqlCeConnection connection;
        private PictureBox pictureBoxResultAlertaPuerta;
        private PictureBox pictureConfig;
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
        private bool QRMode;
        /// <summary>
        /// True when the primary screen is wider than 240 pixels. It picks the "Big" picture box
        /// over the normal one for the OK, invalid and already-validated panels.
        /// </summary>
        private bool isBigResolution;
        /// <summary>
        /// Last update date of the ticket most recently found by ValidateBarcode, or null if that
        /// ticket had none. pictureBoxResultAlerta_Paint reads it later when the panel redraws.
        /// </summary>
        private string fechaAct;
        /// <summary>
        /// Number of OK tickets in the latest QR batch, drawn by both QR paint handlers.
        /// </summary>
        private int entradasCorrectasEnQr;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Every result picture box is placed at (10,146) with size 220x114, so they stack and
        /// visibility alone decides which one shows. resolutionWidth only changes the size and
        /// position of the event and session labels.
        /// </summary>
        private void InitializeComponent(int resolutionWidth) {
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
            this.pictureConfig = new System.Windows.Forms.PictureBox();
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
            this.SuspendLayout();
            //
            // textBoxBarcode
            //
            this.textBoxBarcode.Location = new System.Drawing.Point(16, 75);
            this.textBoxBarcode.MaxLength = 1400;
            this.textBoxBarcode.Name = "textBoxBarcode";
            this.textBoxBarcode.Size = new System.Drawing.Size(212, 21);
            this.textBoxBarcode.TabIndex = 1;
            this.textBoxBarcode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxBarcode_KeyPress);
            //
            // labelEntrada
            //
            this.labelEntrada.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelEntrada.Location = new System.Drawing.Point(10, 24);
            this.labelEntrada.Name = "labelEntrada";
            this.labelEntrada.Size = new System.Drawing.Size(220, 20);
            this.labelEntrada.Text = "CONTROL ACCESO";
            //
            // pictureBoxResultOk
            //
            this.pictureBoxResultOk.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultOk.Image")));
            this.pictureBoxResultOk.Location = new System.Drawing.Point(10, 146);
            this.pictureBoxResultOk.Name = "pictureBoxResultOk";
            this.pictureBoxResultOk.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultOk.Visible = false;
            //
            // pictureBoxResultOkBig
            //
            this.pictureBoxResultOkBig.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultOkBig.Image")));
            this.pictureBoxResultOkBig.Location = new System.Drawing.Point(10, 146);
            this.pictureBoxResultOkBig.Name = "pictureBoxResultOkBig";
            this.pictureBoxResultOkBig.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultOkBig.Visible = false;
            //
            // pictureBoxResultMal
            //
            this.pictureBoxResultMal.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultMal.Image")));
            this.pictureBoxResultMal.Location = new System.Drawing.Point(10, 146);
            this.pictureBoxResultMal.Name = "pictureBoxResultMal";
            this.pictureBoxResultMal.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultMal.Visible = false;
            //
            // pictureBoxResultMalBig
            //
            this.pictureBoxResultMalBig.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultMalBig.Image")));
            this.pictureBoxResultMalBig.Location = new System.Drawing.Point(10, 146);
            this.pictureBoxResultMalBig.Name = "pictureBoxResultMalBig";
            this.pictureBoxResultMalBig.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultMalBig.Visible = false;
            //
            // pictureBoxResultAlerta
            //
            this.pictureBoxResultAlerta.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultAlerta.Image")));
            this.pictureBoxResultAlerta.Location = new System.Drawing.Point(10, 146);
            this.pictureBoxResultAlerta.Name = "pictureBoxResultAlerta";
            this.pictureBoxResultAlerta.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultAlerta.Visible = false;
            //
            // pictureBoxResultAlertaBig
            //
            this.pictureBoxResultAlertaBig.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultAlertaBig.Image")));
            this.pictureBoxResultAlertaBig.Location = new System.Drawing.Point(10, 146);
            this.pictureBoxResultAlertaBig.Name = "pictureBoxResultAlertaBig";
            this.pictureBoxResultAlertaBig.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultAlertaBig.Visible = false;
            //
            // ca_eventoTableAdapter
            //
            this.ca_eventoTableAdapter.ClearBeforeFill = true;
            //
            // pictureBoxResultAlertaPuerta
            //
            this.pictureBoxResultAlertaPuerta.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultAlertaPuerta.Image")));
            this.pictureBoxResultAlertaPuerta.Location = new System.Drawing.Point(10, 146);
            this.pictureBoxResultAlertaPuerta.Name = "pictureBoxResultAlertaPuerta";
            this.pictureBoxResultAlertaPuerta.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultAlertaPuerta.Visible = false;
            //
            // pictureConfig
            //
            this.pictureConfig.Image = ((System.Drawing.Image)(resources.GetObject("pictureConfig.Image")));
            this.pictureConfig.Location = new System.Drawing.Point(214, 27);
            this.pictureConfig.Name = "pictureConfig";
            this.pictureConfig.Size = new System.Drawing.Size(16, 17);
            this.pictureConfig.Click += new System.EventHandler(this.pictureConfig_Click_1);
            //
            // labelCounterText
            //
            this.labelCounterText.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelCounterText.Location = new System.Drawing.Point(90, 100);
            this.labelCounterText.Name = "labelCounterText";
            this.labelCounterText.Size = new System.Drawing.Size(107, 20);
            this.labelCounterText.Text = "Entradas validadas:";
            this.labelCounterText.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            // labelCounter
            //
            this.labelCounter.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelCounter.Location = new System.Drawing.Point(200, 99);
            this.labelCounter.Name = "labelCounter";
            this.labelCounter.Size = new System.Drawing.Size(28, 20);
            this.labelCounter.Text = "000";
            this.labelCounter.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            // labelIdTicket
            //
            this.labelIdTicket.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelIdTicket.Location = new System.Drawing.Point(66, 121);
            this.labelIdTicket.Name = "labelIdTicket";
            this.labelIdTicket.Size = new System.Drawing.Size(164, 20);
            this.labelIdTicket.Text = "0";
            this.labelIdTicket.Visible = false;
            //
            // labelIdTicketText
            //
            this.labelIdTicketText.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelIdTicketText.Location = new System.Drawing.Point(10, 121);
            this.labelIdTicketText.Name = "labelIdTicketText";
            this.labelIdTicketText.Size = new System.Drawing.Size(50, 20);
            this.labelIdTicketText.Text = "Código:";
            this.labelIdTicketText.Visible = false;
            //
            // pictureBoxQrOk
            //
            this.pictureBoxQrOk.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxQrOk.Image")));
            this.pictureBoxQrOk.Location = new System.Drawing.Point(10, 146);
            this.pictureBoxQrOk.Name = "pictureBoxQrOk";
            this.pictureBoxQrOk.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxQrOk.Visible = false;
            //
            // pictureBoxQrAlert
            //
            this.pictureBoxQrAlert.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxQrAlert.Image")));
            this.pictureBoxQrAlert.Location = new System.Drawing.Point(10, 146);
            this.pictureBoxQrAlert.Name = "pictureBoxQrAlert";
            this.pictureBoxQrAlert.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxQrAlert.Visible = false;
            //
            // labelEvent
            //
            this.labelEvent.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelEvent.Location = new System.Drawing.Point(10, 52);
            this.labelEvent.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.labelEvent.Name = "labelEvent";
            this.labelEvent.Text = "Evento";
            //
            // labelSesion
            //
            this.labelSesion.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelSesion.Name = "labelSesion";
            this.labelSesion.Text = "Sesion";
            this.labelSesion.TextAlign = System.Drawing.ContentAlignment.TopRight;

            if (resolutionWidth > 240) {
                // Pintar a mayor resolución
                labelEvent.Size = new System.Drawing.Size(140, 20);
                labelSesion.Size = new System.Drawing.Size(100, 20);
                labelSesion.Location = new System.Drawing.Point(140, 52);
            }
            else
            {
                labelEvent.Size = new System.Drawing.Size(113, 20);
                labelSesion.Size = new System.Drawing.Size(101, 20);
                labelSesion.Location = new System.Drawing.Point(129, 52);
            }
            //
            // barCode
            //
            this.barCode.Image = ((System.Drawing.Image)(resources.GetObject("barCode.Image")));
            this.barCode.Location = new System.Drawing.Point(55, 272);
            this.barCode.Name = "barCode";
            this.barCode.Size = new System.Drawing.Size(16, 22);
            //
            // barCode2D
            //
            this.barCode2D.Image = ((System.Drawing.Image)(resources.GetObject("barCode2D.Image")));
            this.barCode2D.Location = new System.Drawing.Point(166, 272);
            this.barCode2D.Name = "barCode2D";
            this.barCode2D.Size = new System.Drawing.Size(16, 22);
            //
            // barCodeEnabled
            //
            this.barCodeEnabled.Image = ((System.Drawing.Image)(resources.GetObject("barCodeEnabled.Image")));
            this.barCodeEnabled.Location = new System.Drawing.Point(55, 270);
            this.barCodeEnabled.Name = "barCodeEnabled";
            this.barCodeEnabled.Size = new System.Drawing.Size(18, 24);
            //
            // barCode2DEnabled
            //
            this.barCode2DEnabled.Image = ((System.Drawing.Image)(resources.GetObject("barCode2DEnabled.Image")));
            this.barCode2DEnabled.Location = new System.Drawing.Point(166, 270);
            this.barCode2DEnabled.Name = "barCode2DEnabled";
            this.barCode2DEnabled.Size = new System.Drawing.Size(16, 24);
            //
            // EntradaForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.barCode2DEnabled);
            this.Controls.Add(this.barCodeEnabled);
            this.Controls.Add(this.barCode2D);
            this.Controls.Add(this.barCode);
            this.Controls.Add(this.labelSesion);
            this.Controls.Add(this.pictureBoxQrAlert);
            this.Controls.Add(this.labelIdTicket);
            this.Controls.Add(this.labelIdTicketText);
            this.Controls.Add(this.labelEvent);
            this.Controls.Add(this.labelCounterText);
            this.Controls.Add(this.labelCounter);
            this.Controls.Add(this.pictureConfig);
            this.Controls.Add(this.labelEntrada);
            this.Controls.Add(this.textBoxBarcode);
            this.Controls.Add(this.pictureBoxResultAlertaPuerta);
            this.Controls.Add(this.pictureBoxResultAlerta);
            this.Controls.Add(this.pictureBoxResultAlertaBig);
            this.Controls.Add(this.pictureBoxResultMal);
            this.Controls.Add(this.pictureBoxResultMalBig);
            this.Controls.Add(this.pictureBoxQrOk);
            this.Controls.Add(this.pictureBoxResultOk);
            this.Controls.Add(this.pictureBoxResultOkBig);
            this.KeyPreview = true;
            this.Name = "EntradaForm";
            this.Text = "Control Acceso";
            this.TopMost = true;
            this.KeyDown += new KeyEventHandler(mode);
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// The order matters: controls must exist before the mode methods touch the icons, and the
        /// connection must be open before GetCurrentEventInfo and ValidateBarcode query it.
        /// </summary>
        public EntradaForm() {

            int resolutionWidth = Screen.PrimaryScreen.Bounds.Width;

            isBigResolution = false;
            // For example, a 480-pixel-wide screen sets it to true, while a 240-pixel one leaves
            // it false.
            if (resolutionWidth > 240) {
                isBigResolution = true;
            }

            InitializeComponent(resolutionWidth);

            // Laser devices always start, and stay, in QR mode. Other devices start in barcode
            // mode.
            if (GlobalVar.LaserDevice) {
                enableQRMode();
            } else {
                enableBarCodeMode();
            }

            logger.Info("Entrada al Control Entrada");
            SyncDB.syncEnable = true;
            SyncDB.enableSync();

            // Until this call the static connection may still be the one left by an earlier
            // instance.
            InitDatabaseConnection();
            ShowConnectionMode();

            Ui.Views.ControlBorder border = new Ui.Views.ControlBorder(textBoxBarcode);
            border.BorderColor = Color.Black;
            border.RoundSize = new Size(5, 5);

            // The Paint handlers are attached here, after InitializeComponent. Each normal box and
            // its Big twin share one handler that picks the rectangle from isBigResolution.
            pictureBoxResultOk.Paint += new PaintEventHandler(pictureBoxResult_Paint);
            pictureBoxResultOkBig.Paint += new PaintEventHandler(pictureBoxResult_Paint);
            pictureBoxQrOk.Paint += new PaintEventHandler(pictureBoxQrOk_Paint);
            pictureBoxResultAlerta.Paint += new PaintEventHandler(pictureBoxResultAlerta_Paint);
            pictureBoxResultAlertaBig.Paint += new PaintEventHandler(pictureBoxResultAlerta_Paint);
            pictureBoxQrAlert.Paint += new PaintEventHandler(pictureBoxQrAlert_Paint);
            pictureBoxResultMal.Paint += new PaintEventHandler(pictureBoxResultMal_Paint);
            pictureBoxResultMalBig.Paint += new PaintEventHandler(pictureBoxResultMal_Paint);
            pictureBoxResultAlertaPuerta.Paint += new PaintEventHandler(pictureBoxResultAlertaPuerta_Paint);

            String eventInfo = GetCurrentEventInfo();
            // GetCurrentEventInfo always returns "event_session"; the session (a date) has no '_',
            // so the last one splits them even when the event title itself contains '_'.
            labelEvent.Text = eventInfo.Substring(0, eventInfo.LastIndexOf('_'));
            labelSesion.Text = eventInfo.Substring(eventInfo.LastIndexOf('_') + 1);
            // The running total is static; show it again when the screen is opened anew.
            UpdateCounter(0);

            // The result is discarded. This runs one lookup through the new connection before the
            // first scan, and sets fechaAct only if a row with code "0" exists.
            Cursor.Current = Cursors.WaitCursor;
            ValidateBarcode("0");
            Cursor.Current = Cursors.Default;

            

        }

        /// <summary>
        /// Draws black Tahoma 10 bold text over the OK image, starting at the top-left of the box
        /// chosen by isBigResolution.
        /// </summary>
        void pictureBoxResult_Paint(object sender, PaintEventArgs e) {
            using (SolidBrush brush = new SolidBrush(Color.Black)) {
                using (StringFormat format = new StringFormat()) {
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    StringBuilder builder = new StringBuilder("\n ENTRADA CORRECTA\n");
                    using (Font font = new Font("Tahoma", 10f, FontStyle.Bold)) {

                        if (isBigResolution) {
                            e.Graphics.DrawString(builder.ToString(), font, brush, pictureBoxResultOkBig.ClientRectangle, format);
                        }
                        else {
                            e.Graphics.DrawString(builder.ToString(), font, brush, pictureBoxResultOk.ClientRectangle, format);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Makes two DrawString calls into the same rectangle. The 10pt heading comes first, then
        /// the 28pt count, which its leading newline and six spaces push down and to the right.
        /// </summary>
        void pictureBoxQrOk_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                   
                    
                    using (Font font = new Font("Tahoma", 10f, FontStyle.Bold))
                    {
                        StringBuilder builder = new StringBuilder("\n ENTRADAS CORRECTAS\n");
                        builder.Append(" Accesos:");
                        e.Graphics.DrawString(builder.ToString(), font, brush, pictureBoxQrOk.ClientRectangle, format);

                        using (Font font2 = new Font("Tahoma", 28f, FontStyle.Bold))
                        {
                            StringBuilder builder2 = new StringBuilder("\n      " + entradasCorrectasEnQr);
                            e.Graphics.DrawString(builder2.ToString(), font2, brush, pictureBoxQrOk.ClientRectangle, format);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Uses the same layout as the QR OK panel and shows entradasCorrectasEnQr. When no ticket
        /// in the batch was OK, that count is 0. It draws into pictureBoxQrOk's rectangle, which
        /// has the same 220x114 size.
        /// </summary>
        void pictureBoxQrAlert_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    using (Font font = new Font("Tahoma", 10f, FontStyle.Bold))
                    {
                        StringBuilder builder = new StringBuilder("\n ENTRADAS YA VALIDADAS\n");
                        builder.Append(" Accesos:");
                        e.Graphics.DrawString(builder.ToString(), font, brush, pictureBoxQrOk.ClientRectangle, format);

                        using (Font font2 = new Font("Tahoma", 28f, FontStyle.Bold))
                        {
                            StringBuilder builder2 = new StringBuilder("\n      " + entradasCorrectasEnQr);
                            e.Graphics.DrawString(builder2.ToString(), font2, brush, pictureBoxQrOk.ClientRectangle, format);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds day and time lines only when fechaAct is set. The font is released in the finally
        /// block instead of a using block.
        /// </summary>
        void pictureBoxResultAlerta_Paint(object sender, PaintEventArgs e)
        {


            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    StringBuilder builder = new StringBuilder("\n ENTRADA YA VALIDADA\n");

                    if (fechaAct != null)
                    {
                        // The formatted date must contain a '-' between day and time, because
                        // data[1] is read without checking the split's length.
                        string[] data = Utils.getFormattedDatetime(fechaAct).Split('-');
                        builder.Append(" Día: " + data[0].Trim() + "\n");
                        builder.Append(" Hora: " + data[1].Trim() + "\n");
                    }

                    Font font = new Font("Tahoma", 10f, FontStyle.Bold);
                    try
                    { 
                        
                        if (isBigResolution) {
                            e.Graphics.DrawString(builder.ToString(), font, brush, pictureBoxResultAlertaBig.ClientRectangle, format);
                        }
                        else {
                            e.Graphics.DrawString(builder.ToString(), font, brush, pictureBoxResultAlerta.ClientRectangle, format);
                        }
                    }

                    finally
                    {
                        if (font != null)
                            font.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// This panel has no Big variant, so KeyPress shows it on every screen size.
        /// </summary>
        void pictureBoxResultAlertaPuerta_Paint(object sender, PaintEventArgs e) {
            using (SolidBrush brush = new SolidBrush(Color.Black)) {
                using (StringFormat format = new StringFormat()) {
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    StringBuilder builder = new StringBuilder("\n PUERTA INCORRECTA\n");
                    using (Font font = new Font("Tahoma", 10f, FontStyle.Bold)) {
                        e.Graphics.DrawString(builder.ToString(), font, brush, pictureBoxResultAlertaPuerta.ClientRectangle, format);
                    }
                }
            }
        }

        /// <summary>
        /// This is the only result panel drawn with white text. All the others use black.
        /// </summary>
        void pictureBoxResultMal_Paint(object sender, PaintEventArgs e) {
            using (SolidBrush brush = new SolidBrush(Color.White)) {
                using (StringFormat format = new StringFormat()) {
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    StringBuilder builder = new StringBuilder("\n ENTRADA NO VALIDA\n");
                    using (Font font = new Font("Tahoma", 10f, FontStyle.Bold)) {
                        if (isBigResolution) {
                            e.Graphics.DrawString(builder.ToString(), font, brush, pictureBoxResultMalBig.ClientRectangle, format);
                        } else {
                            e.Graphics.DrawString(builder.ToString(), font, brush, pictureBoxResultMal.ClientRectangle, format);
                        }
                    }
                }
            }
        }

        private void buttonSalir_Click_1(object sender, EventArgs e) {
            Exit();
        }
        /// <summary>
        /// Sync is switched off, then a background thread runs one more sync; the form does not
        /// wait for it. The static connection is then released, and the event list is opened before
        /// this form closes.
        /// </summary>
        protected override void Exit() {

            SyncDB.disableSync();

            logger.Info("Salida de Control Entrada");
            Thread thread = new Thread(new ThreadStart(SyncDB.executeSync));
            thread.Start();

            if (connection != null) {
                connection.Dispose();
                connection.Close();
            }

            SyncDB.syncEnable = false;

            EventsForm f = new EventsForm();
            f.Show();
            this.Close();
        }

        /// <summary>
        /// Only a carriage return triggers validation. Any other character is typed into the box as
        /// usual.
        /// </summary>
        private void textBoxBarcode_KeyPress(object sender, KeyPressEventArgs e) {

            if (e.KeyChar == '\r')  // Read barcode 
            {
                // Close all images



                pictureBoxResultOk.Visible = false;
                // Every result panel is hidden first, so only the one chosen below is visible
                // after this scan.
                pictureBoxResultOkBig.Visible = false;
                pictureBoxResultAlerta.Visible = false;
                pictureBoxResultAlertaBig.Visible = false;
                pictureBoxResultAlertaPuerta.Visible = false;
                pictureBoxResultMal.Visible = false;
                pictureBoxResultMalBig.Visible = false;
                pictureBoxQrAlert.Visible = false;
                pictureBoxQrOk.Visible = false;



                string code = String.Empty;

                // TICKET ECI
                if (textBoxBarcode.Text.Trim().Length == 15 && barCodeMode){
                    code = textBoxBarcode.Text.Trim();

                    // Characters at indexes 4 and 5 of the 15-character code form the ECI session:
                    // for example, "123407xxxxxxxxx" gives "07".
                    String idSesion = code.Substring(4, 2);

                    Console.WriteLine("Codigo ECI: " + code);

                    // Validar entrada ECI
                    int estado = ValidateEciSession(idSesion);

                    // Only the OK case counts the ticket on its session row and beeps. This branch
                    // neither updates the on-screen counter nor shows the code.
                    switch (estado) {
                        case OK:
                            pictureBoxResultOk.Visible = !isBigResolution;
                            pictureBoxResultOkBig.Visible = isBigResolution;

                            // Reached only after ValidateEciSession returned OK, which already
                            // needed the two characters to parse as a number, so Convert.ToInt32
                            // gets a valid string.
                            setEciTicketValidated(idSesion);

                            PlaySound("\\Windows\\beep", IntPtr.Zero, (int)(PlaySoundFlags.PlaySoundResource | PlaySoundFlags.PlaySoundAsync));

                            
                            logger.Info(code.Trim() + " - entrada ECI validada");

                            break;
                        // Every non-OK result shares the invalid-ticket panel and error sound.
                        default:
                        case -1:
                            // Entrada de otra sesión
                            pictureBoxResultMalBig.Visible = isBigResolution;
                            pictureBoxResultMal.Visible = !isBigResolution;

                            PlaySound("\\Windows\\error", IntPtr.Zero, (int)(PlaySoundFlags.PlaySoundResource | PlaySoundFlags.PlaySoundAsync));

                            break;
                    }
                }

                // TICKET QR
                if ((textBoxBarcode.Text.Trim().Length) % 14 == 0) {
                    // Together with the modulo test above, this accepts lengths 14, 28, 42 and so
                    // on. Empty text passes the modulo test but fails here. The branches are
                    // separate ifs, but each mode flag allows only one of the 14-character paths.
                    if (textBoxBarcode.Text.Trim().Length >= 14) {
                        if(QRMode){
                             validateQR();
                        }
                       
                    }
                  
                }


               

                // TICKET NORMAL
                if (textBoxBarcode.Text.Trim().Length == 14 && barCodeMode) {

                    code = textBoxBarcode.Text.Trim();
                    try {

                        // Returns OK, PUERTA_INCORRECTA, ENTRADA_VALIDADA or -1. The ticket row is
                        // written only in the OK case below.
                        int estado = ValidateBarcode(code);

                        switch (estado) {
                            case OK:
                                pictureBoxResultOk.Visible = !isBigResolution;
                                pictureBoxResultOkBig.Visible = isBigResolution;

                                // Writes estado 8, so a second scan of the same code returns
                                // ENTRADA_VALIDADA.
                                SetTicketValidated(code);

                                logger.Debug(code + " - validar entrada - Actualizada BD con nuevo estado");

                                PlaySound("\\Windows\\beep", IntPtr.Zero, (int)(PlaySoundFlags.PlaySoundResource | PlaySoundFlags.PlaySoundAsync));

                                UpdateCounter();
                                logger.Info(code.Trim() + " - entrada validada");

                                break;
                            case PUERTA_INCORRECTA:
                                logger.Debug(textBoxBarcode.Text + " - validar entrada - Entrada con estado 1 pero puerta incorrecta");

                                pictureBoxResultAlertaPuerta.Visible = true;

                                PlaySound("\\Windows\\error", IntPtr.Zero, (int)(PlaySoundFlags.PlaySoundResource | PlaySoundFlags.PlaySoundAsync));

                                break;
                            // The alert's Paint handler shows the date that ValidateBarcode stored
                            // in fechaAct during this same lookup.
                            case ENTRADA_VALIDADA:
                                logger.Debug(textBoxBarcode.Text + " - validar entrada - Entrada con estado 8");
                                pictureBoxResultAlerta.Visible = !isBigResolution;
                                pictureBoxResultAlertaBig.Visible = isBigResolution;

                                PlaySound("\\Windows\\error", IntPtr.Zero, (int)(PlaySoundFlags.PlaySoundResource | PlaySoundFlags.PlaySoundAsync));
                                break;
                            default:
                            
                                pictureBoxResultMalBig.Visible = isBigResolution;
                                pictureBoxResultMal.Visible = !isBigResolution;

                                PlaySound("\\Windows\\error", IntPtr.Zero, (int)(PlaySoundFlags.PlaySoundResource | PlaySoundFlags.PlaySoundAsync));

                                break;
                        }

                        // The scanned code is shown for every outcome, but not when the lookup
                        // threw.
                        MostrarCodigoEntrada(code);
                    }
                    catch (Exception ex) {
                        logger.Error("Error. Lectura codigo de barras", ex);
                        // A database failure rejects the ticket; the field is still cleared below.
                        pictureBoxResultMalBig.Visible = isBigResolution;
                        pictureBoxResultMal.Visible = !isBigResolution;
                        PlaySound("\\Windows\\error", IntPtr.Zero, (int)(PlaySoundFlags.PlaySoundResource | PlaySoundFlags.PlaySoundAsync));
                    }
                }
                // The box is cleared after every Enter, including lengths that matched no branch,
                // so the next scan starts empty.
                textBoxBarcode.Text = String.Empty;
            }
        }

        #region Codigo de entrada

        /// <summary>
        /// Shows the code with the fixed caption "Código:". The overload below lets the QR path set
        /// its own caption.
        /// </summary>
        private void MostrarCodigoEntrada(string codigo) {
            labelIdTicket.Visible = true;
            labelIdTicket.Text = codigo;

            labelIdTicketText.Visible = true;
            labelIdTicketText.Text = "Código:";
        }

        private void MostrarCodigoEntrada(string codigo, string texto)
        {
            labelIdTicket.Visible = true;
            labelIdTicket.Text = codigo;

            labelIdTicketText.Visible = true;
            labelIdTicketText.Text = texto;
        }

        #endregion

        /// <summary>
        /// Finds the session row by its ECI session number and adds 1 to its count column. If no
        /// row matches, nothing is written.
        /// </summary>
        private void setEciTicketValidated(string codeEci) {
            
            using (SqlCeCommand command = new SqlCeCommand(Constant.SelectEcibyIdSesionEci, connection)) {

                command.Parameters.Add("@idSesionEci", Convert.ToInt32(codeEci));

                using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable)) {
                    if (results.HasRows) {
                        results.Read();

                        // Read-modify-write on the updatable result set: a count of 4 becomes 5
                        // when Update() runs.
                        results.SetInt32(results.GetOrdinal("count"), results.GetInt32(results.GetOrdinal("count")) + 1);
                        results.Update();
                    }
                }

            }
        }

        /// <summary>
        /// Marks the matching ticket as validated with the current time in Constant.FormatoFecha
        /// and this device's id. If no row matches, nothing changes.
        /// </summary>
        private void SetTicketValidated(string code) {
            using (SqlCeCommand command = new SqlCeCommand(Constant.SelectByCode, connection)) {

                command.Parameters.Add("@codebar", code);

                using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable)) {
                    if (results.HasRows) {
                        results.Read();

                        DateTime dateTime = DateTime.Now;
                        String datenow = dateTime.ToString(Constant.FormatoFecha);

                        results.SetInt32(results.GetOrdinal("estado"), ENTRADA_VALIDADA);
                        results.SetString(results.GetOrdinal("fechaActualizacion"), datenow);
                        results.SetString(results.GetOrdinal("terminalAct"), Constant.getDeviceId());
                        results.Update();
                    }
                }
            }
        }

        /// <summary>
        /// OK equals the database estado 1 that ValidateBarcode accepts. ENTRADA_VALIDADA is both a
        /// result code and the estado value written by SetTicketValidated.
        /// </summary>
        const int OK = 1;
        const int PUERTA_INCORRECTA = 2;
        const int ENTRADA_VALIDADA = 8;

        /// <summary>
        /// Accepts an ECI ticket when its session row exists and that row's idSesion matches the
        /// SessionId of any selected access point. Otherwise it returns -1.
        /// </summary>
        private int ValidateEciSession(string codeEci) {

            using (SqlCeCommand command = new SqlCeCommand(Constant.SelectEcibyIdSesionEci, connection)) {

                // The two-character slice gives, for example, "07" giving 7; one that is not a
                // number is an ECI ticket of no session.
                int sesionEci;
                if (!Int32.TryParse(codeEci, out sesionEci)) {
                    return -1;
                }
                command.Parameters.Add("@idSesionEci", sesionEci);

                using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable)) {
                    if (results.HasRows) {

                        results.Read();
                        int idSesion = results.GetInt32(results.GetOrdinal("idSesion"));
                        int idSesionEci = results.GetInt32(results.GetOrdinal("idSesionEci"));
                        int count = results.GetInt32(results.GetOrdinal("count"));

                        // Buscar en las sesiones seleccionadas si existe la sesión
                        foreach (AccessPoint accessPoint in GlobalVar.AccessPointSelection) {

                            if (accessPoint.SessionId == idSesion) {
                                return OK;
                            }

                        }

                    }

                }

            }

            return -1;

        }

        /// <summary>
        /// Reads only and writes nothing. With estado 1, it returns OK when event, session and
        /// access point all match one selected AccessPoint, and PUERTA_INCORRECTA otherwise. With
        /// estado 8 it returns ENTRADA_VALIDADA. A missing row or any other estado gives -1, and a
        /// missing row leaves fechaAct unchanged.
        /// </summary>
        private int ValidateBarcode(string code) {

            using (SqlCeCommand command = new SqlCeCommand(Constant.SelectByCode, connection)) {

                command.Parameters.Add("@codebar", code);

                using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable)) {

                    string idLocalidad = String.Empty;

                    if (results.HasRows) {

                        logger.Debug(code + " - validar entrada - Entrada encontrada");

                        results.Read();
                        // idLocalidad is used only in the log line below.
                        idLocalidad = results.GetString(results.GetOrdinal("idLocalidad"));
                        int idEvento = results.GetInt32(results.GetOrdinal("idEvento"));
                        int idSesion = results.GetInt32(results.GetOrdinal("idSesion"));
                        int estado = results.GetInt32(results.GetOrdinal("estado"));
                        int idPuntoAcceso = results.GetInt32(results.GetOrdinal("idPuntoAcceso"));

                        // fechaAct is a form field that the "already validated" paint handler
                        // reads later; a ticket without a date leaves it null, so no date shows.
                        fechaAct = null;
                        if (!DBNull.Value.Equals(results.GetValue(results.GetOrdinal("fechaActualizacion"))))
                        {
                            fechaAct = results.GetString(results.GetOrdinal("fechaActualizacion"));
                        }
                        
                        // For example, a ticket with estado 1 for event 5, session 3, point 2 and
                        // a selection holding only (5,3,4) returns PUERTA_INCORRECTA.
                        if (estado == 1) {
                            logger.Debug(idLocalidad + " - validar entrada - Entrada con estado 1");

                            bool puertaIncorrecta = true;

                            // Buscar en los puntos de acceso seleccionados
                            foreach (AccessPoint accessPoint in GlobalVar.AccessPointSelection) {

                                if (accessPoint.EventId == idEvento && accessPoint.SessionId == idSesion && accessPoint.Id == idPuntoAcceso) {
                                    puertaIncorrecta = false;
                                    return OK;
                                }

                            }

                            if (puertaIncorrecta) {
                                return PUERTA_INCORRECTA;
                            }

                        }
                        else if (estado == ENTRADA_VALIDADA)
                        {
                            return ENTRADA_VALIDADA;
                        }
                    }

                    return -1;
                }
            }
        }

        /// <summary>
        /// The connection string comes from the designer's table adapter. If opening fails, the
        /// error is logged and shown, and the connection stays assigned but closed.
        /// </summary>
        private void InitDatabaseConnection() {
            // Create a new connection
            connection = new SqlCeConnection(ca_eventoTableAdapter.Connection.ConnectionString);

            // Open a connection
            try {
                connection.Open();
            }
            catch (Exception ex) {
                logger.Error("Error. Conectar BD", ex);
                MessageBox.Show("Error al conectar a BD: " + ex.Message);
            }
        }

        /// <summary>
        /// Clicking the config icon leaves the screen through Exit, just like a normal exit.
        /// </summary>
        private void pictureConfig_Click_1(object sender, EventArgs e)
        {
            Exit();
        }


        /// <summary>
        /// {0:000} pads to three digits, so 7 shows as "007". Past 999 it prints all digits, so
        /// 1000 shows as "1000".
        /// </summary>
        private void UpdateCounter() {
            validTicketsCounter++;
            labelCounter.Text = String.Format("{0:000}", validTicketsCounter);
        }

        /// <summary>
        /// Adds a batch size. Passing 0 just redraws the current total.
        /// </summary>
        private void UpdateCounter(int numero) {
            validTicketsCounter+=numero;
            labelCounter.Text = String.Format("{0:000}", validTicketsCounter);
        }

        /// <summary>
        /// Reads the first row of the event table. An empty table leaves both parts null, so it
        /// returns "_", which the constructor splits into two empty label texts.
        /// </summary>
        private String GetCurrentEventInfo() {
            String eventInfo = null;
            String sessionInfo = null;
            using (SqlCeResultSet results = Database.SelectQuery(connection, Constant.Tabla_evento)) {
                if (results.HasRows) {
                    results.ReadFirst();
                    eventInfo = results.GetString(results.GetOrdinal(Constant.Campo_tituloEvento));
                    sessionInfo = Utils.getFormattedDatetime(results.GetString(results.GetOrdinal(Constant.Campo_fechaSesion)));
                }
            }
            return eventInfo + "_" + sessionInfo;
        }

        private void button1_Click(object sender, EventArgs e) {

        }

        private void loadDemoCamera() {
        }

        /// <summary>
        /// Works all-or-nothing: every code is checked first, and rows are written only when all of
        /// them are OK. Some OK gives "x / n" with nothing written. None OK with some already
        /// validated shows the QR alert. None OK and none validated shows the invalid panel.
        /// </summary>
        private void validateQR() {

            
            List<String> tickets = ParseTickets(textBoxBarcode.Text.Trim());

            int entradasCorrectas = 0;
            int entradasIncorrectas = 0;
            foreach (String ticket in tickets) {
                // PUERTA_INCORRECTA and -1 add to neither tally, so they push the batch into the
                // mixed or invalid case.
                int estado = ValidateBarcode(ticket);
                if (estado == OK) {
                    entradasCorrectas++;
                }else if(estado == ENTRADA_VALIDADA){
                    entradasIncorrectas++;
                }
            }

            // Set before any panel is made visible, so the Paint handlers draw this batch's count.
            entradasCorrectasEnQr = entradasCorrectas;

            // The only caller requires at least 14 characters, so the list always holds at least
            // one code.
            if (tickets.Count() > 0) {

                if (entradasCorrectas == tickets.Count()) {


                    // Every lookup happens before any write, so a code repeated in one batch is OK
                    // both times: it is written twice and counted twice.
                    foreach (String ticket in tickets) {
                        SetTicketValidated(ticket);
                    }

                    // The QR panel on every screen, so the ticket count is drawn.
                    pictureBoxQrOk.Visible = true;
                    PlaySound("\\Windows\\beep", IntPtr.Zero, (int)(PlaySoundFlags.PlaySoundResource | PlaySoundFlags.PlaySoundAsync));
                    UpdateCounter(tickets.Count());
                    MostrarCodigoEntrada(tickets.Count().ToString(),"Entradas:");
                   

                }
                else if (entradasCorrectas == 0) {
                    if (entradasIncorrectas > 0){
                        pictureBoxQrAlert.Visible = true;
                        PlaySound("\\Windows\\error", IntPtr.Zero, (int)(PlaySoundFlags.PlaySoundResource | PlaySoundFlags.PlaySoundAsync));
                        MostrarCodigoEntrada(tickets.Count().ToString(), "Validadas:");
                    }else{
                        pictureBoxResultMalBig.Visible = isBigResolution;
                        pictureBoxResultMal.Visible = !isBigResolution;
                        PlaySound("\\Windows\\error", IntPtr.Zero, (int)(PlaySoundFlags.PlaySoundResource | PlaySoundFlags.PlaySoundAsync));
                        MostrarCodigoEntrada(string.Empty);
                    }

                }else {
                    // Mixed batch: for example, 3 codes with 2 OK and 1 already validated shows "2
                    // / 3" and validates none.
                    pictureBoxQrAlert.Visible = true;
                    PlaySound("\\Windows\\error", IntPtr.Zero, (int)(PlaySoundFlags.PlaySoundResource | PlaySoundFlags.PlaySoundAsync));
                    MostrarCodigoEntrada(entradasCorrectas + " / " + tickets.Count().ToString(), "Entradas:");
                }
            }
            textBoxBarcode.Focus();


        }


        /// <summary>
        /// Splits the text into consecutive 14-character pieces and drops any remainder. For
        /// example, 30 characters give 2 codes and the last 2 characters are ignored.
        /// </summary>
        private List<String> ParseTickets(String code) {
            List<String> tickets = new List<String>();
            int numTickets = code.Length / 14;
            for (int i = 0; i < numTickets; i++) {
                tickets.Add(code.Substring(i * 14, 14));
            }
            return tickets;
        }

        /// <summary>
        /// Makes sure the ScanWedge program is running and ScanManWedge is killed, then shows the
        /// barcode-enabled icon beside the inactive 2D icon.
        /// </summary>
        private void enableBarCodeMode() {

            bool isrunning = false;
            ProcessInfo[] allprocs = ProcessCE.GetProcesses();
            foreach (ProcessInfo p in allprocs) {
                if (p.FullPath.Equals(scanWedgePath)) {
                    isrunning = true;
                }
                if (p.FullPath.Equals(scanManWedgePath)) {
                    p.Kill();
                }
            }
            if (!isrunning) {
                System.Diagnostics.Process.Start(scanWedgePath, "");
            }


            textBoxBarcode.Text = "";
            textBoxBarcode.Focus();
            barCode2DEnabled.Visible = false;
            barCode.Visible = false;
            barCodeEnabled.Visible = true;
            barCode2D.Visible = true;

            QRMode = false;
            barCodeMode = true;
        }

        /// <summary>
        /// Handles KeyDown at form level, which KeyPreview allows while the text box has focus. Up
        /// selects barcode mode and Down selects QR mode. Laser devices ignore both keys.
        /// </summary>
        public void mode(object sender, KeyEventArgs e) {
            
            if (!GlobalVar.LaserDevice) {
                if (e.KeyCode == System.Windows.Forms.Keys.Up) {
                    enableBarCodeMode();
                } else if (e.KeyCode == System.Windows.Forms.Keys.Down) {
                    enableQRMode();
                }
            }
        }

        


        /// <summary>
        /// On other devices this mirrors enableBarCodeMode with the opposite wedge program and
        /// icons. On laser devices it hides all four icons and leaves processes alone.
        /// </summary>
        private void enableQRMode()
        {
            if (!GlobalVar.LaserDevice)
            {
                bool isrunning = false;
                ProcessInfo[] allprocs = ProcessCE.GetProcesses();
                foreach (ProcessInfo p in allprocs) {
                    if (p.FullPath.Equals(scanManWedgePath)) {
                        isrunning = true;
                    }
                    if (p.FullPath.Equals(scanWedgePath)) {
                        p.Kill();
                    }
                }
                if (!isrunning) {
                    System.Diagnostics.Process.Start(scanManWedgePath, "");
                }

                barCode2DEnabled.Visible = true;
                barCode.Visible = true;
                barCodeEnabled.Visible = false;
                barCode2D.Visible = false;
            }
            else
            {
                barCode2DEnabled.Visible = false;
                barCode.Visible = false;
                barCodeEnabled.Visible = false;
                barCode2D.Visible = false;
            }

            textBoxBarcode.Text = "";
            textBoxBarcode.Focus();

            
            // In QR mode only multiples of 14 characters are processed. 15-character ECI codes and
            // single-ticket validation are disabled.
            QRMode = true;
            barCodeMode = false;
        }

	}
}
