/*
 * Maps rows of the ca_puntoAcceso table to objects through OpenNETCF.ORM attributes, tying each
 * access point to an event and a session by their ids.
 */
using OpenNETCF.ORM;
using System.Data;

namespace BelleVia.Domain.Entities
{
    /// <summary>
    /// KeyScheme.None, with no field flagged as primary key, means the ORM generates no key, so Id
    /// comes from the stored data or the caller.
    /// </summary>
    [Entity(NameInStore = "ca_puntoAcceso", KeyScheme = KeyScheme.None)]
    public class AccessPoint
    {
        [Field(IsPrimaryKey = false, FieldName = "idPuntoAcceso", DataType = DbType.Int32, Length = 4, AllowsNulls = false)]
        public int Id { get; set; }

        [Field(IsPrimaryKey = false, FieldName = "nombre", DataType = DbType.String, Length = 40, AllowsNulls = true)]
        public string Name { get; set; }
        
        [Field(IsPrimaryKey = false, FieldName = "idEvento", DataType = DbType.Int32, Length = 4, AllowsNulls = false)]
        public int EventId { get; set; }

        [Field(IsPrimaryKey = false, FieldName = "idSesion", DataType = DbType.Int32, Length = 4, AllowsNulls = false)]
        public int SessionId { get; set; }

        public AccessPoint() {}
        /// <summary>
        /// Copies the four values straight into the properties without checks.
        /// </summary>
        public AccessPoint(int id, string name, int eventId, int sessionId)
        {
            Id = id;
            Name = name;
            EventId = eventId;
            SessionId = sessionId;
        }
    }
}
