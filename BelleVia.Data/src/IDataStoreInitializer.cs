using System.Data.SqlServerCe;

namespace BelleVia.Data
{
    /// <summary>
    /// A step run on the database when the data store factory first opens it.
    /// </summary>
    public interface IDataStoreInitializer
    {
        void Initialize(SqlCeConnection connection);
    }
}
