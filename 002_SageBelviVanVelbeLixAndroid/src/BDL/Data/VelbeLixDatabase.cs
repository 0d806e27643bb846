/*
 * Manages one shared, password-protected SQLCipher connection to the app's database file and seeds
 * its schema and reference rows. DbConnection opens the connection lazily and reopens it when it
 * has been closed; CloseDbConnection and ResetDatabase clear it so the next access reconnects, the
 * latter after deleting the file. InitializeTables creates every table through the data access
 * components, then inserts default contact types for some countries, one LastSync row per
 * ModelEntityEnum value and a zero-rate tax profile. The LastSync helpers read and write
 * per-entity sync times as text in one fixed format. SetDbPassword only takes effect when the
 * connection is next created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;


namespace Sage.BelviVan.VelbeLix.BDL.Data
{
	public static class VelbeLixDatabase
	{
		/// <summary>
		/// Guards closing and table creation; the DbConnection getter itself takes no lock.
		/// </summary>
		private static readonly object Locker = new object();
		private static SqliteConnection _sqliteConnection;
		/// <summary>
		/// Cached key; once set, every later connection reuses it instead of the default password.
		/// </summary>
		private static string _dataBasePassword;
		/// <summary>
		/// Used both when writing and when parsing LastSync times, so the two stay in step.
		/// </summary>
		private const string FormatDateTime = "yyyy-MM-dd HH:mm:ss";

		public static SqliteConnection DbConnection
		{
			get
			{
				try
				{
					// On first access the path is built from Logger.DatabaseFilePath plus the
					// database name.
					if (_sqliteConnection == null)
					{
						var databaseFilePath = Logger.DatabaseFilePath;
						var databaseNamePath = Path.Combine(databaseFilePath, Database.DatabaseName);
						_sqliteConnection = new SqliteConnection(string.Format("Data Source={0}", databaseNamePath));

						// Falls back to the default password only when SetDbPassword has not
						// supplied a PIN-based one.
						if (string.IsNullOrEmpty(_dataBasePassword))
							_dataBasePassword = Database.DatabasePassword;

						// SQLCipher needs the key set before Open to read the encrypted file.
						_sqliteConnection.SetPassword(_dataBasePassword);
						_sqliteConnection.Open();
					}

					// A cached connection that was closed is reopened here rather than recreated.
					if (_sqliteConnection.State == ConnectionState.Closed)
						_sqliteConnection.Open();
				}
				catch (Exception)
				{
					// Drops the cached connection so the next access starts again from scratch,
					// then rethrows to the caller.
					_sqliteConnection = null;
					throw;
				}

				return _sqliteConnection;
			}
		}

		public static void CloseDbConnection()
		{
			lock (Locker)
			{
				if (_sqliteConnection != null)
				{
					DbConnection.Close();
					_sqliteConnection.Close();
					// With the field cleared, the next DbConnection access creates and opens a new
					// connection using the current password.
					_sqliteConnection = null;
				}
			}
		}

		public static void SetDbPassword(string passwordPin)
		{
			// The PIN is prefixed to the default password; it applies only when the connection is
			// next created.
			_dataBasePassword = String.Format("{0}{1}", passwordPin, Database.DatabasePassword);
		}

		public static void ResetDatabase()
		{
			try
			{
				// Forgets the cached connection so the next access creates a new file; any error,
				// including a failed delete, is swallowed.
				_sqliteConnection = null;
				var databaseName = Database.DatabaseName;
				var databaseFilePath = Logger.DatabaseFilePath;
				var path = Path.Combine(databaseFilePath, databaseName);
				if (File.Exists(path))
					File.Delete(path);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Generic wrapper so each table is created by type while reusing the one command.
		/// </summary>
		private static void CreateTable<T>(SqliteCommand command) where T : DataAccessComponent, new()
		{
			DataAccessManager<T>.CreateTable(command);
		}

		public static void InitializeTables()
		{
			lock (Locker)
			{
				try
				{
					// One command is shared by all CreateTable calls under the lock; an exception
					// stops the remaining tables and is swallowed, so callers see no error.
					using (var c = DbConnection.CreateCommand())
					{
						CreateTable<CountryDataAccess>(c);
						CreateTable<ContactTypeDataAccess>(c);
						CreateTable<SalesInvoiceSummaryDataAccess>(c);
						CreateTable<AddressDataAccess>(c);
						CreateTable<ContactDataAccess>(c);
						CreateTable<LastSyncDataAccess>(c);
						CreateTable<BusinessProfileDataAccess>(c);
						CreateTable<PaymentStatusDataAccess>(c);
						CreateTable<LineItemDataAccess>(c);
						CreateTable<CorrectionReasonDataAccess>(c);
						CreateTable<SalesInvoiceDataAccess>(c);
						CreateTable<TaxRateDataAccess>(c);
						CreateTable<SubTaxRateDataAccess>(c);
						CreateTable<PeriodTypeDataAccess>(c);
						CreateTable<LedgerAccountDataAccess>(c);
						CreateTable<ProductDataAccess>(c);
						CreateTable<ServiceDataAccess>(c);
						CreateTable<ExpenseMethodDataAccess>(c);
						CreateTable<ExpenseTypeDataAccess>(c);
						CreateTable<ExpenditureDataAccess>(c);
						CreateTable<IncomeTypeDataAccess>(c);
						CreateTable<IncomeMethodsDataAccess>(c);
						CreateTable<AccountTypeDataAccess>(c);
						CreateTable<BankAccountDataAccess>(c);
						CreateTable<VatSchemeDataAccess>(c);
						CreateTable<LedgerAccountTypeDataAccess>(c);
						CreateTable<PaymentMethodDataAccess>(c);
						CreateTable<TaxProfileDataAccess>(c);
						CreateTable<SalesInvoicePaymentDataAccess>(c);
						CreateTable<ServiceSubscriptionDataAccess>(c);
						CreateTable<FinancialSettingsDataAccess>(c);
						CreateTable<UserDataAccess>(c);
						CreateTable<BusinessDataAccess>(c);
						CreateTable<TaxCodeDetailDataAccess>(c);
						CreateTable<ProfileTaxCodeDataAccess>(c);
						CreateTable<TaxCodeDataAccess>(c);
						CreateTable<TaxLocationDataAccess>(c);
						CreateTable<UnsyncedMasterDataAccess>(c);
						CreateTable<TaxOfficeDataAccess>(c);
						CreateTable<MasterEntityDataAccess>(c);
						CreateTable<ViaTypeDataAccess>(c);
						CreateTable<IdentifierTypeDataAccess>(c);
					}
				}
				catch (Exception)
				{
				}
			}

			// Only ZA and US seed the Customer and Supplier contact types, using localized names
			// and the enum value as the row Id.
			if (CountryHelper.CurrentCountry == CountryEnum.ZA || CountryHelper.CurrentCountry == CountryEnum.US)
			{
				Func<ContactTypeEnum, string, ParameterizedSql> createContactType = (id, name) => new ParameterizedSqlBuilder("ContactTypes")
					.Add("Id", (int)id)
					.Add("Name", name)
					.GetInsertSql();

				var customerQuery = createContactType.Invoke(ContactTypeEnum.Customer, Vernacular.Catalog.GetString("Customer", "Customer"));
				var supplierQuery = createContactType.Invoke(ContactTypeEnum.Supplier, Vernacular.Catalog.GetString("Supplier", "Supplier"));
				DataAccessComponent.PerformNonQuery(customerQuery, supplierQuery);
			}

			// Seeds one LastSync row per entity, with Id equal to the enum's integer value and
			// empty times, which GetLastSyncForEntity treats as unset.
			foreach (var enumName in Enum.GetValues(typeof(ModelEntityEnum)))
			{
				var insert = new ParameterizedSqlBuilder("LastSync")
					.Add("Id", (int)enumName)
					.Add("Entity", enumName)
					.Add("LastSyncDate", string.Empty)
					.Add("LastServerResponseTime", string.Empty)
					.Add("LastCount", 0)
					.Add("IsSyncInProgress", 0)
					.GetInsertSql();

				DataAccessComponent.PerformNonQuery(insert);
			}

			// Adds a default profile with Id 0, named "No Tax", with zero rate and ledger account;
			// like the seeds above it runs outside the lock.
			var initialTaxProfile = new ParameterizedSqlBuilder("TaxProfiles")
				.Add("Id", 0)
				.Add("Name", "No Tax")
				.Add("LedgerAccountsId", 0)
				.Add("Rate", 0)
				.GetInsertSql();

			DataAccessComponent.PerformNonQuery(initialTaxProfile);
		}

		/// <summary>
		/// Writes the time as text in FormatDateTime, such as four-digit year first and 24-hour
		/// clock; only an existing row with this Id is updated, so InitializeTables must have
		/// seeded it.
		/// </summary>
		public static void SaveLastSync(int objectId, DateTime lastSyncDateTime)
		{
			var setLastSync = string.Format("Update {0} set {1} = '{2}' WHERE {3} = {4}", "LastSync",
				"LastSyncDate", lastSyncDateTime.ToString(FormatDateTime), "Id", objectId);

			DataAccessComponent.PerformNonQuery(setLastSync);
		}

		/// <summary>
		/// Same pattern as SaveLastSync, but for the LastServerResponseTime column.
		/// </summary>
		public static void SaveLastResponseTime(int objectId, DateTime lastServerTime)
		{
			var setLastSync = string.Format("Update {0} set {1} = '{2}' WHERE {3} = {4}", "LastSync",
				"LastServerResponseTime", lastServerTime.ToString(FormatDateTime), "Id", objectId);

			DataAccessComponent.PerformNonQuery(setLastSync);
		}

		/// <summary>
		/// Reads the LastSync row for one entity; a new LastSync is passed to PerformLastQuery as
		/// the default value.
		/// </summary>
		public static LastSync GetLastSyncForEntity(int id)
		{
			var sql = DataAccessComponent.Sql(
				DataAccessComponent.Select("Id", "Entity", "LastSyncDate", "LastServerResponseTime", "IsSyncInProgress", "LastCount"),
				DataAccessComponent.From("LastSync"),
				string.Format("WHERE {0} = {1}", "Id", id));
			Func<SqliteDataReader, LastSync> d = reader =>
			{
				var lastSync = new LastSync();
				lastSync.Id = DataAccessHelper.CheckDbNullInt(reader["Id"]);
				lastSync.Entity = DataAccessHelper.CheckDbNullString(reader["Entity"]);
				// Null or empty text leaves LastSyncTime at its default; text that fails to parse
				// with FormatDateTime yields DateTime.MinValue.
				if (!string.IsNullOrEmpty(DataAccessHelper.CheckDbNullString(reader["LastSyncDate"])))
				{
					DateTime lastSyncTime;
					DateTime.TryParseExact(DataAccessHelper.CheckDbNullString(reader["LastSyncDate"]), FormatDateTime, CultureHelper.CultureInfo, System.Globalization.DateTimeStyles.None, out lastSyncTime);
					lastSync.LastSyncTime = lastSyncTime;
				}

				// Same handling for the server response time, parsed with the same format and
				// culture.
				if (!string.IsNullOrEmpty(DataAccessHelper.CheckDbNullString(reader["LastServerResponseTime"])))
				{
					DateTime lastServerTime;
					DateTime.TryParseExact(DataAccessHelper.CheckDbNullString(reader["LastServerResponseTime"]), FormatDateTime, CultureHelper.CultureInfo, System.Globalization.DateTimeStyles.None, out lastServerTime);
					lastSync.LastResponseTime = lastServerTime;
				}

				lastSync.IsSyncInProgress = DataAccessHelper.CheckDbNullBool(reader["IsSyncInProgress"]);
				lastSync.LastCount = DataAccessHelper.CheckDbNullInt(reader["LastCount"]);
				return lastSync;
			};

			return DataAccessComponent.PerformLastQuery(sql, d, new LastSync());
		}

		/// <summary>
		/// Returns the raw LastSyncDate text, with string.Empty passed as the default.
		/// </summary>
		public static string GetLastSync(int id)
		{
			string sql = string.Format("Select {0} from {1} Where {2} = {3}", "LastSyncDate", "LastSync", "Id", id);

			Func<SqliteDataReader, string> p = r => DataAccessHelper.CheckDbNullString(r["LastSyncDate"]);

			return DataAccessComponent.PerformLastQuery(sql, p, string.Empty);
		}

		/// <summary>
		/// Zeroes LastCount for one entity and leaves its other columns untouched.
		/// </summary>
		public static void ResetLastSyncCount(int id)
		{
			var setLastSyncCount = string.Format("Update {0} set {1} = {2} WHERE Id = {3}", "LastSync", "LastCount", 0, id);

			DataAccessComponent.PerformNonQuery(setLastSyncCount);
		}

		/// <summary>
		/// Writes the rows first, then records the sync time for the IncomeMethods entity.
		/// </summary>
		public static void SaveIncomeMethodsDataSync(IReadOnlyList<IncomeMethods> incomeMethodsList, DateTime lastSyncDateTime)
		{
			SaveIncomeMethods(incomeMethodsList);
			SaveLastSync((int)ModelEntityEnum.IncomeMethods, lastSyncDateTime);
		}

		/// <summary>
		/// Save data 
		/// </summary>
		internal static void SaveIncomeMethods(IReadOnlyList<IncomeMethods> incomeMethodsList)
		{
			// Null and empty lists both return without calling PerformNonQuery.
			if (incomeMethodsList == null || incomeMethodsList.Count == 0)
			{
				return;
			}

			Func<IncomeMethods, ParameterizedSql> createIncomeMethods = incomeMethods => new ParameterizedSqlBuilder("IncomeMethods")
				.Add("Id", incomeMethods.Id)
				.Add("Name", incomeMethods.Name)
				.Add("Code", incomeMethods.Code)
				.GetInsertSql();

			// Each item becomes one parameterized insert, and all of them go to PerformNonQuery in
			// a single call.
			var insertStatements = incomeMethodsList.Select(createIncomeMethods).ToArray();

			DataAccessComponent.PerformNonQuery(insertStatements);
		}
	}
}
