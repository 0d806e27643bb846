using System.Collections.Generic;
using Mono.Data.Sqlcipher;

namespace Sage.BelviVan.VelbeLix.BDL.Data
{
	/// <summary>
	/// A SQL statement with its @name parameters, run by DataAccessComponent.PerformNonQuery.
	/// </summary>
	public class ParameterizedSql
	{
		public ParameterizedSql(string sql, IReadOnlyList<SqliteParameter> parameters)
		{
			this.Sql = sql;
			this.Parameters = parameters;
		}

		public string Sql { get; private set; }

		public IReadOnlyList<SqliteParameter> Parameters { get; private set; }
	}
}
