/*
 * Maps one row of the ca_localidad store table to a Seat object through OpenNETCF.ORM attributes,
 * each property giving its column name, database type, nullability and size. With KeyScheme.None
 * and IsPrimaryKey = false on TicketCode, no field is declared as the key.
 */
using System;
using System.Data;
using OpenNETCF.ORM;

namespace BelleVia.Domain.Entities
{
    [Entity(NameInStore = "ca_localidad", KeyScheme = KeyScheme.None)]
    public class Seat
    {
        /// <summary>
        /// TicketCode is the only column declared non-nullable, holding text of up to 40
        /// characters.
        /// </summary>
        [Field(FieldName = "idLocalidad", DataType = DbType.String, AllowsNulls = false, Length = 40, IsPrimaryKey = false)]
        public string TicketCode { get; set; }
        [Field(FieldName = "nombreSector", DataType = DbType.String, AllowsNulls = true, Length = 40)]
        public string Sector { get; set; }
        [Field(FieldName = "fila", DataType = DbType.String, AllowsNulls = true, Length = 40)]
        public string Row { get; set; }
        [Field(FieldName = "columna", DataType = DbType.String, AllowsNulls = true, Length = 40)]
        public string Column { get; set; }
        [Field(FieldName = "estado", DataType = DbType.Int32, AllowsNulls = true, Precision = 10)]
        public int? Status { get; set; }
        /// <summary>
        /// The update time is stored as text of up to 40 characters rather than as a date type, so
        /// any date format or parsing is left to the code that reads or writes it.
        /// </summary>
        [Field(FieldName = "fechaActualizacion", DataType = DbType.String, AllowsNulls = true, Length = 40)]
        public string LastUpdate { get; set; }
        [Field(FieldName = "terminalAct", DataType = DbType.String, AllowsNulls = true, Length = 40)]
        public string DeviceId { get; set; }
        /// <summary>
        /// DefaultValue = 0 is declared for the column, while the nullable property itself is null
        /// on a newly created object.
        /// </summary>
        [Field(FieldName = "updateR2", DataType = DbType.Int32, AllowsNulls = true, Precision = 10, DefaultValue=0)]
        public int? updateR2 { get; set; }
        /// <summary>
        /// This and the following ids are nullable ints, so a row can exist without an access
        /// point, event, session, promotion or discount.
        /// </summary>
        [Field(FieldName = "idPuntoAcceso", DataType = DbType.Int32, AllowsNulls = true, Precision = 10)]
        public int? AccesPointId { get; set; }
        [Field(FieldName = "idEvento", DataType = DbType.Int32, AllowsNulls = true, Precision = 10)]
        public int? EventId { get; set; }
        [Field(FieldName = "idSesion", DataType = DbType.Int32, AllowsNulls = true, Precision = 10)]
        public int? SessionId { get; set; }
        [Field(FieldName = "idPromocion", DataType = DbType.Int32, AllowsNulls = true, Precision = 10)]
        public int? PromotionId { get; set; }
        [Field(FieldName = "idDescuento", DataType = DbType.Int32, AllowsNulls = true, Precision = 10)]
        public int? DiscountId { get; set; }
    }
}
