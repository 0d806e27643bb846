using Mono.Data.Sqlcipher;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class ExpenseMethodDataAccess : DataAccessComponent
    {
        public ExpenseMethodDataAccess()
        {
        }

        public override string CreateTableQuery
        {
            get { return string.Format("Create Table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR,  {3} VARCHAR)", ExpenseMethodsTable.Table, ExpenseMethodsTable.Id, ExpenseMethodsTable.Name, ExpenseMethodsTable.Code); }
        }

        public override string CreateTableIndex
        {
            get { return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", ExpenseMethodsTable.IndexId, ExpenseMethodsTable.Table, ExpenseMethodsTable.Id); }
        }

		public static void SaveExpenseMethodsDataSync(IReadOnlyList<ExpenseMethods> expenseMethodsList, DateTime lastSyncDateTime)
		{
			SaveExpenseMethods(expenseMethodsList);
			SaveLastSync((int)Support.Common.ModelEntityEnum.ExpenseMethods, lastSyncDateTime);

		}

        internal static void SaveExpenseMethods(IReadOnlyList<ExpenseMethods> expenseMethodsList)
        {
            if (expenseMethodsList == null)
            {
                return;
            }

            var queries = expenseMethodsList.Select(expenseTypes =>
                    new ParameterizedSqlBuilder(ExpenseMethodsTable.Table)
                        .Add(ExpenseMethodsTable.Id, expenseTypes.Id)
						.Add(ExpenseMethodsTable.Name, expenseTypes.Name)
						.Add(ExpenseMethodsTable.Code, expenseTypes.Code)
						.GetInsertSql()
            ).ToArray();

			PerformNonQuery(queries);
        }

        private static ExpenseMethods GetExpenseMethodsFromReader(SqliteDataReader reader)
        {
            return new ExpenseMethods
            {
                Id = DataAccessHelper.CheckDbNullInt(reader[ExpenseMethodsTable.Id]),
                Name = DataAccessHelper.CheckDbNullString(reader[ExpenseMethodsTable.Name]),
                Code = DataAccessHelper.CheckDbNullString(reader[ExpenseMethodsTable.Code])
            };
        }

        private static string SelectExpenseMethodsSql()
        {
            return Sql(
                Select(new [] {ExpenseMethodsTable.Id, ExpenseMethodsTable.Name, ExpenseMethodsTable.Code}),
                From(ExpenseMethodsTable.Table));
        }

        public static IReadOnlyList<ExpenseMethods> GetExpenseMethods()
        {
            return PerformQuery(SelectExpenseMethodsSql(), GetExpenseMethodsFromReader);
        }

        public static bool HasRowsExpenseMethods()
        {
            string sqlString = string.Format("Select 1 from {0}", ExpenseMethodsTable.Table);
            return PerformBoolQuery(sqlString);

        }
    }


    public class ExpenseTypeDataAccess : DataAccessComponent
    {
        public ExpenseTypeDataAccess()
        {
        }

        public override string CreateTableQuery
        {
            get { return string.Format("Create Table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR,  {3} VARCHAR, {4} INTEGER, {5} VARCHAR,  {6} BOOLEAN , {7} INTEGER, {8} VARCHAR)", ExpenseTypeTable.Table, ExpenseTypeTable.Id, ExpenseTypeTable.Name, ExpenseTypeTable.Nominal,ExpenseTypeTable.TaxRatesId, ExpenseTypeTable.DisplayName, ExpenseTypeTable.IsVatChangeable, ExpenseTypeTable.LedgerAccountTypeId, ExpenseTypeTable.LedgerAccountTypeName); }
        }

        public override string CreateTableIndex
        {
            get { return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", ExpenseTypeTable.IndexId, ExpenseTypeTable.Table, ExpenseTypeTable.Id); }
        }

		public static void SaveExpenseTypesDataSync(IReadOnlyList<ExpenseTypes> expenseTypesList, DateTime lastSyncDateTime)
		{
			SaveExpenseTypes(expenseTypesList);
			SaveLastSync((int)Support.Common.ModelEntityEnum.ExpenseTypes, lastSyncDateTime);

		}

        internal static void SaveExpenseTypes(IReadOnlyList<ExpenseTypes> expenseTypesList)
        {
            if (expenseTypesList != null)
            {
                var queries = expenseTypesList.Select(expenseTypes =>
                new ParameterizedSqlBuilder(ExpenseTypeTable.Table)
                    .Add(ExpenseTypeTable.Id, expenseTypes.Id)
                    .Add(ExpenseTypeTable.Name, expenseTypes.Name ?? String.Empty)
                    .Add(ExpenseTypeTable.Nominal, expenseTypes.Nominal)
                    .Add(ExpenseTypeTable.TaxRatesId, expenseTypes.TaxRate == null ? 0 : expenseTypes.TaxRate.Id)
                    .Add(ExpenseTypeTable.DisplayName, expenseTypes.DisplayName)
                    .Add(ExpenseTypeTable.IsVatChangeable, expenseTypes.IsVatChangeable ? 1 : 0)
                    .Add(ExpenseTypeTable.LedgerAccountTypeId, expenseTypes.LedgerAccountType == null ? 0 : expenseTypes.LedgerAccountType.Id)
                    .Add(ExpenseTypeTable.LedgerAccountTypeName, expenseTypes.LedgerAccountType == null ? string.Empty : expenseTypes.LedgerAccountType.Name)
                    .GetInsertSql()
					).ToArray();

                PerformNonQuery(queries);

                var expenseType = new ExpenseTypes();
                if (expenseType.IsMasterData())
                {
                    IEnumerable<string> expAccountIds = expenseTypesList.Select(t => t.Id.ToString(CultureInfo.InvariantCulture));
                    string expAccountsIdString = string.Join(",", expAccountIds);
                    var delStatement = string.Format("DELETE FROM {0} WHERE {1} NOT IN ({2} )", ExpenseTypeTable.Table, ExpenseTypeTable.Id, expAccountsIdString);

                    PerformNonQuery(delStatement);
                }
            }
        }

        public static IReadOnlyList<ExpenseTypes> GetExpenseTypes()
        {
            var expenseTypesList = new List<ExpenseTypes>();

            lock (Locker)
            {
                try
                {
                    using (var dbCommand = VelbeLixDatabase.DbConnection.CreateCommand())
                    {
                        string selectStatement = string.Format("Select ET.{0}, ET.{1}, {2}, {3}, {4}, {6} , LA.{1} as {5},TR.{1} as {7}, TR.{8}, TR.{9}, ET.{13} " +
                            "from {10} ET " +
                            "Left Join {12} TR On ET.{6} = TR.{0} " +
#if OTHER_APP_VERSION // LedgerAccountTypeTable and TaxRatesTable exist nowhere in the tree; LedgerAccountTypeDataAccess.TableName (BDL/Data/Tables/LedgerAccountTypeDataAccess.cs) and Tables.TaxRates (BDL/Data/Tables/Tables.cs) are built in their place
                            "Left Join {11} LA On ET.{4} = LA.{0} ", ExpenseTypeTable.Id, ExpenseTypeTable.Name, ExpenseTypeTable.Nominal,ExpenseTypeTable.DisplayName, ExpenseTypeTable.LedgerAccountTypeId, ExpenseTypeTable.LedgerAccountTypeName, ExpenseTypeTable.TaxRatesId, ExpenseTypeTable.TaxRatesName, ExpenseTypeTable.Percentage, ExpenseTypeTable.Current, ExpenseTypeTable.Table, LedgerAccountTypeTable.Table, TaxRatesTable.Table, ExpenseTypeTable.IsVatChangeable);
#else
                            "Left Join {11} LA On ET.{4} = LA.{0} ", ExpenseTypeTable.Id, ExpenseTypeTable.Name, ExpenseTypeTable.Nominal,ExpenseTypeTable.DisplayName, ExpenseTypeTable.LedgerAccountTypeId, ExpenseTypeTable.LedgerAccountTypeName, ExpenseTypeTable.TaxRatesId, ExpenseTypeTable.TaxRatesName, ExpenseTypeTable.Percentage, ExpenseTypeTable.Current, ExpenseTypeTable.Table, LedgerAccountTypeDataAccess.TableName, Tables.TaxRates, ExpenseTypeTable.IsVatChangeable);
#endif


                        dbCommand.CommandText = selectStatement;

                        SqliteDataReader dataReader = dbCommand.ExecuteReader();
                        while (dataReader.Read())
                        {
                            var newExpenseType = new ExpenseTypes
                            {
                                Id = DataAccessHelper.CheckDbNullInt(dataReader[ExpenseTypeTable.Id]),
                                Name = DataAccessHelper.CheckDbNullString(dataReader[ExpenseTypeTable.Name]),
                                Nominal = DataAccessHelper.CheckDbNullString(dataReader[ExpenseTypeTable.Nominal]),
                                DisplayName = DataAccessHelper.CheckDbNullString(dataReader[ExpenseTypeTable.DisplayName]),
                                IsVatChangeable = DataAccessHelper.CheckDbNullBool(dataReader[ExpenseTypeTable.IsVatChangeable]),
                                TaxRate = new TaxRate
                                {
                                    Id = DataAccessHelper.CheckDbNullInt(dataReader[ExpenseTypeTable.TaxRatesId]),
                                    Name = DataAccessHelper.CheckDbNullString(dataReader[ExpenseTypeTable.TaxRatesName]),
                                    Percentage = DataAccessHelper.CheckDbNullDecimal(dataReader[ExpenseTypeTable.Percentage]),
                                    Current = DataAccessHelper.CheckDbNullBool(dataReader[ExpenseTypeTable.Current])
                                },
                                LedgerAccountType = new LedgerAccountTypes
                                {
                                    Id = DataAccessHelper.CheckDbNullInt(dataReader[ExpenseTypeTable.LedgerAccountTypeId]),
                                    Name = DataAccessHelper.CheckDbNullString(dataReader[ExpenseTypeTable.LedgerAccountTypeName]),
                                },
                            };
                            expenseTypesList.Add(newExpenseType);
                        }
                    }
                }
                catch (Exception)
                {
                    
                }
            }

            return expenseTypesList;
        }
    }

	public class FinancialSettingsDataAccess : DataAccessComponent
    {
        public FinancialSettingsDataAccess()
        {
        }

        public override string CreateTableQuery
        {
			get
			{
				return string.Format(
@"Create Table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR, {3} VARCHAR, {4} VARCHAR, {5} VARCHAR, {6} INTEGER, {7} VARCHAR, {8} VARCHAR, {9} INTEGER, {10} VARCHAR, {11} VARCHAR, {12} VARCHAR, {13} VARCHAR, {14} VARCHAR, {15} VARCHAR, {16} INTEGER, {17} VARCHAR, {18} VARCHAR)",
					FinancialSettingsTable.Table, FinancialSettingsTable.Id, FinancialSettingsTable.LastUpdated, FinancialSettingsTable.YearEndDate, FinancialSettingsTable.AccountsStartDate, FinancialSettingsTable.YearEndLockDown, FinancialSettingsTable.TaxSchemeID, FinancialSettingsTable.TaxSchemeName, FinancialSettingsTable.TaxNumber, FinancialSettingsTable.TaxSubmissionFrequencyTypeId, FinancialSettingsTable.TaxSubmissionFrequencyTypeName, FinancialSettingsTable.TaxRate, FinancialSettingsTable.LimitedCompany, FinancialSettingsTable.VatRegistered, FinancialSettingsTable.ChartOfAccount, FinancialSettingsTable.TaxType, FinancialSettingsTable.TaxOfficeId, FinancialSettingsTable.TaxAuthNumber, FinancialSettingsTable.TaxSchemeSymbol);
			}
        }

        public override string CreateTableIndex
        {
            get
			{ return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", FinancialSettingsTable.IndexId, FinancialSettingsTable.Table, FinancialSettingsTable.Id); }
        }

        public static void SaveFinancialSettingsDataSync(IReadOnlyList<FinancialSettings> financialSettingsList, DateTime lastSyncDateTime)
        {
            foreach (var financialSettings in financialSettingsList)
                SaveFinancialSettings(financialSettings);
            SaveLastSync((int)Support.Common.ModelEntityEnum.FinancialSettings, lastSyncDateTime);
        }

        public static void SaveFinancialSettings(FinancialSettings financialSettings)
        {
            if (financialSettings == null || financialSettings.Id ==0)
            {
                return;
            }

            var query =
				new ParameterizedSqlBuilder(FinancialSettingsTable.Table)
					.Add(FinancialSettingsTable.Id, financialSettings.Id)
					.Add(FinancialSettingsTable.LastUpdated, financialSettings.LastUpdated ?? String.Empty)
					.Add(FinancialSettingsTable.YearEndDate, financialSettings.YearEndDate ?? String.Empty)
					.Add(FinancialSettingsTable.AccountsStartDate, financialSettings.AccountsStartDate ?? String.Empty)
                    .Add(FinancialSettingsTable.YearEndLockDown, financialSettings.YearEndLockDown ?? String.Empty)
                    .Add(FinancialSettingsTable.TaxSchemeID, financialSettings.TaxScheme == null ? 0 : financialSettings.TaxScheme.Id ?? 0)
					.Add(FinancialSettingsTable.TaxSchemeName, financialSettings.TaxScheme == null ? String.Empty : financialSettings.TaxScheme.Name)
					.Add(FinancialSettingsTable.TaxNumber, financialSettings.TaxNumber)
					.Add(FinancialSettingsTable.TaxSubmissionFrequencyTypeId, financialSettings.TaxSubmissionFrequencyType == null ? 0 : financialSettings.TaxSubmissionFrequencyType.Id ?? 0)
					.Add(FinancialSettingsTable.TaxSubmissionFrequencyTypeName, financialSettings.TaxSubmissionFrequencyType == null ? string.Empty : financialSettings.TaxSubmissionFrequencyType.Name)
					.Add(FinancialSettingsTable.TaxRate, financialSettings.TaxRate ?? String.Empty)
					.Add(FinancialSettingsTable.VatRegistered, financialSettings.VatRegistered ?? String.Empty)
					.Add(FinancialSettingsTable.TaxAuthNumber, financialSettings.TaxAuthNumber ?? String.Empty)
                    .Add(FinancialSettingsTable.TaxOfficeId, financialSettings.TaxOffice == null ? 0 : financialSettings.TaxOffice.Id ?? 0)
					.Add(FinancialSettingsTable.ChartOfAccount, financialSettings.ChartOfAccount ?? String.Empty)
                    .Add(FinancialSettingsTable.TaxSchemeSymbol, financialSettings.TaxScheme == null ? string.Empty : financialSettings.TaxScheme.Symbol)
                    .GetInsertSql();

			PerformNonQuery(query);
        }

        public static FinancialSettings GetFinancialSettings()
        {
			var finSettings = new FinancialSettings();
			if (Support.Helpers.CountryHelper.CurrentCountry == Support.Common.CountryEnum.ZA)
			{
				finSettings.VatRegistered = BDL.Helpers.AccountSettingsHelper.ShouldShowVatFields() ? Catalog.GetString("Yes") : Catalog.GetString("No");
			}
	        lock (Locker)
            {
                try
                {
                    using (var dbCommand = VelbeLixDatabase.DbConnection.CreateCommand())
                    {
					    string selectStatement = string.Format ("Select F.{0}, F.{1}, F.{2} , F.{3}, F.{4}, F.{5}, F.{6}, F.{7} , F.{8}, F.{9}, F.{10}, F.{11}, F.{12}, F.{13}, F.{14}, F.{15}, F.{16}, TaxO.{17}, TaxO.{18} FROM {19}  F LEFT JOIN {20} TaxO ON F.{14} = TaxO.{0}",
                            FinancialSettingsTable.Id, FinancialSettingsTable.LastUpdated, FinancialSettingsTable.YearEndDate, FinancialSettingsTable.AccountsStartDate, FinancialSettingsTable.YearEndLockDown, FinancialSettingsTable.TaxSchemeID, FinancialSettingsTable.TaxSchemeName, FinancialSettingsTable.TaxNumber, FinancialSettingsTable.TaxSubmissionFrequencyTypeId, FinancialSettingsTable.TaxSubmissionFrequencyTypeName, FinancialSettingsTable.TaxRate, FinancialSettingsTable.VatRegistered, FinancialSettingsTable.TaxType, FinancialSettingsTable.ChartOfAccount, FinancialSettingsTable.TaxOfficeId, FinancialSettingsTable.TaxAuthNumber, FinancialSettingsTable.TaxSchemeSymbol, TaxOfficeTable.Name, TaxOfficeTable.OfficeNumber, FinancialSettingsTable.Table, TaxOfficeTable.Table);


                        dbCommand.CommandText = selectStatement;

                        SqliteDataReader dataReader = dbCommand.ExecuteReader();
                        while (dataReader.Read())
                        {
                            finSettings.Id = DataAccessHelper.CheckDbNullInt(dataReader[FinancialSettingsTable.Id]);
						    finSettings.LastUpdated = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.LastUpdated]);
						    finSettings.YearEndDate = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.YearEndDate]);
						    finSettings.AccountsStartDate = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.AccountsStartDate]);
						    finSettings.YearEndLockDown = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.YearEndLockDown]);
						    finSettings.TaxScheme = new TaxScheme
						    {
							    Id = DataAccessHelper.CheckDbNullInt(dataReader[FinancialSettingsTable.TaxSchemeID]),
							    Name = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.TaxSchemeName]),
                                Symbol = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.TaxSchemeSymbol])
                            };
						    finSettings.TaxNumber = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.TaxNumber]);
						    finSettings.TaxSubmissionFrequencyType = new TaxSubmissionFrequencyType
						    {
							    Id = DataAccessHelper.CheckDbNullInt(dataReader[FinancialSettingsTable.TaxSubmissionFrequencyTypeId]),
							    Name = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.TaxSubmissionFrequencyTypeName])
						    };
						    finSettings.TaxRate = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.TaxRate]);
						    if (Support.Helpers.CountryHelper.CurrentCountry != Support.Common.CountryEnum.ZA)
						        finSettings.VatRegistered = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.VatRegistered]);
						    finSettings.ChartOfAccount = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.ChartOfAccount]);
						    finSettings.TaxAuthNumber = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.TaxAuthNumber]);
						    finSettings.TaxType = DataAccessHelper.CheckDbNullString(dataReader[FinancialSettingsTable.TaxType]);
					        var taxOfficeName = DataAccessHelper.CheckDbNullString(dataReader[TaxOfficeTable.Name]);
						    finSettings.TaxOffice = new TaxOffice
						    {
                                Id = DataAccessHelper.CheckDbNullInt(dataReader[FinancialSettingsTable.TaxOfficeId]),
							    Name = (!string.IsNullOrEmpty(taxOfficeName) ? taxOfficeName : (!string.IsNullOrEmpty(finSettings.TaxNumber) || !string.IsNullOrEmpty(finSettings.TaxAuthNumber)) ? Catalog.GetString("RequiredPlaceholder") : string.Empty),
							    OfficeNumber = DataAccessHelper.CheckDbNullInt(dataReader[TaxOfficeTable.OfficeNumber])
						    };
                        }
                    }
                }
                catch (Exception)
                {
                    
                }
            }
            return finSettings;
        }

        public static bool HasFinancialSettingSetup()
        {
            var finSettings = GetFinancialSettings();
            return (!string.IsNullOrEmpty(finSettings.ChartOfAccount) && finSettings.TaxScheme != null && finSettings.TaxScheme.Id.HasValue && finSettings.TaxScheme.Id.Value != 0);

        }

    }


    public class IdentifierTypeDataAccess : DataAccessComponent
    {
        public IdentifierTypeDataAccess()
        {
        }

        public override string CreateTableQuery
        {
            get { return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR)", IdentifierTypeTable.Table, IdentifierTypeTable.Id, IdentifierTypeTable.Name); }
        }

        public override string CreateTableIndex
        {
            get { return null; }
        }

        public static void SaveIdentifierTypeDiffSync(IReadOnlyList<IdentifierType> identifierType, DateTime lastSyncDateTime)
        {
            SaveIdentifierType(identifierType);
            SaveLastSync((int)Support.Common.ModelEntityEnum.IdentifierType, lastSyncDateTime);
        }

        public static void SaveIdentifierType(IReadOnlyList<IdentifierType> identifierTypeList)
        {
            identifierTypeList.ToList().ForEach(SaveIdentifierType);
        }

        public static void SaveIdentifierType(IdentifierType identifierType)
        {
            ParameterizedSql query = new ParameterizedSqlBuilder(IdentifierTypeTable.Table)
                                    .Add(IdentifierTypeTable.Id, identifierType.Id)
                                    .Add(IdentifierTypeTable.Name, identifierType.Name)
                                    .GetInsertSql();

            PerformNonQuery(query);
        }

        static IdentifierType GetIdentifierTypeFromReader(SqliteDataReader reader)
        {
            return new IdentifierType
            {
                Id = DataAccessHelper.CheckDbNullInt(reader[IdentifierTypeTable.Id]),
                Name = DataAccessHelper.CheckDbNullString(reader[IdentifierTypeTable.Name])
            };
        }

        public static IReadOnlyList<IdentifierType> GetIdentifierType()
        {
            var sql = string.Format("SELECT {0}, {1} From {2}", IdentifierTypeTable.Id, IdentifierTypeTable.Name, IdentifierTypeTable.Table);
            return PerformQuery(sql, GetIdentifierTypeFromReader);
        }

        public static IdentifierType GetIdentifierType(int id)
        {
            var sql = string.Format("SELECT {0}, {1} From {2} WHERE {3} = {4}", IdentifierTypeTable.Id, IdentifierTypeTable.Name, IdentifierTypeTable.Table, IdentifierTypeTable.Id, id);
            return PerformLastQuery(sql, GetIdentifierTypeFromReader, new IdentifierType());
        }
    }

}
