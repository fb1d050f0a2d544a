/*
 * Deletes all rows from seven tables, one DELETE at a time, in the listed order, on the caller's
 * connection.
 */
using System.Data.SqlServerCe;

namespace BelleVia.Data.Initializers
{
    /// <summary>
    /// Empties every table of the database.
    /// </summary>
    public class ClearDataInitializer : IDataStoreInitializer
    {
        private static readonly string[] Tables = { "ca_localidad", "ca_puntoAcceso", "ca_evento", "ca_registro", "ca_eci", "ca_promocion", "ca_descuento" };

        public void Initialize(SqlCeConnection connection)
        {
            foreach (string table in Tables)
            {
                // If a DELETE throws, for example on a table absent from the schema, the tables
                // after it are not emptied.
                using (var command = new SqlCeCommand("DELETE FROM " + table, connection))
                    command.ExecuteNonQuery();
            }
        }
    }
}
