using System.Collections.Generic;
using System.Xml.Serialization;

namespace BelleVia.Configuration
{
    public class RestApiConfigurationElement
    {
        /// <summary>
        /// The path the requests are signed with; each endpoint's Url ends with it.
        /// </summary>
        [XmlAttribute]
        public string Uri { get; set; }

        [XmlArrayItem("Endpoint")]
        public RestApiEndpointConfigurationElementCollection Endpoints { get; set; }
    }

    public class RestApiEndpointConfigurationElement
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Url { get; set; }
    }

    public class RestApiEndpointConfigurationElementCollection : List<RestApiEndpointConfigurationElement>
    {
        public bool TryGetByName(string name, out RestApiEndpointConfigurationElement endpoint)
        {
            endpoint = Find(e => name != null && e.Name == name);
            return endpoint != null;
        }
    }

    public class LocalAuthenticationConfigurationElement
    {
        [XmlAttribute]
        public string Username { get; set; }

        [XmlAttribute]
        public string Password { get; set; }
    }

    public class SynchronizationConfigurationElement
    {
        /// <summary>
        /// Milliseconds between two synchronisation passes.
        /// </summary>
        [XmlAttribute]
        public int TimerPeriod { get; set; }
    }

    public class GlobalizationConfigurationElement
    {
        [XmlAttribute]
        public string CultureName { get; set; }
    }

    /// <summary>
    /// The mobile data connection the terminal brings up at start.
    /// </summary>
    public class ConnectionConfigurationElement
    {
        [XmlAttribute]
        public string AccessPointName { get; set; }

        [XmlAttribute]
        public string EntryName { get; set; }

        [XmlAttribute]
        public string Operator { get; set; }

        /// <summary>
        /// Milliseconds to wait for the connection.
        /// </summary>
        [XmlAttribute]
        public int Timeout { get; set; }
    }

    /// <summary>
    /// The local database, PellavanAC.sdf next to the program.
    /// </summary>
    public class DatabaseConfigurationElement
    {
        [XmlAttribute]
        public string Password { get; set; }
    }
}
