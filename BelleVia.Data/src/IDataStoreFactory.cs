using OpenNETCF.ORM;

namespace BelleVia.Data
{
    public interface IDataStoreFactory
    {
        /// <summary>
        /// The program's data store. The first call creates the database when its file is
        /// missing and runs the initializers.
        /// </summary>
        SqlCeDataStore Create();
    }
}
