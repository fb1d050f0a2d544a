/*
 * Wraps the OpenNETCF SqlCeDataStore so that COUNT no longer counts as a reserved word, while the
 * constructors pass straight through to the base store.
 */
using System.Linq;
using OpenNETCF.ORM;

namespace BelleVia.Data
{
    public class UnreservedWordsSqlCeDataStore : SqlCeDataStore
    {
        private static string[] _reservedWords;

        protected override string[] ReservedWords
        {
            get
            {
                if (_reservedWords == null)
                {
                    // Matches case-insensitively, so "count" is dropped too; the filtered list is
                    // built once, on first read, and then shared by every instance through the
                    // static field.
                    _reservedWords = base.ReservedWords.Where(r => !string.Equals(r, "COUNT", System.StringComparison.InvariantCultureIgnoreCase)).ToArray();
                }

                return _reservedWords;
            }
        }

        protected UnreservedWordsSqlCeDataStore()
            : base()
        {
        }

        public UnreservedWordsSqlCeDataStore(string fileName)
            : base(fileName)
        {
        }

        public UnreservedWordsSqlCeDataStore(string fileName, string password)
            : base(fileName, password)
        {
        }
    }
}
