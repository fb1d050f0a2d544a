/*
 * Keeps a local SQL Server Compact ticket database in step with a REST service, either on a timer
 * or when called directly. Each pass runs under one lock. It first uploads locally validated seats
 * as a semicolon separated text message; when the server answers OK, it flags those seats and
 * records the send time. It then asks the service, session by session, for tickets changed since
 * the stored reception time, parses each text reply into events and seats, and upserts them. The
 * reception time advances only when every session's reply was stored, and the new value comes from
 * the replies themselves. Static fields carry state between the helpers: the reply time parsed
 * from the text, and the seats of the last upload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using log4net;
using System.Threading;
using System.Text;

namespace BelleVia
{
    class SyncDB
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SyncDB));
        /// <summary>
        /// Serialises every executeSync pass. A timer tick that fires while a pass is still running
        /// waits here, so it does not share the database file or the static fields below with the
        /// running pass.
        /// </summary>
        private static readonly Object _locker = new Object();
        private static System.Threading.Timer threadingTimer = null;
        /// <summary>
        /// Guards against starting a second timer; only disableSync clears it.
        /// </summary>
        private static bool timerRunning = false;
        /// <summary>
        /// Must be set true by other code before enableSync does anything; enableSync itself never
        /// sets it.
        /// </summary>
        public static bool syncEnable = false;
        /// <summary>
        /// Holds the reception time for the current pass. executeSync seeds it from the stored
        /// value, parseResponse overwrites it with each OB line, and executeSync writes it back
        /// once all sessions are stored.
        /// </summary>
        private static string lastUpdateTime;
        /// <summary>
        /// Seats placed in the last built upload message, kept so executeSync can flag them after
        /// the server accepts the upload.
        /// </summary>
        private static List<Seat> seatsUpdated = null;

        /// <summary>
        /// Starts the periodic sync only for non-local users, only when syncEnable is set and no
        /// timer runs yet, so calling it twice still leaves one timer.
        /// </summary>
        public static void enableSync()
        {
            if (!GlobalVar.IsLocalUser)
            {
                if (syncEnable && !timerRunning)
                {
                    timerRunning = true;
                    // Due time 0 runs the first pass at once on a thread pool thread. The period
                    // in milliseconds comes from the timerPeriod resource, and int.Parse throws if
                    // that text is not a whole number.
                    threadingTimer = new System.Threading.Timer(SyncDatabases, null, 0, int.Parse(BelleVia.Properties.Resources.timerPeriod));
                }
            }
        }

        /// <summary>
        /// Stops the periodic sync for non-local users. Disposing the timer stops future ticks, but
        /// a pass already running is not interrupted and finishes under the lock.
        /// </summary>
        public static void disableSync()
        {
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
        /// Timer callback that wraps one executeSync pass in debug log lines.
        /// </summary>
        private static void SyncDatabases(object obj)
        {
            logger.Debug("Thread SyncDatabases STARTUP");
            executeSync();
            logger.Debug("Thread SyncDatabases END");
        }

        /// <summary>
        /// Runs one full pass: upload of local validations first, then download of changes per
        /// session. Any exception ends the pass with only an error log, so the next timer tick
        /// retries from whatever times are stored.
        /// </summary>
        public static void executeSync()
        {
            lock (_locker)
            {
                // Each pass gets a fresh connection to the database file in the application
                // folder, and the finally block disposes it whatever happens.
                SqlCeConnection databaseConnection = new SqlCeConnection(@"Data source=" + Utils.ApplicationPath + "\\PellavanAC.sdf" + ";Password=<database-password>;Persist Security Info=True");
                
                try
                {
                    if (databaseConnection.State == ConnectionState.Closed)
                    {
                        databaseConnection.Open();
                    }

                    // One timestamp serves the whole pass: it is the TR line date in the upload
                    // and, after an OK reply, the stored send time.
                    DateTime fechaProceso = DateTime.Now;
                    logger.Info("Proceso actualizacion: " + fechaProceso);

                    string messageToSend = getLocalDatabaseBlacklist(databaseConnection, fechaProceso);
                    logger.Debug("SD - Blacklist de entradas - " + messageToSend);
                    // A null message means no qualifying seats or a read error, so nothing is
                    // posted and the send time stays where it was.
                    if (messageToSend != null)
                    {
                        string result = REST.CallRest(Constant.Update_tickets, HttpMethods.POST, messageToSend, Constant.Text_plain);
                        // Only a reply equal to Constant.OK counts. On null or any other reply the
                        // seats are not flagged and the send time does not move, so the same seats
                        // can be offered again next pass.
                        if (result != null && result.Equals(Constant.OK))
                        {
                            if (seatsUpdated != null)
                            {
                                updateTicketResponse(databaseConnection, seatsUpdated);
                            }
                            // Stored with Constant.FormatoFecha, and getLocalDatabaseBlacklist
                            // reads it back by fixed character positions. That format must
                            // therefore keep year, month, day, hour, minute and second at offsets
                            // 0, 5, 8, 11, 14 and 17.
                            setLastUpdateTime(databaseConnection, Constant.FechaEnvio, fechaProceso.ToString(Constant.FormatoFecha));
                            logger.Debug("SD - Respuesta ok");
                        }
                    }

                    // This is null when the register row is missing or its date is empty. The
                    // requests below then send an empty updatedFrom, because concatenating null
                    // yields an empty string.
                    string fechaRecepcion = getLastUpdateTime(databaseConnection, Constant.FechaRecepcion);
                    // Seeds the shared field before any reply is parsed, so with no sessions or no
                    // OB lines the same time is written back.
                    lastUpdateTime = fechaRecepcion;

                    List<Event> listEventos = new List<Event>();

                    // Only the session ids of the local events are used; each one drives one
                    // request below.
                    using (SqlCeResultSet eventosBD = Database.SelectQuery(databaseConnection, Constant.Tabla_evento))
                    {
                        if (eventosBD.HasRows)
                        {
                            while (eventosBD.Read())
                            {
                                int idSesion = eventosBD.GetInt32(eventosBD.GetOrdinal(Constant.Campo_idSesion));
                                Event sesion = new Event();
                                sesion.SessionId = idSesion;
                                listEventos.Add(sesion);
                            }

                        }
                    }

                    // Por cada uno de los eventos de la BD, hay que obtener los tickets modificados
                    bool guardadas = true;
                    foreach (Event e in listEventos)
                    {
                        string response = REST.CallRest("session/" + e.SessionId + "/changedTickets?excludeSelfValidations=" + bool.TrueString + "&updatedFrom=" + fechaRecepcion, HttpMethods.GET, null, null);
                        if (response != null)
                        {
                            // parseResponse may change lastUpdateTime here. When several sessions
                            // reply, the OB time of the last parsed reply is the one kept.
                            FileContent fc = parseResponse(response);
                            logger.Info("Entradas descargadas: " + fc.Asientos.Count);
                            // storeTickets is on the left so every session is still stored after
                            // an earlier failure. With guardadas first, && would skip the call
                            // once it turned false.
                            guardadas = storeTickets(databaseConnection, fc) && guardadas;
                        }

                    }
                    // Al final de las consultas, si se han guardado todas, se escribe en el registro la fecha en la que se han descargado, no en la que se ha realizado la consulta de update. Si alguna falla, la fecha no avanza y la siguiente pasada las vuelve a pedir
                    if (guardadas)
                    {
                        setLastUpdateTime(databaseConnection, Constant.FechaRecepcion, lastUpdateTime);
                    }
                }
                catch(Exception ex)
                {
                    logger.Error("Error. Sincronizar BD", ex);
                }
                finally
                {
                    databaseConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Collects locally changed seats through Constant.SelectBlacklist, turns them into an
        /// upload message and saves them in seatsUpdated. Returns null when no row has an update
        /// date, or when anything throws, because the catch only logs.
        /// </summary>
        private static string getLocalDatabaseBlacklist(SqlCeConnection conn, DateTime fechaProceso)
        {
            string fichero2VE = null;
            try
            {
                // Obtenemos la fecha de la ultima modificación enviada.
                DateTime fechaUltimoEnvio = fechaProceso;
                // Falls back to the pass time when no send time is stored yet.
                string ultimoEnvio = getLastUpdateTime(conn, Constant.FechaEnvio);
                if (ultimoEnvio != null)
                {
                    // Reads fixed positions: characters 0-3 year, 5-6 month, 8-9 day, 11-12 hour,
                    // 14-15 minute and 17-18 second. Separators are never checked. A shorter or
                    // non-numeric string throws into the catch below, so nothing is uploaded that
                    // pass.
                    fechaUltimoEnvio = new DateTime(int.Parse(ultimoEnvio.Substring(0, 4)), int.Parse(ultimoEnvio.Substring(5, 2)), int.Parse(ultimoEnvio.Substring(8, 2)),
                       int.Parse(ultimoEnvio.Substring(11, 2)), int.Parse(ultimoEnvio.Substring(14, 2)), int.Parse(ultimoEnvio.Substring(17, 2)));
                }
                logger.Debug("Fecha ultimo envío: " + fechaUltimoEnvio);
                using (SqlCeCommand query = conn.CreateCommand())
                {
                    query.CommandText = Constant.SelectBlacklist;
                    // Binds status 8, this device's id and updateR2 0 as the query's parameters.
                    query.Parameters.Add("@status", System.Data.SqlDbType.Int);
                    query.Parameters["@status"].Value = 8;
                    query.Parameters.Add("@terminalAct", System.Data.SqlDbType.NVarChar);
                    query.Parameters["@terminalAct"].Value = Constant.getDeviceId();
                    query.Parameters.Add("@updateR2", System.Data.SqlDbType.Int);
                    query.Parameters["@updateR2"].Value = 0;
                    query.Prepare();

                    // Scrollable so that ResultSetView.Count gives the row count up front for the
                    // loop below.
                    using (SqlCeResultSet results = query.ExecuteResultSet(ResultSetOptions.Scrollable))
                    {
                        if (results.HasRows)
                        {
                            int numFilas = results.ResultSetView.Count;
                            int idEvento = 0;
                            int idSesion = 0;
                            List<Seat> listaAsientos = new List<Seat>();
                            for (int i = 0; i < numFilas; i++)
                            {
                                results.Read();
                                // Rows with no update date are skipped and never uploaded.
                                if (!DBNull.Value.Equals(results.GetValue(results.GetOrdinal(Constant.Campo_fechaActualizacion))))
                                {
                                    string idLocalidad = results.GetString(results.GetOrdinal(Constant.Campo_idLocalidad));
                                    int idPuntoAcceso = results.GetInt32(results.GetOrdinal(Constant.Campo_idPuntoAcceso));
                                    int estado = results.GetInt32(results.GetOrdinal(Constant.Campo_estado));
                                    string fechaActualizacion = results.GetString(results.GetOrdinal(Constant.Campo_fechaActualizacion));
                                    int eventoActual = results.GetInt32(results.GetOrdinal(Constant.Campo_idEvento));
                                    int sesionActual = results.GetInt32(results.GetOrdinal(Constant.Campo_idSesion));

                                    if (fechaActualizacion != null)
                                    {
                                            // Uses the same fixed positions as the send time. A
                                            // malformed date in any row throws and drops the whole
                                            // upload for this pass.
                                            DateTime fechaModificacion = new DateTime(int.Parse(fechaActualizacion.Substring(0, 4)), int.Parse(fechaActualizacion.Substring(5, 2)), int.Parse(fechaActualizacion.Substring(8, 2)),
                                            int.Parse(fechaActualizacion.Substring(11, 2)), int.Parse(fechaActualizacion.Substring(14, 2)), int.Parse(fechaActualizacion.Substring(17, 2)));
                                            logger.Debug("Fecha localidad: " + fechaModificacion + " y fecha envio: " + fechaUltimoEnvio);
                                            // Seats keep query order, and createMessage relies on
                                            // that order when it inserts EV lines.
                                            Seat localidad = new Seat(eventoActual, sesionActual, idPuntoAcceso, idLocalidad, estado, fechaActualizacion);
                                            listaAsientos.Add(localidad);
                                            // The first EV line takes the event and session of
                                            // the first qualifying row; createMessage adds another
                                            // wherever a later row's session differs.
                                            if (listaAsientos.Count == 1)
                                            {
                                                idEvento = eventoActual;
                                                idSesion = sesionActual;
                                            }
                                    }
                                }
                            }

                            // seatsUpdated is replaced only when there is something to send.
                            if (listaAsientos.Count > 0)
                            {
                                logger.Info("Número de entradas validadas a enviar: " + listaAsientos.Count);
                                fichero2VE = createMessage(Constant.getDeviceId(), idEvento, idSesion, listaAsientos, fechaProceso);
                                seatsUpdated = listaAsientos;
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                logger.Error("Error al conectar con la BD",e);
            }
            return fichero2VE;
        }

        /// <summary>
        /// Returns the date column of the first ca_registro row whose nombre equals campo. Returns
        /// null if there is no such row or its date is DBNull.
        /// </summary>
        private static string getLastUpdateTime(SqlCeConnection databaseConnection, string campo)
        {
            using (SqlCeCommand command = new SqlCeCommand("SelectLastUpdateTime", databaseConnection))
            {
                command.CommandText = "SELECT * FROM ca_registro WHERE nombre = @nombre";
                command.Parameters.Add("@nombre", System.Data.SqlDbType.NVarChar);
                command.Parameters["@nombre"].Value = campo;
                using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Scrollable))
                {
                    if (results.HasRows)
                    {
                        results.Read();
                        if (!DBNull.Value.Equals(results.GetValue(results.GetOrdinal(Constant.Campo_fecha))))
                        {
                            return results.GetString(results.GetOrdinal(Constant.Campo_fecha));
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Overwrites one existing register row, keyed 1 for FechaRecepcion and 0 for any other
        /// name. If that key is absent nothing is written. Exceptions are logged and swallowed, so
        /// callers cannot tell whether the time was saved.
        /// </summary>
        private static void setLastUpdateTime(SqlCeConnection databaseConnection, string campo, string time)  
        {
            try
            {
                logger.Debug("Actualizar registro" + campo +" con fecha "+time);
                using (SqlCeCommand command = new SqlCeCommand("UpdateRegister", databaseConnection))
                {
                    command.CommandType = CommandType.TableDirect;
                    command.CommandText = Constant.Tabla_registro;
                    command.IndexName = "PK_ca_registro";
                    // TableDirect access through the named index lets Seek find the row by key
                    // without SQL.
                    using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
                    {
                        int opcion = 0;
                        if (campo.Equals(Constant.FechaRecepcion))
                        {
                            opcion = 1;
                        }
                        if (results.HasRows)
                        {
                            if (results.Seek(DbSeekOptions.FirstEqual, opcion))
                            {
                                results.Read();
                                // Values go in column order: key, name, date. The row's name is
                                // therefore rewritten to campo, which is the name
                                // getLastUpdateTime looks it up by.
                                results.SetValues(opcion, campo, time);
                                results.Update();
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                logger.Error("Excepcion al actualizar registro en base de datos", e);
            }
        }

        /// <summary>
        /// Parses a reply with one record per line and semicolon separated fields into a
        /// FileContent. Lines whose first field is not a LineType name, blank lines included, are
        /// ignored. An EV line sets the event and session that later AP and ST lines are tagged
        /// with, until the next EV; lines before any EV get 0 for both.
        /// </summary>
        private static FileContent parseResponse(String response)
        {
            int idEvento = 0;
            int idSesion = 0;
            List<AccessPoint> puntosAcceso = new List<AccessPoint>();
            List<Event> eventos = new List<Event>();
            List<Promotion> promociones = new List<Promotion>();
            List<Discount> descuentos = new List<Discount>();
            List<Seat> asientos = new List<Seat>();

            String[] lines = response.Split(new Char[] { '\n' });

            foreach (String line in lines)
            {
                String[] res = line.Split(new Char[] { ';' });
                // Enum.IsDefined with a string matches member names exactly, case included.
                if (Enum.IsDefined(typeof(Constant.LineType), res[0]))
                {
                    switch (Utils.StringToEnum<Constant.LineType>(res[0]))
                    {
                        case Constant.LineType.OB: // In this part we will get the latest modification date from Response that will be recorded on local device at the end of the process
                            // Side effect on the static field: executeSync later stores this as
                            // the new reception time.
                            lastUpdateTime = res[2];
                            break;
                        case Constant.LineType.EV: // In this part we can obtain the events changed to notify the user
                            String sessionDate = res[3];
                            // Double quotes become spaces rather than being removed, so the text
                            // keeps its length.
                            Event nuevoEvento = new Event(Convert.ToInt32(res[1]), Convert.ToInt32(res[2]), sessionDate, res[4].Replace('"', ' '), res[5].Replace('"', ' '));
                            idEvento = nuevoEvento.Id;
                            idSesion = nuevoEvento.SessionId;
                            eventos.Add(nuevoEvento);
                            break;
                        case Constant.LineType.AP: // Getting the ticket offices
                            AccessPoint puntoAcceso = new AccessPoint(Convert.ToInt32(res[1]), res[2].Replace('"', ' '), idEvento, idSesion);
                            puntosAcceso.Add(puntoAcceso);
                            break;
                        case Constant.LineType.PR: // Getting the promotions
                            Promotion promocion = new Promotion(Convert.ToInt32(res[1]), res[2].Replace('"', ' '));
                            promociones.Add(promocion);
                            break;
                        case Constant.LineType.DT: // Getting the discounts
                            Discount descuento = new Discount(Convert.ToInt32(res[1]), res[2].Replace('"', ' '));
                            descuentos.Add(descuento);
                            break;
                        case Constant.LineType.ST: // Getting the seats changed
                            // Fields are 1 ticket code, 2 access point and 3 status, then optional
                            // 4 update date, 5 promotion, 6 discount, 7 sector, 8 row and 9
                            // column. For example, ST;A1;3;8;<date>;;;;; gives code A1, access
                            // point 3 and status 8, with no promotion or discount and empty
                            // sector, row and column. A line with fewer than ten fields throws,
                            // and the exception ends the whole pass in executeSync.
                            Seat nuevoAsiento = new Seat(idEvento, idSesion, Convert.ToInt32(res[2]), res[1].Trim(), Convert.ToInt32(res[3]));
                            if (res[4].Length > 0)
                            {
                                nuevoAsiento.LastUpdate = res[4];
                            }
                            if (res[5].Length > 0)
                            {
                                nuevoAsiento.PromotionId = Convert.ToInt32(res[5]);
                            }
                            if (res[6].Length > 0)
                            {
                                nuevoAsiento.DiscountId = Convert.ToInt32(res[6]);
                            }
                            if (res[7].Length > 0)
                            {
                                // Empty fields become string.Empty, so these three are never null
                                // when stored.
                                nuevoAsiento.Sector = res[7].Trim().Replace('"', ' ');
                            }
                            else
                            {
                                nuevoAsiento.Sector = string.Empty;
                            }
                            if (res[8].Length > 0)
                            {
                                nuevoAsiento.Row = res[8].Trim().Replace('"', ' ');
                            }
                            else
                            {
                                nuevoAsiento.Row = string.Empty;
                            }
                            if (res[9].Length > 0)
                            {
                                nuevoAsiento.Column = res[9].Replace('"', ' ');
                            }
                            else
                            {
                                nuevoAsiento.Column = string.Empty;
                            }
                            asientos.Add(nuevoAsiento);
                            break;
                    }
                }
            }
            FileContent fileContent = new FileContent(eventos, puntosAcceso, promociones, descuentos, asientos);
            return fileContent;
        }

        /// <summary>
        /// Upserts events by (event, session) and seats by ticket code, and returns whether all were
        /// stored. On failure it closes the connection; the next call opens it again.
        /// </summary>
        private static bool storeTickets(SqlCeConnection databaseConnection, FileContent fc)
        {
            try
            {
                if (databaseConnection.State == ConnectionState.Closed)
                {
                    databaseConnection.Open();
                }
                using (SqlCeCommand command = new SqlCeCommand("InsertEvent", databaseConnection))
                {
                    command.CommandType = CommandType.TableDirect;
                    command.CommandText = Constant.Tabla_evento;
                    command.IndexName = "PK__ca_evento__0000000000000177";
                    foreach (Event e in fc.Eventos)
                    {
                        // Opened once per event, and Seek positions it on the (event, session)
                        // key. A found row is overwritten; otherwise a new one is inserted.
                        using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
                        {
                            int idEvento = e.Id;
                            int idSesion = e.SessionId;
                            if (results.Seek(DbSeekOptions.FirstEqual, idEvento, idSesion))
                            {
                                results.Read();
                                // Values are given in table column order, and insert uses the same
                                // order.
                                results.SetValues(idEvento, idSesion, e.SessionDate, e.EventTitle, e.SessionName);
                                results.Update();
                            }
                            else
                            {
                                SqlCeUpdatableRecord record = results.CreateRecord();
                                record.SetValues(idEvento, idSesion, e.SessionDate, e.EventTitle, e.SessionName);
                                results.Insert(record);
                            }
                        }
                    }
                }
                using (SqlCeCommand insert = new SqlCeCommand("InsertSeat", databaseConnection))
                {
                    insert.CommandType = CommandType.TableDirect;
                    insert.CommandText = Constant.Tabla_localidad;
                    insert.IndexName = "PK_ca_localidad";
                    foreach (Seat localidad in fc.Asientos)
                    {
                        using (SqlCeResultSet results = insert.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
                        {
                            // Seats are keyed by ticket code alone, so a code that arrives again
                            // under another session overwrites the earlier row.
                            if (results.Seek(DbSeekOptions.FirstEqual, localidad.TicketCode))
                            {
                                results.Read();
                                int updateR2 = 0;
                                // updateR2 becomes 1 for status 8 and 0 otherwise; 0 is also the
                                // value the upload query is bound with.
                                if (localidad.Status == 8)
                                {
                                    updateR2 = 1;
                                } 
                                // The empty string fills the column between the update date and
                                // updateR2.
                                results.SetValues(localidad.TicketCode, localidad.AccesPointId, localidad.EventId, localidad.SessionId, localidad.PromotionId, localidad.DiscountId, localidad.Sector, localidad.Row, localidad.Column, localidad.Status, localidad.LastUpdate, "", updateR2);
                                results.Update();
                            }
                            else
                            {
                                SqlCeUpdatableRecord record = results.CreateRecord();
                                int updateR2 = 0;
                                if (localidad.Status == 8)
                                {
                                    updateR2 = 1;
                                }
                                record.SetValues(localidad.TicketCode, localidad.AccesPointId, localidad.EventId, localidad.SessionId, localidad.PromotionId, localidad.DiscountId, localidad.Sector, localidad.Row, localidad.Column, localidad.Status, localidad.LastUpdate, "", updateR2);
                                results.Insert(record);
                            }
                        }
                    }
                }
                return true;
            }
            catch(Exception ex)
            {
                logger.Error("Error. Guardar en BD", ex);
                // Rows written before the failure stay in place, since no transaction wraps them.
                if (databaseConnection.State == ConnectionState.Open)
                {
                    databaseConnection.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Builds the plain text upload as a TR header, then an EV line before the seats of each
        /// session, one ST line per seat. For
        /// example, a seat with code A1, access point 3 and status 8 gives
        /// "ST;A1;3;8;&lt;date&gt;;;;;;". The trailing empty fields keep the same field count as
        /// downloaded ST lines.
        /// </summary>
        private static string createMessage(String idTerminal, int idEvento, int idSesion, List<Seat> asientosValidados, DateTime fecha)
        {
            string fechaCadena = fecha.ToString(Constant.FormatoFecha);
            // The TR line carries the numeric form of the device id and the pass time.
            StringBuilder trLine = new StringBuilder("TR;").Append(Constant.getNumericDeviceId(idTerminal)).Append(";").Append(fechaCadena);
            // The first EV line uses the event and session passed in, which are those of the first
            // seat, so the first seat never adds a second EV.
            StringBuilder evLine = new StringBuilder("EV;").Append(idEvento).Append(";").Append(idSesion).Append(";;;");
            StringBuilder result = new StringBuilder();
            result.Append(trLine).Append('\n');
            result.Append(evLine).Append('\n');
            foreach (Seat localidad in asientosValidados)
            {
                // Seats are not regrouped. Seats in sessions 2, 3, 2 of event 5, in that order,
                // give EV;5;2;;;, EV;5;3;;; and EV;5;2;;; again.
                if (localidad.EventId != idEvento || localidad.SessionId != idSesion)
                {
                    idEvento = localidad.EventId;
                    idSesion = localidad.SessionId;
                    result.Append("EV;").Append(idEvento).Append(";").Append(idSesion).Append(";;;").Append('\n');
                }
                StringBuilder stLine = new StringBuilder();
                stLine.Append("ST;");
                stLine.Append(localidad.TicketCode).Append(";");
                stLine.Append(localidad.AccesPointId).Append(";");
                stLine.Append(localidad.Status).Append(";");
                stLine.Append(localidad.LastUpdate).Append(";;;;;");
                result.Append(stLine).Append('\n');
            }
            return result.ToString();
        }

        /// <summary>
        /// Called only after the server accepted the upload. It flags each uploaded seat still
        /// found by ticket code with this device's id and updateR2 1, and skips codes no longer in
        /// the table. On error it logs and closes the connection.
        /// </summary>
        private static void updateTicketResponse(SqlCeConnection databaseConnection, List<Seat> updatedR2Seats)
        {
            try
            {
                using (SqlCeCommand insert = new SqlCeCommand("InsertSeat", databaseConnection))
                {
                    insert.CommandType = CommandType.TableDirect;
                    insert.CommandText = Constant.Tabla_localidad;
                    insert.IndexName = "PK_ca_localidad";
                    foreach (Seat localidad in updatedR2Seats)
                    {
                        using (SqlCeResultSet results = insert.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
                        {
                            if (results.Seek(DbSeekOptions.FirstEqual, localidad.TicketCode))
                            {
                                results.Read();

                                // Only these two columns: the seat was read without its
                                // promotion, discount, sector, row and column.
                                results.SetString(results.GetOrdinal("terminalAct"), Constant.getDeviceId());
                                results.SetInt32(results.GetOrdinal("updateR2"), 1);
                                results.Update();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error. Guardar en BD", ex);
                if (databaseConnection.State == ConnectionState.Open)
                {
                    databaseConnection.Close();
                }
            }
        }

        private void ShowMessageBox(object sender, System.EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Send tickets OK");
        }
    }
}
