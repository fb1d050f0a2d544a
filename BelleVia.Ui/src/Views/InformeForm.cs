/*
 * Builds a scrolling per-session report of ticket counts from the local database when the form is
 * constructed. The constructor opens a connection from the designer's table adapter connection
 * string and keeps it for the form's life. showValidatedTickets walks every session, runs the two
 * count queries for each on that connection, and lays out labels by hand with a running y offset.
 * Exit and Dispose both release the connection, each leaving the field null so the other does not
 * dispose it again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using BelleVia.Data;
using BelleVia.Localization;

namespace BelleVia.Ui.Views
{
    /// <summary>
    /// Report of the loaded sessions: per session, the tickets this terminal validated and, where
    /// the session has one, the ECI count. The counts are read once, when the form opens.
    /// </summary>
    public class InformeForm : TranslatableForm
    {
        private readonly IDeviceService _deviceService;
        /// <summary>
        /// Shared by showValidatedTickets and both count queries; null after Exit or Dispose.
        /// </summary>
        private SqlCeConnection connection;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panelListadoInforme;
        /// <summary>
        /// Used only for its Connection's connection string.
        /// </summary>
        private BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter ca_eventoTableAdapter;
        private System.Windows.Forms.PictureBox pictureConfig;
        private System.Windows.Forms.Label labelListadoSesiones;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Creates no connection and builds no report.
        /// </summary>
        protected InformeForm() : base()
        {
        }

        public InformeForm(ViewContext context, IDeviceService deviceService)
            : base(context)
        {
            _deviceService = deviceService;
            UserStatus.ShowConnectionMode();

            // ca_eventoTableAdapter is created in InitializeComponent, reached through Initialize,
            // which must have run before this line.
            connection = new SqlCeConnection(ca_eventoTableAdapter.Connection.ConnectionString);
            try
            {
                connection.Open();
            }
            catch (Exception ex)
            {
                // The form still opens; the report below then shows the database error.
                MessageBox.Show(String.Format(ResourceSet.GetString("ERROR_CONECTAR_BBDD", true), ex.Message));
            }

            showValidatedTickets();
        }

        protected override void Initialize()
        {
            base.Initialize();
            InitializeComponent();
        }

        protected override void InitializeLocalizableResources(ILocalizableResource resourceSet)
        {
            base.InitializeLocalizableResources(resourceSet);
            Text = resourceSet.GetString("INFORME_FORM_TITLE", true);
            labelListadoSesiones.Text = resourceSet.GetString("INFORME_FORM_TITLE", true).ToUpper();
            label1.Text = resourceSet.GetString("INFORME_FORM_SUB_TITLE", true);
        }

        /// <summary>
        /// One row per ca_evento session, with a dark-red event header each time idEvento differs
        /// from the row before. A row is one line high ("Validadas: N"), or two when the session
        /// has an ECI count above 0 ("Validadas ECI: M" below).
        /// </summary>
        private void showValidatedTickets()
        {
            try
            {
                using (SqlCeResultSet rs = EventDao.FindAll(connection))
                {
                    int ordinalEvtName = rs.GetOrdinal("tituloEvento");
                    int ordinalDatetime = rs.GetOrdinal("fechaSesion");
                    int ordinalIdSesion = rs.GetOrdinal("idSesion");
                    int ordinalIdEvento = rs.GetOrdinal("idEvento");

                    // Starts at 0, so the first row gets a header unless its idEvento is 0;
                    // sessions of one event that are not adjacent in the result set get a header
                    // each time they resume.
                    int idEventoAnterior = 0;
                    // Running y position inside panelListadoInforme for the next label.
                    int totalSize = 0;
                    // Row index, used only to make label names unique.
                    int i = 0;
                    while (rs.Read())
                    {
                        string evtName = rs.GetString(ordinalEvtName);
                        string datetime = rs.GetString(ordinalDatetime);
                        int idEvento = rs.GetInt32(ordinalIdEvento);
                        int idSesion = rs.GetInt32(ordinalIdSesion);

                        if (idEventoAnterior != idEvento)
                        {
                            panelListadoInforme.Controls.Add(new Label
                            {
                                Name = "lbEvent" + i,
                                BackColor = Color.DarkRed,
                                Font = new Font("Tahoma", 9, FontStyle.Regular),
                                ForeColor = Color.White,
                                Location = new Point(0, totalSize),
                                Size = new Size(213, 18),
                                Text = evtName
                            });
                            // An 18-pixel header plus a 7-pixel gap.
                            totalSize += 25;
                        }

                        int validadas = selectQueryValidada(idSesion);
                        int confirmadas = selectEciValidadas(idSesion);
                        // Two text lines need 36 pixels, one needs 18; the step below adds 4 or 2
                        // pixels of gap. Example: a header at y 0 moves the first session to y 25;
                        // with an ECI count of 3 it is 36 high and the next row starts at y 65.
                        int height = confirmadas > 0 ? 36 : 18;

                        // Date on the right (x 98 to 213, the header's width), counter on the left
                        // (x 0 to 98).
                        panelListadoInforme.Controls.Add(new Label
                        {
                            Name = "lblSesionDatetime" + i,
                            Font = new Font("Tahoma", 8, FontStyle.Regular),
                            Location = new Point(98, totalSize),
                            Size = new Size(115, height),
                            Text = Utils.getFormattedDatetime(datetime),
                            TextAlign = ContentAlignment.MiddleCenter
                        });

                        // A missing resource key yields null here, which concatenates as an empty
                        // string.
                        string counter = ResourceSet.GetString("VALIDADAS", true) + " " + validadas;
                        if (confirmadas > 0)
                            counter += "\n" + ResourceSet.GetString("VALIDADAS_ECI", true) + " " + confirmadas;
                        panelListadoInforme.Controls.Add(new Label
                        {
                            Name = "lblCounter" + i,
                            Font = new Font("Tahoma", 8, FontStyle.Regular),
                            Location = new Point(0, totalSize),
                            Size = new Size(98, height),
                            Text = counter
                        });

                        totalSize += confirmadas > 0 ? 40 : 20;
                        idEventoAnterior = idEvento;
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a connection that never opened, ends the loop; labels
                // added so far stay on the panel.
                MessageBox.Show(ex.Message, ResourceSet.GetString("ERROR_BBDD_TITLE", true), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Tickets of the session with estado 8 (validated) whose terminalAct is this device.
        /// </summary>
        private int selectQueryValidada(int idSesion)
        {
            using (SqlCeCommand command = new SqlCeCommand("SELECT COUNT(*) FROM ca_localidad WHERE estado = 8 AND idSesion = @idSesion AND terminalAct = @terminalAct", connection))
            {
                command.Parameters.AddWithValue("@idSesion", idSesion);
                // A null device id is sent as NULL; terminalAct = NULL is never true in SQL, so
                // the count is then 0.
                command.Parameters.AddWithValue("@terminalAct", (object)_deviceService.getDeviceId() ?? DBNull.Value);
                using (SqlCeResultSet rs = command.ExecuteResultSet(ResultSetOptions.Scrollable))
                {
                    // COUNT(*) returns one row even with no matches; the 0 fallback covers an
                    // empty result set.
                    return rs.Read() ? rs.GetInt32(0) : 0;
                }
            }
        }

        /// <summary>
        /// The count of the session's first ca_eci row, or 0 when it has none.
        /// </summary>
        private int selectEciValidadas(int idSesion)
        {
            // Only the first row returned is read; no ORDER BY fixes which one that is when a
            // session has several.
            using (SqlCeCommand command = new SqlCeCommand("SELECT * FROM ca_eci WHERE idSesion = @idSesion", connection))
            {
                command.Parameters.AddWithValue("@idSesion", idSesion);
                using (SqlCeResultSet rs = command.ExecuteResultSet(ResultSetOptions.Scrollable))
                {
                    return rs.Read() ? rs.GetInt32(rs.GetOrdinal("count")) : 0;
                }
            }
        }

        public override void Exit()
        {
            // The null check lets Exit and Dispose both run without disposing the connection
            // twice.
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
            Close();
        }

        private void pictureConfig_Click(object sender, EventArgs e)
        {
            Exit();
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Also releases the connection when the form closes without Exit.
            if (disposing && connection != null)
            {
                connection.Dispose();
                connection = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panelListadoInforme has AutoScroll on and is 230 wide, so the 213-pixel rows added at
        /// run time fit and a long report scrolls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InformeForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelListadoInforme = new System.Windows.Forms.Panel();
            this.ca_eventoTableAdapter = new BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter();
            this.pictureConfig = new System.Windows.Forms.PictureBox();
            this.labelListadoSesiones = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelListadoInforme
            // 
            this.panelListadoInforme.AutoScroll = true;
            this.panelListadoInforme.Location = new System.Drawing.Point(5, 53);
            this.panelListadoInforme.Name = "panelListadoInforme";
            this.panelListadoInforme.Size = new System.Drawing.Size(230, 204);
            // 
            // ca_eventoTableAdapter
            // 
            this.ca_eventoTableAdapter.ClearBeforeFill = true;
            // 
            // pictureConfig
            // 
            this.pictureConfig.Image = ((System.Drawing.Image)(resources.GetObject("pictureConfig.Image")));
            this.pictureConfig.Location = new System.Drawing.Point(214, 6);
            this.pictureConfig.Name = "pictureConfig";
            this.pictureConfig.Size = new System.Drawing.Size(16, 17);
            this.pictureConfig.Click += new System.EventHandler(this.pictureConfig_Click);
            // 
            // labelListadoSesiones
            // 
            this.labelListadoSesiones.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelListadoSesiones.Location = new System.Drawing.Point(10, 4);
            this.labelListadoSesiones.Name = "labelListadoSesiones";
            this.labelListadoSesiones.Size = new System.Drawing.Size(196, 24);
            this.labelListadoSesiones.Text = "INFORMES";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(10, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(220, 20);
            this.label1.Text = "Validadas en terminal";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelListadoSesiones);
            this.panel1.Controls.Add(this.pictureConfig);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.panelListadoInforme);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 22);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 272);
            // 
            // InformeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.panel1);
            this.Name = "InformeForm";
            this.Text = "Informes";
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
