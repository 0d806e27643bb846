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

		int Position { get; }

		int ColumnCount { get; }

		string[] GetColumnNames ();

		bool IsAfterLast { get; }

		bool IsBeforeFirst { get; }

		bool IsClosed { get; }

		bool MoveToFirst ();

		bool MoveToNext ();

		bool MoveToPrevious ();

		bool MoveToLast ();

		bool MoveToPosition (int position);

		bool Move (int offset);

		int GetColumnIndex (string columnName);

		int GetColumnIndexOrThrow (string columnName);

		string GetColumnName (int columnIndex);

		string GetString (int columnIndex);

		int GetInt (int columnIndex);

		long GetLong (int columnIndex);

		double GetDouble (int columnIndex);

		bool IsNull (int columnIndex);

		void Close ();
	}

	/// <summary>A cursor over rows held in memory.</summary>
	public class MatrixCursor : Java.Lang.Object, ICursor
	{
		readonly string[] columns;
		readonly List<object[]> rows = new List<object[]> ();
		int position = -1;

		public MatrixCursor (string[] columnNames)
		{
			columns = columnNames.ToArray ();
		}

		public void AddRow (object[] columnValues)
		{
			if (columnValues.Length != columns.Length)
				throw new ArgumentException ("columnNames.length = " + columns.Length + ", columnValues.length = " + columnValues.Length);
			rows.Add (columnValues.ToArray ());
		}

		public int Count {
			get { return rows.Count; }
		}

		public int Position {
			get { return position; }
		}

		public int ColumnCount {
			get { return columns.Length; }
		}

		public string[] GetColumnNames ()
		{
			return columns.ToArray ();
		}

		public bool IsAfterLast {
			get { return rows.Count == 0 || position >= rows.Count; }
		}

		public bool IsBeforeFirst {
			get { return rows.Count == 0 || position < 0; }
		}

		public bool IsClosed { get; private set; }

		public bool MoveToPosition (int position)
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

		public bool Move (int offset)
		{
			return MoveToPosition (position + offset);
		}

		public bool MoveToFirst ()
		{
			return MoveToPosition (0);
		}

		public bool MoveToLast ()
		{
			return MoveToPosition (rows.Count - 1);
		}

		public bool MoveToNext ()
		{
			return MoveToPosition (position + 1);
		}

		public bool MoveToPrevious ()
		{
			return MoveToPosition (position - 1);
		}

		public int GetColumnIndex (string columnName)
		{
			return Array.IndexOf (columns, columnName);
		}

		public int GetColumnIndexOrThrow (string columnName)
		{
			var index = GetColumnIndex (columnName);
			if (index < 0)
				throw new ArgumentException ("column '" + columnName + "' does not exist");
			return index;
		}

		public string GetColumnName (int columnIndex)
		{
			return columns [columnIndex];
		}

		object Get (int columnIndex)
		{
			if (IsClosed)
				throw new InvalidOperationException ("The cursor is closed");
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

		public int GetInt (int columnIndex)
		{
			var value = Get (columnIndex);
			return value == null ? 0 : Convert.ToInt32 (value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public long GetLong (int columnIndex)
		{
			var value = Get (columnIndex);
			return value == null ? 0 : Convert.ToInt64 (value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public double GetDouble (int columnIndex)
		{
			var value = Get (columnIndex);
			return value == null ? 0 : Convert.ToDouble (value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public bool IsNull (int columnIndex)
		{
			return Get (columnIndex) == null;
		}

		public void Close ()
		{
			IsClosed = true;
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
