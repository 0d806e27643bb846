/*
 * Gathers, in alphabetical order, the table, column and alias names the expenditure queries put
 * into SQL. Each constant's value is its own name, so the text in a query is exactly what is
 * written here.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Table, column and alias names of the expenditure queries.
    /// </summary>
    public static class Strings
    {
        public const string AccountName = "AccountName";
        public const string Amount = "Amount";
        public const string BankAccountId = "BankAccountId";
        public const string BankAccounts = "BankAccounts";
        public const string CompanyName = "CompanyName";
        public const string Contact = "Contact";
        public const string ContactId = "ContactId";
        public const string ContactName = "ContactName";
        public const string CreationDate = "CreationDate";
        public const string Date = "Date";
        public const string DeductionAmount = "DeductionAmount";
        public const string DeductionPercent = "DeductionPercent";
        public const string Details = "Details";
        public const string ExpenditureContactName = "ExpenditureContactName";
        public const string ExpenditureId = "ExpenditureId";
        public const string Expenditures = "Expenditures";
        /// <summary>
        /// This has the same text as ExpenseMethodsTable.Table, so both name the ExpenseMethods
        /// table.
        /// </summary>
        public const string ExpenseMethods = "ExpenseMethods";
        public const string ExpenseMethodsId = "ExpenseMethodsId";
        public const string ExpenseMethodsName = "ExpenseMethodsName";
        /// <summary>
        /// This has the same text as ExpenseTypeTable.Table. ExpenseTypesId below is not
        /// ExpenseTypeTable.Id, which is plain Id.
        /// </summary>
        public const string ExpenseTypes = "ExpenseTypes";
        public const string ExpenseTypesId = "ExpenseTypesId";
        public const string ExpenseTypesName = "ExpenseTypesName";
        public const string GrossAmount = "GrossAmount";
        /// <summary>
        /// Same value as Columns.Id and Columns.ID.
        /// </summary>
        public const string Id = "Id";
        public const string InvoiceDate = "InvoiceDate";
        /// <summary>
        /// IrpfAmount and IrpfPercent use this casing, unlike the IRPFAmount and IRPFPercentage
        /// columns of the sales invoice table.
        /// </summary>
        public const string IrpfAmount = "IrpfAmount";
        public const string IrpfPercent = "IrpfPercent";
        public const string IsMultilineExpense = "IsMultilineExpense";
        public const string LedgerAccountName = "LedgerAccountName";
        public const string LedgerAccounts = "LedgerAccounts";
        public const string LedgerAccountsId = "LedgerAccountsId";
        /// <summary>
        /// Name has the same text as Columns.Name and ExpenseMethodsTable.Name.
        /// </summary>
        public const string Name = "Name";
        public const string NameAndCompanyName = "NameAndCompanyName";
        public const string PaymentMethods = "PaymentMethods";
        /// <summary>
        /// Same text as Columns.Percentage and ExpenseTypeTable.Percentage.
        /// </summary>
        public const string Percentage = "Percentage";
        public const string Reference = "Reference";
        public const string TaxAmount = "TaxAmount";
        public const string TaxAmount2 = "TaxAmount2";
        public const string TaxCodeId = "TaxCodeId";
        public const string TaxLocationId = "TaxLocationId";
        public const string TaxLocationName = "TaxLocationName";
        public const string TaxLocations = "TaxLocations";
        public const string TaxPercentageRate = "TaxPercentageRate";
        public const string TaxProfileId = "TaxProfileId";
        public const string TaxRates = "TaxRates";
        /// <summary>
        /// TaxRatesId and TaxRatesName match ExpenseTypeTable's constants of the same names.
        /// </summary>
        public const string TaxRatesId = "TaxRatesId";
        public const string TaxRatesName = "TaxRatesName";
        public const string TaxSchemePeriodId = "TaxSchemePeriodId";
        public const string VatAmount = "VatAmount";
        public const string Voided = "Voided";
    }
}
