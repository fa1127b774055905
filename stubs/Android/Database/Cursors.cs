// Stands in for Android.Database.ICursor, MatrixCursor and MergeCursor (Mono.Android): tables of rows read
// through a cursor. MatrixCursor keeps its rows in memory.
using System;
using System.Collections.Generic;

namespace Android.Database
{
    /// <summary>
    /// Read access to the rows of a query result.
    /// </summary>
    public interface ICursor : Android.Runtime.IJavaObject
    {
        int Count { get; }

        bool MoveToPosition(int position);

        /// <summary>
        /// The index of a column by name, or -1.
        /// </summary>
        int GetColumnIndex(string columnName);

        /// <summary>
        /// The value of a column of the current row as text (null for a null value).
        /// </summary>
        string GetString(int columnIndex);
    }

    /// <summary>
    /// A cursor over rows added in memory.
    /// </summary>
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] _columns;
        readonly List<Java.Lang.Object[]> _rows = new List<Java.Lang.Object[]>();

        public MatrixCursor(string[] columnNames)
        {
            _columns = columnNames;
        }

        public int Count => _rows.Count;

        int Position { get; set; } = -1;

        /// <summary>
        /// Adds a row; it must have a value for every column.
        /// </summary>
        public void AddRow(Java.Lang.Object[] columnValues)
        {
            if (columnValues.Length != _columns.Length)
            {
                throw new ArgumentException("columnNames.length = " + _columns.Length + ", columnValues.length = " + columnValues.Length);
            }

            _rows.Add((Java.Lang.Object[])columnValues.Clone());
        }

        public bool MoveToPosition(int position)
        {
            Position = Math.Max(-1, Math.Min(position, _rows.Count));
            return Position >= 0 && Position < _rows.Count;
        }

        public int GetColumnIndex(string columnName)
        {
            return Array.IndexOf(_columns, columnName);
        }

        public string GetString(int columnIndex)
        {
            if (Position < 0 || Position >= _rows.Count)
            {
                throw new InvalidOperationException("Index " + Position + " requested, with a size of " + _rows.Count);
            }

            return _rows[Position][columnIndex]?.ToString();
        }
    }

    /// <summary>
    /// A cursor over several cursors in turn (the app names it only in a using alias).
    /// </summary>
    public class MergeCursor : Java.Lang.Object
    {
        MergeCursor()
        {
        }
    }
}
