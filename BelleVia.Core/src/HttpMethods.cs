/*
 * HTTP verbs a REST call can name, plus LIST and UNKNOWN members.
 */
namespace BelleVia
{
    public enum HttpMethods
    {
        GET,
        PUT,
        POST,
        DELETE,
        HEAD,
        OPTIONS,
        LIST,
        UNKNOWN
    }
}
