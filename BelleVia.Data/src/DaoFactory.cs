namespace BelleVia.Data
{
    public class DaoFactory : IDaoFactory
    {
        /// <summary>
        /// Made at start, so the database exists (created and initialized) before any screen
        /// opens a connection to it.
        /// </summary>
        public DaoFactory(IDataStoreFactory dataStoreFactory)
        {
            dataStoreFactory.Create();
        }
    }
}
