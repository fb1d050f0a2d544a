/*
 * Supplies a FakeRestClient each time a REST client is requested.
 */
namespace BelleVia
{
    public class FakeRestClientFactory : IRestClientFactory
    {
        public FakeRestClientFactory()
        {
        }

        public IRestClient Create()
        {
            return new FakeRestClient();
        }
    }
}
