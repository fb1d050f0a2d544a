/*
 * Opens access to the app's SQL Server Compact data file in the application folder and reads whole
 * tables as scrollable result sets.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlServerCe;


namespace BelleVia
{
    public class Database
    {

        private SqlCeConnection GetConnection()
        {
            return new SqlCeConnection("Data source=" + Utils.ApplicationPath + "\\PellavanAC.sdf;Password=YOUR_DB_PASSWORD;Persist Security Info=True");
        }

        public static SqlCeResultSet SelectQuery(SqlCeConnection connection, String tabla)
        {
            // Brackets the name and doubles any ']' so it stays one identifier: "a]b" becomes
            // "[a]]b]"; null gives "[]".
            String tablaSegura = "[" + (tabla ?? String.Empty).Replace("]", "]]") + "]";
            String query = new StringBuilder("SELECT * FROM " + tablaSegura).ToString();
            using (SqlCeCommand command = new SqlCeCommand(query, connection))
            {
                return command.ExecuteResultSet(ResultSetOptions.Scrollable);
            }
        }

    }
}
