/*
 * Maps the ca_promocion table to a promotion with an id, an optional name of up to 40 characters
 * and a byte validation value, the same shape as the discount mapping.
 */
using OpenNETCF.ORM;
using System.Data;

namespace BelleVia.Domain.Entities
{
    [Entity(NameInStore = "ca_promocion", KeyScheme = KeyScheme.None)]
    public class Promotion
    {
        [Field(IsPrimaryKey = false, FieldName = "idPromocion", DataType = DbType.Int32, AllowsNulls = false, Precision = 10)]
        public int Id { get; set; }

        [Field(FieldName = "nombre", DataType = DbType.String, AllowsNulls = true, Length = 40)]
        public string Name { get; set; }

        [Field(FieldName = "validacion", DataType = DbType.Byte, AllowsNulls = true, Precision = 3)]
        public byte Validation { get; set; }

        public Promotion(){}
    }
}
