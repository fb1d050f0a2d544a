// Stand-in for SQL Server Compact's SqlCeResultSet, SqlCeUpdatableRecord and ResultSetView.
// The rows are read into memory when the set opens (an insensitive cursor); when the set comes
// from one table, each row keeps its SQLite rowid, and Update/Insert write through to the table.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeResultSet : IDisposable
    {
        private readonly SqliteConnection _connection;
        private readonly string _table;
        private readonly string[] _indexColumns;
        private readonly bool _updatable;
        private readonly string[] _columns;
        private readonly List<Row> _rows = new List<Row>();
        private ResultSetView _view;
        private int _position = -1;

        /// <summary>
        /// With a table, the command's first column is the rowid; indexColumns are those of the
        /// command's IndexName, or null.
        /// </summary>
        internal SqlCeResultSet(SqliteConnection connection, string table, string[] indexColumns, SqliteCommand command, ResultSetOptions options)
        {
            _connection = connection;
            _table = table;
            _indexColumns = indexColumns;
            // Only the Updatable flag is read. Scrollable and Sensitive are ignored, so the set
            // never sees rows that other commands change after it opens, as a Sensitive SQL Server
            // Compact result set would.
            _updatable = (options & ResultSetOptions.Updatable) != 0;
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                int first = FirstColumn;
                _columns = new string[reader.FieldCount - first];
                for (int i = 0; i < _columns.Length; i++)
                    _columns[i] = reader.GetName(i + first);
                while (reader.Read())
                    _rows.Add(ReadRow(reader));
            }
        }

        public bool HasRows
        {
            get { return _rows.Count > 0; }
        }

        public ResultSetView ResultSetView
        {
            get { return _view ?? (_view = new ResultSetView(_rows)); }
        }

        public bool Read()
        {
            if (_position < _rows.Count)
                _position++;
            return _position < _rows.Count;
        }

        public bool ReadFirst()
        {
            _position = 0;
            return _rows.Count > 0;
        }

        public int GetOrdinal(string name)
        {
            int ordinal = Array.FindIndex(_columns, c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase));
            if (ordinal < 0)
                throw new IndexOutOfRangeException(name);
            return ordinal;
        }

        /// <summary>DBNull.Value for NULL.</summary>
        public object GetValue(int ordinal)
        {
            return Current.Values[ordinal];
        }

        public string GetString(int ordinal)
        {
            object value = NotNull(ordinal);
            // Any non-NULL value is turned into text here. SQL Server Compact's GetString does no
            // conversion and throws InvalidCastException unless the column holds a string.
            return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public int GetInt32(int ordinal)
        {
            // Whatever is stored gets converted, so a text column holding "42" gives 42. SQL
            // Server Compact needs an int column and throws InvalidCastException otherwise.
            return Convert.ToInt32(NotNull(ordinal), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Looks for the row whose index columns (the first index.Length of them) equal the
        /// values given; on success the next Read() moves onto it.
        /// </summary>
        public bool Seek(DbSeekOptions options, params object[] index)
        {
            if (_indexColumns == null)
                throw new InvalidOperationException("Seek needs a TableDirect command with IndexName.");
            if (index.Length == 0 || index.Length > _indexColumns.Length)
                throw new ArgumentException("The index " + string.Join(", ", _indexColumns) + " does not take " + index.Length + " values.");
            int found = -1;
            // Every option but LastEqual acts as FirstEqual, and only exact matches count. So
            // BeforeEqual, AfterEqual, Before and After never settle on a neighbouring row as they
            // do in SQL Server Compact.
            for (int r = 0; r < _rows.Count && (found < 0 || options == DbSeekOptions.LastEqual); r++)
            {
                bool equal = true;
                for (int k = 0; k < index.Length && equal; k++)
                    equal = SameValue(_rows[r].Values[GetOrdinal(_indexColumns[k])], index[k]);
                if (equal)
                    found = r;
            }
            if (found < 0)
                return false;
            _position = found - 1;
            return true;
        }

        public void SetInt32(int ordinal, int value)
        {
            Writable(Current).Set(ordinal, value);
        }

        public void SetString(int ordinal, string value)
        {
            Writable(Current).Set(ordinal, value);
        }

        /// <summary>Sets the first values.Length columns of the current row; null is NULL.</summary>
        public int SetValues(params object[] values)
        {
            return Writable(Current).SetValues(values);
        }

        /// <summary>Writes the columns set since the last Update back to the current row.</summary>
        public void Update()
        {
            Row row = Writable(Current);
            var assignments = new List<string>();
            var command = new SqliteCommand { Connection = _connection };
            for (int i = 0; i < _columns.Length; i++)
            {
                if (!row.Changed[i])
                    continue;
                assignments.Add(SqlCeCommand.Quote(_columns[i]) + " = @p" + i);
                command.Parameters.Add(new SqliteParameter("@p" + i, row.Values[i]));
            }
            if (assignments.Count == 0)
                return;
            command.CommandText = "UPDATE " + SqlCeCommand.Quote(_table) + " SET " + string.Join(", ", assignments) + " WHERE rowid = @rowid";
            command.Parameters.Add(new SqliteParameter("@rowid", row.RowId));
            SqlCeException.Wrap(() =>
            {
                using (command)
                    return command.ExecuteNonQuery();
            });
            Array.Clear(row.Changed, 0, row.Changed.Length);
        }

        public SqlCeUpdatableRecord CreateRecord()
        {
            return new SqlCeUpdatableRecord(Writable(new Row(_columns.Length)));
        }

        public void Insert(SqlCeUpdatableRecord record)
        {
            Insert(record, DbInsertOptions.KeepCurrentPosition);
        }

        /// <summary>
        /// Inserts the columns the record set (the others take their defaults) and adds the new
        /// row, as stored, to this set; the current row stays where it was.
        /// </summary>
        public void Insert(SqlCeUpdatableRecord record, DbInsertOptions options)
        {
            // options is never read, so DbInsertOptions.PositionOnInsertedRow does not move onto
            // the new row as it does in SQL Server Compact.
            Row values = Writable(record.Row);
            var columns = new List<string>();
            var names = new List<string>();
            var command = new SqliteCommand { Connection = _connection };
            for (int i = 0; i < _columns.Length; i++)
            {
                if (!values.Changed[i])
                    continue;
                columns.Add(SqlCeCommand.Quote(_columns[i]));
                names.Add("@p" + i);
                command.Parameters.Add(new SqliteParameter("@p" + i, values.Values[i]));
            }
            command.CommandText = "INSERT INTO " + SqlCeCommand.Quote(_table) + (columns.Count == 0
                ? " DEFAULT VALUES"
                : " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", names) + ")");
            SqlCeException.Wrap(() =>
            {
                using (command)
                    command.ExecuteNonQuery();
                using (var select = new SqliteCommand("SELECT rowid, * FROM " + SqlCeCommand.Quote(_table) + " WHERE rowid = last_insert_rowid()", _connection))
                using (SqliteDataReader reader = select.ExecuteReader())
                    while (reader.Read())
                        _rows.Add(ReadRow(reader));
                return 0;
            });
        }

        public void Dispose()
        {
            _rows.Clear();
            _position = -1;
        }

        private int FirstColumn
        {
            get { return _table == null ? 0 : 1; }
        }

        private Row Current
        {
            get
            {
                if (_position < 0 || _position >= _rows.Count)
                    throw new InvalidOperationException("There is no current row.");
                return _rows[_position];
            }
        }

        private Row Writable(Row row)
        {
            if (!_updatable || _table == null)
                throw new InvalidOperationException("The result set is not updatable.");
            return row;
        }

        private object NotNull(int ordinal)
        {
            object value = GetValue(ordinal);
            if (value == DBNull.Value)
                throw new SqlNullValueException();
            return value;
        }

        private Row ReadRow(SqliteDataReader reader)
        {
            int first = FirstColumn;
            var row = new Row(_columns.Length);
            if (first > 0)
                row.RowId = Convert.ToInt64(reader.GetValue(0), CultureInfo.InvariantCulture);
            for (int i = 0; i < _columns.Length; i++)
                row.Values[i] = reader.GetValue(i + first);
            return row;
        }

        /// <summary>Numbers compare by value, anything else as text (SQLite's binary collation).</summary>
        private static bool SameValue(object stored, object wanted)
        {
            if (stored == DBNull.Value || wanted == null || wanted == DBNull.Value)
                return stored == DBNull.Value && (wanted == null || wanted == DBNull.Value);
            // Only whole-number types compare as numbers. A decimal 1.50m sought against a stored
            // REAL 1.5 compares the texts "1.50" and "1.5" and fails, where SQL Server Compact
            // compares the typed values.
            if (IsInteger(stored) && IsInteger(wanted))
                return Convert.ToInt64(stored, CultureInfo.InvariantCulture) == Convert.ToInt64(wanted, CultureInfo.InvariantCulture);
            return string.Equals(Convert.ToString(stored, CultureInfo.InvariantCulture), Convert.ToString(wanted, CultureInfo.InvariantCulture), StringComparison.Ordinal);
        }

        private static bool IsInteger(object value)
        {
            return value is int || value is long || value is short || value is byte;
        }
    }

    /// <summary>One row's values, and which of them were set since it was read or created.</summary>
    internal sealed class Row
    {
        public Row(int fieldCount)
        {
            Values = new object[fieldCount];
            for (int i = 0; i < fieldCount; i++)
                Values[i] = DBNull.Value;
            Changed = new bool[fieldCount];
        }

        public long RowId;
        public readonly object[] Values;
        public readonly bool[] Changed;

        public void Set(int ordinal, object value)
        {
            Values[ordinal] = value ?? DBNull.Value;
            Changed[ordinal] = true;
        }

        public int SetValues(object[] values)
        {
            if (values.Length > Values.Length)
                throw new ArgumentException(values.Length + " values for " + Values.Length + " columns.");
            for (int i = 0; i < values.Length; i++)
                Set(i, values[i]);
            return values.Length;
        }
    }

    public sealed class SqlCeUpdatableRecord
    {
        internal SqlCeUpdatableRecord(Row row)
        {
            Row = row;
        }

        internal Row Row { get; private set; }

        public void SetInt32(int ordinal, int value)
        {
            Row.Set(ordinal, value);
        }

        public void SetString(int ordinal, string value)
        {
            Row.Set(ordinal, value);
        }

        /// <summary>Sets the first values.Length columns; null is NULL.</summary>
        public int SetValues(params object[] values)
        {
            return Row.SetValues(values);
        }
    }

    /// <summary>The rows of a result set as a read-only list; each item is the row's values.</summary>
    public sealed class ResultSetView : IBindingList
    {
        private readonly List<Row> _rows;

        internal ResultSetView(List<Row> rows)
        {
            _rows = rows;
        }

        public int Count
        {
            get { return _rows.Count; }
        }

        object IList.this[int index]
        {
            get { return _rows[index].Values; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsReadOnly { get { return true; } }
        bool IList.IsFixedSize { get { return true; } }
        object ICollection.SyncRoot { get { return _rows; } }
        bool ICollection.IsSynchronized { get { return false; } }
        bool IBindingList.AllowNew { get { return false; } }
        bool IBindingList.AllowEdit { get { return false; } }
        bool IBindingList.AllowRemove { get { return false; } }
        bool IBindingList.SupportsChangeNotification { get { return false; } }
        bool IBindingList.SupportsSearching { get { return false; } }
        bool IBindingList.SupportsSorting { get { return false; } }
        bool IBindingList.IsSorted { get { return false; } }
        PropertyDescriptor IBindingList.SortProperty { get { return null; } }
        ListSortDirection IBindingList.SortDirection { get { return ListSortDirection.Ascending; } }

        event ListChangedEventHandler IBindingList.ListChanged { add { } remove { } }

        public IEnumerator GetEnumerator()
        {
            foreach (Row row in _rows)
                yield return row.Values;
        }

        void ICollection.CopyTo(Array array, int index)
        {
            foreach (Row row in _rows)
                array.SetValue(row.Values, index++);
        }

        bool IList.Contains(object value) { return ((IList)this).IndexOf(value) >= 0; }
        int IList.IndexOf(object value) { return _rows.FindIndex(r => r.Values == value); }
        int IList.Add(object value) { throw new NotSupportedException(); }
        void IList.Clear() { throw new NotSupportedException(); }
        void IList.Insert(int index, object value) { throw new NotSupportedException(); }
        void IList.Remove(object value) { throw new NotSupportedException(); }
        void IList.RemoveAt(int index) { throw new NotSupportedException(); }
        object IBindingList.AddNew() { throw new NotSupportedException(); }
        void IBindingList.AddIndex(PropertyDescriptor property) { throw new NotSupportedException(); }
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) { throw new NotSupportedException(); }
        int IBindingList.Find(PropertyDescriptor property, object key) { throw new NotSupportedException(); }
        void IBindingList.RemoveIndex(PropertyDescriptor property) { throw new NotSupportedException(); }
        void IBindingList.RemoveSort() { throw new NotSupportedException(); }
    }
}
