/*
 * Keeps the terminal's local SQL Server Compact database in step with a REST service. Each pass
 * uploads tickets validated locally, then downloads the changed tickets of every session stored
 * locally and upserts them. A System.Threading.Timer started by enableSync runs executeSync
 * periodically, and executeSync can also be called directly; a static lock keeps passes from
 * overlapping. Within a pass, getLocalDatabaseBlacklist builds the upload body through
 * createMessage and keeps the seats in seatsUpdated, which updateTicketResponse marks once the
 * service answers OK. The ca_registro rows fechaEnvio and fechaRecepcion hold the last upload time
 * and the download watermark, which parseResponse advances through lastUpdateTime.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BelleVia.Configuration;
using BelleVia.Domain.Entities;
using System.Diagnostics;
using System.Data;
using System.Data.SqlServerCe;
using System.Text;
using BelleVia.Domain;
using System.Windows.Forms;

namespace BelleVia.Data
{
    /// <summary>
    /// One instance owns the timer and the per-pass state below; the lock is static, so passes from
    /// different instances also run one at a time.
    /// </summary>
    public class SyncDB
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SyncDB));
        /// <summary>
        /// Static and shared by every instance, so only one executeSync runs at a time in the
        /// process. A timer callback that fires while a pass is still running blocks here until
        /// that pass ends; it is not skipped.
        /// </summary>
        private static readonly Object _locker = new Object();
        /// <summary>
        /// Download watermark for the current pass: loaded from fechaRecepcion, overwritten by each
        /// TR line that parseResponse reads, then written back to fechaRecepcion at the end of the
        /// pass.
        /// </summary>
        private string lastUpdateTime;

        private readonly IApplicationConfiguration _applicationConfiguration;
        private readonly IDeviceService _deviceService;
        private readonly IRestClientFactory _restClientFactory;

        /// <summary>
        /// Null whenever sync is off; disableSync disposes it and resets it to null.
        /// </summary>
        private System.Threading.Timer threadingTimer = null;

        /// <summary>
        /// Keeps a second enableSync call from creating another timer while one is active.
        /// </summary>
        private bool timerRunning = false;

        // desactivamos la sincronizacion
        public bool syncEnable = false;

        /// <summary>
        /// Seats put into the last upload body built. executeSync reads it only when
        /// getLocalDatabaseBlacklist returned a body in the same pass, and a body is returned only
        /// right after this field is set, so values left from an earlier pass are never used.
        /// </summary>
        private List<Seat> seatsUpdated = null;

        /// <summary>
        /// Only stores the dependencies; no timer runs until enableSync is called.
        /// </summary>
        public SyncDB(IApplicationConfiguration applicationConfiguration,IDeviceService deviceService,IRestClientFactory restClientFactory)
        {
            _applicationConfiguration= applicationConfiguration;
            _deviceService = deviceService;
            _restClientFactory = restClientFactory;
        }

        /// <summary>
        /// Activa el timer para sincronizar la BD
        /// </summary>
        public void enableSync()
        {
            // Local users never get a timer, and neither does an instance whose syncEnable is
            // still false. A due time of 0 makes the first pass start at once on a thread-pool
            // thread, and later passes follow every TimerPeriod milliseconds.
            if (!GlobalVar.IsLocalUser && syncEnable)
                if (!timerRunning)
                {
                    timerRunning = true;

                    //creamos el evento timer que ejecutara código cuando finalice
                    threadingTimer = new System.Threading.Timer(SyncDatabases, null, 0, _applicationConfiguration.Synchronization.TimerPeriod);
                }
        }

        /// <summary>
        /// Desactiva el timer para sincronizar la BD
        /// </summary>
        public void disableSync()
        {

            // Does nothing for local users, matching enableSync, which never starts a timer for
            // them. Disposing the timer stops future callbacks, but a pass that is already running
            // still finishes.
            if (!GlobalVar.IsLocalUser)
            {
                timerRunning = false;

                if (threadingTimer != null)
                {
                    threadingTimer.Dispose();
                    threadingTimer = null;
                }
            }
        }


        /// <summary>
        /// Método que actualiza al bd del terminal (CompactEdition)
        /// </summary>
        private void SyncDatabases(Object state)
        {
            // Timer callback; the state argument is not used.
            logger.Debug("Thread SyncDatabases STARTUP");
            executeSync();
            logger.Debug("Thread SyncDatabases END");
        }

        public void executeSync()
        {
            // The whole pass, including the REST calls, runs under the lock so the timer and
            // direct callers never share the database file at once.
            lock (_locker)
            {
                // A fresh connection is opened for each pass and disposed in the finally block, so
                // nothing stays open between passes.
                SqlCeConnection databaseConnection = new SqlCeConnection
                        ("Data source=" + Utils.ApplicationPath + "\\PellavanAC.sdf;Password=" + _applicationConfiguration.Database.Password + ";Persist Security Info=True");
                
                try
                {
                    if (databaseConnection.State == System.Data.ConnectionState.Closed)
                        databaseConnection.Open();

                    // One timestamp serves both as the TR time in the upload body and as the
                    // fechaEnvio value stored after an OK, so the two always match.
                    DateTime fechaProceso = DateTime.Now;
                    logger.Info("Proceso actualizacion: " + fechaProceso);

                    // Returns null when there is nothing to send or when reading fails (the
                    // failure is logged inside), and in both cases the upload is skipped.
                    String tickets = getLocalDatabaseBlacklist(databaseConnection,fechaProceso);
                    logger.Debug("SD - Blacklist de entradas - " + tickets);

                    //comprobamos la respuesta
                    if (tickets != null)
                    {
                        // The body goes out as text/plain. Only a reply equal to "ok" in any
                        // letter case counts as success; a null or any other reply leaves the seat
                        // rows and fechaEnvio unchanged.
                        String response = _restClientFactory.Create().CallRest("updateTickets", HttpMethods.POST, tickets, "text/plain");

                        if (response != null && response.ToUpper().Equals("ok".ToUpper()))
                        {
                            if (seatsUpdated != null)
                            {
                                // Seats are marked before fechaEnvio is moved forward.
                                updateTicketResponse(databaseConnection, seatsUpdated);
                            }
                                
                            // This format places year, month, day, hour, minute and second at
                            // offsets 0, 5, 8, 11, 14 and 17, the fixed offsets that
                            // getLocalDatabaseBlacklist parses back.
                            setLastUpdateTime(databaseConnection, "fechaEnvio", fechaProceso.ToString("yyyy-MM-dd'T'HH:mm:ss"));
                            logger.Debug("SD - Respuesta ok");

                        }
                    }

                    // data stays fixed as the updatedFrom value for every session in this pass,
                    // even while lastUpdateTime moves. When fechaRecepcion is missing it is null,
                    // and the concatenation then sends an empty updatedFrom.
                    String data = getLastUpdateTime(databaseConnection, "fechaRecepcion");
                    lastUpdateTime = data;
                    // Session ids are copied into a list first, so the result set is closed before
                    // the REST calls and storeTickets reuse the same connection.
                    List<Event> events = new List<Event>();
                    
                    using (SqlCeResultSet resultSet = EventDao.FindAll(databaseConnection))
                    {
                        if (resultSet.HasRows)
                        {
                            while (resultSet.Read())
                            {
                                int id_sesion = resultSet.GetInt32(resultSet.GetOrdinal("idSesion"));

                                Event myEvent = new Event();
                                myEvent.SessionId = id_sesion;

                                events.Add(myEvent);
                            }
                        }
                    }

                    // One GET per session; a null reply or one that starts with "Error" skips that
                    // session without stopping the loop.
                    foreach (Event myEvent in events)
                    {

                        //llamada al rest para informar de los asientos validados y recibir en la respuesta los cambios
                        String response = _restClientFactory.Create().CallRest("session/" + myEvent.SessionId + "/changedTickets?excludeSelfValidations=" + Boolean.TrueString + "&updatedFrom=" + data, HttpMethods.GET,null,null);

                        //comprobamos la respuesta
                        if (response != null && !response.StartsWith("Error"))
                        {
                            //trataar fichero (parsear)
                            FileContent fc = parseResponse(response);
                            logger.Info("Entradas descargadas: " + fc.Asientos.Count);
                            //almacenar información en bd
                            storeTickets(databaseConnection, fc);
                        }
                    }
                    // lastUpdateTime now holds the TR time of the last session stored; a failed
                    // store throws and ends the pass, so fechaRecepcion moves only when every
                    // session's tickets were stored.
                    setLastUpdateTime(databaseConnection, "fechaRecepcion", lastUpdateTime);

                }
                catch (Exception e)
                {
                    // Any exception ends the pass here. It is logged and not rethrown, so the
                    // timer keeps firing and the next pass starts again from the stored
                    // watermarks.
                    logger.Error("Error. Sincronizar BD", e);
                }
                finally
                {
                    if (databaseConnection != null)
                        databaseConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads the rows selected by Constant.SelectBlacklist with status 8, this terminal's id
        /// and updateR2 0. It turns those with a non-null fechaActualizacion into Seat objects and
        /// returns the createMessage body, or null when there are none or when anything throws.
        /// </summary>
        private String getLocalDatabaseBlacklist(SqlCeConnection conn,DateTime fechaProceso)
        {
            String tickets = null;

            try
            {
                // Falls back to the pass time when no fechaEnvio is stored. The value is only
                // logged here.
                DateTime fechaUltimoEnvio = fechaProceso;
                String fechaEnvio = getLastUpdateTime(conn, "fechaEnvio");

                if (fechaEnvio != null)
                {
                    // Needs the stored text in yyyy-MM-ddTHH:mm:ss layout. A shorter or
                    // non-numeric value throws, which the catch below logs, and null is returned.
                    fechaUltimoEnvio = new DateTime(Int32.Parse(fechaEnvio.Substring(0, 4)), Int32.Parse(fechaEnvio.Substring(5, 2)), Int32.Parse(fechaEnvio.Substring(8, 2))
                        , Int32.Parse(fechaEnvio.Substring(11, 2)), Int32.Parse(fechaEnvio.Substring(14, 2)), Int32.Parse(fechaEnvio.Substring(17, 2)));
                }
                logger.Debug("Fecha ultimo envío: " + fechaUltimoEnvio);

                using (SqlCeCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = Constant.SelectBlacklist;

                    cmd.Parameters.Add("@status", System.Data.SqlDbType.Int);
                    cmd.Parameters["@status"].Value = 8;
                    cmd.Parameters.Add("@terminalAct", System.Data.SqlDbType.NVarChar);
                    cmd.Parameters["@terminalAct"].Value = _deviceService.getDeviceId();
                    cmd.Parameters.Add("@updateR2", System.Data.SqlDbType.Int);
                    cmd.Parameters["@updateR2"].Value = 0;

                    cmd.Prepare();
                    // The loop runs ResultSetView.Count times and reads one row per step, instead
                    // of looping on Read.
                    using (SqlCeResultSet resultSet = cmd.ExecuteResultSet(ResultSetOptions.Scrollable))
                    {
                        if (resultSet.HasRows)
                        {
                            int resultSetViewCount = resultSet.ResultSetView.Count;

                            int id_evento = 0;
                            int id_sesion = 0;
                            List<Seat> asientosValidados = new List<Seat>();

                            for (int i = 0; i < resultSetViewCount; i++)
                            {
                                // Rows without fechaActualizacion are read past but produce no
                                // seat.
                                resultSet.Read();

                                // sin fecha de actualizacion se evitan los registros de la BD
                                // interna que no necesitamos procesar.
                                if (!Object.Equals(DBNull.Value, resultSet.GetValue(resultSet.GetOrdinal("fechaActualizacion"))))
                                {
                                    String idLocalidad = resultSet.GetString(resultSet.GetOrdinal("idLocalidad"));
                                    int idPuntoAcceso = resultSet.GetInt32(resultSet.GetOrdinal("idPuntoAcceso"));
                                    int estado = resultSet.GetInt32(resultSet.GetOrdinal("estado"));
                                    String fecha = resultSet.GetString(resultSet.GetOrdinal("fechaActualizacion"));
                                    int idEvento = resultSet.GetInt32(resultSet.GetOrdinal("idEvento"));
                                    int idSesion = resultSet.GetInt32(resultSet.GetOrdinal("idSesion"));

                                    if (fecha != null)
                                    {
                                        // Parsed only for the debug log; the seat keeps the
                                        // original text in LastUpdate.
                                        DateTime fechaLocalidad = new DateTime(Int32.Parse(fecha.Substring(0, 4)), Int32.Parse(fecha.Substring(5, 2)), Int32.Parse(fecha.Substring(8, 2))
                                            , Int32.Parse(fecha.Substring(11, 2)), Int32.Parse(fecha.Substring(14, 2)), Int32.Parse(fecha.Substring(17, 2)));

                                        logger.Debug("Fecha localidad: " + fechaLocalidad + " y fecha envio: " + fechaUltimoEnvio);

                                        //crear mensaje para enviar al rest
                                        Seat asiento = new Seat
                                        {
                                            EventId = idEvento,
                                            SessionId = idSesion,
                                            AccesPointId = idPuntoAcceso,
                                            TicketCode = idLocalidad,
                                            Status = estado,
                                            LastUpdate = fecha
                                        };
                                        // Order is kept, so createMessage emits the seats in the
                                        // same order the query returns them.
                                        asientosValidados.Add(asiento);
                                        // The first EV line takes the first row's event and
                                        // session; createMessage adds another wherever a later
                                        // seat's session differs.
                                        if (asientosValidados.Count == 1)
                                        {
                                            id_evento = idEvento;
                                            id_sesion = idSesion;
                                        }
                                    }
                                }
                            }

                            // seatsUpdated is replaced only when a body is actually built.
                            if (asientosValidados.Count > 0)
                            {
                                logger.Info("Número de entradas validadas a enviar: " + asientosValidados.Count);
                                //crear mensaje para enviar rest
                                tickets = createMessage(_deviceService.getDeviceId(), id_evento, id_sesion, asientosValidados, fechaProceso);
                                seatsUpdated = asientosValidados;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Error al conectar con la BD", e);
            }

            return tickets;
        }

        /// <summary>
        /// Returns the fecha column of the first ca_registro row whose nombre equals campo. It
        /// returns null when there is no such row or when fecha is NULL; a null campo is looked up
        /// as an empty name.
        /// </summary>
        private String getLastUpdateTime(SqlCeConnection databaseConnection,String campo)
        {


            // The text given to the constructor is replaced by the query on the next line.
            using (SqlCeCommand sqlCommand = new SqlCeCommand("SelectLastUpdateTime", databaseConnection))
            {
                sqlCommand.CommandText = "SELECT * FROM ca_registro WHERE nombre = @nombre";
                sqlCommand.Parameters.AddWithValue("@nombre", campo ?? string.Empty);

                
                using (SqlCeResultSet resultSet = sqlCommand.ExecuteResultSet(ResultSetOptions.Scrollable))
                {
                    if (resultSet.HasRows)
                    {
                        resultSet.Read();
                        if (!Object.Equals(DBNull.Value, resultSet.GetValue(resultSet.GetOrdinal("fecha"))))
                        {
                            return resultSet.GetString(resultSet.GetOrdinal("fecha"));
                        }
                    }
                }
                sqlCommand.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Opens ca_registro directly through its primary key index and maps "fechaRecepcion" to
        /// key 1 and any other name to key 0, so "fechaEnvio" uses key 0. If the row exists, id,
        /// nombre and fecha are rewritten in that column order. A missing row is not inserted, and
        /// errors are logged and swallowed, so the caller goes on either way.
        /// </summary>
        private void setLastUpdateTime(SqlCeConnection databaseConnection, String campo, String time)
        {
            try
            {
                logger.Debug("Actualizar registro" + campo + " con fecha " + time);
                using (SqlCeCommand sqlCommand = new SqlCeCommand("UpdateRegister", databaseConnection))
                {

                    sqlCommand.CommandType = CommandType.TableDirect;
                    sqlCommand.CommandText = "ca_registro";
                    sqlCommand.IndexName = "PK_ca_registro";

                    using (SqlCeResultSet resultSet = sqlCommand.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
                    {
                        int campo_id = 0;

                        if (campo.Equals("fechaRecepcion"))
                        {
                            campo_id = 1;
                        }

                        // An empty table means nothing is written.
                        if (resultSet.HasRows)
                        {

                            if (resultSet.Seek(DbSeekOptions.FirstEqual, campo_id))
                            {
                                resultSet.Read();
                                resultSet.SetValues(campo_id, campo, time);
                                resultSet.Update();
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Excepcion al actualizar registro en base de datos",e);
            }

        }

        /// <summary>
        /// Splits the reply into lines on '\n' and each line into fields on ';'. The first field
        /// names the line type, and lines whose first field is not a LineType name, blank lines
        /// among them, are skipped. PA and ST lines take the event and session of the most recent
        /// EV line; before any EV line they get 0 and 0.
        /// </summary>
        private FileContent parseResponse(String response)
        {
            int idEvento = 0;
            int idSesion = 0;
            List<AccessPoint> puntosAcceso = new List<AccessPoint>();
            List<Event> eventos = new List<Event>();
            List<Promotion> promociones = new List<Promotion>();
            List<Discount> descuentos = new List<Discount>();
            List<Seat> asientos = new List<Seat>();
            String[] lines = response.Split('\n');
            foreach (String line in lines)
            {
                String[] parameter = line.Split(';');
                if (!Enum.IsDefined(typeof(Constant.LineType), parameter[0]))
                    continue; 

                switch (Utils.StringToEnum<BelleVia.Constant.LineType>(parameter[0]))
                {
                    case Constant.LineType.TR:
                        // Each TR line overwrites the shared watermark, so the TR of the last
                        // reply processed in the pass is what executeSync stores.
                        lastUpdateTime = parameter[2];
                        break;
                    case Constant.LineType.EV:
                        // EV fields: 1 event id, 2 session id, 3 date, 4 event title, 5 session
                        // name. Double quotes become spaces, not removed.
                        String dateTime = parameter[3];

                        Event myEvent = new Event
                        {
                            Id = Convert.ToInt32(parameter[1]),
                            SessionId = Convert.ToInt32(parameter[2]),
                            SessionDate = dateTime,
                            EventTitle = parameter[4].Replace('\"', ' '),// del evento,
                            SessionName = parameter[5].Replace('\"', ' '),// de la sesion
                        };

                        // Remembered for the PA and ST lines that follow, up to the next EV line.
                        idEvento = myEvent.Id;
                        idSesion = myEvent.SessionId;

                        eventos.Add(myEvent);
                        break;
                    case Constant.LineType.PA:
                        BelleVia.Domain.Entities.AccessPoint puntoAcceso = new BelleVia.Domain.Entities.AccessPoint(Convert.ToInt32(parameter[1]), parameter[2].Replace('\"', ' ')
                                                    , idEvento, idSesion);
                        puntosAcceso.Add(puntoAcceso);
                        break;
                    case Constant.LineType.PR:
                        Promotion prom = new Promotion
                        {
                            Id = Convert.ToInt32(parameter[1]),
                            Name = parameter[2].Replace('\"', ' ')
                        };
                        promociones.Add(prom);
                        break;
                    case Constant.LineType.DE:
                        Discount desc = new Discount
                        {
                            Id = Convert.ToInt32(parameter[1]),
                            Name = parameter[2].Replace('\"', ' ')
                        };
                        descuentos.Add(desc);
                        break;
                    case Constant.LineType.ST:
                        // ST fields: 1 ticket code, 2 access point, 3 status, 4 to 9 optional. For
                        // example, "ST;A1;3;8;;;;;;" gives code A1, access point 3 and status 8,
                        // with Sector, Row and Column empty.
                        Seat ticket = new Seat
                        {
                            EventId = idEvento,
                            SessionId = idSesion,
                            AccesPointId = Convert.ToInt32(parameter[2]),
                            TicketCode = parameter[1].Trim(),
                            Status = Convert.ToInt32(parameter[3])
                        };
                        // An empty optional field leaves LastUpdate, PromotionId or DiscountId
                        // unset, while Sector, Row and Column get an empty string instead.
                        if (parameter[4].Length > 0)
                            ticket.LastUpdate = parameter[4];
                        if (parameter[5].Length > 0)
                            ticket.PromotionId = Convert.ToInt32(parameter[5]);
                        if (parameter[6].Length > 0)
                            ticket.DiscountId = Convert.ToInt32(parameter[6]);
                        if (parameter[7].Length > 0)
                            ticket.Sector = parameter[7].Trim().Replace('\"', ' ');
                        else
                            ticket.Sector = string.Empty;
                        if (parameter[8].Length > 0)
                            ticket.Row = parameter[8].Trim().Replace('\"', ' ');
                        else
                            ticket.Row = string.Empty;
                        if (parameter[9].Length > 0)
                            ticket.Column = parameter[9].Replace('\"', ' ');
                        else
                            ticket.Column = string.Empty;
                        asientos.Add(ticket);
                        break;
                }
            }

            // Promotions and discounts are parsed here, but storeTickets writes only events and
            // seats.
            return new FileContent
            {
                Eventos = eventos,
                PuntosAcceso = puntosAcceso,
                Promociones = promociones,
                Descuentos = descuentos,
                Asientos = asientos
            };
        }

        /// <summary>
        /// Upserts the parsed events and seats by primary key. On failure it closes the connection
        /// and rethrows, so the pass stops there.
        /// </summary>
        private void storeTickets(SqlCeConnection databaseConnection, FileContent fc)
        {
            try
            {
                // updateTicketResponse closes the connection on failure without rethrowing, so the
                // connection can reach this point closed.
                if (databaseConnection.State == System.Data.ConnectionState.Closed)
                    databaseConnection.Open();

                using (SqlCeCommand command = new SqlCeCommand("InsertEvent", databaseConnection))
                {
                    command.CommandType = CommandType.TableDirect;
                    command.CommandText = "ca_evento";
                    // Seek passes event id then session id, so it relies on this index having that
                    // key order; SetValues relies on the table's column order.
                    command.IndexName = "PK__ca_evento__0000000000000177";
                    foreach (Event e in fc.Eventos)
                    {
                        // The result set is reopened for each event, so every Seek starts from a
                        // fresh cursor.
                        using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
                        {
                            Int32 id = e.Id;
                            Int32 sesion = e.SessionId;

                            // Found means update in place; otherwise a new row is inserted, so
                            // repeated downloads of the same event do not duplicate it.
                            if (resultSet.Seek(DbSeekOptions.FirstEqual, id, sesion))
                            {
                                resultSet.Read();
                                resultSet.SetValues(id, sesion, e.SessionDate, e.EventTitle, e.SessionName);
                                resultSet.Update();
                            }
                            else
                            {
                                SqlCeUpdatableRecord insertRecord = resultSet.CreateRecord();
                                insertRecord.SetValues(id, sesion, e.SessionDate, e.EventTitle, e.SessionName);
                                // Insert the record.
                                resultSet.Insert(insertRecord);
                            }
                        }
                    }
                }

                using (SqlCeCommand command = new SqlCeCommand("InsertSeat", databaseConnection))
                {
                    command.CommandType = CommandType.TableDirect;
                    command.CommandText = "ca_localidad";
                    command.IndexName = "PK_ca_localidad";

                    foreach (Seat s in fc.Asientos)
                    {
                        using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
                        {
                            // Seats are keyed only by ticket code, so a code downloaded again
                            // overwrites the row, even one validated locally.
                            if (resultSet.Seek(DbSeekOptions.FirstEqual, s.TicketCode))
                            {
                                resultSet.Read();
                                // Downloaded seats with status 8, the same status the blacklist
                                // query asks for, are stored with updateR2 1; any other status
                                // gets 0.
                                int updateR2 = 0;
                                if (s.Status == 8)
                                    updateR2 = 1;

                                // Values go by column position; the empty string fills the twelfth
                                // column.
                                resultSet.SetValues(s.TicketCode, s.AccesPointId, s.EventId, s.SessionId, s.PromotionId, s.DiscountId, s.Sector, s.Row, s.Column, s.Status, s.LastUpdate, "",updateR2);
                                resultSet.Update();
                            }
                            else
                            {
                                SqlCeUpdatableRecord record = resultSet.CreateRecord();
                                int updateR2 = 0;
                                if (s.Status == 8)
                                    updateR2 = 1;
                                record.SetValues(s.TicketCode, s.AccesPointId, s.EventId, s.SessionId, s.PromotionId, s.DiscountId, s.Sector, s.Row, s.Column, s.Status, s.LastUpdate, "",updateR2);
                                resultSet.Insert(record);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Error. Guardar en BD", e);
                if (databaseConnection.State == System.Data.ConnectionState.Open)
                {
                    databaseConnection.Close();
                }
                // Rethrown so that executeSync stops the pass before fechaRecepcion moves.
                throw;
            }
        }

        /// <summary>
        /// Builds the upload body: a TR line with the numeric terminal id and time, then an EV line
        /// before the seats of each session, one ST line per seat. Empty fields keep the column
        /// count of the download format.
        /// </summary>
        private String createMessage(String idTerminal, int idEvento, int idSesion, List<Seat> asientosValidados, DateTime fecha)
        {
            // Same layout as the fechaEnvio value stored after an OK.
            String formatoFecha = "yyyy-MM-dd'T'HH:mm:ss";



            String date = fecha.ToString(formatoFecha);

            // The TR line carries the numeric form of the terminal id from the device service, not
            // the raw id.
            StringBuilder firstLine = new StringBuilder("TR;").Append(_deviceService.getNumericDeviceId(idTerminal)).Append(";").Append(date);

            // The first EV line uses the ids passed in. For example, seats from session 5 then 6
            // of event 2 give "EV;2;5;;;", their ST lines, then "EV;2;6;;;" and the rest.
            StringBuilder eventLine = new StringBuilder("EV;").Append(idEvento).Append(";").Append(idSesion).Append(";;;");

            StringBuilder sb = new StringBuilder();
            sb.Append(firstLine.ToString()).Append('\n');
            sb.Append(eventLine.ToString()).Append('\n');
            foreach (Seat ticket in asientosValidados)
            {
                // Compares against the ids of the last EV line written, so a new EV line appears
                // only where the session or event changes between consecutive seats.
                if (ticket.EventId != idEvento || ticket.SessionId != idSesion)
                {
                    idEvento = ticket.EventId.Value;
                    idSesion = ticket.SessionId.Value;
                    sb.Append("EV;").Append(idEvento).Append(";").Append(idSesion).Append(";;;").Append('\n');
                }
                StringBuilder seatLine = new StringBuilder();
                seatLine.Append("ST;");
                seatLine.Append(ticket.TicketCode).Append(";");
                seatLine.Append(ticket.AccesPointId).Append(";");
                seatLine.Append(ticket.Status).Append(";");
                // Five empty fields after LastUpdate give ten fields in all, for example
                // "ST;A1;3;8;t;;;;;", the same count parseResponse reads for ST lines.
                seatLine.Append(ticket.LastUpdate).Append(";;;;;");

                sb.Append(seatLine.ToString()).Append('\n');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Marks uploaded seats as sent: this terminal's id goes in the terminal field and updateR2
        /// becomes 1; the other columns keep the values stored. Seats no longer in ca_localidad are
        /// skipped.
        /// </summary>
        private void updateTicketResponse(SqlCeConnection databaseConnection, List<Seat> updatedR2Seats)
        {
            // Errors are logged and the connection is closed without rethrowing, so executeSync
            // goes on to store fechaEnvio.
            try
            {
                using (SqlCeCommand command = new SqlCeCommand("InsertSeat", databaseConnection))
                {
                    command.CommandType = CommandType.TableDirect;
                    command.CommandText = "ca_localidad";
                    command.IndexName = "PK_ca_localidad";

                    foreach (Seat s in updatedR2Seats)
                    {
                        using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
                        {
                            if (resultSet.Seek(DbSeekOptions.FirstEqual, s.TicketCode))
                            {
                                resultSet.Read();
                                // The terminal and updateR2 columns are written alone, so the
                                // seat's other values stay as stored.
                                resultSet.SetString(resultSet.GetOrdinal("terminalAct"), _deviceService.getDeviceId());
                                resultSet.SetInt32(resultSet.GetOrdinal("updateR2"), 1);
                                resultSet.Update();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Error. Guardar en BD", e);
                if (databaseConnection.State == System.Data.ConnectionState.Open)
                {
                    databaseConnection.Close();
                }
            }
        }

        /// <summary>
        /// Shows a fixed confirmation box; its signature fits an EventHandler.
        /// </summary>
        private void ShowMessageBox(Object sender, EventArgs e)
        {
            MessageBox.Show("Send tickets OK");
        }

    } //end SyncDB
}
