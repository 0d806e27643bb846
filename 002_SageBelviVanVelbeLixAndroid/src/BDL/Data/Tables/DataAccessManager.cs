/*
 * Creates a table, and its index if one is defined, from the DDL text that a DataAccessComponent
 * subclass supplies. The new() constraint lets the static CreateTable build a T just to read its
 * CreateTableQuery and CreateTableIndex. Both statements run on the command the caller passes in.
 */
using System;
using Mono.Data.Sqlcipher;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class DataAccessManager<T> where T : DataAccessComponent, new()
    {
        public DataAccessManager()
        {
            dataAccessComponent = new T();
        }

        public static void CreateTable(SqliteCommand command)
        {
			var dataAccessManager = new DataAccessManager<T>();
			dataAccessManager._CreateTable(command);
        }

		private DataAccessComponent dataAccessComponent { get; set; }

        private void _CreateTable(SqliteCommand command)
        {
            try
            {
                command.CommandText = dataAccessComponent.CreateTableQuery;
                command.ExecuteNonQuery();
                // An index query that is null or empty leaves the table without an index.
                // CorrectionReason takes this path.
                command.CommandText = dataAccessComponent.CreateTableIndex;
                if (!string.IsNullOrEmpty(command.CommandText))
                {
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
