/*
 * Defines the local LineItem table that holds invoice lines, each linked to its invoice through
 * SalesInvoiceId. It also deletes line items either by their own id or by invoice. Nothing here
 * reads or writes line items; other code must use the Field constants so column names match this
 * schema.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class LineItemDataAccess : DataAccessComponent
    {
        public const string TableName = "LineItem";
        public const string IndexName = "LineItemIndex";
        public const string FieldId = "Id";
        public const string FieldDescription = "description";
        public const string FieldQuantity = "Quantity";
        public const string FieldUnitPrice = "UnitPrice";
        public const string FieldNetAmount = "NetAmount";
        public const string FieldTaxAmount = "TaxAmount";
        public const string FieldTaxCodeId = "TaxCodeId";
        public const string FieldTaxRatePercentage = "TaxRatePercentage";
        public const string FieldUnitPriceIncludesTax = "UnitPriceIncludesTax";
        public const string FieldLedgerAccountsId = "LedgerAccountsId";
        public const string FieldProductCode = "ProductCode";
        public const string FieldProductId = "ProductId";
        public const string FieldSerivceId = "SerivceId";
        public const string FieldLockVersion = "LockVersion";
        public const string FieldSalesInvoiceId = "SalesInvoiceId";
        public const string FieldUSTaxable = "us_taxable";
        public const string FieldTaxAmount2 = "TaxAmount2";
        public const string FieldDiscountPercentage = "DiscountPercentage";
        public const string FieldSurchargeAmount = "SurchargeAmount";

        public override string CreateTableQuery
        {
            get
            {
                // Nineteen columns after the table name, placeholders {1} to {19} in the order the
                // Field constants are passed. UnitPriceIncludesTax and ProductCode are VARCHAR,
                // us_taxable is DECIMAL, and the id columns are INTEGER. Adding a column means
                // adding both a placeholder and an argument at the same position.
                return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR, {3} DECIMAL, {4} DECIMAL, {5} DECIMAL, {6} DECIMAL, {7} INTEGER, {8} DECIMAL, {9} VARCHAR, {10} INTEGER, {11} VARCHAR, {12} INTEGER, {13} INTEGER, {14} INTEGER, {15} INTEGER, {16} DECIMAL, {17} DECIMAL, {18} DECIMAL, {19} DECIMAL)",
                                     TableName,
                                     FieldId,
                                     FieldDescription,
                                     FieldQuantity,
                                     FieldUnitPrice,
                                     FieldNetAmount,
                                     FieldTaxAmount,
                                     FieldTaxCodeId,
                                     FieldTaxRatePercentage,
                                     FieldUnitPriceIncludesTax,
                                     FieldLedgerAccountsId,
                                     FieldProductCode,
                                     FieldProductId,
                                     FieldSerivceId,
                                     FieldLockVersion,
                                     FieldSalesInvoiceId,
                                     FieldUSTaxable, FieldTaxAmount2,
                                     FieldDiscountPercentage,
                                     FieldSurchargeAmount);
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
        /// Removes a single line item by its primary key; other line items of the same invoice are
        /// untouched.
        /// </summary>
        public static void DeleteLineItems(int id)
        {
            DeleteById(TableName, id);
        }

        /// <summary>
        /// Deletes every line item of one invoice in one statement, so replacing an invoice's lines
        /// can start from an empty set. GenerateBatchDeletionSql is given a one-element array
        /// because it takes a list of values for the SalesInvoiceId column.
        /// </summary>
        public static void DeleteLineItembySalesInvoiceId(int salesInvoiceId)
        {
            // build up the delete sql
            string sql = GenerateBatchDeletionSql(TableName, FieldSalesInvoiceId, new[] { salesInvoiceId });

            // execute the sql
            PerformNonQuery(new[] { sql });
        }
    }
}
