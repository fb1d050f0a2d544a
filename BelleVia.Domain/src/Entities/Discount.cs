/*
 * Maps the ca_descuento table to a discount with an id, an optional name of up to 40 characters
 * and a byte validation value.
 */
using OpenNETCF.ORM;
using System.Data;

namespace BelleVia.Domain.Entities
{
    [Entity(NameInStore = "ca_descuento", KeyScheme = KeyScheme.None)]
    public class Discount
    {
        [Field(IsPrimaryKey = false, FieldName = "idDescuento", DataType = DbType.Int32, AllowsNulls = false, Precision = 10)]
        public int Id { get; set; }

        [Field(FieldName = "nombre", DataType = DbType.String, AllowsNulls = true, Length = 40)]
        public string Name { get; set; }

        /// <summary>
        /// Precision 3 is enough for the byte range 0 to 255.
        /// </summary>
        [Field(FieldName = "validacion", DataType = DbType.Byte, AllowsNulls = true, Precision = 3)]
        public byte Validation { get; set; }

        public Discount(){}
    }
}
