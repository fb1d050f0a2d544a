/*
 * Read-only access to the settings sections plus Save to write them to a named file;
 * ApplicationConfigurationFile implements it and also provides Load.
 */
namespace BelleVia.Configuration
{
    public interface IApplicationConfiguration
    {
        RestApiConfigurationElement RestApi { get; }
        LocalAuthenticationConfigurationElement LocalAuthentication { get; }
        SynchronizationConfigurationElement Synchronization { get; }
        GlobalizationConfigurationElement Globalization { get; }
        ConnectionConfigurationElement Connection { get; }
        DatabaseConfigurationElement Database { get; }
        void Save(string fileName);
    }
}
