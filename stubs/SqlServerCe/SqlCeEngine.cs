// Stand-in for SQL Server Compact's SqlCeEngine: creates the database file (an empty SQLite file).
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeEngine
    {
        private readonly string _fileName;

        public SqlCeEngine(string connectionString)
        {
            _fileName = SqlCeConnection.FileNameOf(connectionString);
        }

        public void CreateDatabase()
        {
            if (File.Exists(_fileName))
                throw new SqlCeException("The database file already exists: " + _fileName, null);
            SqlCeException.Wrap(() =>
            {
                SqliteConnection.CreateFile(_fileName);
                return 0;
            });
        }
    }
}
