/*
 * Connection and run states, where Connecting has the same value as Executing and Disconnected the
 * same as Disconected.
 */
namespace BelleVia.Events
{
    public enum StatusTypes
    {
        Connected,
        Executing,
        Disconected,
        Stopped,
        Connecting = Executing,
        Disconnected = Disconected
    }
}
