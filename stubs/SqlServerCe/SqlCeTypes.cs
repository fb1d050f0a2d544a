// Stand-in for SQL Server Compact's option enums and SqlCeException (SQLite errors come wrapped
// in it).
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Every result set here reads its rows when it opens, so Scrollable, Sensitive and
    /// Insensitive change nothing; only Updatable allows writes.
    /// </summary>
    [Flags]
    public enum ResultSetOptions
    {
        None = 0,
        Updatable = 1,
        Scrollable = 2,
        Sensitive = 4,
        Insensitive = 8
    }

    public enum DbSeekOptions
    {
        FirstEqual,
        LastEqual
    }

    public enum DbInsertOptions
    {
        KeepCurrentPosition
    }

    public sealed class SqlCeException : DbException
    {
        internal SqlCeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        internal static T Wrap<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (SqliteException e)
            {
                throw new SqlCeException(e.Message, e);
            }
        }
    }
}
