namespace BelleVia.Localization
{
    public interface ILocalizableResource
    {
        /// <summary>
        /// The text of a key in the current culture; a missing key gives null when returnNull is
        /// set, otherwise the key itself.
        /// </summary>
        string GetString(string name, bool returnNull = false);
    }

    public interface ILocalizableResourceFactory
    {
        ILocalizableResource Create<T>();
    }
}
