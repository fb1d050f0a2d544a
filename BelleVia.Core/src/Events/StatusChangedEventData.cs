/*
 * Status event payload carrying a StatusTypes value through the EventData base.
 */
namespace BelleVia.Events
{
    public class StatusChangedEventData : EventData<StatusTypes>
    {
        public StatusChangedEventData(StatusTypes status) : base(status)
        {
        }
    }
}
