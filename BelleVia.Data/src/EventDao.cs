using System.Data.SqlServerCe;

namespace BelleVia.Data
{
    public static class EventDao
    {
        /// <summary>
        /// Every row of ca_evento, read on the caller's open connection. Scrollable, so the
        /// caller may ReadFirst.
        /// </summary>
        public static SqlCeResultSet FindAll(SqlCeConnection connection)
        {
            using (var command = new SqlCeCommand("SELECT * FROM ca_evento", connection))
            {
                return command.ExecuteResultSet(ResultSetOptions.Scrollable);
            }
        }
    }
}
