/*
 * Holds the program's six settings sections and moves them between memory and an XML file whose
 * root element is BelleVia. ApplicationEnvironment.QualifyPath places that file in the program's
 * directory. Load deserializes a separate instance and copies each section into this one, so code
 * holding a reference to this object sees the loaded values. Save writes this instance's current
 * sections over the file.
 */
using System.IO;
using System.Xml.Serialization;

namespace BelleVia.Configuration
{
    /// <summary>
    /// The program's settings, read from and written to an XML file next to the executable.
    /// </summary>
    [XmlRoot("BelleVia")]
    public class ApplicationConfigurationFile : IApplicationConfiguration
    {
        /// <summary>
        /// Built once for the type and shared by Load and Save on every instance.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ApplicationConfigurationFile));

        public RestApiConfigurationElement RestApi { get; set; }
        public LocalAuthenticationConfigurationElement LocalAuthentication { get; set; }
        public SynchronizationConfigurationElement Synchronization { get; set; }
        public GlobalizationConfigurationElement Globalization { get; set; }
        public ConnectionConfigurationElement Connection { get; set; }
        public DatabaseConfigurationElement Database { get; set; }

        public void Load(string fileName)
        {
            using (var stream = File.OpenRead(ApplicationEnvironment.QualifyPath(fileName)))
            {
                // A section whose element is absent from the XML stays null on the loaded instance
                // and is copied here as null.
                var loaded = (ApplicationConfigurationFile)Serializer.Deserialize(stream);
                RestApi = loaded.RestApi;
                LocalAuthentication = loaded.LocalAuthentication;
                Synchronization = loaded.Synchronization;
                Globalization = loaded.Globalization;
                Connection = loaded.Connection;
                Database = loaded.Database;
            }
        }

        public void Save(string fileName)
        {
            // File.Create truncates an existing file, so the old contents are replaced and not
            // merged.
            using (var stream = File.Create(ApplicationEnvironment.QualifyPath(fileName)))
            {
                Serializer.Serialize(stream, this);
            }
        }
    }
}
