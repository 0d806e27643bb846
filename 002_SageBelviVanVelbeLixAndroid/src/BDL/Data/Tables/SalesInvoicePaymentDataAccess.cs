/*
 * Stores and reads the payments recorded against sales invoices in the SalesInvoicePayment table
 * of the local database. Sync code hands a list to SaveSalesInvoicePaymentDiffSync. Each payment
 * becomes one parameterized insert through GetKeyValuesForSalesInvoicePayment, and the inserts run
 * as a single PerformNonQuery batch before the sync time is stored. GetSalesInvoicePayment reads
 * back all payments of one invoice while holding the shared Locker. It rebuilds the bank account,
 * ledger account and payment method as objects that carry only their Id. DeleteSalesInvoicePayment
 * removes every payment of one invoice by its SalesInvoiceId.
 */
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class SalesInvoicePaymentDataAccess : DataAccessComponent
    {
        public override string CreateTableQuery
        {
            get
            {
                // Date and Reference are stored as text and IsCheque as BOOLEAN. The three linked
                // records are kept only as integer ids, with no foreign keys declared.
                return string.Format("Create Table if not exists {0} ({1} INTEGER PRIMARY KEY,{2} INTEGER, {3} DECIMAL, {4} INTEGER,{5} INTEGER,   {6} INTEGER,  {7} VARCHAR, {8} VARCHAR, {9} BOOLEAN  )", "SalesInvoicePayment", "Id", "SalesInvoiceId", "Amount", "BankAccountId", "LedgerAccountsId", "PaymentId", "Date", "Reference", "IsCheque");
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "SalesInvoicePaymentIndex", "SalesInvoicePayment", "Id");
            }
        }

        /// <summary>
        /// The payments are written before the last sync time for the SalesInvoicePayment entity is
        /// stored.
        /// </summary>
        public static void SaveSalesInvoicePaymentDiffSync(IReadOnlyList<SalesInvoicePayment> salesInvoicePaymentList, DateTime lastSyncDateTime)
        {
            SaveSalesInvoicePayment(salesInvoicePaymentList);
            SaveLastSync((int)Support.Common.ModelEntityEnum.SalesInvoicePayment, lastSyncDateTime);
        }

        public static IReadOnlyList<SalesInvoicePayment> GetSalesInvoicePayment(int salesInvoiceId)
        {
            var invoiceList = new List<SalesInvoicePayment>();

            // Locker comes from DataAccessComponent, so this read does not overlap any other code
            // that takes the same lock.
            lock (Locker)
            {
                try
                {
                    using (var query = VelbeLixDatabase.DbConnection.CreateCommand())
                    {
                        // Placeholder 8 is salesInvoiceId, 9 is the table name and 10 is IsCheque.
                        // Invoice 42 therefore ends the query with "Where SalesInvoiceId = 42".
                        var sqlQuery = string.Format("Select {0}, {1}, {2}, {3},{4}, {5}, {6}, {7}, {10} from {9} Where {1} = {8}", "Id", "SalesInvoiceId", "Amount", "BankAccountId", "LedgerAccountsId", "PaymentId", "Date", "Reference", salesInvoiceId, "SalesInvoicePayment", "IsCheque");

                        query.CommandText = sqlQuery;
                        var reader = query.ExecuteReader();
                        while (reader.Read())
                        {
                            var payment = new SalesInvoicePayment();
                            payment.Id = DataAccessHelper.CheckDbNullInt(reader["Id"]);
                            payment.SalesInvoiceId = DataAccessHelper.CheckDbNullInt(reader["SalesInvoiceId"]);
                            payment.Amount = DataAccessHelper.CheckDbNullDecimal(reader["Amount"]);
                            // Only the Id of the bank account, ledger account and payment method
                            // is kept in the row, so these objects come back with no other
                            // property filled from the table.
                            payment.BankAccount = new BankAccounts();
                            payment.BankAccount.Id = DataAccessHelper.CheckDbNullInt(reader["BankAccountId"]);
                            payment.LedgerAccount = new LedgerAccount();
                            payment.LedgerAccount.Id = DataAccessHelper.CheckDbNullInt(reader["LedgerAccountsId"]);
                            payment.PaymentMethod = new PaymentMethods();
                            payment.PaymentMethod.Id = DataAccessHelper.CheckDbNullInt(reader["PaymentId"]);
                            payment.Date = DataAccessHelper.CheckDbNullString(reader["Date"]);
                            payment.Reference = DataAccessHelper.CheckDbNullString(reader["Reference"]);
                            payment.IsCheque = DataAccessHelper.CheckDbNullBool(reader["IsCheque"]);
                            invoiceList.Add(payment);
                        }
                    }
                }
                catch (Exception)
                {
                }

            }

            return invoiceList;
        }

        /// <summary>
        /// Builds the insert for one payment. A missing bank account, ledger account or payment
        /// method is written as id 0, and IsCheque passes through DataAccessHelper.GetBoolean
        /// before it is stored.
        /// </summary>
        static ParameterizedSql GetKeyValuesForSalesInvoicePayment(SalesInvoicePayment salesInvoicePayment)
        {
            
            var parameterizedSql = new ParameterizedSqlBuilder("SalesInvoicePayment")
                .Add("Id", salesInvoicePayment.Id)
                .Add("SalesInvoiceId", salesInvoicePayment.SalesInvoiceId)
                .Add("Amount", salesInvoicePayment.Amount)
                .Add("BankAccountId", salesInvoicePayment.BankAccount == null ? 0 : salesInvoicePayment.BankAccount.Id)
                .Add("LedgerAccountsId", salesInvoicePayment.LedgerAccount == null ? 0 : salesInvoicePayment.LedgerAccount.Id)
                .Add("PaymentId", salesInvoicePayment.PaymentMethod == null ? 0 : salesInvoicePayment.PaymentMethod.Id)
                .Add("Date", salesInvoicePayment.Date)
                .Add("Reference", salesInvoicePayment.Reference)
                .Add("IsCheque", DataAccessHelper.GetBoolean(salesInvoicePayment.IsCheque))
                .GetInsertSql();

            return parameterizedSql;
        }

        public static void SaveSalesInvoicePayment(IReadOnlyList<SalesInvoicePayment> salesInvoicePaymentList)
        {
            // A null or empty list returns without touching the database. Otherwise every insert
            // goes to PerformNonQuery in one array.
            if (salesInvoicePaymentList != null && salesInvoicePaymentList.Any())
            {
                var parameterizedSql =
                    salesInvoicePaymentList.Select(
                        GetKeyValuesForSalesInvoicePayment).ToArray();

                PerformNonQuery(parameterizedSql);
            }
        }

        /// <summary>
        /// Single-payment form of the save. A null payment is ignored, and otherwise one insert is
        /// sent.
        /// </summary>
        public static void SaveSalesInvoicePayment(SalesInvoicePayment salesInvoicePayment)
        {
            if (salesInvoicePayment != null)
            {
                PerformNonQuery(new[] { GetKeyValuesForSalesInvoicePayment(salesInvoicePayment) });
            }
        }

        /// <summary>
        /// Deletes by SalesInvoiceId, not by payment Id, so all payments of invoice 7 go in one
        /// statement.
        /// </summary>
        public static void DeleteSalesInvoicePayment(int salesInvoiceId)
        {
            var command = GenerateBatchDeletionSql("SalesInvoicePayment", "SalesInvoiceId"
                                                 , new[] { salesInvoiceId });

            PerformNonQuery(new[] { command });
        }
    }

}
