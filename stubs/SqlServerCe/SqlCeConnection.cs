// Stand-in for SQL Server Compact's SqlCeConnection, over a SQLite file (Mono.Data.Sqlite).
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : IDisposable
    {
        private readonly string _fileName;
        private SqliteConnection _connection;
        private bool _disposed;

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
            _fileName = FileNameOf(connectionString);
        }

        public string ConnectionString { get; private set; }

        public ConnectionState State
        {
            get { return _connection == null ? ConnectionState.Closed : _connection.State; }
        }

        public void Open()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().Name);
            if (State == ConnectionState.Open)
                throw new InvalidOperationException("The connection is already open.");
            if (_connection == null)
                _connection = new SqliteConnection("Data Source=" + _fileName + ";FailIfMissing=True");
            SqlCeException.Wrap(() =>
            {
                _connection.Open();
                // Another connection (the sync thread's) may hold the file for a moment.
                using (var pragma = new SqliteCommand("PRAGMA busy_timeout = 10000", _connection))
                    pragma.ExecuteNonQuery();
                return 0;
            });
        }

        /// <summary>Does nothing once the connection is disposed (callers close after Dispose).</summary>
        public void Close()
        {
            if (_connection != null)
                _connection.Close();
        }

        public void Dispose()
        {
            if (_connection != null)
                _connection.Dispose();
            _connection = null;
            _disposed = true;
        }

        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(null, this);
        }

        internal SqliteConnection OpenConnection
        {
            get
            {
                if (State != ConnectionState.Open)
                    throw new InvalidOperationException("The connection is not open.");
                return _connection;
            }
        }

        /// <summary>
        /// Keys: Data Source (any case), Password and Persist Security Info (both ignored: the
        /// SQLite file is not encrypted).
        /// </summary>
        internal static string FileNameOf(string connectionString)
        {
            string fileName = null;
            foreach (string part in (connectionString ?? string.Empty).Split(';'))
            {
                if (part.Trim().Length == 0)
                    continue;
                int equals = part.IndexOf('=');
                string key = equals < 0 ? part.Trim() : part.Substring(0, equals).Trim();
                string value = equals < 0 ? string.Empty : part.Substring(equals + 1).Trim();
                switch (key.ToLowerInvariant())
                {
                    case "data source":
                        fileName = LocalPath(value);
                        break;
                    case "password":
                    case "persist security info":
                        break;
                    default:
                        throw new ArgumentException("Unknown connection option: " + key);
                }
            }
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentException("The connection string has no Data Source.");
            return fileName;
        }

        /// <summary>
        /// On Mono the program's directory comes from an assembly CodeBase, so the data source
        /// can read "file:/dir\PellavanAC.sdf": drop the URI scheme and use '/' throughout.
        /// </summary>
        private static string LocalPath(string dataSource)
        {
            string path = dataSource.Replace('\\', '/');
            if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring("file:".Length);
                while (path.StartsWith("//"))
                    path = path.Substring(1);
            }
            return path;
        }
    }
}
