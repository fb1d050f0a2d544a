/*
 * Creates REST clients bound to the endpoint for the current environment. Create looks up the
 * endpoint whose name matches the profile cache's Environment and stores it in the
 * RestClientContext. If no endpoint matches, the endpoint already in the context stays. Each
 * client receives the same context instance, so this write also changes the endpoint seen by
 * clients created earlier from this factory.
 */
using BelleVia.Configuration;
using BelleVia.Events;

namespace BelleVia
{
    public class RestClientFactory : IRestClientFactory
    {
        private readonly IApplicationConfiguration _applicationConfiguration;
        private readonly IApplicationProfileCache _applicationProfileCache;
        private readonly IDeviceService _deviceService;
        private readonly RestClientContext _context;
        private readonly IEventBus _eventBus;

        public RestClientFactory(IApplicationConfiguration applicationConfiguration,
                                 IApplicationProfileCache applicationProfileCache,
                                 IDeviceService deviceService,
                                 IEventBus eventBus,
                                 RestClientContext context)
        {
            _applicationConfiguration = applicationConfiguration;
            _applicationProfileCache = applicationProfileCache;
            _deviceService = deviceService;
            _context = context;
            _eventBus = eventBus;
        }

        public IRestClient Create()
        {
            RestApiEndpointConfigurationElement endpoint;
            if (_applicationConfiguration.RestApi.Endpoints.TryGetByName(_applicationProfileCache.Environment, out endpoint))
                _context.Endpoint = endpoint;

            return new RestClient(_applicationConfiguration, _deviceService, _eventBus, _context);
        }
    }
}
