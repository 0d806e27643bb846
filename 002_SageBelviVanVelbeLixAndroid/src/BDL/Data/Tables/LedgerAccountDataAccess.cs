/*
 * Stores ledger accounts locally and serves country-specific lists of them. Saving inserts each
 * account and then, for GB, US, CA and DE, deletes accounts the server no longer sent, but only
 * when a master data sync is in progress. After every save it raises ExpenseEditLedgerEventHandler
 * so listeners can refresh. The read methods build SQL from per-country templates that filter by
 * ledger account type ids from LedgerAccountTypes or by ids present in IncomeTypes. Each then maps
 * rows into LedgerAccount objects, using the column at index 3 for the tax rate id.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    using Sage.BelviVan.VelbeLix.BDL.Model;
    using Sage.BelviVan.VelbeLix.Support.Common;
    using Sage.BelviVan.VelbeLix.Support.Helpers;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class LedgerAccountDataAccess : DataAccessComponent
    {
        public const string TableName = "LedgerAccounts";
        public const string IndexName = "LedgerAccountsIndex";
        public const string FieldId = "Id";
        public const string FieldName = "Name";
        public const string FieldNominalCode = "NominalCode";
        public const string FieldTaxRatesId = "TaxRatesId";
        public const string FieldLedgerAccountTypeId = "LedgerAccountTypeId";
        public const string FieldIsVatChangeable = "IsVatChangeable";

        /// <summary>
        /// A static multicast delegate raised at the end of SaveLedgerAccounts with a null sender
        /// and null args. Subscribers stay attached until they remove themselves.
        /// </summary>
        public static EventHandler<EventArgs> ExpenseEditLedgerEventHandler;

        public override string CreateTableQuery
        {
            get
            {
                return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR, {3} INTEGER, {4} INTEGER allow null, {5} INTEGER, {6} BOOLEAN)",
                                     TableName,
                                     FieldId,
                                     FieldName,
                                     FieldNominalCode,
                                     FieldTaxRatesId,
                                     FieldLedgerAccountTypeId,
                                     FieldIsVatChangeable);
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
        /// Saves the accounts and then records the sync time under the LedgerAccount entity,
        /// including when the list is null.
        /// </summary>
        public static void SaveLedgerAccountsDiffSync(IReadOnlyList<LedgerAccount> ledgerAccountList, DateTime lastSyncDateTime)
        {
            SaveLedgerAccounts(ledgerAccountList);
            const ModelEntityEnum lastSyncEntity = ModelEntityEnum.LedgerAccount;
            SaveLastSync((int)lastSyncEntity, lastSyncDateTime);
        }

        /// <summary>
        /// Perform a SQL batch assuming we want to keep the local db consistency when new data added and removed
        /// </summary>
        public static void SaveLedgerAccounts(IReadOnlyList<LedgerAccount> ledgerAccountList)
        {
            if (ledgerAccountList != null)
            {
                // Unlike IncomeTypes, nothing is deleted before inserting, so rows survive unless
                // CleanLedgerAccounts removes them. The Name column gets Name for US and
                // DisplayName elsewhere, the reverse of the IncomeTypes rule. A null TaxCode or a
                // null TaxCode.Id is stored as 0.
                PerformNonQuery(ledgerAccountList.Select(ledger => new ParameterizedSqlBuilder(TableName)
                    .Add(FieldId, ledger.Id)
                    .Add(FieldName, CountryHelper.CurrentCountry == CountryEnum.US ? ledger.Name : ledger.DisplayName)
                    .Add(FieldNominalCode, ledger.NominalCode)
                    .Add(FieldTaxRatesId, ledger.TaxCode != null ? ledger.TaxCode.Id ?? 0 : 0)
                    .Add(FieldLedgerAccountTypeId, ledger.LedgerAccountTypes == null ? 0 : ledger.LedgerAccountTypes.Id)
                    .Add(FieldIsVatChangeable, ledger.IsVatChangeable ? 1 : 0)
                    .GetInsertSql()).ToArray());
            }

            // Runs even when the list is null. For an unsupported country it throws here, after
            // the inserts have already executed and before the event is raised.
            CleanLedgerAccounts(ledgerAccountList);

            // generate the event to update the tax code and the ledger account
            if (ExpenseEditLedgerEventHandler == null)
                return;

            ExpenseEditLedgerEventHandler(null, null);
        }

        private static void CleanLedgerAccounts(IReadOnlyList<LedgerAccount> ledgerAccountList)
        {
            switch (CountryHelper.CurrentCountry)
            {
                // for these countries, we need to delete ledger accounts that are not in the server, but only if we are performing a master data download
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.CA:
                case CountryEnum.DE:
                    // ensure we really are performing a master data sync to download all ledger accounts
                    bool isMasterData = new LedgerAccount().IsMasterData();
                    if (isMasterData)
                    {
                        // a master data sync has occurred, and we therefore need to remove any orphaned ledger accounts
                        RemoveOrphanedLedgerAccounts(ledgerAccountList);
                    }
                    break;

                // for these counties, we don't delete orphaned ledger accounts
                case CountryEnum.ES:
                case CountryEnum.FR:
                    break;
                default:
                    // Any country not listed, including ones added to CountryEnum later, fails
                    // here and needs a case of its own.
                    throw new NotImplementedException("Add above where/how appropriate");
            }
        }

        private static void RemoveOrphanedLedgerAccounts(IReadOnlyList<LedgerAccount> ledgerAccountList)
        {
            if (ledgerAccountList == null)
                return;

            // Ids are formatted with the invariant culture so the list contains plain digits
            // whatever the device culture. For example, ids 5 and 12 give "DELETE FROM
            // LedgerAccounts WHERE Id NOT IN (5,12)".
            IEnumerable<string> ledgerAccountIdList = ledgerAccountList.Select(t => t.Id.ToString(CultureInfo.InvariantCulture));
            string ids = ReduceStrings(",", ledgerAccountIdList);

            string sql = string.Format("DELETE FROM {0} WHERE {1} NOT IN ({2})", TableName, FieldId, ids);

            PerformNonQuery(new[] { sql });
        }

        public static IReadOnlyList<LedgerAccount> GetAllLedgerAccounts()
        {
            return GetAllLedgerAccounts(false);
        }

        /// <summary>
        /// isService changes only the ES query. Placeholders are {0} Id, {1} Name, {2} NominalCode,
        /// {3} TaxRatesId, {4} LedgerAccountTypeId, {5} LedgerAccounts, {6} LedgerAccountTypes, {7}
        /// IsVatChangeable and {8} IncomeTypes.
        /// </summary>
        public static IReadOnlyList<LedgerAccount> GetAllLedgerAccounts(bool isService)
        {
            var select = string.Empty;

            switch (CountryHelper.CurrentCountry)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                    // GB and US keep only accounts whose Id also appears as an Id in IncomeTypes,
                    // so IncomeTypes must be saved for these lists to be non-empty.
                    select = "Select {0}, {1}, {2}, {3} , {4}, {7}  from {5} Where {0} in ( Select {0} from {8}) Order by {1}";
                    break;
                case CountryEnum.FR:
                    select = "Select {0}, {1}, {2}, {3} , {4}, {7}  from {5} Order By {1}";
                    break;
                case CountryEnum.CA:
                    // CA keeps accounts of ledger account type 2 only; FR and DE return every
                    // account sorted by name.
                    select = "Select {0}, {1}, {2}, {3} , {4}, {7}  from {5} WHERE {4} in (Select {0} from {6} WHERE {0} = 2 ) Order By {1}";
                    break;
                case CountryEnum.DE:
                    select = "Select {0}, {1}, {2}, {3} , {4}, {7}  from {5} Order By {1}";
                    break;
                case CountryEnum.ES:
                    // ES picks types 2, 13 and 14 for services and type 1 otherwise, and sorts by
                    // Id rather than by name.
                    select = isService ?
                    "Select {0}, {1}, {2}, {3} , {4}, {7}  from {5} WHERE {4} in (Select {0} from {6} WHERE {0} = 2 OR {0} = 13 OR {0} = 14 ) Order By {0}":
                    "Select {0}, {1}, {2}, {3} , {4}, {7}  from {5} WHERE {4} in (Select {0} from {6} WHERE {0} = 1 ) Order By {0}";
                    break;
            }

            var sql = string.Format(
                select,
                FieldId,
                FieldName,
                FieldNominalCode,
                FieldTaxRatesId,
                FieldLedgerAccountTypeId,
                TableName,
                LedgerAccountTypeDataAccess.TableName,
                FieldIsVatChangeable,
                IncomeTypeDataAccess.TableName
            );

            // Every template selects TaxRatesId as its fourth column, which is why
            // reader.IsDBNull(3) tests the tax rate id. Reordering the selected columns would
            // break that check.
            return
                PerformQuery(
                    sql, 
                    (reader) =>
                    new LedgerAccount
                        {
                            Id = DataAccessHelper.CheckDbNullInt(reader[FieldId]),
                            Name = DataAccessHelper.CheckDbNullString(reader[FieldName]),
                            NominalCode = DataAccessHelper.CheckDbNullInt(reader[FieldNominalCode]),
                            IsVatChangeable = DataAccessHelper.CheckDbNullBool((reader[FieldIsVatChangeable])),
                            TaxCode = new TaxRate
                                {
                                    Id = (reader.IsDBNull(3) ? 0 : DataAccessHelper.CheckDbNullInt(reader[FieldTaxRatesId]))
                                },
                            LedgerAccountTypes = new LedgerAccountTypes
                                {
                                    Id = DataAccessHelper.CheckDbNullInt(reader[FieldLedgerAccountTypeId])
                                }
                        });
        }

        /// <summary>
        /// Maps only Id, Name, NominalCode and the tax rate id. IsVatChangeable and
        /// LedgerAccountTypes keep their defaults, which fits the five-column query in
        /// GetLedgerAccountsForExpenditure, where index 3 is again TaxRatesId.
        /// </summary>
        private static LedgerAccount GetLedgerAccountFromReader(Mono.Data.Sqlcipher.SqliteDataReader reader)
        {
            var ledger = new LedgerAccount
            {
                Id = DataAccessHelper.CheckDbNullInt(reader[FieldId]),
                Name = DataAccessHelper.CheckDbNullString(reader[FieldName]),
                NominalCode = DataAccessHelper.CheckDbNullInt(reader[FieldNominalCode]),
                TaxCode = new TaxRate
                {
                    Id = (reader.IsDBNull(3) ? 0 : DataAccessHelper.CheckDbNullInt(reader[FieldTaxRatesId]))
                }
            };

            return ledger;
        }

        /// <summary>
        /// Fetch the Ledger Accounts that only have the properties needed for Spend Money
        /// </summary>
        public static IReadOnlyList<LedgerAccount> GetLedgerAccountsForExpenditure()
        {
            string select;

            switch (CountryHelper.CurrentCountry)
            {
                // ES has 3 types of eligible ledger account types
                case CountryEnum.ES:
                    // ES accepts ledger account types 3, 4 and 6; every other country accepts only
                    // type 3.
                    select = "Select {0}, {1}, {2}, {3} , {4}  from {5} WHERE LedgerAccountTypeId in (Select {0} from LedgerAccountTypes WHERE {0} in (3, 4, 6) ) Order By {1}";
                    break;
                default:
                    select = "Select {0}, {1}, {2}, {3} , {4}  from {5} WHERE LedgerAccountTypeId in (Select {0} from LedgerAccountTypes WHERE {0} = 3) Order By {1}";
                    break;
            }

            var sql = string.Format(
                select,
                FieldId,
                FieldName,
                FieldNominalCode,
                FieldTaxRatesId,
                FieldLedgerAccountTypeId,
                TableName
            );

            // SQLite has already sorted by Name with its default binary collation. The LINQ
            // OrderBy sorts again using the default culture-aware string comparer, which can
            // produce a different order for mixed case or accented names.
            var ledgerAccounts = PerformQuery(sql, GetLedgerAccountFromReader).OrderBy(x => x.Name).ToList();

            return ledgerAccounts;
        }

        public static LedgerAccount GetLedgerAccount(int id)
        {
            // The id is formatted straight into the SQL. The join to TaxRates adds no selected
            // columns, and LedgerAccountTypeId is selected but not mapped into the result.
            var sql = string.Format("Select L.{0}, L.{1}, L.{2}, {3}, {4} from {5} L LEFT Join TaxRates T ON L.{3} = T.{0} Where L.{0} = {6}", FieldId, FieldName, FieldNominalCode, FieldTaxRatesId, FieldLedgerAccountTypeId, TableName, id);

            // PerformLastQuery receives a new empty LedgerAccount as its last argument. The tax
            // rate id here goes through CheckDbNullInt without the IsDBNull(3) test used
            // elsewhere.
            var ledgers = PerformLastQuery(sql, 
                                       (reader) => new LedgerAccount
                                           {
                                               Id = DataAccessHelper.CheckDbNullInt(reader[FieldId]),
                                               Name = DataAccessHelper.CheckDbNullString(reader[FieldName]),
                                               NominalCode = DataAccessHelper.CheckDbNullInt(reader[FieldNominalCode]),
                                               TaxCode = new TaxRate
                                                   {
                                                       Id = DataAccessHelper.CheckDbNullInt(reader[FieldTaxRatesId])
                                                   }
                                           }, 
                                       new LedgerAccount());

            return ledgers;
        }
    }
}
