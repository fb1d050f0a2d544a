/*
 * Lets an operator replace the local SQL Server Compact data with events, sessions, access points
 * and seats, taken either from a semicolon-separated .dat file or from a REST service. On the
 * online path, buttonBuscarEventos_Click fetches events for the next 15 days and parseResponse
 * fills the in-memory lists. mostrarListadoSesiones then draws one checkbox per session, and
 * buttonCargar_Click clears the tables before fetching, parsing and storing each checked session
 * in turn. On the file path, buttonArchivo_Click clears the tables and loadFile streams each line
 * straight into the tables. All steps share one static connection, opened by the constructor and
 * disposed by Exit, which hands control back to EventsForm.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using log4net;
using BelleVia.utils;


namespace BelleVia
{
    /// <summary>
    /// Administration screen; every data step here writes through the static connection below, so
    /// the order is always clear the tables, then load, then Exit.
    /// </summary>
    internal class ConfigForm : BaseForm
    {
        /// <summary>
        /// log4net logger shared by all instances; it records load failures and the timing of each
        /// stage of buttonCargar_Click.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(ConfigForm));
        /// <summary>
        /// Static, so every ConfigForm shares it. InitDatabaseConnection replaces it on
        /// construction and Exit disposes it, so a form opened later gets a fresh connection.
        /// </summary>
        private static SqlCeConnection connection = null;
        /// <summary>
        /// Taken from the third field of an OB header line in parseResponse. storeTickets writes it
        /// as both the send date and the reception date, so after several sessions the value from
        /// the last parsed response is the one kept.
        /// </summary>
        private string lastUpdateTime;

        /// <summary>
        /// These lists are cleared at the start of every parseResponse call, so each storeTickets
        /// call sees only the most recently parsed response.
        /// </summary>
        private List<AccessPoint> puntosAcceso = new List<AccessPoint>();
        private List<Event> eventos = new List<Event>();
        private List<Promotion> promociones = new List<Promotion>();
        private List<Discount> descuentos = new List<Discount>();
        private List<Seat> asientos = new List<Seat>();

        /// <summary>
        /// These three arrays are sized to eventos.Count and indexed like eventos after its sort.
        /// lblEvent holds a label only where the event Id changes, and its other slots stay null.
        /// </summary>
        private Label[] lblEvent;
        private Label[] lblSesionDatetime;
        /// <summary>
        /// buttonCargar_Click maps cBoxSesion[i] to eventos[i].SessionId, so this index alignment
        /// must hold.
        /// </summary>
        private CheckBox[] cBoxSesion;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonCancelar;
        private System.Windows.Forms.Button buttonBuscarEventos;
        private System.Windows.Forms.Button buttonArchivo;
        private System.Windows.Forms.Label labelListadoSesiones;
        private System.Windows.Forms.Panel panelEventos;
        private PellavanACDataSet pellavanACDataSet;
        private System.Windows.Forms.BindingSource ca_eventoBindingSource;
        private BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter ca_eventoTableAdapter;
        private System.Windows.Forms.Button buttonCargar;
        private System.Windows.Forms.Label labelAdministracion;
        private System.Windows.Forms.PictureBox pictureConfig;
        private System.Windows.Forms.Label labelOperaciones;
        private System.Windows.Forms.Button buttonInforme;
        private System.Windows.Forms.Button buttonInfoEntrada;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label labelInformativoProgressBar;


        /// <summary>
        /// InitializeComponent has to run first, because InitDatabaseConnection reads its
        /// connection string from ca_eventoTableAdapter, which InitializeComponent creates.
        /// </summary>
        public ConfigForm()
        {
            InitializeComponent();
            InitDatabaseConnection();
            ShowConnectionMode();
        }

        /// <summary>
        /// Asks the service for events whose sessions fall between today and today plus 15 days. A
        /// non-null response is parsed into the lists, Cargar is enabled and the session list
        /// replaces the menu. A null response only shows a message.
        /// </summary>
        private void buttonBuscarEventos_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            DateTime fecha = DateTime.Now;
            //Va a mostrar eventos con sesiones q van a empezar en los proximos 15 dias
            DateTime masQuince = fecha.AddDays(15);
            string fechaHasta = masQuince.ToString("yyyy-MM-dd");
            // The query string carries both ends of the window; fechaHasta is formatted as
            // four-digit year, month and day.
            string url = Constant.Events_search + "?dateFrom=" + fecha.ToString("yyy-MM-dd") + "&dateTo=" + fechaHasta;
            // The REST helper is given a relative path taken from Constant. Only a null result
            // counts as failure here, so an empty but non-null body still goes on to parsing.
            string response = REST.CallRest(url, HttpMethods.GET, null, null);
            if (response != null)
            {
                parseResponse(response);
                // Cargar stays disabled from the designer until a search succeeds, so
                // buttonCargar_Click never runs before the cBoxSesion array exists.
                buttonCargar.Enabled = true;
                // Para que no se superpongan los dos controles
                mostrarListadoSesiones();
            }
            else
            {
                MessageBox.Show("No existen eventos disponibles");
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Hides every menu control and swaps in the session list. The panel is rebuilt from
        /// scratch on each call, so a repeated search does not add checkboxes to an old panel.
        /// </summary>
        private void mostrarListadoSesiones()
        {
            buttonBuscarEventos.Visible = false;
            buttonArchivo.Visible = false;
            labelOperaciones.Visible = false;
            buttonInforme.Visible = false;
            buttonInfoEntrada.Visible = false;
            labelListadoSesiones.Text = "Seleccionar sesiones";
            int screenWidth = Screen.PrimaryScreen.Bounds.Width;
            // The panel must exist before showAvailableEvents, because that method adds its
            // controls straight to panelEventos.
            initializePanelEventos(screenWidth);
            showAvailableEvents();
            panelEventos.Visible = true;
            buttonCancelar.Visible = true;
            buttonCargar.Visible = true;
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Refresh();
        }

        /// <summary>
        /// Undoes mostrarListadoSesiones. The panel is disposed rather than kept, and
        /// initializePanelEventos builds a new one the next time the list is shown.
        /// </summary>
        private void ocultarListadoSesiones()
        {
            buttonBuscarEventos.Visible = true;
            buttonArchivo.Visible = true;
            labelOperaciones.Visible = true;
            buttonInforme.Visible = true;
            buttonInfoEntrada.Visible = true;
            // Restores the menu heading that mostrarListadoSesiones replaced with "Seleccionar
            // sesiones".
            labelListadoSesiones.Text = "Cargar sesiones";
            panelEventos.Visible = false;
            panelEventos.Dispose();
            buttonCancelar.Visible = false;
            buttonCargar.Visible = false;
        }

        /// <summary>
        /// The file load runs only after an explicit Yes, and only if every delete in
        /// removeDatabaseData succeeded first.
        /// </summary>
        private void buttonArchivo_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Se va a borrar el contenido de la base de datos actual y cargar un nuevo archivo " +
                    "¿Quiere continuar?", "Borrar datos y cargar archivo", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                if (removeDatabaseData())
                    loadFile();
            }
        }

        /// <summary>
        /// Runs six delete commands in a fixed order on the shared connection and moves the
        /// progress bar after each one. With a Maximum of 100 each step is worth 100/6, about
        /// 16.67, so after the third delete the bar reads round(50.0) = 50. If one command throws,
        /// the remaining deletes are skipped and the ones already run stay applied.
        /// </summary>
        private bool removeDatabaseData()
        {
            int deleteElements = 6; // Contando la tabla de envío, hay que borrar del seis elementos de la BD.
            // The proportion is computed once from the bar's Maximum; IncrementProgressBar turns
            // the step count into a bar value.
            double proporcion = (double)progressBar1.Maximum / deleteElements;
            int counter = 0;
            // Resetear PB
            progressBar1.Value = 0;
            labelInformativoProgressBar.Text = "Borrando datos (1/3)";
            labelInformativoProgressBar.Refresh();
            try
            {
                //Borrar eventos
                using (SqlCeCommand cmdDeleteEvento = new SqlCeCommand(Constant.DeleteEvento, connection))
                {
                    cmdDeleteEvento.ExecuteNonQuery();
                    counter++;
                    IncrementProgressBar(proporcion, counter);
                }
                //Borrar localidades
                using (SqlCeCommand cmdDeleteLocalidad = new SqlCeCommand(Constant.DeleteLocalidad, connection))
                {
                    cmdDeleteLocalidad.ExecuteNonQuery();
                    counter++;
                    IncrementProgressBar(proporcion, counter);
                }
                //Borrar descuentos
                using (SqlCeCommand cmdDeleteDescuento = new SqlCeCommand(Constant.DeleteDescuento, connection))
                {
                    cmdDeleteDescuento.ExecuteNonQuery();
                    counter++;
                    IncrementProgressBar(proporcion, counter);
                }
                //Borrar promos
                using (SqlCeCommand cmdDeletePromocion = new SqlCeCommand(Constant.DeletePromocion, connection))
                {
                    cmdDeletePromocion.ExecuteNonQuery();
                    counter++;
                    IncrementProgressBar(proporcion, counter);
                }
                //Borrar puntos de acceso
                using (SqlCeCommand cmdDeletePuntoAcceso = new SqlCeCommand(Constant.DeletePuntoAcceso, connection))
                {
                    cmdDeletePuntoAcceso.ExecuteNonQuery();
                    counter++;
                    IncrementProgressBar(proporcion, counter);
                }
                //Borrar registros
                using (SqlCeCommand cmdDeleteRegistro = new SqlCeCommand(Constant.DeleteRegistro, connection))
                {
                    cmdDeleteRegistro.ExecuteNonQuery();
                    counter++;
                    IncrementProgressBar(proporcion, counter);
                }
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Error al conectar a BD: " + e.Message);
                // False after the message. When the load starts from buttonCargar_Click, the form
                // then returns to EventsForm without fetching any session. When it starts from
                // buttonArchivo_Click, loadFile is skipped.
                return false;
            }
        }

        /// <summary>
        /// Reads a .dat file chosen by the user and inserts rows directly into ca_evento,
        /// ca_puntoAcceso and ca_localidad through updatable TableDirect result sets. Each line is
        /// split on ';' and its first field picks the record type. AP and ST lines take their event
        /// and session from the latest EV line, so an EV line must come before its access points
        /// and seats. Any exception ends the load, is logged and is shown. The finally block
        /// disposes the result sets.
        /// </summary>
        private void loadFile()
        {
            // Load file
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            openFileDialog1.Filter = "DAT Files (*.dat)|*.dat";
            openFileDialog1.FilterIndex = 1;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                SqlCeResultSet tableValidatedSeat = null;
                SqlCeResultSet tableGate = null;
                SqlCeResultSet tableEvent = null;
                try
                {
                    // The connection may still be closed if opening it in InitDatabaseConnection
                    // failed.
                    if (connection.State == ConnectionState.Closed)
                    {
                        connection.Open();
                    }
                    using (StreamReader reader = new StreamReader(openFileDialog1.FileName))
                    {
                        string line;
                        int lastEventId = 0;
                        int lastSessionId = 0;

                        // TableDirect opens the named table itself rather than running a query,
                        // and the Updatable option allows CreateRecord and Insert on it.
                        SqlCeCommand command_PuntoAcceso = new SqlCeCommand("ca_puntoAcceso", connection);
                        command_PuntoAcceso.CommandType = CommandType.TableDirect;
                        tableGate = command_PuntoAcceso.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable);
                        // Each result set is read once before any insert. The inserts use
                        // KeepCurrentPosition, so adding rows does not move the cursor.
                        tableGate.Read();

                        SqlCeCommand command_Event = new SqlCeCommand("ca_evento", connection);
                        command_Event.CommandType = CommandType.TableDirect;
                        tableEvent = command_Event.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable);
                        tableEvent.Read();

                        SqlCeCommand command_ValidatedSeat = new SqlCeCommand("ca_localidad", connection);
                        command_ValidatedSeat.CommandType = CommandType.TableDirect;
                        tableValidatedSeat = command_ValidatedSeat.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable);
                        tableValidatedSeat.Read();

                        // The table deletes ran before this method was called, so every row
                        // inserted here is added to empty tables.
                        while ((line = reader.ReadLine()) != null)
                        {
                            string[] elementos = line.Split(';');
                            // Enum.IsDefined matches the enum member name exactly, including case.
                            // A blank line gives an empty first field and is skipped, as is any
                            // unknown prefix.
                            if (Enum.IsDefined(typeof(Constant.LineType), elementos[0]))
                            {
                                // Only OB, EV, AP and ST have cases. Any other defined line type
                                // falls through the switch and writes nothing.
                                switch (Utils.StringToEnum<Constant.LineType>(elementos[0]))
                                {
                                    // Cabecera
                                    case (Constant.LineType.OB):
                                        // The header line carries nothing this loader keeps.
                                        break;
                                    //Eventos
                                    case (Constant.LineType.EV):
                                        Event eve = new Event();
                                        eve.Id = Convert.ToInt32(elementos[1]);
                                        // The latest event and session Ids are inherited by every
                                        // AP and ST line until the next EV line.
                                        lastEventId = eve.Id; // asigna el ultimo event id
                                        eve.SessionId = Convert.ToInt32(elementos[2]);
                                        lastSessionId = eve.SessionId; // asigna el ultimo session id
                                        // The date field is sliced by position: characters 0-3
                                        // give the year, 4-5 the month, 6-7 the day, 9-10 the hour
                                        // and 11-12 the minute, and character 8 is skipped. The
                                        // result reads yyyy-MM-ddTHH:mm:00. A field shorter than
                                        // 13 characters throws here and aborts the whole load.
                                        string dt = elementos[3];
                                        string yyyy = dt.Substring(0, 4);
                                        string mm = dt.Substring(4, 2);
                                        string dd = dt.Substring(6, 2);
                                        string hh =  dt.Substring(9, 2);
                                        string ii = dt.Substring(11, 2);
                                        var formattedDatetime = new StringBuilder(yyyy);
                                        formattedDatetime.Append("-").Append(mm).Append("-").Append(dd).Append("T").Append(hh).Append(":").Append(ii).Append(":00");
                                        eve.SessionDate = formattedDatetime.ToString();
                                        // Replacing each double quote with a space strips quotes
                                        // without changing the length of the text.
                                        eve.EventTitle = elementos[4].Replace('"', ' ');
                                        eve.SessionName = elementos[5].Replace('"', ' ');

                                        try
                                        {
                                            SqlCeUpdatableRecord recordEvento = tableEvent.CreateRecord();
                                            // The SetInt32 and SetString ordinals are column
                                            // positions, so they must follow the column order of
                                            // the table.
                                            recordEvento.SetInt32(0, eve.Id);
                                            recordEvento.SetInt32(1, eve.SessionId);
                                            recordEvento.SetString(2, eve.SessionDate);
                                            recordEvento.SetString(3, eve.EventTitle);
                                            recordEvento.SetString(4, eve.SessionName);

                                            tableEvent.Insert(recordEvento, DbInsertOptions.KeepCurrentPosition);
                                        }
                                        catch (Exception e)
                                        {
                                            // The command is disposed and the error is rethrown
                                            // with its full text, so the outer catch logs it and
                                            // ends the load. Rows inserted earlier remain in the
                                            // table.
                                            command_Event.Dispose();
                                            command_Event = null;
                                            throw new Exception(e.ToString(), e);
                                        }
                                        break;
                                    // Puntos de Acceso
                                    case (Constant.LineType.AP):
                                        string ap_name = elementos[2].Replace('"', ' ');
                                        // Access point names are capped at 40 characters after the
                                        // quote replacement; for example, a 55-character name
                                        // keeps its first 40.
                                        if (ap_name.Length > 40)
                                        { ap_name = ap_name.Substring(0, 40); }
                                        AccessPoint ap = new AccessPoint(Convert.ToInt32(elementos[1]), ap_name,
                                                lastEventId, lastSessionId);

                                        try
                                        {
                                            SqlCeUpdatableRecord recordGate = tableGate.CreateRecord();
                                            recordGate.SetInt32(0, ap.Id);
                                            recordGate.SetString(1, ap.Name);
                                            recordGate.SetInt32(2, ap.EventId);
                                            recordGate.SetInt32(3, ap.SessionId);

                                            tableGate.Insert(recordGate, DbInsertOptions.KeepCurrentPosition);
                                        }
                                        catch (Exception e)
                                        {
                                            command_PuntoAcceso.Dispose();
                                            command_PuntoAcceso = null;
                                            throw new Exception(e.ToString(), e);
                                        }

                                        break;
                                    // Localidades
                                    case (Constant.LineType.ST):
                                        // Event and session are copied from the last EV line,
                                        // which is why an ST line before any EV line gets 0 for
                                        // both.
                                        Seat seat = new Seat { EventId = lastEventId, SessionId = lastSessionId };
                                        // ST lines need at least ten fields, because indexes 5 to
                                        // 9 are read below; a shorter line throws and ends the
                                        // load.
                                        seat.TicketCode = elementos[1];
                                        seat.AccesPointId = Convert.ToInt32(elementos[2]);
                                        seat.Status = Convert.ToInt32(elementos[3]);
                                        seat.LastUpdate = elementos[4];
                                        // An empty promotion or discount field leaves that
                                        // property as Seat sets it, while empty Row and Column
                                        // fields become empty strings.
                                        if (elementos[5].Length > 0)
                                        {
                                            seat.PromotionId = Convert.ToInt32(elementos[5]);
                                        }
                                        if (elementos[6].Length > 0)
                                        {
                                            seat.DiscountId = Convert.ToInt32(elementos[6]);
                                        }
                                        if (elementos[7].Length > 0)
                                        {
                                            seat.Sector = elementos[7].Replace('"', ' ');
                                        }
                                        if (elementos[8].Length > 0)
                                        {
                                            seat.Row = elementos[8].Replace('"', ' ');
                                        }
                                        else
                                        {
                                            seat.Row = string.Empty;
                                        }
                                        if (elementos[9].Length > 0)
                                        {
                                            seat.Column = elementos[9].Replace('"', ' ');
                                        }
                                        else
                                        {
                                            seat.Column = string.Empty;
                                        }
                                        try
                                        {
                                            SqlCeUpdatableRecord recordValidatedSeat =
                                                tableValidatedSeat.CreateRecord();
                                            // Ordinals 0 to 10 follow the column order of
                                            // ca_localidad, with Status and LastUpdate as the last
                                            // two.
                                            recordValidatedSeat.SetString(0, seat.TicketCode);
                                            recordValidatedSeat.SetInt32(1, seat.AccesPointId);
                                            recordValidatedSeat.SetInt32(2, seat.EventId);
                                            recordValidatedSeat.SetInt32(3, seat.SessionId);
                                            recordValidatedSeat.SetInt32(4, seat.PromotionId);
                                            recordValidatedSeat.SetInt32(5, seat.DiscountId);
                                            recordValidatedSeat.SetString(6, seat.Sector);
                                            recordValidatedSeat.SetString(7, seat.Row);
                                            recordValidatedSeat.SetString(8, seat.Column);
                                            recordValidatedSeat.SetInt32(9, seat.Status);
                                            recordValidatedSeat.SetString(10, seat.LastUpdate);
                                            tableValidatedSeat.Insert(recordValidatedSeat,
                                                    DbInsertOptions.KeepCurrentPosition);
                                        }
                                        catch (Exception e)
                                        {
                                            // Unlike the EV and AP cases, a seat failure is also
                                            // shown to the user here before the outer catch logs
                                            // it.
                                            MessageBox.Show("ERROR en el parseo del archivo");
                                            throw new Exception(e.ToString(), e);
                                        }
                                        break;
                                }
                            }
                        }
                        // These commands are disposed only after the whole file has been read; the
                        // result sets are disposed in the finally block.
                        command_ValidatedSeat.Dispose();
                        command_ValidatedSeat = null;
                        command_Event.Dispose();
                        command_Event = null;
                        command_PuntoAcceso.Dispose();
                        command_PuntoAcceso = null;
                        Cursor.Current = Cursors.Default;
                        // The data is now in the tables, so the form closes through Exit and
                        // returns to EventsForm.
                        MessageBox.Show("Eventos guardados. Necesita volver a hacer login para cargar las sesiones seleccionadas.", "CARGA CORRECTA");
                        Exit();
                    }
                }
                catch (Exception e)
                {
                    logger.Error("ERROR en carga de archivo", e);
                    MessageBox.Show("ERROR en carga de archivo");
                }
                finally
                {
                    if (tableValidatedSeat != null) tableValidatedSeat.Dispose();
                    if (tableGate != null) tableGate.Dispose();
                    if (tableEvent != null) tableEvent.Dispose();
                }
            }
        }

        /// <summary>
        /// Turns a newline-separated response into the five in-memory lists, using the same line
        /// prefixes as loadFile. It also keeps the OB update time and adds PR and DT lines. The bar
        /// moves once per line: with 400 lines and a Maximum of 100 the proportion is 0.25. Seats
        /// go to WhitelistUpdater with the shared connection, while storeTickets later writes the
        /// events and access points.
        /// </summary>
        private void parseResponse(string response)
        {
            int lastEventId = 0;
            int lastSessionId = 0;
            // The lists are cleared so that each call, one per selected session in
            // buttonCargar_Click, starts from an empty state.
            puntosAcceso.Clear();
            eventos.Clear();
            promociones.Clear();
            descuentos.Clear();
            asientos.Clear();

            string[] responseLines = response.Split('\n');
            // An empty response still yields one line, so this is never a division by zero.
            double proporcion = (double)progressBar1.Maximum / responseLines.Length;
            int counter = 0;

            // Resetear PB
            progressBar1.Value = 0;
            labelInformativoProgressBar.Text = "Recuperando datos (2/3)";
            labelInformativoProgressBar.Refresh();

            foreach (var line in responseLines)
            {
                string[] elementos = line.Split(';');

                if (Enum.IsDefined(typeof(Constant.LineType), elementos[0]))
                {
                    switch (Utils.StringToEnum<Constant.LineType>(elementos[0]))
                    {
                        // Cabecera
                        case (Constant.LineType.OB):
                            // The third field of the header is kept as the time storeTickets
                            // records in the register table.
                            lastUpdateTime = elementos[2];
                            break;
                        //Eventos
                        case (Constant.LineType.EV):
                            // The session date is kept as received, unlike loadFile, which
                            // rebuilds it from fixed positions.
                            string sessionDate = elementos[3];
                            Event eve = new Event(Convert.ToInt32(elementos[1]),
                                    Convert.ToInt32(elementos[2]),
                                    sessionDate, elementos[4].Replace('"', ' '),
                                    elementos[5].Replace('"', ' '));
                            // As in loadFile, later AP and ST lines take these Ids, so response
                            // order matters.
                            lastEventId = eve.Id; // asigna el ultimo event id
                            lastSessionId = eve.SessionId; // asigna el ultimo session id
                            eventos.Add(eve);
                            break;
                        // Puntos de Acceso
                        case (Constant.LineType.AP):
                            //ID - NOMBRE
                            string ap_name = elementos[2].Replace('"', ' ');
                            // Names longer than 40 characters are cut to 40, the same rule
                            // loadFile uses.
                            if (ap_name.Length > 40)
                            { ap_name = ap_name.Substring(0, 40); }
                            AccessPoint ap = new AccessPoint(Convert.ToInt32(elementos[1]), ap_name,
                                    lastEventId, lastSessionId);
                            puntosAcceso.Add(ap);
                            break;
                        // Promociones
                        case (Constant.LineType.PR):
                            //ID - NOMBRE
                            Promotion promo = new Promotion(Convert.ToInt32(elementos[1]),
                                    elementos[2].Replace('"', ' '));
                            promociones.Add(promo);
                            break;
                        // Descuentos
                        case (Constant.LineType.DT):
                            //ID - NOMBRE
                            Discount descuento = new Discount(Convert.ToInt32(elementos[1]),
                                    elementos[2].Replace('"', ' '));
                            descuentos.Add(descuento);
                            break;
                        // Localidades
                        case (Constant.LineType.ST):
                            //CODIGO - ID GATE - ESTADO - EVENTO_ID - SESION_ID
                            Seat asiento = new Seat(lastEventId, lastSessionId,
                                    Convert.ToInt32(elementos[2]), elementos[1].Trim(),
                                    Convert.ToInt32(elementos[3]));

                            if (elementos[4].Length > 0)
                            {
                                asiento.LastUpdate = elementos[4];
                            }
                            if (elementos[5].Length > 0)
                            {
                                asiento.PromotionId = Convert.ToInt32(elementos[5]);
                            }
                            if (elementos[6].Length > 0)
                            {
                                asiento.DiscountId = Convert.ToInt32(elementos[6]);
                            }
                            // Sector and Row are trimmed and then have their quotes replaced; an
                            // empty field becomes an empty string.
                            if (elementos[7].Length > 0)
                            { 
                                asiento.Sector = elementos[7].Trim().Replace('"', ' ');
                            }
                            else
                            {
                                asiento.Sector = string.Empty;
                            }
                            if (elementos[8].Length > 0)
                            {
                                asiento.Row = elementos[8].Trim().Replace('"', ' ');
                            }
                            else
                            {
                                asiento.Row = string.Empty;
                            }
                            if (elementos[9].Length > 0)
                            {
                                asiento.Column = elementos[9].Replace('"', ' ');
                            }
                            else
                            {
                                asiento.Column = string.Empty;
                            }
                            asientos.Add(asiento);
                            // The seat list is handed to WhitelistUpdater with the shared
                            // connection as soon as it holds exactly 1000 entries.
                            if (asientos.Count == 1000)
                            {
                                WhitelistUpdater.insertSeatWithoutSelect(asientos, connection);
                            }
                            break;
                        default:
                            break;

                    }
                }
                counter++;
                IncrementProgressBar(proporcion, counter);
            }
            // The seat list is handed over once more after the loop, so a response with fewer than
            // 1000 seats is written only here.
            WhitelistUpdater.insertSeatWithoutSelect(asientos, connection);
        }

        /// <summary>
        /// Builds the session list inside panelEventos. Sessions are sorted by date, an event title
        /// label is placed wherever the event Id differs from the previous row, and each session
        /// gets a checkbox with its date on the right. Rows are stacked by a running y position.
        /// </summary>
        private void showAvailableEvents()
        {
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Refresh();
            int resolutionWidth = Screen.PrimaryScreen.Bounds.Width;
            lblEvent = new Label[eventos.Count()];
            lblSesionDatetime = new Label[eventos.Count()];
            cBoxSesion = new CheckBox[eventos.Count()];
            int lastEventId = 0;
            const int initial_position = 0;
            int position = initial_position;
            Font fontEvent = new Font("Tahoma", 9, FontStyle.Regular);
            Size sizeLblEvent;
            Font fontDatetime = new Font("Tahoma", 8, FontStyle.Regular);
            Size sizeLblDatetime;
            Font fontSesion = new Font("Tahoma", 8, FontStyle.Regular);
            Size sizeChckBoxSesion;
            int elementHeight = 0;
            int nextPositionIncrement = 0;
            int positionXDatetimeLbl = 0;
            // Screens wider than 240 pixels get the larger layout. On a 240-wide screen, a title
            // takes 25 px and a session row 20 px, so the first title sits at y 0, its first
            // session at y 25 and the next session at y 45.
            if (resolutionWidth > 240)
            {
                sizeLblEvent = new Size(450, 40);
                sizeLblDatetime = new Size(195, 40);
                sizeChckBoxSesion = new Size(200, 40);
                elementHeight = 40;
                nextPositionIncrement = 45;
                positionXDatetimeLbl = 210;
            }
            else
            {
                sizeLblEvent = new Size(205, 18);
                sizeLblDatetime = new Size(100, 18);
                sizeChckBoxSesion = new Size(95, 18);
                elementHeight = 20;
                nextPositionIncrement = 25;
                positionXDatetimeLbl = 100;
            }
            // Ordena los eventos por fecha
            eventos.Sort(delegate(Event x, Event y)
            {
                return string.Compare(x.SessionDate, y.SessionDate);
            });
            // Index i is shared by eventos, cBoxSesion and lblSesionDatetime, which is what lets
            // buttonCargar_Click read the session from eventos[i].
            for (int i = 0; i < eventos.Count(); i++)
            {
                if (lastEventId != eventos.ElementAt(i).Id)
                {
                    lblEvent[i] = new System.Windows.Forms.Label();
                    lblEvent[i].BackColor = System.Drawing.Color.DarkRed;
                    lblEvent[i].Font = fontEvent;
                    lblEvent[i].ForeColor = System.Drawing.Color.White;
                    lblEvent[i].Location = new System.Drawing.Point(0, position);
                    lblEvent[i].Name = "lbEvent" + i;
                    lblEvent[i].Size = sizeLblEvent;
                    lblEvent[i].Text = eventos.ElementAt(i).EventTitle;
                    panelEventos.Controls.Add(lblEvent[i]);
                    position = position + nextPositionIncrement;
                }

                cBoxSesion[i] = new CheckBox();
                cBoxSesion[i].Font = fontSesion;
                cBoxSesion[i].Location = new Point(0, position);
                cBoxSesion[i].Name = "cBoxSesion" + i;
                cBoxSesion[i].Size = sizeChckBoxSesion;
                cBoxSesion[i].Text = eventos.ElementAt(i).SessionName;
                panelEventos.Controls.Add(cBoxSesion[i]);

                lblSesionDatetime[i] = new Label();
                lblSesionDatetime[i].Font = fontDatetime;
                lblSesionDatetime[i].Location = new System.Drawing.Point(positionXDatetimeLbl, position);
                lblSesionDatetime[i].Name = "lblSesionDatetime" + i;
                lblSesionDatetime[i].Size = sizeLblDatetime;
                lblSesionDatetime[i].Text = Utils.getFormattedDatetime(eventos.ElementAt(i).SessionDate);
                lblSesionDatetime[i].TextAlign = ContentAlignment.TopRight;
                panelEventos.Controls.Add(lblSesionDatetime[i]);

                position = position + elementHeight;
                lastEventId = eventos.ElementAt(i).Id;
            }
        }

        /// <summary>
        /// Writes what parseResponse left in memory. It upserts the two register rows with
        /// lastUpdateTime, then upserts each event keyed by Id and session, then inserts each
        /// access point. Seek needs IndexName to name the primary key index. An exception is logged
        /// and shown but not rethrown, so buttonCargar_Click goes on to the next session.
        /// </summary>
        private void storeTickets()
        {
            try
            {
                // The connection is reopened if needed, for example after a failed open in
                // InitDatabaseConnection.
                if (connection.State == ConnectionState.Closed)
                {
                    connection.Open();
                }
                int counter = 0;
                // Resetear PB
                progressBar1.Value = 0;
                // The proportion divides the bar's Maximum across seats, events and access points
                // together.
                double proportion = ((double)progressBar1.Maximum / (asientos.Count + eventos.Count +
                        puntosAcceso.Count));
                labelInformativoProgressBar.Text = "Guardando información (3/3)";
                labelInformativoProgressBar.Refresh();
#region InsertReceptionAndSendDates
                // The text passed to the constructor is replaced by CommandText on the next line.
                // For TableDirect, CommandText is the table that gets opened.
                SqlCeCommand cmdRegister = new SqlCeCommand("InsertRegister", connection);
                cmdRegister.CommandType = CommandType.TableDirect;
                cmdRegister.CommandText = Constant.Tabla_registro;
                cmdRegister.IndexName = "PK_ca_registro";
                using (SqlCeResultSet tableRegistro =
                    cmdRegister.ExecuteResultSet(ResultSetOptions.Updatable))
                {
                    // Fecha de ultimo envio
                    int idReception = 0;

                    // Tiene que estar posicionado sobre el indice que se está usando para usar el metodo Seek
                    if (tableRegistro.Seek(DbSeekOptions.FirstEqual, idReception))
                    {
                        // Read loads the row that Seek found, so SetValues and Update act on that
                        // row rather than the cursor's old position.
                        tableRegistro.Read();
                        // Elementos que quiero modificar en el record encontrado
                        tableRegistro.SetValues(new object[] { idReception, "fechaEnvio", lastUpdateTime });
                        tableRegistro.Update();
                    }
                    else
                    {
                        SqlCeUpdatableRecord record = tableRegistro.CreateRecord();
                        // Elementos que quiero modificar en el record encontrado
                        record.SetValues(new object[] { idReception, "fechaEnvio", lastUpdateTime });
                        tableRegistro.Insert(record);
                    }

                    // Fecha de ultima recepcion
                    idReception = 1;

                    // Tiene que estar posicionado sobre el indice que se está usando para usar el metodo Seek
                    if (tableRegistro.Seek(DbSeekOptions.FirstEqual, idReception))
                    {
                        tableRegistro.Read();
                        // Elementos que quiero modificar en el record encontrado
                        tableRegistro.SetValues(new object[] { idReception, "fechaRecepcion", lastUpdateTime });
                        tableRegistro.Update();
                    }
                    else
                    {
                        SqlCeUpdatableRecord record = tableRegistro.CreateRecord();
                        // Elementos que quiero modificar en el record encontrado
                        record.SetValues(new object[] { idReception, "fechaRecepcion", lastUpdateTime });
                        tableRegistro.Insert(record);
                    }
                }
#endregion InsertReceptionAndSendDates

#region InsertEvents
                SqlCeCommand cmdEvent = new SqlCeCommand("InsertEvent", connection);
                cmdEvent.CommandType = CommandType.TableDirect;
                cmdEvent.CommandText = Constant.Tabla_evento;
                cmdEvent.IndexName = "PK__ca_evento__0000000000000177";
                using (SqlCeResultSet tableEvento =
                    cmdEvent.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
                {
                    foreach (Event evento in eventos)
                    {
                        // Definimos los campos clave de la tabla que vamos a utilizar en el método Seek
                        int idEvento = evento.Id;
                        int idSesion = evento.SessionId;

                        // Tiene que estar posicionado sobre el indice que se está usando para usar el metodo Seek
                        if (tableEvento.Seek(DbSeekOptions.FirstEqual, idEvento, idSesion))
                        {
                            tableEvento.Read();
                            tableEvento.SetValues(new object[] {idEvento, idSesion, evento.SessionDate,
                                evento.EventTitle, evento.SessionName});
                            tableEvento.Update();
                        }
                        else
                        {
                            SqlCeUpdatableRecord record = tableEvento.CreateRecord();
                            record.SetValues(new object[] {idEvento, idSesion, evento.SessionDate,
                                evento.EventTitle, evento.SessionName});
                            tableEvento.Insert(record);
                        }
                        counter++;
                        IncrementProgressBar(proportion, counter);
                    }
                }
#endregion InsertEvents

#region InsertAccessPoints
                SqlCeCommand cmdAccessPoint = new SqlCeCommand("InsertGate", connection);
                cmdAccessPoint.CommandType = CommandType.TableDirect;
                cmdAccessPoint.CommandText = Constant.Tabla_puntoAcceso;
                cmdAccessPoint.IndexName = "PK__ca_puntoAcceso__00000000000001B1";
                using (SqlCeResultSet tableAccess =
                    cmdAccessPoint.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
                {
                    // Access points are inserted without a Seek, so a key that already exists
                    // throws and goes to the catch below.
                    foreach (AccessPoint ap in puntosAcceso)
                    {
                        SqlCeUpdatableRecord record = tableAccess.CreateRecord();
                        record.SetValues(new object[] { ap.Id, ap.Name, ap.EventId, ap.SessionId });
                        tableAccess.Insert(record);
                        counter++;
                        IncrementProgressBar(proportion, counter);
                    }
                }
#endregion InsertAccessPoints
            }
            catch (Exception e)
            {
                logger.Error("Error en la carga del evento", e);
                MessageBox.Show("Error en la carga del evento", "ERROR");
            }
        }

        /// <summary>
        /// Maps a step count to a bar value: round(prop × value), multiplied by 5 when prop is
        /// below 1. For example, prop 0.25 at step 6 gives round(1.5) = 2, so the value is 10. The
        /// bar only moves forward and never past 100, so the stages can share one bar without it
        /// dropping back.
        /// </summary>
        private void IncrementProgressBar(double prop, int value)
        {
            int realValue = 0;
            if (prop < 1)
            {
                realValue = (int)(Math.Round(prop * value)) * 5;
            }
            else
            {
                realValue = (int)(Math.Round(prop * value));
            }
            if (realValue > progressBar1.Value && realValue <= 100)
            progressBar1.Value = realValue;
        }

        /// <summary>
        /// Collects the session Id of every checked box, confirms with the user, clears the tables
        /// and then loads each session. If the deletes fail, the form exits at once. Otherwise it
        /// reports success and returns to EventsForm after the loop, even if some sessions failed
        /// to load.
        /// </summary>
        private void buttonCargar_Click(object sender, EventArgs e)
        {
            string responseSessions = string.Empty;
            bool seleccion = false;
            List<int> idSesionesSeleccionadas = new List<int>();
            //obtiene las sesiones seleccionadas
            for (int i = 0; i < cBoxSesion.Length; i++)
            {
                if (cBoxSesion[i].Checked)
                {
                    // eventos[i] belongs to cBoxSesion[i] only because showAvailableEvents built
                    // the checkboxes in the sorted order of eventos.
                    idSesionesSeleccionadas.Add(eventos[i].SessionId);
                    seleccion = true;
                }
            }
            if (seleccion)
            {
                if (MessageBox.Show("¿Borrar los datos actuales y cargar las nuevas sesiones seleccionadas?", 
                        "Borrar datos y cargar sesiones", MessageBoxButtons.YesNo, 
                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    progressBar1.Value = 0;
                    progressBar1.Visible = true;
                    buttonCargar.Visible = false;
                    buttonCancelar.Visible = false;
                    // The list and buttons are hidden so only the progress label and bar remain
                    // visible during the three stages.
                    panelEventos.Visible = false;
                    labelListadoSesiones.Visible = false;
                    labelInformativoProgressBar.Visible = true;
                    this.Refresh();
                    Cursor.Current = Cursors.WaitCursor;
                    DateTime ini = DateTime.Now;
                    if (!removeDatabaseData())
                    {
                        Exit();
                        return;
                    }
                    logger.Info("removeDatabase tiempo: " + (DateTime.Now - ini));
                    foreach (int idSesion in idSesionesSeleccionadas)
                    {
                        // Each selected session is fetched, parsed and stored in turn. A null
                        // response is shown as an error, and the next session follows.
                        StringBuilder url = new StringBuilder("session/").Append(idSesion).Append("/tickets");
                        ini = DateTime.Now;
                        responseSessions = REST.CallRest(url.ToString(), HttpMethods.GET, null, null);
                        if (responseSessions == null)
                        {
                            MessageBox.Show("Error en la carga del evento", "ERROR");
                            continue;
                        }
                        logger.Info("/tickets length: " + responseSessions.Length);
                        logger.Info("/tickets tiempo: " + (DateTime.Now - ini));
                        ini = DateTime.Now;
                        parseResponse(responseSessions);
                        logger.Info("parseResponse tiempo: " + (DateTime.Now - ini));
                        ini = DateTime.Now;
                        storeTickets();
                        logger.Info("storeTickets tiempo: " + (DateTime.Now - ini));
                    }
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Eventos guardados correctamente.", "CARGA CORRECTA");
                    progressBar1.Visible = false;
                    Exit();
                }
            }
            else
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("No hay ninguna sesión seleccionada");
            }
        }

        /// <summary>
        /// Disposes the shared static connection, then shows a new EventsForm and closes this one.
        /// Every finished or aborted load, and the config picture, leave the form through here.
        /// </summary>
        protected override void Exit()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection.Close();
            }
            EventsForm eventsForm = new EventsForm();
            eventsForm.Show();
            Close();
        }

        /// <summary>
        /// Builds a TR header, an EV line and one ST line per seat, each ending in '\n'. For
        /// terminal T1, event 12, session 34 and a seat with code ABC, gate 3 and status 1, the
        /// result is "TR;T1;&lt;now&gt;", then "EV;12;34;;;", then
        /// "ST;ABC;3;1;&lt;LastUpdate&gt;;;;;;".
        /// </summary>
        private string createMessage(string idTerminal, int idEvento, int idSesion,
                List<Seat> asientosValidados)
        {
            DateTime now = DateTime.Now;
            string datetime = now.ToString(Constant.FormatoFecha);
            var headerMSG = new StringBuilder("TR;").Append(idTerminal).Append(";").Append(datetime);
            var sesionMSG = new StringBuilder("EV;").Append(idEvento).Append(";")
                                                    .Append(idSesion).Append(";;;");
            StringBuilder message = new StringBuilder();
            message.Append(headerMSG.ToString()).Append('\n');
            message.Append(sesionMSG.ToString()).Append('\n');

            foreach (var asiento in asientosValidados)
            {
                var localidadMSG = new StringBuilder();
                localidadMSG.Append("ST;");
                localidadMSG.Append(asiento.TicketCode).Append(";");
                localidadMSG.Append(asiento.AccesPointId).Append(";");
                localidadMSG.Append(asiento.Status).Append(";");
                localidadMSG.Append(asiento.LastUpdate).Append(";;;;;");
                message.Append(localidadMSG.ToString()).Append('\n');
            }
            return message.ToString();
        }

        /// <summary>
        /// Replaces the static connection with a new one built from the designer adapter's
        /// connection string. An open failure is shown but leaves the new, closed connection in
        /// place; loadFile and storeTickets open it again if it is still closed.
        /// </summary>
        public void InitDatabaseConnection()
        {
            connection = new SqlCeConnection(ca_eventoTableAdapter.Connection.ConnectionString);
            try
            {
                connection.Open();
            }
            catch (Exception e)
            {
                MessageBox.Show("Error al conectar a BD: " + e.Message);
            }
        }

        /// <summary>
        /// The config picture acts as a back button and leaves through Exit like every other path.
        /// </summary>
        private void pictureConfig_Click(object sender, EventArgs e)
        {
            Exit();
        }

        /// <summary>
        /// Cancel only returns to the menu; the lists from the last search stay in memory until the
        /// next parseResponse.
        /// </summary>
        private void buttonCancelar_Click(object sender, EventArgs e)
        {
            ocultarListadoSesiones();
        }

        /// <summary>
        /// Opens the report form modally, so this form waits until it closes.
        /// </summary>
        private void buttonInforme_Click(object sender, EventArgs e)
        {
            InformeForm informeForm = new InformeForm();
            informeForm.ShowDialog();
        }

        /// <summary>
        /// Opens the ticket info form modally, in the same way as the report form.
        /// </summary>
        private void buttonInfoEntrada_Click(object sender, EventArgs e)
        {
            InfoForm infoForm = new InfoForm();
            infoForm.ShowDialog();
        }

        /// <summary>
        /// Disposes the designer's component container before the base form's own disposal.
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
        /// Creates the fixed controls, all of them in a 240 by 294 client area. It also creates
        /// ca_eventoTableAdapter, whose connection string InitDatabaseConnection uses.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigForm));
            this.buttonCancelar = new System.Windows.Forms.Button();
            this.buttonBuscarEventos = new System.Windows.Forms.Button();
            this.buttonArchivo = new System.Windows.Forms.Button();
            this.labelListadoSesiones = new System.Windows.Forms.Label();
            this.pellavanACDataSet = new BelleVia.PellavanACDataSet();
            this.ca_eventoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.ca_eventoTableAdapter = new BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter();
            this.buttonCargar = new System.Windows.Forms.Button();
            this.labelAdministracion = new System.Windows.Forms.Label();
            this.pictureConfig = new System.Windows.Forms.PictureBox();
            this.labelOperaciones = new System.Windows.Forms.Label();
            this.buttonInforme = new System.Windows.Forms.Button();
            this.buttonInfoEntrada = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.labelInformativoProgressBar = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pellavanACDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ca_eventoBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancelar
            // 
            this.buttonCancelar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.buttonCancelar.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonCancelar.Location = new System.Drawing.Point(130, 240);
            this.buttonCancelar.Name = "buttonCancelar";
            this.buttonCancelar.Size = new System.Drawing.Size(100, 40);
            this.buttonCancelar.TabIndex = 5;
            this.buttonCancelar.Text = "Cancelar";
            this.buttonCancelar.Visible = false;
            this.buttonCancelar.Click += new System.EventHandler(this.buttonCancelar_Click);
            // 
            // buttonBuscarEventos
            // 
            this.buttonBuscarEventos.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.buttonBuscarEventos.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonBuscarEventos.Location = new System.Drawing.Point(10, 75);
            this.buttonBuscarEventos.Name = "buttonBuscarEventos";
            this.buttonBuscarEventos.Size = new System.Drawing.Size(100, 40);
            this.buttonBuscarEventos.TabIndex = 6;
            this.buttonBuscarEventos.Text = "Online";
            this.buttonBuscarEventos.Click += new System.EventHandler(this.buttonBuscarEventos_Click);
            // 
            // buttonArchivo
            // 
            this.buttonArchivo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.buttonArchivo.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonArchivo.Location = new System.Drawing.Point(130, 75);
            this.buttonArchivo.Name = "buttonArchivo";
            this.buttonArchivo.Size = new System.Drawing.Size(100, 40);
            this.buttonArchivo.TabIndex = 7;
            this.buttonArchivo.Text = "Archivo";
            this.buttonArchivo.Click += new System.EventHandler(this.buttonArchivo_Click);
            // 
            // labelListadoSesiones
            // 
            this.labelListadoSesiones.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelListadoSesiones.Location = new System.Drawing.Point(10, 52);
            this.labelListadoSesiones.Name = "labelListadoSesiones";
            this.labelListadoSesiones.Size = new System.Drawing.Size(220, 20);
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
            // buttonCargar
            // 
            this.buttonCargar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.buttonCargar.Enabled = false;
            this.buttonCargar.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonCargar.Location = new System.Drawing.Point(10, 240);
            this.buttonCargar.Name = "buttonCargar";
            this.buttonCargar.Size = new System.Drawing.Size(100, 40);
            this.buttonCargar.TabIndex = 10;
            this.buttonCargar.Text = "Cargar";
            this.buttonCargar.Visible = false;
            this.buttonCargar.Click += new System.EventHandler(this.buttonCargar_Click);
            // 
            // labelAdministracion
            // 
            this.labelAdministracion.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelAdministracion.Location = new System.Drawing.Point(10, 24);
            this.labelAdministracion.Name = "labelAdministracion";
            this.labelAdministracion.Size = new System.Drawing.Size(197, 20);
            this.labelAdministracion.Text = "ADMINISTRACIÓN";
            // 
            // pictureConfig
            // 
            this.pictureConfig.Image = ((System.Drawing.Image)(resources.GetObject("pictureConfig.Image")));
            this.pictureConfig.Location = new System.Drawing.Point(214, 27);
            this.pictureConfig.Name = "pictureConfig";
            this.pictureConfig.Size = new System.Drawing.Size(16, 17);
            this.pictureConfig.Click += new System.EventHandler(this.pictureConfig_Click);
            // 
            // labelOperaciones
            // 
            this.labelOperaciones.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelOperaciones.Location = new System.Drawing.Point(10, 125);
            this.labelOperaciones.Name = "labelOperaciones";
            this.labelOperaciones.Size = new System.Drawing.Size(220, 20);
            this.labelOperaciones.Text = "Operaciones";
            // 
            // buttonInforme
            // 
            this.buttonInforme.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.buttonInforme.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonInforme.Location = new System.Drawing.Point(10, 148);
            this.buttonInforme.Name = "buttonInforme";
            this.buttonInforme.Size = new System.Drawing.Size(100, 40);
            this.buttonInforme.TabIndex = 16;
            this.buttonInforme.Text = "Informe";
            this.buttonInforme.Click += new System.EventHandler(this.buttonInforme_Click);
            // 
            // buttonInfoEntrada
            // 
            this.buttonInfoEntrada.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.buttonInfoEntrada.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonInfoEntrada.Location = new System.Drawing.Point(130, 148);
            this.buttonInfoEntrada.Name = "buttonInfoEntrada";
            this.buttonInfoEntrada.Size = new System.Drawing.Size(100, 40);
            this.buttonInfoEntrada.TabIndex = 29;
            this.buttonInfoEntrada.Text = "Info Ticket";
            this.buttonInfoEntrada.Click += new System.EventHandler(this.buttonInfoEntrada_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(38, 224);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(164, 20);
            this.progressBar1.Visible = false;
            // 
            // labelInformativoProgressBar
            // 
            this.labelInformativoProgressBar.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelInformativoProgressBar.Location = new System.Drawing.Point(38, 202);
            this.labelInformativoProgressBar.Name = "labelInformativoProgressBar";
            this.labelInformativoProgressBar.Size = new System.Drawing.Size(164, 20);
            this.labelInformativoProgressBar.Text = "label1";
            this.labelInformativoProgressBar.Visible = false;
            // 
            // ConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.labelInformativoProgressBar);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.buttonInfoEntrada);
            this.Controls.Add(this.buttonInforme);
            this.Controls.Add(this.labelOperaciones);
            this.Controls.Add(this.pictureConfig);
            this.Controls.Add(this.labelAdministracion);
            this.Controls.Add(this.buttonCargar);
            this.Controls.Add(this.labelListadoSesiones);
            this.Controls.Add(this.buttonBuscarEventos);
            this.Controls.Add(this.buttonCancelar);
            this.Controls.Add(this.buttonArchivo);
            this.Name = "ConfigForm";
            this.Text = "Administración";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.pellavanACDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ca_eventoBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Creates a new, hidden, auto-scrolling panel and adds it to the form. Screens wider than
        /// 240 pixels get a 450 × 300 panel and the rest get 220 × 150. mostrarListadoSesiones
        /// makes it visible after showAvailableEvents has filled it.
        /// </summary>
        private void initializePanelEventos(int resolutionWidth)
        {
            this.panelEventos = new System.Windows.Forms.Panel();
            this.panelEventos.AutoScroll = true;
            this.panelEventos.Location = new System.Drawing.Point(20, 160);
            this.panelEventos.Name = "panelEventos";
            if (resolutionWidth > 240)
            {
                this.panelEventos.Size = new System.Drawing.Size(450, 300);
            }
            else
            {
                this.panelEventos.Size = new System.Drawing.Size(220, 150);
            }
            this.panelEventos.Visible = false;
            Controls.Add(this.panelEventos);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Refresh();
        }
    }
}
