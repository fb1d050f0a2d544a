/*
 * Builds the session-selection screen. The constructor opens a shared SQL CE connection and reads
 * the event/session rows. For each session it adds labels and one checkbox per access point to a
 * scrolling panel. Boxes are pre-ticked from GlobalVar.AccessPointSelection, or all ticked when
 * that list is empty, and the list is then cleared. The entry button refills the global list by
 * parsing the ticked boxes' names, opens EntradaForm and exits. The config icon opens ConfigForm
 * and exits.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using log4net;
using BelleVia.PellavanACDataSetTableAdapters;
using System.Drawing;

namespace BelleVia
{
    /// <summary>
    /// Screen form derived from BaseForm; Exit overrides the base close path so the shared
    /// connection is released first.
    /// </summary>
    internal class EventsForm : BaseForm
    {
        #region Member Variables
        /// <summary>
        /// Container that Dispose releases when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonEntrada;
        private System.Windows.Forms.Label labelListadoSesiones;
        private System.Windows.Forms.Panel panelListado;
        private System.Windows.Forms.Label labelSesionCargada;
        private ca_eventoTableAdapter ca_eventoTableAdapter;
        private System.Windows.Forms.PictureBox pictureConfig;
        /// <summary>
        /// Backing list for APointSelection; the listing and the button handler use
        /// GlobalVar.AccessPointSelection instead.
        /// </summary>
        private List<AccessPoint> aPointSelection = new List<AccessPoint>();
        /// <summary>
        /// Static, so every EventsForm instance shares it; each new instance replaces it in
        /// initDatabaseConnection and Exit disposes it.
        /// </summary>
        private static SqlCeConnection connection;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor de EventsForm
        /// </summary>
        public EventsForm()
        {
            // Primary screen width, passed to showEventsInDB to choose between the compact and the
            // wide layout values.
            int resolutionWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

            // Must run before initDatabaseConnection, because ca_eventoTableAdapter is created
            // here and its Connection supplies the connection string.
            InitializeComponent();

            initDatabaseConnection();
            ShowConnectionMode();
            // Runs even if the open failed; the query errors that follow are caught inside
            // showEventsInDB and shown in a message box.
            showEventsInDB(resolutionWidth);

            // Restores the normal cursor once the list has been built.
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region Init database
        /// <summary>
        /// Inicializa la conexion a la Base de datos.
        /// </summary>
        public void initDatabaseConnection()
        {
            // Only the adapter's connection string is reused, so this connection is a separate
            // object from the adapter's own.
            connection = new SqlCeConnection(ca_eventoTableAdapter.Connection.ConnectionString);
            
            try
            {
                connection.Open();
            }
            catch (Exception ex)
            {
                // On failure the error is shown and the connection stays unopened; the constructor
                // carries on regardless.
                MessageBox.Show("Error al conectar a BD: " + ex.Message);
            }
        }
        #endregion

        #region Show events in DB
        /// <summary>
        /// Muestra los eventos de la base de datos local.
        /// </summary>
        private void showEventsInDB(int resolutionWidth)
        {
            try
            {
                // Separaciones y tamaños según la resolución de pantalla
                int separacionEvento = 20, separacionTituloEvento = 25;
                // Default offsets and sizes, used when the screen is 240 pixels wide or narrower.
                int separacionCheck = 20, separacionLabelNomSesion = 95, separacionSesion = 100, widthEvento = 205, heightSesion = 18, heightEvento = 18, widthFechaSesion = 100;

                // Wider screens get larger spacing; for example, a 480-pixel screen gives 440-wide
                // event headers and places the session date at x=200.
                if (resolutionWidth > 240)
                {
                    separacionEvento = 40;
                    separacionTituloEvento = 45;
                    separacionCheck = 40;
                    separacionLabelNomSesion = 200;
                    separacionSesion = 200;
                    widthEvento = 240 + 200;
                    heightSesion = 60;
                    heightEvento = 40;
                    widthFechaSesion = 210;
                }

                // When the result set has no rows, the no-events message is shown instead of the
                // list.
                using (SqlCeResultSet res = Database.SelectQuery(connection, Constant.Tabla_evento))
                {
                    if (res.HasRows)
                    {
                        // Column ordinals are resolved once so the loop can read each row by
                        // index.
                        int colTitulo = res.GetOrdinal(Constant.Campo_tituloEvento);
                        int colNombreSesion = res.GetOrdinal(Constant.Campo_nombreSesion);
                        int colFechaSesion = res.GetOrdinal(Constant.Campo_fechaSesion);
                        int colIdSesion = res.GetOrdinal(Constant.Campo_idSesion);
                        int colIdEvento = res.GetOrdinal(Constant.Campo_idEvento);

                        // The view count sets both the loop bound and the array sizes; each Read
                        // call advances one row.
                        int rows = res.ResultSetView.Count;
                        // The arrays are indexed by row; labelsEvento gets an entry only at rows
                        // that start a new event, and the rest stay null.
                        Label[] labelsEvento = new Label[rows];
                        Label[] labelsSession = new Label[rows];
                        Label[] labelsSessionDate = new Label[rows];
                        int idEventoAnterior = 0;

                        // Running y offset inside the panel; every control added below is placed
                        // at j, and j only grows.
                        int j = 0;

                        for (int i = 0; i < rows; i++)
                        {
                            res.Read();
                            string titulo = res.GetString(colTitulo);
                            string nombreSesion = res.GetString(colNombreSesion);
                            string fechaSesion = res.GetString(colFechaSesion);
                            int idEvento = res.GetInt32(colIdEvento);
                            int idSesion = res.GetInt32(colIdSesion);

                            // A new event header is drawn only when the event id changes from the
                            // previous row, so rows must arrive grouped by event. idEventoAnterior
                            // starts at 0, so the first row gets a header unless its event id is 0.
                            if (idEventoAnterior != idEvento)
                            {
                                labelsEvento[i] = new System.Windows.Forms.Label();
                                labelsEvento[i].BackColor = System.Drawing.Color.DarkRed;
                                labelsEvento[i].Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
                                labelsEvento[i].ForeColor = System.Drawing.Color.White;
                                labelsEvento[i].Location = new System.Drawing.Point(0, j);
                                labelsEvento[i].Name = "lbEvent" + i;

                                labelsEvento[i].Size = new System.Drawing.Size(widthEvento, heightEvento);
                                labelsEvento[i].Text = titulo;
                                this.panelListado.Controls.Add(labelsEvento[i]);

                                // The header takes separacionTituloEvento of vertical space before
                                // the session row.
                                j += separacionTituloEvento;
                            }

                            labelsSession[i] = new System.Windows.Forms.Label();
                            labelsSession[i].Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
                            // The session name and its date share the same y, forming one row; the
                            // date starts at x=separacionSesion.
                            labelsSession[i].Location = new System.Drawing.Point(0, j);
                            labelsSession[i].Name = "lblSesionName" + i;

                            labelsSession[i].Size = new System.Drawing.Size(separacionLabelNomSesion, heightSesion);
                            labelsSession[i].Text = nombreSesion;
                            this.panelListado.Controls.Add(labelsSession[i]);

                            labelsSessionDate[i] = new System.Windows.Forms.Label();
                            labelsSessionDate[i].Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
                            labelsSessionDate[i].Location = new System.Drawing.Point(separacionSesion, j);
                            labelsSessionDate[i].Name = "lblSesionDatetime" + i;
                            // The stored date text is reformatted by Utils.getFormattedDatetime
                            // before display.
                            labelsSessionDate[i].Text = Utils.getFormattedDatetime(fechaSesion);
                            labelsSessionDate[i].TextAlign = System.Drawing.ContentAlignment.MiddleRight;

                            labelsSessionDate[i].Size = new System.Drawing.Size(widthFechaSesion, heightSesion);

                            this.panelListado.Controls.Add(labelsSessionDate[i]);

                            // One access-point query per session row, filtered on both the event
                            // id and the session id.
                            using (SqlCeCommand cmd = new SqlCeCommand(Constant.SelectPA, connection))
                            {
                                cmd.Parameters.Add("@idEvento", idEvento);
                                cmd.Parameters.Add("@idSesion", idSesion);

                                using (SqlCeResultSet resPa = cmd.ExecuteResultSet(ResultSetOptions.Scrollable))
                                {
                                    if (resPa.HasRows)
                                    {
                                        int colIdPa = resPa.GetOrdinal(Constant.Campo_idPuntoAcceso);
                                        int colNombre = resPa.GetOrdinal(Constant.Campo_nombre);
                                        int colIdSesionPa = resPa.GetOrdinal(Constant.Campo_idSesion);
                                        int colIdEventoPa = resPa.GetOrdinal(Constant.Campo_idEvento);

                                        int rowsPa = resPa.ResultSetView.Count;
                                        CheckBox[] checkBoxAccessPoint = new CheckBox[rowsPa];

                                        for (int k = 0; k < rowsPa; k++)
                                        {
                                            resPa.Read();
                                            int idPa = resPa.GetInt32(colIdPa);
                                            string nombrePa = resPa.GetString(colNombre);

                                            // j is advanced before each checkbox is placed. In the
                                            // compact layout, a session row at j=25 puts its first
                                            // box at 45 and its second at 65.
                                            j += separacionCheck;
                                            checkBoxAccessPoint[k] = new System.Windows.Forms.CheckBox();
                                            checkBoxAccessPoint[k].Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
                                            checkBoxAccessPoint[k].Location = new System.Drawing.Point(0, j);

                                            // The name encodes the ids as
                                            // cBoxAP_{idPa}_{idEvento}_{idSesion};
                                            // buttonEntrada_Click splits on '_' by position, so
                                            // this order and separator must stay in step with it.
                                            checkBoxAccessPoint[k].Name = "cBoxAP_" + idPa + "_" + idEvento + "_" + idSesion;
                                            checkBoxAccessPoint[k].Size = new System.Drawing.Size(195, 18);
                                            checkBoxAccessPoint[k].Text = nombrePa;

                                            // With an earlier selection, only boxes whose
                                            // access-point id matches are ticked; the match
                                            // ignores event and session, so the same point is
                                            // ticked under every session. With no earlier
                                            // selection, every box starts ticked.
                                            if (GlobalVar.AccessPointSelection.Count > 0)
                                            {
                                                foreach (AccessPoint ap in GlobalVar.AccessPointSelection)
                                                {
                                                    if (ap.Id == idPa)
                                                    {
                                                        checkBoxAccessPoint[k].Checked = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                checkBoxAccessPoint[k].Checked = true;
                                            }

                                            this.panelListado.Controls.Add(checkBoxAccessPoint[k]);
                                        }
                                    }
                                }
                            }

                            // Adds the gap after the session's block, then records its event so
                            // the next row can tell whether to draw a header.
                            j += separacionEvento;
                            idEventoAnterior = idEvento;

                        }
                        // Empties the global selection once every session's points are ticked
                        // from it; buttonEntrada_Click refills it from the ticked boxes.
                        GlobalVar.AccessPointSelection.Clear();
                        // The placeholder label is hidden whenever there is at least one row.
                        this.labelSesionCargada.Hide();
                    }
                    else
                    {
                        this.labelSesionCargada.Show();
                        // Shows a localized no-events text taken from literal.
                        this.labelSesionCargada.Text = literal.GetString("EVENTS_NO_EVENTOS");
                    }
                }
            }
            catch (SqlCeException sqle)
            {
                // Database errors are reported and the form stays open with whatever controls were
                // already added.
                MessageBox.Show(sqle.Message, "Error en BD", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error en aplicación, reinicie el programa", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }
        #endregion

        #region Events

        // Ir al control de acceso de los puntos seleccionados
        private void buttonEntrada_Click(object sender, EventArgs e)
        {
            // Walks every control in the panel; labels are skipped and only ticked checkboxes
            // count.
            foreach (Control c in this.panelListado.Controls)
            {
                if (c is CheckBox)
                {
                    CheckBox cb = (CheckBox)c;

                    if (cb.CheckState == CheckState.Checked)
                    {
                        // The parts are [0] the prefix, [1] the access-point id, [2] the event id
                        // and [3] the session id; for example, "cBoxAP_7_3_12" yields
                        // AccessPoint(7, text, 3, 12).
                        string[] cbName = cb.Name.Split('_'); //cBoxAP_{idPA}_{idEvento}_{idSesion}
                        AccessPoint accessPoint = new AccessPoint(int.Parse(cbName[1]), cb.Text.Trim(), int.Parse(cbName[2]), int.Parse(cbName[3]));
                        // Appends to the global list, which the listing cleared, so it holds the
                        // ticks made on this form.
                        GlobalVar.AccessPointSelection.Add(accessPoint);

                    }
                }
            }
            // With nothing ticked, a message is shown and the form stays open.
            if (GlobalVar.AccessPointSelection.Count > 0)
            {
                EntradaForm entradaForm = new EntradaForm();
                entradaForm.Show();

                // Closes this form after EntradaForm is shown; Exit first releases the shared
                // connection.
                Exit();
            }
            else
            {
                MessageBox.Show(literal.GetString("EVENTS_SELPUERTA"), literal.GetString("EVENTS_SELEVENTO"), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }           
        }
        #endregion

        #region Exit
        /// <summary>
        /// Salir de la ventana.
        /// </summary>
        protected override void Exit()
        {
            // Releases the shared static connection before the form closes.
            if(connection!=null){
            connection.Dispose();
            connection.Close();
            }
            Close();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Desechar objetos.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on an explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Inicializar componentes visuales.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventsForm));
            this.buttonEntrada = new System.Windows.Forms.Button();
            this.labelListadoSesiones = new System.Windows.Forms.Label();
            this.panelListado = new System.Windows.Forms.Panel();
            this.labelSesionCargada = new System.Windows.Forms.Label();
            this.ca_eventoTableAdapter = new BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter();
            this.pictureConfig = new System.Windows.Forms.PictureBox();
            this.panelListado.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonEntrada
            // 
            this.buttonEntrada.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.buttonEntrada.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonEntrada.Location = new System.Drawing.Point(10, 240);
            this.buttonEntrada.Name = "buttonEntrada";
            this.buttonEntrada.Size = new System.Drawing.Size(220, 40);
            this.buttonEntrada.TabIndex = 5;
            this.buttonEntrada.Text = "Control Acceso";
            this.buttonEntrada.Click += new System.EventHandler(this.buttonEntrada_Click);
            // 
            // labelListadoSesiones
            // 
            this.labelListadoSesiones.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelListadoSesiones.Location = new System.Drawing.Point(10, 24);
            this.labelListadoSesiones.Name = "labelListadoSesiones";
            this.labelListadoSesiones.Size = new System.Drawing.Size(197, 20);
            this.labelListadoSesiones.Text = "SESIONES";
            // 
            // panelListado
            // 
            this.panelListado.AutoScroll = true;
            this.panelListado.Controls.Add(this.labelSesionCargada);
            this.panelListado.Location = new System.Drawing.Point(10, 62);
            this.panelListado.Name = "panelListado";
            this.panelListado.Size = new System.Drawing.Size(220, 166);
            // 
            // labelSesionCargada
            // 
            this.labelSesionCargada.Location = new System.Drawing.Point(4, 4);
            this.labelSesionCargada.Name = "labelSesionCargada";
            this.labelSesionCargada.Size = new System.Drawing.Size(213, 20);
            this.labelSesionCargada.Text = "label1";
            // 
            // ca_eventoTableAdapter
            // 
            this.ca_eventoTableAdapter.ClearBeforeFill = true;
            // 
            // pictureConfig
            // 
            this.pictureConfig.Image = ((System.Drawing.Image)(resources.GetObject("pictureConfig.Image")));
            this.pictureConfig.Location = new System.Drawing.Point(214, 27);
            this.pictureConfig.Name = "pictureConfig";
            this.pictureConfig.Size = new System.Drawing.Size(16, 17);
            this.pictureConfig.Click += new System.EventHandler(this.pictureConfig_Click);
            // 
            // EventsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.pictureConfig);
            this.Controls.Add(this.panelListado);
            this.Controls.Add(this.labelListadoSesiones);
            this.Controls.Add(this.buttonEntrada);
            this.Name = "EventsForm";
            this.Text = "Menu";
            this.TopMost = true;
            this.panelListado.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Exposes aPointSelection for reading and replacing the whole list.
        /// </summary>
        public List<AccessPoint> APointSelection
        {
            get { return aPointSelection; }
            set { aPointSelection = value; }
        }

        private void pictureConfig_Click(object sender, EventArgs e)
        {
            // Opens the configuration screen, then leaves through Exit so the shared connection is
            // released before this form closes.
            ConfigForm configForm = new ConfigForm();
            configForm.Show();

            Exit();
        }        
    }
}
