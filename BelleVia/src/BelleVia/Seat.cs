/*
 * Holds one seat's whitelist record: ticket code, access point, event, session, status, promotion,
 * discount, sector, row, column and last-update text. The two constructors set only the key and
 * status fields, and the second also sets the update text. All other fields keep their defaults
 * until they are assigned.
 */
using System;

namespace BelleVia
{
  internal class Seat
  {
    public string TicketCode { get; set; }
    public Int32 AccesPointId { get; set; }
    public Int32 Status { get; set; }
    public string LastUpdate { get; set; }
    public Int32 PromotionId { get; set; }
    public Int32 DiscountId { get; set; }
    public string Sector { get; set; }
    public string Row { get; set; }
    public string Column { get; set; }
    public Int32 EventId { get; set; }
    public Int32 SessionId { get; set; }

    public Seat() { }

    /// <summary>
    /// Leaves LastUpdate null, which the parameterized insert in WhitelistUpdater sends as an empty
    /// string.
    /// </summary>
    public Seat(Int32 eventId, Int32 sessionId, Int32 accesPointId, String ticketCode, Int32 status)
     {
        this.EventId = eventId;
        this.SessionId = sessionId;
        this.AccesPointId = accesPointId;
        this.TicketCode = ticketCode;
        this.Status = status;
     }

    public Seat(Int32 eventId, Int32 sessionId, Int32 accesPointId, String ticketCode, Int32 status, String lastUpdate)
    {
        this.EventId = eventId;
        this.SessionId = sessionId;
        this.AccesPointId = accesPointId;
        this.TicketCode = ticketCode;
        this.Status = status;
        this.LastUpdate = lastUpdate;
     }
  }
}
