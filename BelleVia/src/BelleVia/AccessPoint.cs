/*
 * Holds an access point's identifier and name, plus the event and session it belongs to. The
 * properties can be filled by the four-argument constructor or set one by one after the empty one.
 */
namespace BelleVia
{
    internal class AccessPoint //Punto de Acceso
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int EventId { get; set; }
        public int SessionId { get; set; }

        public AccessPoint()
        {
        }
        public AccessPoint(int id, string name, int eventId, int sessionId)
        {
            this.Id = id;
            this.Name = name;
            this.EventId = eventId;
            this.SessionId = sessionId;
        }
    }
}
