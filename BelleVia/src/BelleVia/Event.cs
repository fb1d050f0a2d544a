/*
 * Holds one event session as plain settable values, filled either one property at a time or all at
 * once through the five-argument constructor.
 */
namespace BelleVia
{
    internal class Event
    {
        public int Id { get; set; }
        public int SessionId { get; set; }
        public string SessionDate { get; set; }
        public string EventTitle { get; set; }
        public string SessionName { get; set; }

        /// <summary>
        /// Leaves every property at its default, which is zero or null.
        /// </summary>
        public Event() { }
        /// <summary>
        /// SessionDate is stored as the given string and never parsed.
        /// </summary>
        public Event(int id, int sessionId, string sessionDate, string eventTitle, string sessionName)
        {
            this.Id = id;
            this.SessionId = sessionId;
            this.SessionDate = sessionDate;
            this.EventTitle = eventTitle;
            this.SessionName = sessionName;
        }
    }
}
