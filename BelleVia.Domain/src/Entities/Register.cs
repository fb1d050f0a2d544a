/*
 * Maps the ca_registro table to a record with an id, a name of up to 200 characters and a date
 * held as text of up to 40 characters.
 */
using OpenNETCF.ORM;
using System.Data;

namespace BelleVia.Domain.Entities
{
    [Entity(NameInStore = "ca_registro", KeyScheme = KeyScheme.None)]
    public class Register
    {
        [Field(IsPrimaryKey = false, FieldName = "idRegistro", DataType = DbType.Int32, AllowsNulls = false, Precision = 10)]
        public int Id { get; set; }

        [Field(FieldName = "nombre", DataType = DbType.String, AllowsNulls = true, Length = 200)]
        public string Name { get; set; }

        [Field(FieldName = "fecha", DataType = DbType.String, AllowsNulls = true, Length = 40)]
        public string Date { get; set; }

        public Register(){}
    }
}
