/*
 * Factory contract whose parameterless Create yields an IRestClient.
 */
using BelleVia.Configuration;

namespace BelleVia
{
    public interface IRestClientFactory
    {
        IRestClient Create();
    }
}
