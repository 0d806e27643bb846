/*
 * Stores payment methods in a local SQLite table of Id and Name, and reads back subsets of them
 * that depend on the country and the account type. Sync code calls SavePaymentMethodsDiffSync,
 * which inserts the rows and then records the sync time for ModelEntityEnum.PaymentMethods. Each
 * Get method first picks a fixed id list, then runs a select filtered by those ids through
 * SelectPaymentMethodsByIdsSql and maps each row with GetPaymentMethodsFromReader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class PaymentMethodDataAccess : DataAccessComponent
    {
        /// <summary>
        /// Public because MasterEntityDataAccess.SaveMasterDataSync uses it as the table name for
        /// entity id 25; it must stay non-empty, since that method skips its update when the name
        /// is empty.
        /// </summary>
        public const string PaymentMethodTableName = "PaymentMethods";
        private const string Id = "Id";
        private const string Name = "Name";

        public override string CreateTableQuery
        {
            get { return string.Format("Create Table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR)", PaymentMethodTableName, Id, Name); }
        }

        public override string CreateTableIndex
        {
            get { return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", PaymentMethodTableName + "Index", PaymentMethodTableName, Id); }
        }

        /// <summary>
        /// Savings the payment methods diff sync.
        /// </summary>
        /// <param name="paymentMethodsList">The payment methods list.</param>
        /// <param name="lastSyncDateTime">The last sync date time.</param>
        public static void SavePaymentMethodsDiffSync(IReadOnlyList<PaymentMethods> paymentMethodsList, System.DateTime lastSyncDateTime)
        {
            SavePaymentMethods(paymentMethodsList);
            // Runs after the insert, so if SavePaymentMethods throws, the sync time for this
            // entity is not recorded.
            SaveLastSync((int)ModelEntityEnum.PaymentMethods, lastSyncDateTime);
        }

        static PaymentMethods GetPaymentMethodsFromReader(SqliteDataReader reader)
        {
            return new PaymentMethods
            {
                Id = DataAccessHelper.CheckDbNullInt(reader[Id]),
                Name = DataAccessHelper.CheckDbNullString(reader[Name]),
            };
        }

        static string SelectPaymentMethodsSql()
        {
            return Sql(
                Select(Id, Name),
                From(PaymentMethodTableName));
        }

        static string SelectPaymentMethodsByIdsSql(params int[] ids)
        {
            // The ids are reduced with a comma separator into the list placed inside IN (...),
            // which is appended after the plain select of Id and Name.
            var idString = ReduceStrings(",", ids);
            return Sql(
                SelectPaymentMethodsSql(),
                string.Format("WHERE {0} IN ({1})", Id, idString));
        }

        static int[] GetPaymentMethodsIdsForSalesInvoicePayment()
        {
            // The account type takes precedence over the country: for BelviVanInvoicing only id 1
            // is returned, whatever the country. Both values go through ToString and are compared
            // ignoring case.
            if (string.Equals(AccountSettingsHelper.GetCurrentAccountType().ToString(), AccountTypeEnum.BelviVanInvoicing.ToString(), StringComparison.CurrentCultureIgnoreCase))
            {
                return new[] {1};
            }

            // Example: an account that is not BelviVanInvoicing gets six ids in FR, and 1, 2 and 3
            // in any other country.
            if (CountryHelper.CurrentCountry == CountryEnum.FR)
            {
                return new[] { 1, 2, 3, 7, 8, 10 };
            }

            return new[] { 1, 2, 3 };
        }

        public static IReadOnlyList<PaymentMethods> GetPaymentMethodsForSalesInvoicePayment()
        {
            var ids = GetPaymentMethodsIdsForSalesInvoicePayment();

            return PerformQuery(SelectPaymentMethodsByIdsSql(ids), GetPaymentMethodsFromReader);
        }

        static int[] GetPaymentMethodsIdsForExpenditure()
        {
            // ES and FR each add ids to the default 4, 5 and 6. FR's list shares ids 7 and 10 with
            // its sales invoice list, so those rows are returned by both Get methods.
            switch (CountryHelper.CurrentCountry)
            {
                case CountryEnum.ES:
                    return new[] { 4, 5, 6, 7 };
                case CountryEnum.FR:
                    return new[] { 4, 5, 6, 7, 9, 10 };
            }

            return new[] { 4, 5, 6 };
        }

        public static IReadOnlyList<PaymentMethods> GetPaymentMethodsForExpenditure()
        {
            var ids = GetPaymentMethodsIdsForExpenditure();

            return PerformQuery(SelectPaymentMethodsByIdsSql(ids), GetPaymentMethodsFromReader);
        }

        /// <summary>
        /// SavePaymentMethods
        /// </summary>
        public static void SavePaymentMethods(IReadOnlyList<PaymentMethods> paymentMethodsList)
        {
            // A null list writes nothing, while an empty list passes an empty array to
            // PerformNonQuery.
            if (paymentMethodsList == null) { return; }
            PerformNonQuery(paymentMethodsList.Select(paymentMethods => new ParameterizedSqlBuilder(PaymentMethodTableName)
                .Add(Id, paymentMethods.Id)
                .Add(Name, paymentMethods.Name)
                .GetInsertSql()).ToArray());

        }
    }
}
