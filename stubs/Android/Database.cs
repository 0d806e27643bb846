// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.Database: cursors over query results (the content resolver's answers).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Database
{
	/// <summary>A cursor over rows of named columns; starts before the first row.</summary>
	public interface ICursor : Android.Runtime.IJavaObject
	{
		int Count { get; }

		bool MoveToFirst ();

		bool MoveToNext ();

		int GetColumnIndex (string columnName);

		string GetString (int columnIndex);

		long GetLong (int columnIndex);

		void Close ();
	}

	/// <summary>A cursor over rows held in memory.</summary>
	public class MatrixCursor : Java.Lang.Object, ICursor
	{
		readonly string[] columns;
		readonly List<object[]> rows = new List<object[]> ();
		int position = -1;
		bool closed;

		public MatrixCursor (string[] columnNames)
		{
			columns = columnNames.ToArray ();
		}

		public void AddRow (object[] columnValues)
		{
			// A mismatched row throws a .NET ArgumentException here; Android's MatrixCursor throws
			// IllegalArgumentException.
			if (columnValues.Length != columns.Length)
				throw new ArgumentException ("columnNames.length = " + columns.Length + ", columnValues.length = " + columnValues.Length);
			rows.Add (columnValues.ToArray ());
		}

		public int Count {
			get { return rows.Count; }
		}

		bool MoveToPosition (int position)
		{
			if (position >= rows.Count) {
				this.position = rows.Count;
				return false;
			}
			if (position < 0) {
				this.position = -1;
				return false;
			}
			this.position = position;
			return true;
		}

		public bool MoveToFirst ()
		{
			return MoveToPosition (0);
		}

		public bool MoveToNext ()
		{
			return MoveToPosition (position + 1);
		}

		public int GetColumnIndex (string columnName)
		{
			return Array.IndexOf (columns, columnName);
		}

		object Get (int columnIndex)
		{
			if (closed)
				throw new InvalidOperationException ("The cursor is closed");
			// A bad position throws IndexOutOfRangeException here; Android throws
			// CursorIndexOutOfBoundsException.
			if (position < 0 || position >= rows.Count)
				throw new IndexOutOfRangeException ("Index " + position + " requested, with a size of " + rows.Count);
			if (columnIndex < 0 || columnIndex >= columns.Length)
				throw new IndexOutOfRangeException ("Requested column: " + columnIndex + ", # of columns: " + columns.Length);
			return rows [position] [columnIndex];
		}

		public string GetString (int columnIndex)
		{
			var value = Get (columnIndex);
			return value == null ? null : Convert.ToString (value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public long GetLong (int columnIndex)
		{
			var value = Get (columnIndex);
			// Convert.ToInt64 rounds a double, so 2.7 gives 3. Android's MatrixCursor takes a
			// Number's longValue, which truncates it to 2.
			return value == null ? 0 : Convert.ToInt64 (value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public void Close ()
		{
			closed = true;
		}

		protected override void Dispose (bool disposing)
		{
			Close ();
		}
	}
}

namespace Android.Database.Sqlite
{
	public class SQLiteDatabase : Java.Lang.Object
	{
	}
}
