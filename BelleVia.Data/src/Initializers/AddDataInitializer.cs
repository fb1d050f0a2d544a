/*
 * Seeds the database with one event session, two access points for it, six seats and two registro
 * rows. A single helper builds a parameterized INSERT from a table name, a column list and
 * positional values. The session date is computed from today, so it always lies in the future when
 * the initializer runs.
 */
using System;
using System.Data.SqlServerCe;
using System.Globalization;

namespace BelleVia.Data.Initializers
{
    /// <summary>
    /// The data the acceptance terminal (the fake device "1331930051") starts with: the first
    /// session of the ticket server stand-in (stubs/TicketServer/data.txt), its two gates and its
    /// tickets, none validated here yet, and the two sync time rows, still empty.
    /// </summary>
    public class AddDataInitializer : IDataStoreInitializer
    {
        /// <summary>
        /// Seat values in each Insert call follow this column order; fechaActualizacion is not
        /// among them, so it is left unset.
        /// </summary>
        private static readonly string[] SeatColumns = { "idLocalidad", "idPuntoAcceso", "idEvento", "idSesion", "idPromocion", "idDescuento", "nombreSector", "fila", "columna", "estado", "terminalAct", "updateR2" };

        public void Initialize(SqlCeConnection connection)
        {
            // Tomorrow at 21:00, as the server dates this session.
            string sessionDate = DateTime.Today.AddDays(1).AddHours(21).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            // sessionDate uses the same pattern as Constant.FormatoFecha, so it ends in T21:00:00
            // on the day after today.
            Insert(connection, "ca_evento", new[] { "idEvento", "idSesion", "fechaSesion", "tituloEvento", "nombreSesion" }, 101, 2001, sessionDate, "Concierto de Primavera", "Sesion noche");

            // Both gates, 364 and 365, belong to event 101, session 2001.
            Insert(connection, "ca_puntoAcceso", new[] { "idPuntoAcceso", "nombre", "idEvento", "idSesion" }, 364, "Puerta Norte", 101, 2001);
            Insert(connection, "ca_puntoAcceso", new[] { "idPuntoAcceso", "nombre", "idEvento", "idSesion" }, 365, "Puerta Sur", 101, 2001);

            // Positional values: gate 364, event 101, session 2001, no promotion, no discount,
            // sector Platea, row F, column 12, estado 1, empty terminalAct, updateR2 0.
            Insert(connection, "ca_localidad", SeatColumns, "20010000000011", 364, 101, 2001, null, null, "Platea", "F", "12", 1, "", 0);
            Insert(connection, "ca_localidad", SeatColumns, "20010000000012", 364, 101, 2001, null, null, "Platea", "F", "13", 1, "", 0);
            // Unlike the other seats, this one has promotion 7.
            Insert(connection, "ca_localidad", SeatColumns, "20010000000013", 364, 101, 2001, 7, null, "Platea", "G", "1", 1, "", 0);
            // Unlike the other seats, this one has discount 3.
            Insert(connection, "ca_localidad", SeatColumns, "20010000000014", 365, 101, 2001, null, 3, "Anfiteatro", "B", "4", 1, "", 0);
            Insert(connection, "ca_localidad", SeatColumns, "20010000000015", 365, 101, 2001, null, null, "Anfiteatro", "B", "5", 1, "", 0);
            // Unlike the other seats, whose estado is 1, this one has estado 4.
            Insert(connection, "ca_localidad", SeatColumns, "20010000000016", 365, 101, 2001, null, null, "Anfiteatro", "C", "8", 4, "", 0);

            // Row names match Constant.FechaEnvio and Constant.FechaRecepcion, and both dates
            // start as null.
            Insert(connection, "ca_registro", new[] { "idRegistro", "nombre", "fecha" }, 0, "fechaEnvio", null);
            Insert(connection, "ca_registro", new[] { "idRegistro", "nombre", "fecha" }, 1, "fechaRecepcion", null);
        }

        private static void Insert(SqlCeConnection connection, string table, string[] columns, params object[] values)
        {
            // For ca_registro this gives "INSERT INTO ca_registro (idRegistro, nombre, fecha)
            // VALUES (@idRegistro, @nombre, @fecha)".
            string sql = "INSERT INTO " + table + " (" + string.Join(", ", columns) + ") VALUES (@" + string.Join(", @", columns) + ")";
            using (var command = new SqlCeCommand(sql, connection))
            {
                for (int i = 0; i < columns.Length; i++)
                    command.Parameters.AddWithValue("@" + columns[i], values[i] ?? DBNull.Value);
                command.ExecuteNonQuery();
            }
        }
    }
}
