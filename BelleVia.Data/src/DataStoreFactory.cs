/*
 * Builds the program's SQL CE data store once per factory and caches it. Create works in this
 * order: it creates the database file if missing, opens one connection, runs the embedded schema
 * only for a newly created file, and then runs each initializer in the order given on that same
 * connection. The store is cached only after all of that succeeds. If a step throws, the next call
 * starts again, but the file now exists, so the schema is not run a second time.
 */
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using OpenNETCF.ORM;

namespace BelleVia.Data
{
    /// <summary>
    /// Opens the database next to the program (creating it from the PellavanAC.sql schema when the
    /// file is missing) and runs the initializers it was given, in order, once.
    /// </summary>
    public class DataStoreFactory : IDataStoreFactory
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(DataStoreFactory));

        private readonly string _unqualifiedPath;
        private readonly string _password;
        private readonly IEnumerable<IDataStoreInitializer> _initializers;
        /// <summary>
        /// Null until a Create call completes, then returned by every later call.
        /// </summary>
        private SqlCeDataStore _store;

        public DataStoreFactory(string unqualifiedPath, string password, IEnumerable<IDataStoreInitializer> initializers)
        {
            _unqualifiedPath = unqualifiedPath;
            _password = password;
            _initializers = initializers;
        }

        public SqlCeDataStore Create()
        {
            if (_store != null)
                return _store;

            var store = new UnreservedWordsSqlCeDataStore(ApplicationEnvironment.QualifyPath(_unqualifiedPath), _password);
            string connectionString = "Data Source=" + store.FileName + ";Password=" + store.Password;
            // Checked before the file is created, because this flag alone decides whether the
            // schema runs.
            bool missing = !File.Exists(store.FileName);
            if (missing)
            {
                logger.Info("Creando base de datos: " + store.FileName);
                new SqlCeEngine(connectionString).CreateDatabase();
            }

            using (var connection = new SqlCeConnection(connectionString))
            {
                connection.Open();
                // An existing file keeps whatever schema it already has.
                if (missing)
                    CreateSchema(connection);
                // Initializers run on the first Create of every factory instance, on a new or an
                // existing database alike.
                foreach (IDataStoreInitializer initializer in _initializers)
                    initializer.Initialize(connection);
            }

            // Cached only here, after the schema and initializers have succeeded.
            _store = store;
            return store;
        }

        /// <summary>Runs the embedded schema one statement at a time, as SQL CE requires.</summary>
        private static void CreateSchema(SqlCeConnection connection)
        {
            string schema;
            // The resource name is scoped by DataStoreFactory's namespace followed by
            // "PellavanAC.sql".
            using (Stream stream = typeof(DataStoreFactory).Assembly.GetManifestResourceStream(typeof(DataStoreFactory), "PellavanAC.sql"))
            using (var reader = new StreamReader(stream))
                schema = reader.ReadToEnd();

            // Each statement is the text between semicolons; blank pieces, such as the one after a
            // trailing ';', are skipped.
            foreach (string statement in schema.Split(';'))
            {
                if (statement.Trim().Length == 0)
                    continue;
                using (var command = new SqlCeCommand(statement, connection))
                    command.ExecuteNonQuery();
            }
        }
    }
}
