namespace BelleVia.Data
{
    /// <summary>
    /// Bound for the views' context. The DAOs themselves (EventDao) work on a caller's connection.
    /// </summary>
    public interface IDaoFactory
    {
    }
}
