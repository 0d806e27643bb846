/*
 * Stores sales invoices with their line items in the local SQLCipher database and reads them back.
 * Each save turns every invoice into statements built by ParameterizedSqlBuilder: an INSERT OR
 * REPLACE of its row, a DELETE of its line items, then one insert for each line item not marked
 * deleted. It hands them all to a single PerformNonQuery call before notifying
 * SalesInvoiceEventHandler. Reads map rows through DataAccessHelper, and GetSalesInvoice then
 * fills in line items, tax codes, ledger accounts, correction reason, contact, tax profile and
 * payments from other data access classes. Adding a column means changing the create query,
 * GetSqlForSalesInvoice and ReadSalesInvoice together.
 */
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Managers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
	/// <summary>
	/// Instance members only describe the table's schema; all reads and writes are static and built
	/// on DataAccessComponent's query helpers.
	/// </summary>
	public class SalesInvoiceDataAccess : DataAccessComponent
	{
		/// <summary>
		/// The payment deletion below names its table by a literal, not by a constant like this
		/// one.
		/// </summary>
		private const string TableName = "SalesInvoices";

		/// <summary>
		/// Raised after invoices are saved, with the saved List&lt;SalesInvoice&gt; as sender
		/// </summary>
		public static EventHandler<EventArgs> SalesInvoiceEventHandler;

		#region Create Scripts

		public override string CreateTableQuery
		{
			get
			{
				// Declaring Id as INTEGER PRIMARY KEY makes it the row key, which INSERT OR
				// REPLACE matches to overwrite an invoice on re-sync. Because of "if not exists",
				// an existing table is left as it is, so a column added here does not appear in a
				// table created earlier.
				return string.Format(
					"Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR, {3} VARCHAR, {4} VARCHAR, {5} INTEGER, {6} VARCHAR, {7} VARCHAR, {8} VARCHAR, {9} VARCHAR, {10} VARCHAR, {11} VARCHAR, {12} INTEGER, {13} VARCHAR, {14} VARCHAR, {15} DECIMAL, {16} DECIMAL, {17} DECIMAL, {18} DECIMAL, {19} DECIMAL, {20} VARCHAR, {21} VARCHAR, {22} BOOLEAN, {23} VARCHAR, {24} INTEGER, {25} INTEGER, {26} DECIMAL, {27} DECIMAL, {28} DECIMAL, {29} BOOLEAN, {30} INTEGER, {31} INTEGER)",
					TableName,
					"Id",
					"InvoiceNumber",
					"ArtefactNumberPrefix",
					"ArtefactNumber",
					"ContactId",
					"ContactName",
					"InvoiceDate",
					"DueDate",
					"Reference",
					"Notes",
					"TermsAndConditions",
					"StatusId",
					"StatusName",
					"StatusSymbol",
					"TotalNet",
					"TotalTax",
					"OutstandingAmount",
					"Carriage",
					"CarriageTaxRatePercentage",
					"MainAddress",
					"DeliveryAddress",
					"DeliveryAddressSameAsMain",
					"LockVersion",
					"PaymentMethodId",
					"TaxProfileId",
					"IRPFPercentage",
					"IRPFAmount",
					"EquivalenceSurchargeAmount",
					"IsCorrectiveInvoice",
					"CarriageTaxId",
					"CorrectionReasonId");
			}
		}

		public override string CreateTableIndex
		{
			get
			{
				// Indexes the two columns the queries here filter or order by, Id and InvoiceDate.
				return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC, '{3}' ASC)", "SalesInvoicesIndex", TableName, "Id", "InvoiceDate");
			}
		}

		#endregion

		#region Save

		/// <summary>
		/// Save the invoices of a diff sync and the time of the sync
		/// </summary>
		/// <param name="salesInvoiceList">synced invoices</param>
		/// <param name="lastSyncDateTime">last sync date/time</param>
		public static void SaveSalesInvoiceDiffSync(IReadOnlyList<SalesInvoice> salesInvoiceList, DateTime lastSyncDateTime)
		{
			// A null or empty list writes no invoices, but the sync time is still saved and
			// listeners still get an event, with an empty list.
			if (salesInvoiceList != null && salesInvoiceList.Any())
			{
				// All invoices' statements go in one call. Example: invoices with 3 and 1 live
				// line items give (1+1+3)+(1+1+1) = 8 statements.
				PerformNonQuery(salesInvoiceList.SelectMany(GetSqlForSalesInvoice).ToArray());
			}

			// The sync time is saved under the SalesInvoice entity number, after the invoices are
			// written.
			SaveLastSync((int)ModelEntityEnum.SalesInvoice, lastSyncDateTime);
			// Listeners are told only after both the invoices and the sync time are written.
			RaiseSalesInvoiceEvent(salesInvoiceList);
		}

		/// <summary>
		/// Save one invoice with its line items (its old line items are replaced)
		/// </summary>
		/// <param name="salesInvoice">sales invoice</param>
		public static void SaveSalesInvoice(SalesInvoice salesInvoice)
		{
			// A null invoice writes nothing and raises no event.
			if (salesInvoice == null)
			{
				return;
			}

			// ToArray runs the lazy iterator, producing all its statements, before they are
			// executed.
			PerformNonQuery(GetSqlForSalesInvoice(salesInvoice).ToArray());
			RaiseSalesInvoiceEvent(new[] { salesInvoice });
		}

		private static void RaiseSalesInvoiceEvent(IEnumerable<SalesInvoice> salesInvoices)
		{
			// Without subscribers nothing happens.
			if (SalesInvoiceEventHandler != null)
			{
				// The sender is a new List<SalesInvoice> and the EventArgs is null, so a handler
				// must cast sender to read the invoices.
				SalesInvoiceEventHandler(salesInvoices == null ? new List<SalesInvoice>() : salesInvoices.ToList(), null);
			}
		}

		/// <summary>
		/// The statements that store an invoice: its row, the deletion of its old line items, and its line items
		/// </summary>
		private static IEnumerable<ParameterizedSql> GetSqlForSalesInvoice(SalesInvoice salesInvoice)
		{
			// This is an iterator: no statement is built until the caller enumerates it. The
			// invoice row falls back field by field: ContactId to Contact.Id and then 0,
			// ContactName to Contact.Name, and a missing Status to 0 and nulls. CarriageTaxId is
			// taken from TaxRate.Id whenever TaxRate is set. Nullable flags become 1 or 0, with
			// null stored as 0.
			yield return new ParameterizedSqlBuilder(TableName)
				.Add("Id", salesInvoice.Id)
				.Add("InvoiceNumber", salesInvoice.InvoiceNumber)
				.Add("ArtefactNumberPrefix", salesInvoice.ArtefactNumberPrefix)
				.Add("ArtefactNumber", salesInvoice.ArtefactNumber)
				.Add("ContactId", salesInvoice.ContactId ?? (salesInvoice.Contact == null ? 0 : salesInvoice.Contact.Id))
				.Add("ContactName", salesInvoice.ContactName ?? (salesInvoice.Contact == null ? null : salesInvoice.Contact.Name))
				.Add("InvoiceDate", GetDateForDb(salesInvoice.InvoiceDate))
				.Add("DueDate", GetDateForDb(salesInvoice.DueDate))
				.Add("Reference", salesInvoice.Reference)
				.Add("Notes", salesInvoice.Notes)
				.Add("TermsAndConditions", salesInvoice.TermsAndConditions)
				.Add("StatusId", salesInvoice.Status == null ? 0 : salesInvoice.Status.Id)
				.Add("StatusName", salesInvoice.Status == null ? null : salesInvoice.Status.Name)
				.Add("StatusSymbol", salesInvoice.Status == null ? null : salesInvoice.Status.Status)
				.Add("TotalNet", salesInvoice.TotalNet)
				.Add("TotalTax", salesInvoice.TotalTax)
				.Add("OutstandingAmount", salesInvoice.OutstandingAmount)
				.Add("Carriage", salesInvoice.Carriage)
				.Add("CarriageTaxRatePercentage", salesInvoice.CarriageTaxRatePercentage)
				.Add("MainAddress", salesInvoice.MainAddress)
				.Add("DeliveryAddress", salesInvoice.DeliveryAddress)
				.Add("DeliveryAddressSameAsMain", DataAccessHelper.GetBoolean(salesInvoice.DeliveryAddressSameAsMain))
				.Add("LockVersion", salesInvoice.LockVersion)
				.Add("PaymentMethodId", DataAccessHelper.GetZeroOrInteger(salesInvoice.PaymentMethodId))
				.Add("TaxProfileId", salesInvoice.TaxProfile == null ? 0 : salesInvoice.TaxProfile.Id)
				.Add("IRPFPercentage", salesInvoice.IRPFPercentage)
				.Add("IRPFAmount", salesInvoice.IRPFAmount)
				.Add("EquivalenceSurchargeAmount", salesInvoice.EquivalenceSurchargeAmount)
				.Add("IsCorrectiveInvoice", DataAccessHelper.GetBoolean(salesInvoice.IsCorrectiveInvoice))
				.Add("CarriageTaxId", salesInvoice.TaxRate == null ? salesInvoice.CarriageTaxId : salesInvoice.TaxRate.Id)
				.Add("CorrectionReasonId", salesInvoice.CorrectionReason == null ? 0 : salesInvoice.CorrectionReason.Id)
				.GetInsertSql();

			// the invoice's old line items go, in the same transaction, before its current ones are inserted
			yield return new ParameterizedSqlBuilder(LineItemDataAccess.TableName)
				.Add(LineItemDataAccess.FieldSalesInvoiceId, salesInvoice.Id)
				.GetUpdateSql(string.Format("DELETE FROM {0} WHERE {1} = @{1}", LineItemDataAccess.TableName, LineItemDataAccess.FieldSalesInvoiceId));

			// Even with no line items the delete above has already run, so the invoice's stored
			// line items are cleared.
			if (salesInvoice.LineItems == null)
			{
				yield break;
			}

			// Items marked IsDeleted are not reinserted, and since the delete removed all old
			// rows, they are gone from the table.
			foreach (var lineItem in salesInvoice.LineItems.Where(x => !x.IsDeleted))
			{
				// The ledger account id is LedgerAccountId unless that is 0 while LedgerAccount is
				// set; e.g. LedgerAccountId 0 with LedgerAccount.Id 12 stores 12. The
				// SalesInvoiceId column ties each row to its invoice, for the delete and for
				// GetLineItems.
				yield return new ParameterizedSqlBuilder(LineItemDataAccess.TableName)
					// a line item not yet known to the server gets its id from SQLite
					.Add(LineItemDataAccess.FieldId, lineItem.Id > 0 ? (object)lineItem.Id : null)
					.Add(LineItemDataAccess.FieldDescription, lineItem.Description)
					.Add(LineItemDataAccess.FieldQuantity, lineItem.Quantity)
					.Add(LineItemDataAccess.FieldUnitPrice, lineItem.UnitPrice)
					.Add(LineItemDataAccess.FieldNetAmount, lineItem.NetAmount)
					.Add(LineItemDataAccess.FieldTaxAmount, lineItem.TaxAmount)
					.Add(LineItemDataAccess.FieldTaxCodeId, lineItem.GetTaxCodeId())
					.Add(LineItemDataAccess.FieldTaxRatePercentage, lineItem.TaxRatePercentage)
					.Add(LineItemDataAccess.FieldUnitPriceIncludesTax, DataAccessHelper.GetBoolean(lineItem.UnitPriceIncludesTax))
					.Add(LineItemDataAccess.FieldLedgerAccountsId, lineItem.LedgerAccountId != 0 || lineItem.LedgerAccount == null ? lineItem.LedgerAccountId : lineItem.LedgerAccount.Id)
					.Add(LineItemDataAccess.FieldProductCode, lineItem.ProductCode)
					.Add(LineItemDataAccess.FieldProductId, lineItem.ProductId)
					.Add(LineItemDataAccess.FieldSerivceId, lineItem.ServiceId)
					.Add(LineItemDataAccess.FieldLockVersion, lineItem.LockVersion)
					.Add(LineItemDataAccess.FieldSalesInvoiceId, salesInvoice.Id)
					.Add(LineItemDataAccess.FieldUSTaxable, lineItem.UsTaxable)
					.Add(LineItemDataAccess.FieldTaxAmount2, lineItem.TaxAmount2)
					.Add(LineItemDataAccess.FieldDiscountPercentage, lineItem.DiscountPercentage)
					.Add(LineItemDataAccess.FieldSurchargeAmount, lineItem.SurchargeAmount)
					.GetInsertSql();
			}
		}

		private static string GetDateForDb(string date)
		{
			// A null or empty date is stored as NULL; any other text goes through
			// CultureUtilities.GetDateTimeToInsertDB.
			return string.IsNullOrEmpty(date) ? null : CultureUtilities.GetDateTimeToInsertDB(date);
		}

		#endregion

		#region Get

		/// <summary>
		/// The earliest invoice date held, or null when there is no invoice
		/// </summary>
		public static DateTime? GetStartInvoiceDateSalesInvoice()
		{
			// MIN over an empty table yields one row holding NULL, which CheckDbNullDateTime turns
			// into null.
			string sql = Sql(Select(As("Min(InvoiceDate)", "MinDate")), From(TableName));
			// The text read back is parsed with the yyyy-MM-dd HH:mm:ss pattern first, then with a
			// general invariant parse; text that fails both also gives null.
			return PerformFirstQuery(sql, reader => DataAccessHelper.CheckDbNullDateTime(reader["MinDate"]));
		}

		/// <summary>
		/// The latest invoice date held, or null when there is no invoice
		/// </summary>
		public static DateTime? GetEndInvoiceDateSalesInvoice()
		{
			string sql = Sql(Select(As("Max(InvoiceDate)", "MaxDate")), From(TableName));
			return PerformFirstQuery(sql, reader => DataAccessHelper.CheckDbNullDateTime(reader["MaxDate"]));
		}

		/// <summary>
		/// An invoice with its line items, contact, tax profile and payments; null when it is not held
		/// </summary>
		/// <param name="id">sales invoice id</param>
		public static SalesInvoice GetSalesInvoice(int id)
		{
			// id is an int, so it is written into the SQL text directly.
			string sql = Sql(Select("*"), From(TableName), string.Format("WHERE Id = {0}", id));
			var salesInvoice = PerformFirstQuery(sql, ReadSalesInvoice);
			if (salesInvoice == null)
			{
				return null;
			}

			// Line items come back in line item Id order.
			salesInvoice.LineItems = GetLineItems(id).ToList();
			// the tax code and ledger account the forms read, from the tables of tax rates and ledger accounts
			salesInvoice.LineItems.ForEach(lineItem =>
			{
				// A ledger account lookup is made only for a nonzero id; otherwise LedgerAccount
				// stays null.
				lineItem.TaxCode = TaxRateDataAccess.GetTaxRate(lineItem.TaxCodeId);
				lineItem.LedgerAccount = lineItem.LedgerAccountId == 0 ? null : LedgerAccountDataAccess.GetLedgerAccount(lineItem.LedgerAccountId);
			});
			// The lookup is made even when CorrectionReasonId is 0.
			salesInvoice.CorrectionReason = CorrectionReasonDataAccess.GetCorrectionReason(salesInvoice.CorrectionReasonId);

			// ContactId is an int?, and a null id makes this comparison false, so no contact is
			// attached.
			if (salesInvoice.ContactId > 0)
			{
				var contact = ContactDataAccess.GetContact(salesInvoice.ContactId.Value);
				// When the contact is not held locally, or comes back with Id 0, a minimal Contact
				// is built from the stored id and name so the invoice still shows its contact.
				salesInvoice.Contact = contact != null && contact.Id != 0
					? contact
					: new Contact { Id = salesInvoice.ContactId.Value, Name = salesInvoice.ContactName };
			}

			// TaxProfile is never null here, because ReadSalesInvoice always creates one holding
			// only the stored id.
			var taxProfileId = salesInvoice.TaxProfile.Id;
			if (taxProfileId != 0)
			{
				// If the lookup returns null, the id-only profile is kept.
				salesInvoice.TaxProfile = TaxProfileDataAccess.GetTaxProfiles(taxProfileId) ?? salesInvoice.TaxProfile;
			}

			salesInvoice.SalesInvoicePaymentList = SalesInvoicePaymentDataAccess.GetSalesInvoicePayment(id);

			return salesInvoice;
		}

		/// <summary>
		/// The invoices of a contact (without their line items)
		/// </summary>
		/// <param name="contactId">contact id</param>
		public static List<SalesInvoice> GetSalesInvoiceByContactId(int contactId)
		{
			// Uses the same ordering as GetSalesInvoicesForList.
			string sql = Sql(Select("*"), From(TableName), string.Format("WHERE ContactId = {0}", contactId), OrderBy(true, "InvoiceDate", "Id"));
			return PerformQuery(sql, ReadSalesInvoice).ToList();
		}

		/// <summary>
		/// The invoices (without their line items) dated from dateFrom to dateTo; a null bound is not applied
		/// </summary>
		/// <param name="dateFrom">first invoice date</param>
		/// <param name="dateTo">last invoice date</param>
		public static List<SalesInvoice> GetSalesInvoicesForList(DateTime? dateFrom, DateTime? dateTo)
		{
			// Bounds are joined with AND; with neither set there is no WHERE clause and every
			// invoice is returned.
			var conditions = new List<string>();
			if (dateFrom.HasValue)
			{
				// Dates are compared as text, formatted with the invariant culture in
				// CultureUtilities.UNIVERSAL_STANDARD_DATE_FORMAT. That format and the stored
				// InvoiceDate text must therefore sort in date order alike.
				conditions.Add(string.Format("InvoiceDate >= '{0}'", dateFrom.Value.ToString(CultureUtilities.UNIVERSAL_STANDARD_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture)));
			}

			if (dateTo.HasValue)
			{
				conditions.Add(string.Format("InvoiceDate <= '{0}'", dateTo.Value.ToString(CultureUtilities.UNIVERSAL_STANDARD_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture)));
			}

			// Example: with only dateFrom set, the clause is a single InvoiceDate >= condition.
			string sql = Sql(Select("*"), From(TableName), conditions.Count == 0 ? string.Empty : "WHERE " + string.Join(" AND ", conditions), OrderBy(true, "InvoiceDate", "Id"));
			return PerformQuery(sql, ReadSalesInvoice).ToList();
		}

		private static SalesInvoice ReadSalesInvoice(SqliteDataReader reader)
		{
			// ContactId is read first so that 0 or NULL, which the save path writes for a missing
			// contact, becomes a null ContactId.
			var contactId = DataAccessHelper.CheckDbNullInt(reader["ContactId"]);
			// Status and TaxProfile objects are always created, even from 0 or NULL columns.
			// CarriageTaxRatePercentage and CarriageTaxId check for DBNull first so they stay
			// null, whereas other numeric NULLs become 0 and NULL text becomes an empty string.
			return new SalesInvoice
			{
				Id = DataAccessHelper.CheckDbNullInt(reader["Id"]),
				InvoiceNumber = DataAccessHelper.CheckDbNullString(reader["InvoiceNumber"]),
				ArtefactNumberPrefix = DataAccessHelper.CheckDbNullString(reader["ArtefactNumberPrefix"]),
				ArtefactNumber = DataAccessHelper.CheckDbNullString(reader["ArtefactNumber"]),
				ContactId = contactId > 0 ? contactId : (int?)null,
				ContactName = DataAccessHelper.CheckDbNullString(reader["ContactName"]),
				InvoiceDate = DataAccessHelper.CheckDbNullString(reader["InvoiceDate"]),
				DueDate = DataAccessHelper.CheckDbNullString(reader["DueDate"]),
				Reference = DataAccessHelper.CheckDbNullString(reader["Reference"]),
				Notes = DataAccessHelper.CheckDbNullString(reader["Notes"]),
				TermsAndConditions = DataAccessHelper.CheckDbNullString(reader["TermsAndConditions"]),
				Status = new PaymentStatus
				{
					Id = DataAccessHelper.CheckDbNullInt(reader["StatusId"]),
					Name = DataAccessHelper.CheckDbNullString(reader["StatusName"]),
					Status = DataAccessHelper.CheckDbNullString(reader["StatusSymbol"])
				},
				TotalNet = DataAccessHelper.CheckDbNullDecimal(reader["TotalNet"]),
				TotalTax = DataAccessHelper.CheckDbNullDecimal(reader["TotalTax"]),
				OutstandingAmount = DataAccessHelper.CheckDbNullDecimal(reader["OutstandingAmount"]),
				Carriage = DataAccessHelper.CheckDbNullDecimal(reader["Carriage"]),
				CarriageTaxRatePercentage = reader["CarriageTaxRatePercentage"] == DBNull.Value ? (decimal?)null : DataAccessHelper.CheckDbNullDecimal(reader["CarriageTaxRatePercentage"]),
				MainAddress = DataAccessHelper.CheckDbNullString(reader["MainAddress"]),
				DeliveryAddress = DataAccessHelper.CheckDbNullString(reader["DeliveryAddress"]),
				DeliveryAddressSameAsMain = DataAccessHelper.CheckDbNullBool(reader["DeliveryAddressSameAsMain"]),
				LockVersion = DataAccessHelper.CheckDbNullString(reader["LockVersion"]),
				PaymentMethodId = DataAccessHelper.CheckDbNullInt(reader["PaymentMethodId"]),
				TaxProfile = new TaxProfiles { Id = DataAccessHelper.CheckDbNullInt(reader["TaxProfileId"]) },
				IRPFPercentage = DataAccessHelper.CheckDbNullDecimal(reader["IRPFPercentage"]),
				IRPFAmount = DataAccessHelper.CheckDbNullDecimal(reader["IRPFAmount"]),
				EquivalenceSurchargeAmount = DataAccessHelper.CheckDbNullDecimal(reader["EquivalenceSurchargeAmount"]),
				IsCorrectiveInvoice = DataAccessHelper.CheckDbNullBool(reader["IsCorrectiveInvoice"]),
				CarriageTaxId = reader["CarriageTaxId"] == DBNull.Value ? (int?)null : DataAccessHelper.CheckDbNullInt(reader["CarriageTaxId"]),
				CorrectionReasonId = DataAccessHelper.CheckDbNullInt(reader["CorrectionReasonId"])
			};
		}

		private static IReadOnlyList<LineItem> GetLineItems(int salesInvoiceId)
		{
			// Selects only the line items whose SalesInvoiceId matches, ordered by their Id.
			string sql = Sql(Select("*"), From(LineItemDataAccess.TableName),
				string.Format("WHERE {0} = {1}", LineItemDataAccess.FieldSalesInvoiceId, salesInvoiceId),
				OrderBy(LineItemDataAccess.FieldId));

			// TaxCodeId and TaxRatePercentage keep NULL as null; every other numeric NULL becomes
			// 0.
			return PerformQuery(sql, reader => new LineItem
			{
				Id = DataAccessHelper.CheckDbNullInt(reader[LineItemDataAccess.FieldId]),
				Description = DataAccessHelper.CheckDbNullString(reader[LineItemDataAccess.FieldDescription]),
				Quantity = DataAccessHelper.CheckDbNullDecimal(reader[LineItemDataAccess.FieldQuantity]),
				UnitPrice = DataAccessHelper.CheckDbNullDecimal(reader[LineItemDataAccess.FieldUnitPrice]),
				NetAmount = DataAccessHelper.CheckDbNullDecimal(reader[LineItemDataAccess.FieldNetAmount]),
				TaxAmount = DataAccessHelper.CheckDbNullDecimal(reader[LineItemDataAccess.FieldTaxAmount]),
				TaxCodeId = reader[LineItemDataAccess.FieldTaxCodeId] == DBNull.Value ? (int?)null : DataAccessHelper.CheckDbNullInt(reader[LineItemDataAccess.FieldTaxCodeId]),
				TaxRatePercentage = reader[LineItemDataAccess.FieldTaxRatePercentage] == DBNull.Value ? (decimal?)null : DataAccessHelper.CheckDbNullDecimal(reader[LineItemDataAccess.FieldTaxRatePercentage]),
				UnitPriceIncludesTax = DataAccessHelper.CheckDbNullBool(reader[LineItemDataAccess.FieldUnitPriceIncludesTax]),
				LedgerAccountId = DataAccessHelper.CheckDbNullInt(reader[LineItemDataAccess.FieldLedgerAccountsId]),
				ProductCode = DataAccessHelper.CheckDbNullString(reader[LineItemDataAccess.FieldProductCode]),
				ProductId = DataAccessHelper.CheckDbNullInt(reader[LineItemDataAccess.FieldProductId]),
				ServiceId = DataAccessHelper.CheckDbNullInt(reader[LineItemDataAccess.FieldSerivceId]),
				LockVersion = DataAccessHelper.CheckDbNullInt(reader[LineItemDataAccess.FieldLockVersion]),
				SalesInvoiceId = DataAccessHelper.CheckDbNullInt(reader[LineItemDataAccess.FieldSalesInvoiceId]),
				UsTaxable = DataAccessHelper.CheckDbNullDecimal(reader[LineItemDataAccess.FieldUSTaxable]),
				TaxAmount2 = DataAccessHelper.CheckDbNullDecimal(reader[LineItemDataAccess.FieldTaxAmount2]),
				DiscountPercentage = DataAccessHelper.CheckDbNullDecimal(reader[LineItemDataAccess.FieldDiscountPercentage]),
				SurchargeAmount = DataAccessHelper.CheckDbNullDecimal(reader[LineItemDataAccess.FieldSurchargeAmount])
			});
		}

		#endregion

		#region Delete

		/// <summary>
		/// Delete an invoice with its line items and payments
		/// </summary>
		/// <param name="id">sales invoice id</param>
		public static void DeleteSalesInvoiceById(int id)
		{
			// Three deletes go in one call: the invoice row, its line items by SalesInvoiceId, and
			// its rows in the SalesInvoicePayment table.
			PerformNonQuery(
				GenerateDeleteByIdSql(TableName, id),
				GenerateBatchDeletionSql(LineItemDataAccess.TableName, LineItemDataAccess.FieldSalesInvoiceId, id),
				GenerateBatchDeletionSql("SalesInvoicePayment", "SalesInvoiceId", id));
		}

		#endregion
	}
}
