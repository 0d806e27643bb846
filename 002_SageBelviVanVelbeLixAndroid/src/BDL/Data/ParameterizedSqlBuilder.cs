using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Mono.Data.Sqlcipher;

namespace Sage.BelviVan.VelbeLix.BDL.Data
{
	/// <summary>
	/// Builds a parameterized statement for one table from column/value pairs.
	/// </summary>
	public class ParameterizedSqlBuilder
	{
		private const string FormatDateTime = "yyyy-MM-dd HH:mm:ss";
		private readonly string _tableName;
		/// <summary>
		/// Insertion order sets the column order. Adding the same column twice yields duplicate
		/// columns and parameters.
		/// </summary>
		private readonly List<KeyValuePair<string, object>> _columns = new List<KeyValuePair<string, object>>();

		public ParameterizedSqlBuilder(string tableName)
		{
			_tableName = tableName;
		}

		public ParameterizedSqlBuilder Add(string column, object value)
		{
			_columns.Add(new KeyValuePair<string, object>(column, value));
			return this;
		}

		/// <summary>
		/// An insert that replaces the row of the same primary key, so a synced record is updated rather than duplicated.
		/// </summary>
		public ParameterizedSql GetInsertSql()
		{
			// For example, Add("Id", 1).Add("Name", "x") gives "INSERT OR REPLACE INTO T (Id,
			// Name) VALUES (@Id, @Name)".
			var sql = string.Format("INSERT OR REPLACE INTO {0} ({1}) VALUES ({2})", _tableName,
				string.Join(", ", _columns.Select(c => c.Key)),
				string.Join(", ", _columns.Select(c => "@" + c.Key)));
			return new ParameterizedSql(sql, GetParameters());
		}

		/// <summary>
		/// The given statement, with the added columns as its @name parameters.
		/// </summary>
		public ParameterizedSql GetUpdateSql(string sql)
		{
			return new ParameterizedSql(sql, GetParameters());
		}

		private IReadOnlyList<SqliteParameter> GetParameters()
		{
			return _columns.Select(c => new SqliteParameter { ParameterName = "@" + c.Key, Value = ToDbValue(c.Value) }).ToList();
		}

		/// <summary>
		/// bool becomes 1 or 0, DateTime becomes text in the shared stored format, and an enum is
		/// stored by name, not number. Other values, including null, pass unchanged.
		/// </summary>
		private static object ToDbValue(object value)
		{
			if (value is bool)
				return (bool)value ? 1 : 0;
			if (value is DateTime)
				return ((DateTime)value).ToString(FormatDateTime, CultureInfo.InvariantCulture);
			if (value is Enum)
				return value.ToString();
			return value;
		}
	}
}
