/*
 * Validates a licence key against the REST API. ValidateKey stores the key as the context's
 * Password, which RestClient uses as the HMAC signing key. It then resolves the environment's
 * endpoint, asks the factory for a client and returns that client's validate result, which is "OK"
 * for a 200. The key stays in the context after the call, so later requests through the same
 * context are signed with it.
 */
using BelleVia.Configuration;

namespace BelleVia.Service
{
    public class LicenseService : ILicenseService
    {
        private readonly IApplicationConfiguration _applicationConfiguration;
        private readonly IApplicationProfileCache _applicationProfileCache;
        public LicenseService(IApplicationConfiguration applicationConfiguration, IApplicationProfileCache applicationProfileCache, RestClientContext restClientContext, IRestClientFactory restClientFactory)
        {
            _applicationConfiguration = applicationConfiguration;
            _applicationProfileCache = applicationProfileCache;
            _restClientContext = restClientContext;
            _restClientFactory = restClientFactory;
        }

        public string ValidateKey(string license)
        {
            _restClientContext.Password = license;
            RestApiEndpointConfigurationElement solveEnviromentConfiguration;
            if (_applicationConfiguration.RestApi.Endpoints.TryGetByName(_applicationProfileCache.Environment, out solveEnviromentConfiguration))
                _restClientContext.Endpoint = solveEnviromentConfiguration;

            IRestClient restClient = _restClientFactory.Create();
            var strResponse = restClient.CallRestValidate();

            return strResponse;
        }
        private readonly RestClientContext _restClientContext;
        private readonly IRestClientFactory _restClientFactory;
        
    }
}
