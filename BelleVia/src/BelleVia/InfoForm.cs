namespace BelleVia {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Terranova.API;

    internal class InfoForm : BaseForm {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonSalir;
        private System.Windows.Forms.TextBox textBoxBarcode;
        private System.Windows.Forms.PictureBox pictureBoxResultAlerta;
        private System.Windows.Forms.PictureBox pictureBoxResultAlertaBig;
        private System.Windows.Forms.PictureBox pictureBoxResultMal;
        private System.Windows.Forms.PictureBox pictureBoxResultMalBig;
        private System.Windows.Forms.PictureBox pictureBoxResultOk;
        private System.Windows.Forms.PictureBox pictureBoxResultOkBig;
        private System.Windows.Forms.Label labelInfo;
        private PellavanACDataSetTableAdapters.ca_eventoTableAdapter ca_eventoTableAdapter;
        private System.Windows.Forms.PictureBox barCodeEnabled;
        private System.Windows.Forms.PictureBox barCode2DEnabled;
        private System.Windows.Forms.PictureBox barCode;
        private System.Windows.Forms.PictureBox barCode2D;
        private PictureBox pictureBoxQrOk;
        private PictureBox pictureBoxQrAlert;
        private Label labelIdTicket;
        private Label labelIdTicketText;
        private Ui.Views.ControlBorder textBoxBorder;
        private static global::System.Data.SqlServerCe.SqlCeConnection connection;
        private bool barCodeMode = true;
        private string scanWedgePath = "\\Program Files\\Power Tools\\ScanWedge.exe";
        private string scanManWedgePath = "\\Program Files\\Power Tools\\ScanManWedge.exe";
        private bool QRMode;
        private int entradasCorrectasEnQr;
        private string tituloEvento;
        private string nombreSesion;
        private string fechaSesion;
        private string sector;
        private string fila;
        private string columna;
        private string fechaAct;
        private bool isBigResolution = false;
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form designer generated code
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoForm));
            this.buttonSalir = new System.Windows.Forms.Button();
            this.textBoxBarcode = new System.Windows.Forms.TextBox();
            this.pictureBoxResultAlerta = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultAlertaBig = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultMal = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultMalBig = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultOk = new System.Windows.Forms.PictureBox();
            this.pictureBoxResultOkBig = new System.Windows.Forms.PictureBox();
            this.pictureBoxQrOk = new System.Windows.Forms.PictureBox();
            this.labelIdTicket = new System.Windows.Forms.Label();
            this.labelIdTicketText = new System.Windows.Forms.Label();
            this.pictureBoxQrAlert = new System.Windows.Forms.PictureBox();
            this.labelInfo = new System.Windows.Forms.Label();
            this.ca_eventoTableAdapter = new BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter();
            this.barCodeEnabled = new System.Windows.Forms.PictureBox();
            this.barCode2DEnabled = new System.Windows.Forms.PictureBox();
            this.barCode = new System.Windows.Forms.PictureBox();
            this.barCode2D = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // buttonSalir
            // 
            this.buttonSalir.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.buttonSalir.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonSalir.Location = new System.Drawing.Point(148, 239);
            this.buttonSalir.Name = "buttonSalir";
            this.buttonSalir.Size = new System.Drawing.Size(80, 25);
            this.buttonSalir.TabIndex = 2;
            this.buttonSalir.Text = "Volver";
            this.buttonSalir.Click += new System.EventHandler(this.buttonSalir_Click);
            // 
            // textBoxBarcode
            // 
            this.textBoxBarcode.Location = new System.Drawing.Point(16, 62);
            this.textBoxBarcode.Name = "textBoxBarcode";
            this.textBoxBarcode.Size = new System.Drawing.Size(212, 21);
            this.textBoxBarcode.TabIndex = 1;
            this.textBoxBarcode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxBarcode_KeyPress);
            // 
            // pictureBoxResultAlerta
            // 
            this.pictureBoxResultAlerta.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultAlerta.Image")));
            this.pictureBoxResultAlerta.Location = new System.Drawing.Point(13, 116);
            this.pictureBoxResultAlerta.Name = "pictureBoxResultAlerta";
            this.pictureBoxResultAlerta.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultAlerta.Visible = false;
            // 
            // pictureBoxResultMal
            // 
            this.pictureBoxResultMal.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultMal.Image")));
            this.pictureBoxResultMal.Location = new System.Drawing.Point(13, 116);
            this.pictureBoxResultMal.Name = "pictureBoxResultMal";
            this.pictureBoxResultMal.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultMal.Visible = false;
            // 
            // pictureBoxResultOk
            // 
            this.pictureBoxResultOk.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultOk.Image")));
            this.pictureBoxResultOk.Location = new System.Drawing.Point(13, 116);
            this.pictureBoxResultOk.Name = "pictureBoxResultOk";
            this.pictureBoxResultOk.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultOk.Visible = false;

            // PictureBoxResultAlertaBig
            this.pictureBoxResultAlertaBig.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultAlertaBig.Image")));
            this.pictureBoxResultAlertaBig.Location = new System.Drawing.Point(13, 116);
            this.pictureBoxResultAlertaBig.Name = "pictureBoxResultAlertaBig";
            this.pictureBoxResultAlertaBig.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultAlertaBig.Visible = false;
            // 
            // PictureBoxResultMalBig
            // 
            this.pictureBoxResultMalBig.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultMalBig.Image")));
            this.pictureBoxResultMalBig.Location = new System.Drawing.Point(13, 116);
            this.pictureBoxResultMalBig.Name = "pictureBoxResultMalBig";
            this.pictureBoxResultMalBig.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultMalBig.Visible = false;

            // PictureBoxResultOkBig
            // 
            this.pictureBoxResultOkBig.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResultOkBig.Image")));
            this.pictureBoxResultOkBig.Location = new System.Drawing.Point(13, 116);
            this.pictureBoxResultOkBig.Name = "pictureBoxResultOkBig";
            this.pictureBoxResultOkBig.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxResultOkBig.Visible = false;
            // 
            // pictureBoxQrOk
            // 
            this.pictureBoxQrOk.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxQrOk.Image")));
            this.pictureBoxQrOk.Location = new System.Drawing.Point(13, 116);
            this.pictureBoxQrOk.Name = "pictureBoxQrOk";
            this.pictureBoxQrOk.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxQrOk.Visible = false;
            // 
            // labelIdTicket
            // 
            this.labelIdTicket.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelIdTicket.Location = new System.Drawing.Point(60, 93);
            this.labelIdTicket.Name = "labelIdTicket";
            this.labelIdTicket.Size = new System.Drawing.Size(164, 20);
            this.labelIdTicket.Text = "0";
            this.labelIdTicket.Visible = false;
            // 
            // labelIdTicketText
            // 
            this.labelIdTicketText.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelIdTicketText.Location = new System.Drawing.Point(10, 93);
            this.labelIdTicketText.Name = "labelIdTicketText";
            this.labelIdTicketText.Size = new System.Drawing.Size(50, 20);
            this.labelIdTicketText.Text = "Código:";
            this.labelIdTicketText.Visible = false;
            // 
            // pictureBoxQrAlert
            // 
            this.pictureBoxQrAlert.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxQrAlert.Image")));
            this.pictureBoxQrAlert.Location = new System.Drawing.Point(13, 116);
            this.pictureBoxQrAlert.Name = "pictureBoxQrAlert";
            this.pictureBoxQrAlert.Size = new System.Drawing.Size(220, 114);
            this.pictureBoxQrAlert.Visible = false;
            // 
            // labelInfo
            // 
            this.labelInfo.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelInfo.Location = new System.Drawing.Point(10, 24);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(220, 20);
            this.labelInfo.Text = "INFORMACIÓN";
            // 
            // ca_eventoTableAdapter
            // 
            this.ca_eventoTableAdapter.ClearBeforeFill = true;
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
            // barCode
            // 
            this.barCode.Image = ((System.Drawing.Image)(resources.GetObject("barCode.Image")));
            this.barCode.Location = new System.Drawing.Point(55, 270);
            this.barCode.Name = "barCode";
            this.barCode.Size = new System.Drawing.Size(18, 24);
            // 
            // barCode2D
            // 
            this.barCode2D.Image = ((System.Drawing.Image)(resources.GetObject("barCode2D.Image")));
            this.barCode2D.Location = new System.Drawing.Point(166, 270);
            this.barCode2D.Name = "barCode2D";
            this.barCode2D.Size = new System.Drawing.Size(16, 24);
            // 
            // InfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.barCode2D);
            this.Controls.Add(this.barCode);
            this.Controls.Add(this.barCode2DEnabled);
            this.Controls.Add(this.barCodeEnabled);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.pictureBoxResultMal);
            this.Controls.Add(this.pictureBoxResultMalBig);
            this.Controls.Add(this.pictureBoxResultAlerta);
            this.Controls.Add(this.pictureBoxResultAlertaBig);
            this.Controls.Add(this.labelIdTicket);
            this.Controls.Add(this.labelIdTicketText);
            this.Controls.Add(this.textBoxBarcode);
            this.Controls.Add(this.buttonSalir);
            this.Controls.Add(this.pictureBoxQrOk);
            this.Controls.Add(this.pictureBoxResultOk);
            this.Controls.Add(this.pictureBoxResultOkBig);
            this.Controls.Add(this.pictureBoxQrAlert);
            this.KeyPreview = true;
            this.Name = "InfoForm";
            this.Text = "Información Entrada";
            this.TopMost = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(mode);
            this.ResumeLayout(false);

        }
        #endregion

        public InfoForm() {
            //inicializa valores
            int width = Screen.PrimaryScreen.Bounds.Width;
            isBigResolution = false;

            if (width > 240) {
                isBigResolution = true;
            }
            
            InitializeComponent();

            this.enableBarCodeMode();
            this.initDatabaseConnection();
            this.ShowConnectionMode();

            this.textBoxBorder = new Ui.Views.ControlBorder(this.textBoxBarcode);
            this.textBoxBorder.BorderColor = Color.Black;
            this.textBoxBorder.RoundSize = new Size(5, 5);

            this.pictureBoxResultOk.Paint += this.pictureBoxResult_Paint;
            this.pictureBoxResultOkBig.Paint += this.pictureBoxResult_Paint;
            this.pictureBoxResultAlerta.Paint += this.pictureBoxResultAlerta_Paint;
            this.pictureBoxResultAlertaBig.Paint += this.pictureBoxResultAlerta_Paint;
            this.pictureBoxResultMal.Paint += this.pictureBoxResultMal_Paint;
            this.pictureBoxResultMalBig.Paint += this.pictureBoxResultMal_Paint;
            this.pictureBoxQrOk.Paint += this.pictureBoxQrOk_Paint;
            this.pictureBoxQrAlert.Paint += this.pictureBoxQrAlert_Paint;
            Cursor.Current = Cursors.Default;
        }

        private void pictureBoxResult_Paint(object sender, PaintEventArgs e) {
            using (SolidBrush brush = new SolidBrush(Color.Black)) {
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;

                    StringBuilder sb = new StringBuilder("\n ENTRADA CORRECTA\n");
                    sb.Append(" Evento: " + this.tituloEvento + "\n");
                    sb.Append(" Sesion: " + this.nombreSesion + "\n");
                    sb.Append(" Fecha: " + Utils.getFormattedDatetime(this.fechaSesion) + "\n");
                    sb.Append(" Sector: " + this.sector + "\n");

                    if (this.fila != null)
                    {
                        sb.Append(" Fila: " + this.fila + " - Asiento: " + this.columna + "\n");
                    }

                    if (isBigResolution)
                    {
                        e.Graphics.DrawString(sb.ToString(), Font, brush, this.pictureBoxResultOkBig.ClientRectangle, stringFormat);
                    }
                    else
                    {
                        e.Graphics.DrawString(sb.ToString(), Font, brush, this.pictureBoxResultOk.ClientRectangle, stringFormat);
                    }


                }
            }

            Thread.Sleep(2000);

            Exit();
        }

        private void pictureBoxQrOk_Paint(object sender, PaintEventArgs e) {
            using (SolidBrush brush = new SolidBrush(Color.Black)) {
                using (StringFormat stringFormat = new StringFormat()) {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    using (Font font = new Font("Tahoma", 10f, FontStyle.Bold)) {
                        StringBuilder sb = new StringBuilder("\n ENTRADAS CORRECTAS\n");
                        sb.Append(" Accesos:");
                        e.Graphics.DrawString(sb.ToString(), font, brush, pictureBoxQrOk.ClientRectangle, stringFormat);
                        using (Font numer = new Font("Tahoma", 28f, FontStyle.Bold)) {
                            StringBuilder num = new StringBuilder("\n      " + entradasCorrectasEnQr);
                            if(isBigResolution) {
                                e.Graphics.DrawString(num.ToString(), numer, brush, pictureBoxResultOkBig.ClientRectangle, stringFormat);
                            } else {
                                e.Graphics.DrawString(num.ToString(), numer, brush, pictureBoxQrOk.ClientRectangle, stringFormat);
                            }
                        }
                    }
                }
            }

            Thread.Sleep(2000);
            Exit();
        }

        private void pictureBoxQrAlert_Paint(object sender, PaintEventArgs e) {
            using (SolidBrush brush = new SolidBrush(Color.Black)) {
                using (StringFormat stringFormat = new StringFormat()) {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    using (Font font = new Font("Tahoma", 10f, FontStyle.Bold)) {
                        StringBuilder sb = new StringBuilder("\n ENTRADAS YA VALIDADAS\n");
                        sb.Append(" Accesos:");
                        e.Graphics.DrawString(sb.ToString(), font, brush, pictureBoxQrOk.ClientRectangle, stringFormat);
                        using (Font numer = new Font("Tahoma", 28f, FontStyle.Bold)) {
                            StringBuilder num = new StringBuilder("\n      " + entradasCorrectasEnQr);
                            if(isBigResolution) {
                                e.Graphics.DrawString(num.ToString(), numer, brush, pictureBoxResultOkBig.ClientRectangle, stringFormat);
                            } else {
                                e.Graphics.DrawString(num.ToString(), numer, brush, pictureBoxQrOk.ClientRectangle, stringFormat);
                            }
                        }
                    }
                }
            }
        }

        private void pictureBoxResultAlerta_Paint(object sender, PaintEventArgs e) {
            using (SolidBrush brush = new SolidBrush(Color.Black)) {
                using (StringFormat stringFormat = new StringFormat()) {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;

                    StringBuilder sb = new StringBuilder("\n ENTRADA YA VALIDADA\n");
                    sb.Append(" Evento: " + this.tituloEvento + "\n");
                    sb.Append(" Sesion: " + this.nombreSesion + "\n");
                    sb.Append(" Fecha: " + Utils.getFormattedDatetime(this.fechaSesion) + "\n");
                    sb.Append(" Sector: " + this.sector + "\n");

                    if (this.fila != null) {
                        sb.Append(" Fila: " + this.fila + " - Asiento: " + this.columna + "\n");
                    }
                    if(this.fechaAct != null) {
                        sb.Append(" Fecha acceso: " + Utils.getFormattedDatetime(this.fechaAct));
                    }

                    if (isBigResolution) {
                        e.Graphics.DrawString(sb.ToString(), Font, brush, pictureBoxResultAlertaBig.ClientRectangle, stringFormat);
                    } else {
                        e.Graphics.DrawString(sb.ToString(), Font, brush, pictureBoxResultAlerta.ClientRectangle, stringFormat);
                    }

                }
            }

            Thread.Sleep(2000);
            Exit();
        }

        private void pictureBoxResultMal_Paint(object sender, PaintEventArgs e) {
            using (SolidBrush brush = new SolidBrush(Color.White)) {
                using (StringFormat stringFormat = new StringFormat()) {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;

                    StringBuilder sb = new StringBuilder("\n ENTRADA NO VALIDA\n");

                    if (isBigResolution) {
                        e.Graphics.DrawString(sb.ToString(), Font, brush, pictureBoxResultMalBig.ClientRectangle, stringFormat);
                    } else {
                        e.Graphics.DrawString(sb.ToString(), Font, brush, pictureBoxResultMal.ClientRectangle, stringFormat);
                    }

                }
            }

            Thread.Sleep(2000);

            Exit();
        }

        private void buttonSalir_Click(object sender, EventArgs e) {
            this.Exit();
        }

        private void textBoxBarcode_KeyPress(object sender, KeyPressEventArgs e) {
            if (e.KeyChar == '\r') {
                this.pictureBoxResultOk.Visible = false;
                this.pictureBoxResultOkBig.Visible = false;
                this.pictureBoxResultAlerta.Visible = false;
                this.pictureBoxResultAlertaBig.Visible = false;
                this.pictureBoxResultMal.Visible = false;
                this.pictureBoxResultMalBig.Visible = false;
                this.pictureBoxQrAlert.Visible = false;
                this.pictureBoxQrOk.Visible = false;
                this.labelIdTicket.Visible = false;
                this.labelIdTicketText.Visible = false;
                string codeToDecode = string.Empty;

                if (this.textBoxBarcode.Text.Trim().Length % 14 == 0 && this.textBoxBarcode.Text.Trim().Length >= 14 && QRMode) {
                    this.validateQR();
                }

                if (this.textBoxBarcode.Text.Trim().Length == 14 && barCodeMode) {
                    codeToDecode = this.textBoxBarcode.Text.Trim();

                    try {
                        using (System.Data.SqlServerCe.SqlCeCommand sqlCeCommandSelect = new System.Data.SqlServerCe.SqlCeCommand(Constant.SelectByCode, connection)) {
                            sqlCeCommandSelect.Parameters.Add("@codebar", codeToDecode);

                            using (System.Data.SqlServerCe.SqlCeResultSet rs = sqlCeCommandSelect.ExecuteResultSet(System.Data.SqlServerCe.ResultSetOptions.Scrollable)) {
                                if (rs.HasRows) {
                                    rs.Read();

                                    codeToDecode = rs.GetString(rs.GetOrdinal("idLocalidad"));
                                    int idEvento = rs.GetInt32(rs.GetOrdinal("idEvento"));
                                    int idSesion = rs.GetInt32(rs.GetOrdinal("idSesion"));
                                    int currentState = rs.GetInt32(rs.GetOrdinal("estado"));
                                    sector = rs.GetString(rs.GetOrdinal("nombreSector"));
                                    fila = rs.GetString(rs.GetOrdinal("fila"));
                                    columna = rs.GetString(rs.GetOrdinal("columna"));
                                    fechaAct = null;
                                    if(!DBNull.Value.Equals(rs.GetValue(rs.GetOrdinal("fechaActualizacion")))) {
                                        fechaAct = rs.GetString(rs.GetOrdinal("fechaActualizacion"));
                                    }

                                    using (System.Data.SqlServerCe.SqlCeCommand sqlSessionGetInfo = new System.Data.SqlServerCe.SqlCeCommand(Constant.SelectSesionByIds, connection)) {
                                        sqlSessionGetInfo.Parameters.Add("@idEvento", idEvento);
                                        sqlSessionGetInfo.Parameters.Add("@idSesion", idSesion);

                                        using (System.Data.SqlServerCe.SqlCeResultSet rso = sqlSessionGetInfo.ExecuteResultSet(System.Data.SqlServerCe.ResultSetOptions.Scrollable)) {
                                            if (rso.HasRows) {
                                                rso.Read();
                                                nombreSesion = rso.GetString(rso.GetOrdinal("nombreSesion"));
                                                fechaSesion = rso.GetString(rso.GetOrdinal("fechaSesion"));
                                                tituloEvento = rso.GetString(rso.GetOrdinal("tituloEvento"));

                                            }
                                            if (currentState == 1) {
                                                this.pictureBoxResultOk.Visible = !isBigResolution;
                                                this.pictureBoxResultOkBig.Visible = isBigResolution;
                                                PlaySound("\\Windows\\beep", System.IntPtr.Zero, 0x00020000);
                                            } else if (currentState == 8) {
                                                this.pictureBoxResultAlerta.Visible = !isBigResolution;
                                                this.pictureBoxResultAlertaBig.Visible = isBigResolution;
                                                PlaySound("\\Windows\\error", System.IntPtr.Zero, 0x00020000);
                                            }
                                        }
                                    }

                                } else {
                                    //Muestro error Codigo no existente en la bd
                                    this.pictureBoxResultMal.Visible = !isBigResolution;
                                    this.pictureBoxResultMalBig.Visible = isBigResolution;
                                    PlaySound("\\Windows\\error", System.IntPtr.Zero, 0x00020000);
                                }
                            }
                        }

                    } catch (Exception) {
                        this.pictureBoxResultMal.Visible = !isBigResolution;
                        this.pictureBoxResultMalBig.Visible = isBigResolution;
                        PlaySound("\\Windows\\error", System.IntPtr.Zero, 0x00020000);
                    }
                }
                this.textBoxBarcode.Text = string.Empty;
            }
        }

        private void MostrarCodigoEntrada(string codigo, string texto) {
            this.labelIdTicket.Visible = true;
            this.labelIdTicket.Text = codigo;
            this.labelIdTicketText.Visible = true;
            this.labelIdTicketText.Text = texto;
        }

        private void validateQR() {
            List<string> tickets = this.ParseTickets(this.textBoxBarcode.Text.Trim());
            int lecturasCorrectas = 0;
            int lecturasYaValidadas = 0;

            foreach (string ticket in tickets) {
                int result = this.ValidateBarcode(ticket);

                if (result == 1) {
                    lecturasCorrectas++;
                } else if (result == 8) {
                    lecturasYaValidadas++;
                }
            }
            this.entradasCorrectasEnQr = lecturasCorrectas;
            if (tickets.Count > 0) {
                if (lecturasCorrectas == tickets.Count) {
                    this.pictureBoxQrOk.Visible = true;
                    PlaySound("\\Windows\\beep", System.IntPtr.Zero, 0x00020000);
                    MostrarCodigoEntrada(tickets.Count.ToString(), "Entradas:");
                } else if (lecturasCorrectas == 0) {
                    if (lecturasYaValidadas > 0) {
                        this.pictureBoxQrAlert.Visible = true;
                        PlaySound("\\Windows\\error", System.IntPtr.Zero, 0x00020000);
                        MostrarCodigoEntrada(tickets.Count.ToString(), "Validadas:");
                    } else {
                        this.pictureBoxResultMal.Visible = !isBigResolution;
                        this.pictureBoxResultMalBig.Visible = isBigResolution;
                        PlaySound("\\Windows\\error", System.IntPtr.Zero, 0x00020000);
                    }
                } else {
                    this.pictureBoxQrAlert.Visible = true;
                    PlaySound("\\Windows\\error", System.IntPtr.Zero, 0x00020000);
                    MostrarCodigoEntrada(lecturasCorrectas + " / " + tickets.Count.ToString(), "Entradas:");
                }
            }
            this.textBoxBarcode.Focus();
        }

        private List<string> ParseTickets(string code) {
            List<string> tickets = new List<string>();
            int ticketCount = code.Length / 14;
            for (int i = 0; i < ticketCount; i++) {
                tickets.Add(code.Substring(i * 14, 14));

            }
            return tickets;
        }

        protected override void Exit() {
            if (connection != null) {
                connection.Dispose();
                connection.Close();
            }

            this.Close();
        }

        private void initDatabaseConnection() {
            connection = new System.Data.SqlServerCe.SqlCeConnection(this.ca_eventoTableAdapter.Connection.ConnectionString);

            try {
                connection.Open();
            } catch (Exception e) {

                MessageBox.Show("Error al conectar a BD: " + e.Message);
            }
        }

        private int ValidateBarcode(string code) {
            using (System.Data.SqlServerCe.SqlCeCommand sqlCeCommandSelect = new System.Data.SqlServerCe.SqlCeCommand(Constant.SelectByCode, connection)) {
                sqlCeCommandSelect.Parameters.Add("@codebar", code);

                using (System.Data.SqlServerCe.SqlCeResultSet rs = sqlCeCommandSelect.ExecuteResultSet(System.Data.SqlServerCe.ResultSetOptions.Updatable | System.Data.SqlServerCe.ResultSetOptions.Scrollable)) {
                    if (rs.HasRows) {
                        rs.Read();

                        string idLocalidad = rs.GetString(rs.GetOrdinal("idLocalidad"));
                        int idEvento = rs.GetInt32(rs.GetOrdinal("idEvento"));
                        int idSesion = rs.GetInt32(rs.GetOrdinal("idSesion"));
                        int currentState = rs.GetInt32(rs.GetOrdinal("estado"));
                        int idPuntoAcceso = rs.GetInt32(rs.GetOrdinal("idPuntoAcceso"));
                        if (!DBNull.Value.Equals(rs.GetValue(rs.GetOrdinal("fechaActualizacion")))) {
                            fechaAct = rs.GetString(rs.GetOrdinal("fechaActualizacion"));
                        }

                        if (currentState == 1) {
                            //correct
                            return 1;
                        } else {
                            return 8;
                        }
                    } else {
                        return -1; //fail;
                    }
                }
            }
        }

        private void enableBarCodeMode() {
            bool isProcessing = false;
            // get running processes
            Terranova.API.ProcessInfo[] processList = Terranova.API.ProcessCE.GetProcesses();
            foreach (Terranova.API.ProcessInfo pi in processList)
            {
                if (pi.FullPath.Equals(scanWedgePath))
                {
                    isProcessing = true;
                }

                if (pi.FullPath.Equals(scanManWedgePath))
                {
                    pi.Kill();
                }
            }
            if (!isProcessing)
            {
                System.Diagnostics.Process.Start(scanWedgePath, "");
            }
            this.textBoxBarcode.Text = "";
            this.textBoxBarcode.Focus();
            this.barCode2DEnabled.Visible = false;
            this.barCode.Visible = false;
            this.barCodeEnabled.Visible = true;
            this.barCode2D.Visible = true;
            this.QRMode = false;
            this.barCodeMode = true;
        }

        public void mode(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Up) {
                this.enableBarCodeMode();

            } else if (e.KeyCode == Keys.Down) {
                this.enableQRMode();
            }
        }

        private void enableQRMode() {
            bool isProcessing = false;
            // get running processes
            Terranova.API.ProcessInfo[] processList = Terranova.API.ProcessCE.GetProcesses();
            foreach (Terranova.API.ProcessInfo pi in processList)
            {
                if (pi.FullPath.Equals(scanManWedgePath))
                {
                    isProcessing = true;
                }

                if (pi.FullPath.Equals(scanWedgePath))
                {
                    pi.Kill();
                }
            }

            if (!isProcessing)
            {
                System.Diagnostics.Process.Start(scanManWedgePath, "");
            }
            this.textBoxBarcode.Text = "";
            this.textBoxBarcode.Focus();
            this.barCode2DEnabled.Visible = true;
            this.barCode.Visible = true;
            this.barCodeEnabled.Visible = false;
            this.barCode2D.Visible = false;
            this.QRMode = true;
            this.barCodeMode = false;
        }
    }
}
