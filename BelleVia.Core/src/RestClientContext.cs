/*
 * Mutable holder for the endpoint configuration and credentials a REST client needs; each property
 * only wraps its private field with no checks, so it stays null until assigned.
 */
using BelleVia.Configuration;

namespace BelleVia
{
    public class RestClientContext
    {
        private RestApiEndpointConfigurationElement _endpoint;
        private string _userEntity;
        private string _password;

        public RestApiEndpointConfigurationElement Endpoint { get => _endpoint; set => _endpoint = value; }
        public string UserEntity { get => _userEntity; set => _userEntity = value; }
        public string Password { get => _password; set => _password = value; }
    }
}
