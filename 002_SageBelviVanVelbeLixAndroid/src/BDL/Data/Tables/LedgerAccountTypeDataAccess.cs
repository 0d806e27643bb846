/*
 * Stores ledger account types: an id and a name per row. LedgerAccountDataAccess filters accounts
 * by these ids in its subqueries. Saving inserts the given types without deleting any, and the
 * diff-sync entry point also stamps the sync time.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    using Sage.BelviVan.VelbeLix.BDL.Model;
    using Sage.BelviVan.VelbeLix.Support.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class LedgerAccountTypeDataAccess : DataAccessComponent
    {
        public const string TableName = "LedgerAccountTypes";
        public const string IndexName = "LedgerAccountTypesIndex";
        public const string FieldId = "Id";
        public const string FieldName = "Name";

        public override string CreateTableQuery
        {
            get
            {
                // The placeholders are used out of order: {2} is the table name, and {0} and {1}
                // are the Id and Name columns.
                return string.Format("Create Table if not exists {2} ({0} INTEGER PRIMARY KEY, {1} VARCHAR)", FieldId, FieldName, TableName);
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", IndexName, TableName, FieldId);
            }
        }

        /// <summary>
        /// Records the sync time under the LedgerAccountTypes entity even when the list is null and
        /// nothing was inserted.
        /// </summary>
        public static void SaveLedgerAccountTypesDiffSync(IReadOnlyList<LedgerAccountTypes> ledgerAccountTypesList, DateTime lastSyncDateTime)
        {
            SaveLedgerAccountTypes(ledgerAccountTypesList);

            const ModelEntityEnum lastSyncEntity = ModelEntityEnum.LedgerAccountTypes;
            SaveLastSync((int)lastSyncEntity, lastSyncDateTime);
        }

        public static void SaveLedgerAccountTypes(IReadOnlyList<LedgerAccountTypes> ledgerAccountTypesList)
        {
            // A null list is skipped; otherwise one insert per type runs as a single batch, and
            // types not in the list stay in the table.
            if (ledgerAccountTypesList != null)
            {
                PerformNonQuery(ledgerAccountTypesList.Select(ledgerAccountTypes => new ParameterizedSqlBuilder(TableName)
                    .Add(FieldId, ledgerAccountTypes.Id)
                    .Add(FieldName, ledgerAccountTypes.Name)
                    .GetInsertSql()).ToArray());
            }
        }
    }
}
