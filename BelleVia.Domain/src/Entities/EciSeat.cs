/*
 * Maps the ca_eci table, pairing a session id with an EciSessionId and a count for that pair.
 */
using OpenNETCF.ORM;
using System.Data;

namespace BelleVia.Domain.Entities
{
    [Entity(NameInStore = "ca_eci", KeyScheme = KeyScheme.None)]
    public class EciSeat
    {
        [Field(IsPrimaryKey = false, FieldName = "idSesion", DataType = DbType.Int32, AllowsNulls = false, Precision = 10)]
        public int SessionId { get; set; }

        [Field(IsPrimaryKey = false, FieldName = "idSesionEci", DataType = DbType.Int32, AllowsNulls = false, Precision = 10)]
        public int EciSessionId { get; set; }

        /// <summary>
        /// The store defaults this column to 0, and the non-nullable int property also starts at 0
        /// on a new instance.
        /// </summary>
        [Field(FieldName = "count", DataType = DbType.Int32, AllowsNulls = true, Precision = 10, DefaultValue = 0)]
        public int Count { get; set; }
        
        public EciSeat() {}
    }
}
