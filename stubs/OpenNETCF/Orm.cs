// Stand-in for OpenNETCF.ORM: the attributes the entities carry and the SQL Server CE data
// store base class, with only the members this program uses.
using System;
using System.Data;

namespace OpenNETCF.ORM
{
    public enum KeyScheme
    {
        None,
        Identity,
        GUID
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class EntityAttribute : Attribute
    {
        public string NameInStore { get; set; }
        public KeyScheme KeyScheme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FieldAttribute : Attribute
    {
        public string FieldName { get; set; }
        public bool IsPrimaryKey { get; set; }
        public DbType DataType { get; set; }
        public bool AllowsNulls { get; set; }
        public int Length { get; set; }
        public int Precision { get; set; }
        public object DefaultValue { get; set; }
    }

    public class SqlCeDataStore
    {
        /// <summary>
        /// This list has nineteen words only, while SQL Server Compact reserves many more, such as
        /// DROP and JOIN.
        /// </summary>
        private static readonly string[] DefaultReservedWords =
        {
            "ADD", "ALL", "AND", "AS", "BY", "COUNT", "CREATE", "DELETE", "FROM", "GROUP",
            "INDEX", "INSERT", "KEY", "ORDER", "SELECT", "TABLE", "UPDATE", "VALUES", "WHERE"
        };

        public string FileName { get; private set; }
        public string Password { get; private set; }

        protected SqlCeDataStore()
        {
        }

        public SqlCeDataStore(string fileName)
            : this(fileName, null)
        {
        }

        public SqlCeDataStore(string fileName, string password)
        {
            FileName = fileName;
            Password = password;
        }

        protected virtual string[] ReservedWords
        {
            get { return DefaultReservedWords; }
        }
    }
}
