/*
 * Keeps a local table of income types in step with downloaded data and reads them back joined to
 * their tax rates. SaveIncomeTypeDataSync wipes the table, inserts the new list and then stamps
 * the sync time for the IncomeTypes entity. GetIncomeTypes runs one left join against TaxRates and
 * returns only rows whose LedgerAccountTypeId is 7. The country is checked on both write and read:
 * US writes DisplayName into the Name column, and DE reads names from the DisplayName column.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    using Sage.BelviVan.VelbeLix.BDL.Model;
    using Sage.BelviVan.VelbeLix.Support.Common;
    using Sage.BelviVan.VelbeLix.Support.Helpers;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class IncomeTypeDataAccess : DataAccessComponent
    {
        public const string TableName = "IncomeTypes";
        public const string IndexName = "IncomeTypesIndex";
        public const string FieldId = "Id";
        public const string FieldName = "Name";
        public const string FieldNominal = "Nominal";
        public const string FieldTaxRateId = "TaxRatesId";
        public const string FieldLedgerAccountTypeId = "LedgerAccountTypeId";
        public const string FieldDisplayName = "DisplayName";
        /// <summary>
        /// FieldTaxRatesName, FieldPercentage and FieldCurrent are not columns of IncomeTypes. The
        /// first is the alias given to TaxRates.Name in GetIncomeTypes, and the other two are
        /// TaxRates columns read through the join.
        /// </summary>
        public const string FieldTaxRatesName = "TaxRatesName";
        public const string FieldPercentage = "Percentage";
        public const string FieldCurrent = "Current";

        public override string CreateTableQuery
        {
            get
            {
                // Six columns. TaxRatesId and LedgerAccountTypeId hold plain ids with no
                // foreign-key constraint, so a row can point at a tax rate that is not stored
                // locally.
                return string.Format("Create Table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR,  {3} VARCHAR, {4} INTEGER, {5} INTEGER, {6} VARCHAR)",
                    TableName, 
                    FieldId, 
                    FieldName,
                    FieldNominal,
                    FieldTaxRateId,
                    FieldLedgerAccountTypeId,
                    FieldDisplayName);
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
        /// Writes the list and then stamps the sync time. The stamp is written even when the list
        /// is null and SaveIncomeTypes returned without touching the table.
        /// </summary>
        public static void SaveIncomeTypeDataSync(IReadOnlyList<IncomeTypes> incomeTypeList, DateTime lastSyncDateTime)
        {
            SaveIncomeTypes(incomeTypeList);

            const ModelEntityEnum LAST_SYNC_ENTITY = ModelEntityEnum.IncomeTypes;

            SaveLastSync((int)LAST_SYNC_ENTITY, lastSyncDateTime);
        }

        internal static void SaveIncomeTypes(IReadOnlyList<IncomeTypes> incomeTypesList)
        {
            // A null list leaves existing rows untouched, while an empty list still reaches
            // DeleteAll and clears the table.
            if (incomeTypesList == null)
                return;

            // Wiping first makes every save a full replacement. Income types missing from the new
            // list disappear, and re-inserting an Id already present cannot meet an old row.
            DeleteAll(TableName);

            // One insert statement is built per item and all of them run as a single batch. A
            // missing TaxRate or LedgerAccountType is written as id 0, which the left join in
            // GetIncomeTypes then matches to no tax row.
            PerformNonQuery(incomeTypesList.Select(incomeTypes => new ParameterizedSqlBuilder(TableName)
                .Add(FieldId, incomeTypes.Id)
                .Add(FieldName, CountryHelper.CurrentCountry == CountryEnum.US ? incomeTypes.DisplayName : incomeTypes.Name)
                .Add(FieldNominal, incomeTypes.Nominal)
                .Add(FieldTaxRateId, incomeTypes.TaxRate != null ? incomeTypes.TaxRate.Id : 0)
                .Add(FieldLedgerAccountTypeId, incomeTypes.LedgerAccountType != null ? incomeTypes.LedgerAccountType.Id : 0)
                .Add(FieldDisplayName, incomeTypes.DisplayName)
                .GetInsertSql()).ToArray());
        }

        public static IReadOnlyList<IncomeTypes> GetIncomeTypes()
        {
            string[] column = new[]
                {
                    FieldId,
                    FieldName, 
                    FieldNominal,
                    FieldTaxRateId,
                    FieldLedgerAccountTypeId,
                    FieldDisplayName
                };

            var incomeTypes = new TableForSelect(TableName, column);


            string[] taxColumn = new[]
                {  
                    As(FieldName, FieldTaxRatesName),
                    FieldPercentage,
                    FieldCurrent
                };

            var tax = new TableForSelect("TaxRates", taxColumn);
            
            // The left join keeps income types whose tax rate id is 0 or has no TaxRates row;
            // their tax columns come back null. The trailing " = 7" completes the WHERE clause
            // built on LedgerAccountTypeId.
            string sqlForExpend = Sql(
                Select(incomeTypes, tax), 
                From(incomeTypes), 
                LeftJoin(tax), 
                On(incomeTypes, FieldTaxRateId, tax, "Id"),
                Where(incomeTypes, FieldLedgerAccountTypeId),
                " = 7"
           );
            
            // Name is read from DisplayName only for DE. Combined with the save rule, a GB row
            // yields Name, a US row yields DisplayName through the Name column, and a DE row
            // yields DisplayName. TaxRate and LedgerAccountType are always fresh objects, never
            // null, even when no tax rate matched.
            return PerformQuery(sqlForExpend, (reader) => new IncomeTypes
                {
                    Id = DataAccessHelper.CheckDbNullInt(reader[FieldId]),
                    Name = CountryHelper.CurrentCountry == CountryEnum.DE ? DataAccessHelper.CheckDbNullString(reader[FieldDisplayName]) : DataAccessHelper.CheckDbNullString(reader[FieldName]),
                    Nominal = DataAccessHelper.CheckDbNullString(reader[FieldNominal]),
                    TaxRate = new TaxRate
                        {
                            Id = DataAccessHelper.CheckDbNullInt(reader[FieldTaxRateId]),
                            Name = DataAccessHelper.CheckDbNullString(reader[FieldTaxRatesName]),
                            Percentage = DataAccessHelper.CheckDbNullDecimal(reader[FieldPercentage]),
                            Current = DataAccessHelper.CheckDbNullBool(reader[FieldCurrent])
                        },
                    LedgerAccountType = new LedgerAccountTypes
                        {
                            Id = DataAccessHelper.CheckDbNullInt(reader[FieldLedgerAccountTypeId])
                        }
                });
        }
    }
}
