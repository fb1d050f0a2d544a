/*
 * Tests the local SQL Server Compact store. DataStoreFactory creates a database and runs its
 * initializers in order, DaoFactory creates a missing database, and EventDao reads events. Each
 * test instance uses its own file, named with a new GUID and placed by
 * ApplicationEnvironment.QualifyPath, and Dispose deletes it, so tests do not share data.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using BelleVia;
using BelleVia.Data;
using BelleVia.Data.Initializers;
using Xunit;

namespace BelleVia.Tests
{
    public class DataLayerTests : IDisposable
    {
        private readonly string _fileName = "DataLayerTests-" + Guid.NewGuid().ToString("N") + ".sdf";

        /// <summary>
        /// Resolves the GUID file name to the path that the factories and Open both use.
        /// </summary>
        private string FullPath
        {
            get { return ApplicationEnvironment.QualifyPath(_fileName); }
        }

        public void Dispose()
        {
            File.Delete(FullPath);
        }

        private DataStoreFactory Factory(params IDataStoreInitializer[] initializers)
        {
            // Every factory in one test gets the same file name, so a later Create sees the
            // database an earlier one made.
            return new DataStoreFactory(_fileName, "<database-password>", initializers);
        }

        private SqlCeConnection Open()
        {
            // Opens the test's file directly, apart from the factories, to read back what they
            // wrote; the caller disposes it.
            var connection = new SqlCeConnection("Data source=" + FullPath + ";Password=x;Persist Security Info=True");
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Reads COUNT(*) through a scrollable result set, which must be read once before the value
        /// is taken. The table name is joined into the SQL text, so callers pass fixed names only.
        /// </summary>
        private static int Count(SqlCeConnection connection, string table)
        {
            using (var command = new SqlCeCommand("SELECT COUNT(*) FROM " + table, connection))
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.Scrollable))
            {
                resultSet.Read();
                return resultSet.GetInt32(0);
            }
        }

        [Fact]
        public void DaoFactory_CreatesTheMissingDatabaseFromTheSchema()
        {
            // The file does not exist yet, so the database below can only come from the DaoFactory
            // constructor.
            Assert.False(File.Exists(FullPath));

            new DaoFactory(Factory());

            using (SqlCeConnection connection = Open())
            {
                // A fresh schema has no events.
                Assert.Equal(0, Count(connection, "ca_evento"));
                // Rows are written by position, so the columns keep the schema's order.
                var command = new SqlCeCommand("ca_localidad", connection) { CommandType = CommandType.TableDirect, IndexName = "PK_ca_localidad" };
                using (SqlCeResultSet seats = command.ExecuteResultSet(ResultSetOptions.Updatable))
                {
                    // idLocalidad is the first column and updateR2 is at ordinal 12, the last of
                    // 13. Moving either one would break the positional writes.
                    Assert.Equal(0, seats.GetOrdinal("idLocalidad"));
                    Assert.Equal(12, seats.GetOrdinal("updateR2"));
                }
            }
        }

        [Fact]
        public void Create_LeavesAnExistingDatabase()
        {
            Factory(new AddDataInitializer()).Create();

            // A second Create with no initializers must leave the six seats that
            // AddDataInitializer wrote.
            Factory().Create();

            using (SqlCeConnection connection = Open())
                Assert.Equal(6, Count(connection, "ca_localidad"));
        }

        [Fact]
        public void Create_RunsTheInitializersInOrder_ClearThenAddLeavesExactlyTheKnownData()
        {
            Factory(new AddDataInitializer()).Create();
            using (SqlCeConnection connection = Open())
            using (var command = new SqlCeCommand("INSERT INTO ca_evento (idEvento, idSesion) VALUES (@idEvento, @idSesion)", connection))
            {
                // An extra event, 102, is added so the clearing can be seen.
                command.Parameters.Add("@idEvento", 102);
                command.Parameters.Add("@idSesion", 3001);
                command.ExecuteNonQuery();
            }

            // Clear runs before Add. The extra row is gone and Add's rows are back exactly once: 1
            // event, 2 access points, 6 seats and 2 register rows.
            Factory(new ClearDataInitializer(), new AddDataInitializer()).Create();

            using (SqlCeConnection connection = Open())
            {
                Assert.Equal(1, Count(connection, "ca_evento"));
                Assert.Equal(2, Count(connection, "ca_puntoAcceso"));
                Assert.Equal(6, Count(connection, "ca_localidad"));
                Assert.Equal(2, Count(connection, "ca_registro"));
            }
        }

        [Fact]
        public void EventDao_FindAll_ReadsTheEvents()
        {
            Factory(new AddDataInitializer()).Create();

            // FindAll returns a result set on the caller's connection, so both are disposed
            // together here.
            using (SqlCeConnection connection = Open())
            using (SqlCeResultSet events = EventDao.FindAll(connection))
            {
                Assert.True(events.HasRows);
                Assert.True(events.ReadFirst());
                Assert.Equal(2001, events.GetInt32(events.GetOrdinal("idSesion")));
                Assert.Equal("Concierto de Primavera", events.GetString(events.GetOrdinal("tituloEvento")));
                // There is exactly one event, so a second Read returns false.
                Assert.False(events.Read());
            }
        }
    }
}
