/*
 * Maps the ca_evento table, where each row holds an event's id and title together with one
 * session's id, date and name, so event and session data share a row.
 */
using OpenNETCF.ORM;
using System.Data;

namespace BelleVia.Domain.Entities
{
    [Entity(NameInStore = "ca_evento", KeyScheme = KeyScheme.None)]
    public class Event
    {
        [Field(IsPrimaryKey = false, FieldName = "idEvento", DataType = DbType.Int32, AllowsNulls = false, Precision = 10)]
        public int Id { get; set; }

        [Field(FieldName = "tituloEvento", DataType = DbType.String, AllowsNulls = true, Length = 50)]
        public string EventTitle { get; set; }

        [Field(IsPrimaryKey = false, FieldName = "idSesion", DataType = DbType.Int32, AllowsNulls = false, Precision = 10)]
        public int SessionId { get; set; }

        /// <summary>
        /// The session date is stored and exposed as text of up to 40 characters, not as a date
        /// type, so callers must parse it themselves.
        /// </summary>
        [Field(FieldName = "fechaSesion", DataType = DbType.String, AllowsNulls = true, Length = 40)]
        public string SessionDate { get; set; }

        [Field(FieldName = "nombreSesion", DataType = DbType.String, AllowsNulls = true, Length = 50)]
        public string SessionName { get; set; }

        public Event() {}
    }
}
