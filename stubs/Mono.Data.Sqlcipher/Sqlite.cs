// Stand-in for Mono.Data.Sqlcipher (SQLCipher's ADO.NET provider): the connection, command,
// parameter and reader types the app calls, handed on to Microsoft.Data.Sqlite over SQLite3 Multiple Ciphers
// (package SQLite3MC.PCLRaw.bundle): the password keys the database, so the file on disk is encrypted.
using System.Data;
using System.Data.Common;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlcipher
{
	public class SqliteConnection
	{
		readonly Ms.SqliteConnection inner;

		public SqliteConnection (string connectionString)
		{
			// SQLCipher leaves foreign keys unenforced, as SQLite does unless asked (the served SQLite enforces them),
			// and pools no connections: a closed one lets go of its file, which the app's ResetDatabase may delete.
			inner = new Ms.SqliteConnection (new Ms.SqliteConnectionStringBuilder (connectionString) { ForeignKeys = false, Pooling = false }.ToString ());
		}

		public ConnectionState State { get { return inner.State; } }

		public void SetPassword (string password)
		{
			inner.ConnectionString = new Ms.SqliteConnectionStringBuilder (inner.ConnectionString) { Password = password }.ToString ();
		}

		public void Open ()
		{
			inner.Open ();
		}

		public void Close ()
		{
			inner.Close ();
		}

		public SqliteCommand CreateCommand ()
		{
			return new SqliteCommand (this, inner.CreateCommand ());
		}

		public SqliteTransaction BeginTransaction ()
		{
			Current = new SqliteTransaction (inner.BeginTransaction ());
			return Current;
		}

		// Microsoft.Data.Sqlite wants each command of an open transaction to name it; SQLCipher's commands join it.
		internal SqliteTransaction Current { get; private set; }
	}

	public class SqliteTransaction : System.IDisposable
	{
		internal readonly Ms.SqliteTransaction Inner;

		internal SqliteTransaction (Ms.SqliteTransaction inner)
		{
			Inner = inner;
		}

		public void Commit ()
		{
			Inner.Commit ();
		}

		public void Rollback ()
		{
			Inner.Rollback ();
		}

		public void Dispose ()
		{
			Inner.Dispose ();
		}
	}

	public class SqliteCommand : System.IDisposable
	{
		readonly SqliteConnection connection;
		readonly Ms.SqliteCommand inner;

		internal SqliteCommand (SqliteConnection connection, Ms.SqliteCommand inner)
		{
			this.connection = connection;
			this.inner = inner;
			Parameters = new SqliteParameterCollection (inner.Parameters);
		}

		public string CommandText {
			get { return inner.CommandText; }
			set { inner.CommandText = value; }
		}

		public SqliteParameterCollection Parameters { get; private set; }

		public int ExecuteNonQuery ()
		{
			JoinTransaction ();
			return inner.ExecuteNonQuery ();
		}

		public SqliteDataReader ExecuteReader ()
		{
			JoinTransaction ();
			return new SqliteDataReader (inner.ExecuteReader ());
		}

		void JoinTransaction ()
		{
			var current = connection.Current;
			inner.Transaction = current != null && current.Inner.Connection != null ? current.Inner : null;
		}

		public void Dispose ()
		{
			inner.Dispose ();
		}
	}

	public class SqliteParameterCollection
	{
		readonly Ms.SqliteParameterCollection inner;

		internal SqliteParameterCollection (Ms.SqliteParameterCollection inner)
		{
			this.inner = inner;
		}

		public void Add (SqliteParameter parameter)
		{
			if (inner.Contains (parameter.ParameterName))
				return; // a repeated name binds the first value given, as Mono.Data.Sqlite does
			inner.Add (new Ms.SqliteParameter (parameter.ParameterName, parameter.Value ?? System.DBNull.Value));
		}

		public void Clear ()
		{
			inner.Clear ();
		}
	}

	public class SqliteParameter
	{
		public string ParameterName { get; set; }
		public DbType DbType { get; set; }
		public object Value { get; set; }
	}

	public class SqliteDataReader : System.IDisposable
	{
		readonly DbDataReader inner;

		internal SqliteDataReader (DbDataReader inner)
		{
			this.inner = inner;
		}

		public object this [string name] { get { return inner [name]; } }

		public object this [int ordinal] { get { return inner [ordinal]; } }

		public bool HasRows { get { return inner.HasRows; } }

		public bool IsDBNull (int ordinal)
		{
			return inner.IsDBNull (ordinal);
		}

		public bool Read ()
		{
			return inner.Read ();
		}

		public void Dispose ()
		{
			inner.Dispose ();
		}
	}
}
