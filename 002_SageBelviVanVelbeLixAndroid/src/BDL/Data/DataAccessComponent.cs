/*
 * Provides the shared SQLite plumbing that every table class builds on: helpers that assemble SQL
 * text, a write path and a read path, all serialized on one static lock. The SQL builders (Sql,
 * Select, From, Join, On, Where, OrderBy, As) each return a fragment that the caller joins with
 * Sql. Writes go through PerformNonQuery, which wraps the statements in one transaction. Reads go
 * through PerformQuery and the First/Last/Bool variants built on top of it. Subclasses supply
 * their own CREATE TABLE and index text, and DataAccessManager runs that text when the schema is
 * set up.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Data.Common;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Mono.Data.Sqlcipher;

namespace Sage.BelviVan.VelbeLix.BDL.Data
{
    public abstract class DataAccessComponent
    {
		/// <summary>
		/// Callback that PerformNonQuery runs inside its transaction, using the command it created
		/// from VelbeLixDatabase.DbConnection, so one callback can run several statements in a
		/// single commit.
		/// </summary>
		private delegate void NonQueryOperation(SqliteCommand command);

		private const string FormatDateTime = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Both the read and the write paths lock this object, so queries and writes made from
        /// different threads never share the connection at the same time.
        /// </summary>
        public static readonly object Locker = new object();
		public static SqliteConnection _sqliteConnection;
		public static string _dataBasePassword;

		public abstract string CreateTableQuery { get; }
		public abstract string CreateTableIndex { get; }

	    /// <summary>
	    /// Joins the ToString form of each item with the separator, so ", " with Id and Name gives
	    /// "Id, Name"; Aggregate throws InvalidOperationException on an empty sequence, so the
	    /// input needs at least one item.
	    /// </summary>
	    public static string ReduceStrings<T>(string separator, IEnumerable<T> strings)
	    {
		    return strings.Select(s => s.ToString()).Aggregate((a, b) => a + separator + b);
	    }

	    public static string GenerateDeleteByIdSql(string tableName, int id)
	    {
		    return GenerateBatchDeletionSql(tableName, "Id", id);
	    }

	    public static void DeleteById(string tableName, int id)
	    {
		    var sql = GenerateDeleteByIdSql(tableName, id);
		    PerformNonQuery(sql);
	    }

	    public static void DeleteAll(string tableName)
	    {
			PerformNonQuery(string.Format("DELETE FROM {0}", tableName));
	    }

	    /// <summary>
	    /// For table T, column Id and ids 3 and 7 this builds "DELETE FROM T WHERE Id IN (3,7)". A
	    /// null or empty id list gives an empty string, and PerformNonQuery only logs a warning for
	    /// that.
	    /// </summary>
	    public static string GenerateBatchDeletionSql(string tableName, string idColumnName, params int[] ids)
	    {
		    if (ids == null || !ids.Any())
		    {
			    return string.Empty;
		    }
		    var idLiterial = ids.Select(x => x.ToString()).Aggregate((a, b) => a + "," + b);
		    return string.Format("DELETE FROM {0} WHERE {1} IN ({2})", tableName, idColumnName, idLiterial);
	    }

	    /// <summary>
	    /// Opens a command and a transaction, runs the callback and commits only if the callback
	    /// returns normally. If it throws, Commit is skipped, the error is logged and then rethrown
	    /// to the caller.
	    /// </summary>
	    private static void PerformNonQuery(NonQueryOperation operation)
        {
            lock (Locker)
            {
                try
                {
                    using (var command = VelbeLixDatabase.DbConnection.CreateCommand())
                    {
                        using (var transaction = VelbeLixDatabase.DbConnection.BeginTransaction())
                        {
                            Logger.LogInfo(string.Empty);
                            Logger.LogInfo("=======Start transaction =======");
							operation(command);
                            Logger.LogInfo("=======Commiting =======");
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, string.Empty);
                    throw;
                }
            }
        }

        public static void PerformNonQuery(params string[] sqls)
        {
			// A null array, an empty array or any null or empty entry makes the whole batch skip
			// with a warning, so none of the statements run.
			if (sqls == null || !sqls.Any() || sqls.Any(string.IsNullOrEmpty))
		    {
			    Logger.LogWarn("Trying to perform non query with empty sqls. Highly likely a program ERROR!");
				return;
		    }

			// Reuses one command for every statement, replacing CommandText each time, so all
			// statements in the batch share a single commit.
			var operation = new NonQueryOperation(command =>
			{
				foreach(var sql in sqls)
				{
					Logger.LogInfo(sql);
					command.CommandText = sql;
					command.ExecuteNonQuery();
				}

				return;
			});

	        PerformNonQuery(operation);
        }

	    public static void PerformNonQuery(params ParameterizedSql[] sqls)
	    {
			if (sqls == null || !sqls.Any() || sqls.Any(x => string.IsNullOrEmpty(x.Sql)))
			{
				Logger.LogWarn("Trying to perform non query with empty sqls. Highly likely a program ERROR!");
				return;
			}

			// Each statement's parameters are added to the shared command before it runs and
			// cleared right after. Without the clear, the next statement would also carry the
			// previous statement's parameters.
			var operation = new NonQueryOperation(command =>
			{
				foreach (var ps in sqls)
				{
					command.CommandText = ps.Sql;
					foreach (var parameter in ps.Parameters)
					{
						command.Parameters.Add(parameter);
					}
					Logger.LogInfo(command.CommandText);
                    Logger.LogInfo(ps.Parameters.Select(p => p.ParameterName + "=" + p.Value).Aggregate((a,b) => a + "," + b));
					command.ExecuteNonQuery();
					command.Parameters.Clear();
				}

				return;
			});

			PerformNonQuery(operation);
		}

        /// <summary>
        /// Calls getEntity once per row while the reader is positioned on it and collects the
        /// results in row order. On any exception it logs the SQL and returns an empty list, so a
        /// caller sees the same result for a failed query as for one that matched no rows.
        /// </summary>
        public static IReadOnlyList<T> PerformQuery<T>(string sql, Func<SqliteDataReader, T> getEntity)
        {
            lock (Locker)
            {
                try
                {
                    var items = new List<T>();
                    using (var command = VelbeLixDatabase.DbConnection.CreateCommand())
                    {
                        command.CommandText = sql;
			            Logger.LogInfo(command.CommandText);

                        var reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            items.Add(getEntity(reader));
                        }
                    }
                    return items;
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, sql);
                }
            }
            return Enumerable.Empty<T>().ToList();
        }

		/// <summary>
		/// Returns true when the query yields at least one row. A query with no rows and a query
		/// that throws (logged with its SQL) both return false.
		/// </summary>
		public static bool PerformBoolQuery(string sql)
		{
			lock (Locker)
			{
				try
				{
					using (var command = VelbeLixDatabase.DbConnection.CreateCommand())
					{
                        command.CommandText = sql;
                        Logger.LogInfo(command.CommandText);

                        var reader = command.ExecuteReader();
                        return reader.HasRows;
					}
				}
				catch (Exception ex)
				{
					Logger.LogError(ex, sql);
				}
				return false;
			}
		}

        /// <summary>
        /// Runs the query and lets getter pick one item from the list. Any result equal to
        /// default(T) is swapped for myDefault, so an empty list gives myDefault, and so does a
        /// genuine 0 read into an int.
        /// </summary>
        public static T PerformSingleQuery<T>(string sql, Func<SqliteDataReader, T> getEntity, Func<IReadOnlyList<T>, T> getter, T myDefault)
        {
            var items = PerformQuery(sql, getEntity);
            var item = getter(items);
            if (EqualityComparer<T>.Default.Equals(item, default(T)))
            {
                return myDefault;
            }
            return item;
        }

        /// <summary>
        /// Passes Enumerable.LastOrDefault as the getter, so when several rows match, the last row
        /// in reader order wins.
        /// </summary>
        public static T PerformLastQuery<T>(string sql, Func<SqliteDataReader, T> getEntity, T myDefault = default(T))
        {
            return PerformSingleQuery(sql, getEntity, Enumerable.LastOrDefault, myDefault);
        }

        public static T PerformFirstQuery<T>(string sql, Func<SqliteDataReader, T> getEntity, T myDefault = default(T))
        {
            return PerformSingleQuery(sql, getEntity, Enumerable.FirstOrDefault, myDefault);
        }

        public static T[] ArrayOf<T>(params T[] input)
        {
            return input;
        }

	    /// <summary>
	    /// Joins the fragments with single spaces, so Sql("FROM", "T", "a") gives "FROM T a". At
	    /// least one fragment is required.
	    /// </summary>
	    public static string Sql(params string[] parts)
	    {
			return parts.Aggregate((a, b) => a + " " + b);
	    }

	    public static string Select<T>(params T[] objects)
	    {
			return Sql("SELECT", ReduceStrings(", ", objects));
	    }

	    /// <summary>
	    /// Finds table names that appear more than once and gives each of those tables a numbered
	    /// alias before rendering. This changes the TableForSelect objects in place, so later From,
	    /// Join, On and Where calls must reuse the same objects to pick up the new aliases.
	    /// </summary>
	    public static string Select(params TableForSelect[] tables)
	    {
		    var groupedTables = tables.GroupBy(t => t.TableName).Where(g => g.Count() > 1).ToList();
			groupedTables.ForEach(UpdateRepeatedTableAlias);
		    return Sql("SELECT", ReduceStrings(", ", tables.Select(t => t.ToString())));
	    }

		private static void UpdateRepeatedTableAlias(IEnumerable<TableForSelect> tableGroup)
		{
			// Numbers the tables within one repeated name, so two entries for Orders become
			// Orders0 and Orders1. Names that appear only once keep whatever alias they already
			// had.
			foreach (var x in tableGroup.Select((table, index) => new {table, index}))
			{
				x.table.Alias = x.table.TableName + x.index;
			}
		}

		public static string From(TableForSelect table)
		{
			return Sql("FROM", table.TableName, table.Alias);
		}

		public static string From(string tableName)
		{
			return Sql("FROM", tableName);
		}

		public static string LeftJoin(TableForSelect rightTable)
		{
			return Sql("LEFT JOIN", rightTable.TableName, rightTable.Alias);
		}

		public static string Join(TableForSelect rightTable)
		{
			return Sql("INNER JOIN", rightTable.TableName, rightTable.Alias);
		}

		public static string On(TableForSelect leftTable, string leftColumn, TableForSelect rightTable, string rightColumn)
		{
			return string.Format("ON {0}.{1} = {2}.{3}", leftTable.Alias, leftColumn, rightTable.Alias, rightColumn);
		}

		public static string Where(TableForSelect table, string column)
		{
			return string.Format("WHERE {0}.{1}", table.Alias, column);
		}

		public static string OrderBy(params string[] columns)
		{
			return OrderBy(false, columns);
		}

	    /// <summary>
	    /// Joins the columns with ", " and adds DESC only when isDesc is set, so (true, "Id",
	    /// "Name") gives "ORDER BY Id, Name DESC".
	    /// </summary>
	    public static string OrderBy(bool isDesc = false, params string[] columns)
		{
			var columns2 = ReduceStrings(", ", columns);
			return isDesc
				? string.Format("ORDER BY {0} DESC", columns2)
				: string.Format("ORDER BY {0}", columns2);
		}

		public static string As(string c1, string c2)
		{
			return string.Format("{0} AS {1}", c1, c2);
		}

		/// <summary>
		/// Updates the LastSync row whose Id equals objectId, writing the time as a 24-hour string
		/// with seconds. It runs as its own transaction, separate from whatever data write came
		/// before it.
		/// </summary>
		public static void SaveLastSync(int objectId, DateTime lastSyncDateTime)
        {
            var sql = string.Format("Update {0} set {1} = '{2}' WHERE {3} = {4}",
					"LastSync", "LastSyncDate", lastSyncDateTime.ToString(FormatDateTime), "Id", objectId);
            PerformNonQuery(sql);
        }

	    public static SqliteParameter AddParameter(string parameterName, DbType dbType, object value)
        {
            var parameter = new SqliteParameter
            {
                ParameterName = string.Format("@{0}", parameterName),
                DbType = dbType
            };
            if (value == null)
            {
                parameter.Value = null;
            }
            else
            {
                switch (dbType)
                {
                    case DbType.Int32:
                        parameter.Value = Convert.ToInt32(value);
                        break;
                    case DbType.Decimal:
                        parameter.Value = Convert.ToDecimal(value);
                        break;
                    case DbType.Boolean:
                        // Booleans are stored as the integers 1 and 0.
                        parameter.Value = Convert.ToBoolean(value) ? 1 : 0;
                        break;
                    case DbType.String:
                        parameter.Value = Convert.ToString(value);
                        break;
                }
            }
            return parameter;
        }
    }
}
