// Stand-in for SQL Server Compact's SqlCeCommand and its parameters, run on SQLite.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : IDisposable
    {
        // "SELECT * FROM table ..." names the one table whose rows the result set can write back.
        private static readonly Regex SelectAll = new Regex(@"^(\s*SELECT\s+)\*(?=\s+FROM\s+\[?(\w+)\]?)", RegexOptions.IgnoreCase);

        private readonly SqlCeConnection _connection;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            _connection = connection;
            CommandType = CommandType.Text;
            Parameters = new SqlCeParameterCollection();
        }

        public string CommandText { get; set; }

        /// <summary>Text, or TableDirect: CommandText is then a table name.</summary>
        public CommandType CommandType { get; set; }

        /// <summary>With TableDirect: the index that orders the rows and that Seek searches.</summary>
        public string IndexName { get; set; }

        public SqlCeParameterCollection Parameters { get; private set; }

        /// <summary>Nothing to do: SQLite compiles each statement when it runs.</summary>
        public void Prepare()
        {
        }

        public int ExecuteNonQuery()
        {
            return SqlCeException.Wrap(() =>
            {
                using (SqliteCommand command = Build(CommandText))
                    return command.ExecuteNonQuery();
            });
        }

        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            return SqlCeException.Wrap(() =>
            {
                SqliteConnection connection = _connection.OpenConnection;
                string table = null;
                string[] indexColumns = null;
                string sql;
                if (CommandType == CommandType.TableDirect)
                {
                    table = CommandText;
                    sql = "SELECT rowid, * FROM " + Quote(table);
                    if (!string.IsNullOrEmpty(IndexName))
                    {
                        indexColumns = IndexColumns(connection, table, IndexName);
                        sql += " ORDER BY " + string.Join(", ", Array.ConvertAll(indexColumns, Quote));
                    }
                }
                else
                {
                    // Only a query that starts with SELECT * FROM names a table, and so only such
                    // a query gives a writable set. SQL Server Compact can also update a
                    // single-table query that lists its columns.
                    Match match = SelectAll.Match(CommandText);
                    table = match.Success ? match.Groups[2].Value : null;
                    sql = match.Success ? SelectAll.Replace(CommandText, "${1}rowid, *", 1) : CommandText;
                }
                using (SqliteCommand command = Build(sql))
                    return new SqlCeResultSet(connection, table, indexColumns, command, options);
            });
        }

        public void Dispose()
        {
        }

        internal static string Quote(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        private SqliteCommand Build(string sql)
        {
            // The SQL goes to SQLite unchanged, so SQL Server Compact syntax that SQLite lacks,
            // such as TOP or GETDATE(), fails here instead of running.
            var command = new SqliteCommand(sql, _connection.OpenConnection);
            foreach (SqlCeParameter parameter in Parameters.All)
                command.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.Value ?? DBNull.Value));
            return command;
        }

        private static string[] IndexColumns(SqliteConnection connection, string table, string index)
        {
            var columns = new List<string>();
            using (var command = new SqliteCommand("SELECT i.name FROM pragma_index_list(@table) l, pragma_index_info(l.name) i WHERE l.name = @index ORDER BY i.seqno", connection))
            {
                command.Parameters.Add(new SqliteParameter("@table", table));
                command.Parameters.Add(new SqliteParameter("@index", index));
                using (SqliteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        columns.Add(reader.GetString(0));
            }
            if (columns.Count == 0)
                throw new SqlCeException("The table " + table + " has no index named " + index + ".", null);
            return columns.ToArray();
        }
    }

    public sealed class SqlCeParameterCollection
    {
        private readonly List<SqlCeParameter> _parameters = new List<SqlCeParameter>();

        public SqlCeParameter this[string parameterName]
        {
            get
            {
                SqlCeParameter found = _parameters.Find(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
                if (found == null)
                    throw new IndexOutOfRangeException("No parameter named " + parameterName + ".");
                return found;
            }
        }

        /// <summary>The type only documents the column; SQLite takes the value as given.</summary>
        public SqlCeParameter Add(string parameterName, SqlDbType type)
        {
            return AddWithValue(parameterName, null);
        }

        public SqlCeParameter Add(string parameterName, object value)
        {
            return AddWithValue(parameterName, value);
        }

        public SqlCeParameter AddWithValue(string parameterName, object value)
        {
            var parameter = new SqlCeParameter(parameterName, value);
            _parameters.Add(parameter);
            return parameter;
        }

        internal IEnumerable<SqlCeParameter> All
        {
            get { return _parameters; }
        }
    }

    public sealed class SqlCeParameter
    {
        internal SqlCeParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        internal string ParameterName { get; private set; }

        /// <summary>null and DBNull.Value both mean NULL.</summary>
        public object Value { get; set; }
    }
}
