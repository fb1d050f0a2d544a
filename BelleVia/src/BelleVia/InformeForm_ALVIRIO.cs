/*
 * Builds a scrollable report of validated tickets for each session, shown as labels inside
 * panelListadoInforme. The constructor opens a SQL Server CE connection, using the table adapter's
 * connection string, and stores it in a static field. Only when that succeeds does it call
 * showValidatedTickets. That method walks the event table and, for each row, runs two count
 * queries on the same connection before placing the row's labels. A header label appears whenever
 * the event id differs from the previous row's. Exit releases the connection and closes the form,
 * and both click handlers go through it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Xml.Serialization;

namespace BelleVia
{
    internal partial class InformeForm : BaseForm
    {
        #region ATTRIBUTES
        /// <summary>
        /// Static, so every instance of the form shares it; both count queries need it to be open
        /// when they run.
        /// </summary>
        private static SqlCeConnection connection;
        /// <summary>
        /// Replaced by a new command on each count query and disposed by that query's using block.
        /// </summary>
        private static SqlCeCommand sqlcmd;
        private List<AccessPoint> puntosAcceso = new List<AccessPoint>();
        private List<Event> eventos = new List<Event>();
        private List<Promotion> promociones = new List<Promotion>();
        private List<Discount> descuentos = new List<Discount>();
        private List<Seat> asientos = new List<Seat>();
        /// <summary>
        /// Each of these arrays is sized to the number of event rows and indexed by row. lblEvent
        /// has an entry only for rows that start a new event; the other slots stay null.
        /// </summary>
        private Label[] lblEvent;
        private Label[] lblSesionName;
        private Label[] lblSesionDatetime;
        private Label[] lblCounter;
        #endregion ATTRIBUTES

        #region CONSTRUCTOR
        public InformeForm()
        {
            InitializeComponent();
            labelNombreUsuario.Text = REST.UserName;

            //inicializar conexion BD
            connection = new SqlCeConnection(ca_eventoTableAdapter.Connection.ConnectionString);
            // If Open fails, only a message is shown and the report stays empty.
            try
            {
                connection.Open();
            }
            catch (Exception e)
            {
                MessageBox.Show("Error al conectar a BD: "+e.Message);
                return;
            }

            // Runs inside the constructor, so the labels exist before the form is first shown.
            showValidatedTickets();
        }
        #endregion CONSTRUCTOR

        #region METHODS
        private void buttonSalir_Click_1(object sender, EventArgs e)
        {
            Exit();//Cerrar Informe
        }

        /// <summary>
        /// Both pictureConfig_Click and buttonSalir_Click_1 end up here, so the shared connection
        /// is released before the form closes.
        /// </summary>
        protected override void Exit()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection.Close();
            }
            Close();
        }

        private void showValidatedTickets()
        {
            // Reads the event table on the open connection; the loop below reads each column by
            // its name.
            SqlCeResultSet rs = Database.SelectQuery(connection, Constant.Tabla_evento); //Tabla Eventos BD
            try
            {
                if (rs.HasRows)
                {
                    int ordinalEvtName = rs.GetOrdinal("tituloEvento");
                    int ordinalSesionName = rs.GetOrdinal("nombreSesion");
                    int ordinalDatetime = rs.GetOrdinal("fechaSesion");
                    int ordinalIdSesion = rs.GetOrdinal("idSesion");
                    int ordinalIdEvento = rs.GetOrdinal("idEvento");

                    IBindingList view = rs.ResultSetView;
                    // The row count sets the size of the four label arrays and the number of loop
                    // turns. Each turn calls Read once.
                    int records = view.Count;

                    lblEvent = new Label[records];
                    lblSesionDatetime = new Label[records];
                    lblSesionName = new Label[records];
                    lblCounter = new Label[records];

                    // Starts at 0, so the first row gets an event header unless its idEvento is 0.
                    int id_event_anterior = 0;
                    // Running y offset inside the panel. For example, a new event with no ECI
                    // count puts the header at 0 and the row at 25, and the next row starts at 45.
                    // If the next row has the same event and an ECI count, it sits at 45 and the
                    // row after it starts at 85.
                    int totalSize = 0;

                    for (int i = 0; i < records; i++)
                    {
                        rs.Read();

                        string evtName = rs.GetString(ordinalEvtName);
                        string sesionName = rs.GetString(ordinalSesionName);
                        string datetime = rs.GetString(ordinalDatetime);
                        int id_event = rs.GetInt32(ordinalIdEvento);
                        int id_sesion = rs.GetInt32(ordinalIdSesion);

                        // Runs one extra query for each event row, on the shared connection.
                        int validadas = this.selectQueryValidada(id_sesion); //Validadas
                        int altoCounter = 20;
                        int altoCounterEci = 40;
                        int incremento = 25;

                        
                        if (id_event_anterior != id_event)
                        {
                            lblEvent[i] = new Label();
                            lblEvent[i].BackColor = Color.DarkRed;
                            lblEvent[i].Font = new Font("Tahoma", 9, FontStyle.Regular);
                            lblEvent[i].ForeColor = Color.White;
                            lblEvent[i].Location = new Point(0, totalSize);
                            lblEvent[i].Name = "lbEvent" + i;
                            lblEvent[i].Size = new Size(205, 18);
                            lblEvent[i].Text = evtName;
                            panelListadoInforme.Controls.Add(lblEvent[i]);

                            totalSize += incremento;
                        }

                        // A nonzero ECI count doubles the row height from 18 to 36 and adds a
                        // second text line.
                        int confirmadas = this.selectEciValidadas(id_sesion); //Eci Validadas

                        lblSesionDatetime[i] = new Label();
                        lblSesionDatetime[i].Font = new Font("Tahoma", 8, FontStyle.Regular);
                        // The date label sits at x=100 and the counter at x=0, so the two share
                        // one line of the panel.
                        lblSesionDatetime[i].Location = new Point(100, totalSize);
                        lblSesionDatetime[i].Name = "lblSesionDatetime" + i;
                        
                        if (confirmadas > 0)
                        {
                            lblSesionDatetime[i].Size = new Size(105, 36);
                        }
                        else
                        {
                            lblSesionDatetime[i].Size = new Size(105, 18);
                        }
                        lblSesionDatetime[i].Text = Utils.getFormattedDatetime(datetime);
                        lblSesionDatetime[i].TextAlign = ContentAlignment.MiddleCenter;
                        panelListadoInforme.Controls.Add(lblSesionDatetime[i]);


                        lblCounter[i] = new Label();
                        lblCounter[i].Font = new Font("Tahoma", 8, FontStyle.Regular);
                        lblCounter[i].Location = new Point(0, totalSize);
                        lblCounter[i].Name = "lblSesionDatetime" + i;
                        if (confirmadas > 0)
                        {
                            lblCounter[i].Size = new Size(90, 36);
                        }
                        else
                        {
                            lblCounter[i].Size = new Size(90, 18);
                        }
                        lblCounter[i].Text = "Validadas: " + validadas;
                        if (confirmadas > 0)
                        {
                            // The line break places the ECI count on the second line, which fits
                            // the 36-pixel height set above.
                            lblCounter[i].Text += " \nECI: " + confirmadas;
                        }
                        panelListadoInforme.Controls.Add(lblCounter[i]);

                        if (confirmadas > 0)
                        {
                            totalSize += altoCounterEci;
                        }
                        else
                        {
                            totalSize += altoCounter;

                        }

                        // Headers group rows only when rows of the same event come one after
                        // another from the query.
                        id_event_anterior = id_event;

                    }
                }
            }
            catch (SqlCeException ex)
            {
                MessageBox.Show(ex.Message, "Error en BD", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error en BD", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Counts rows in the localidad table for this session where estado is 8 and terminalAct
        /// equals this device's id. If the device id is null, it is sent as DBNull; an equality
        /// test against NULL matches no rows, so the count is 0. It returns 0 when no row comes
        /// back.
        /// </summary>
        private int selectQueryValidada(int idSesion) //Select Validadas
        {
            StringBuilder queryString = new StringBuilder("SELECT COUNT(*) FROM " + Constant.Tabla_localidad + " WHERE estado = 8 AND idSesion = @idSesion AND terminalAct = @terminalAct");
            sqlcmd = new SqlCeCommand(queryString.ToString(), connection);
            sqlcmd.Parameters.AddWithValue("@idSesion", idSesion);
            sqlcmd.Parameters.AddWithValue("@terminalAct", (object)Constant.getDeviceId() ?? DBNull.Value);
            using (sqlcmd)
            using (SqlCeResultSet rs = sqlcmd.ExecuteResultSet(ResultSetOptions.Scrollable))
            {
                if (rs.HasRows)
                {
                    rs.Read();
                    return rs.GetInt32(0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the "count" column of only the first ca_eci row for this session, or 0 when the
        /// session has no row. Any further rows are ignored.
        /// </summary>
        private int selectEciValidadas(int idSesion) //Select Eci Validadas
        {
            StringBuilder queryString = new StringBuilder("SELECT * FROM ca_eci WHERE idSesion = @idSesion");
            sqlcmd = new SqlCeCommand(queryString.ToString(), connection);
            sqlcmd.Parameters.AddWithValue("@idSesion", idSesion);
            using (sqlcmd)
            using (SqlCeResultSet rs = sqlcmd.ExecuteResultSet(ResultSetOptions.Scrollable))
            {
                if (rs.HasRows)
                {
                    rs.Read();
                    return rs.GetInt32(rs.GetOrdinal("count"));
                }
            }
            return 0;
        }

        /// <summary>
        /// Releases only the designer components; the shared connection is released in Exit.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Clicking the config picture closes the report through the same Exit path as the exit
        /// button.
        /// </summary>
        private void pictureConfig_Click(object sender, EventArgs e)
        {
            Exit();//Cerrar Informe
        }
        #endregion METHODS

    }
}
