/*
 * Gives the FinancialSettings table, its index and its columns the exact names used in SQL
 * statements; each constant's value is the text itself.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Names of the FinancialSettings table and its columns.
    /// </summary>
    public static class FinancialSettingsTable
    {
        public const string Table = "FinancialSettings";
        /// <summary>
        /// IndexId names an index, not a column.
        /// </summary>
        public const string IndexId = "FinancialSettingsIndex";
        public const string Id = "Id";
        public const string LastUpdated = "LastUpdated";
        public const string YearEndDate = "YearEndDate";
        public const string AccountsStartDate = "AccountsStartDate";
        public const string YearEndLockDown = "YearEndLockDown";
        /// <summary>
        /// TaxSchemeID is spelled with a capital ID, unlike TaxOfficeId and
        /// TaxSubmissionFrequencyTypeId, so use the constant rather than retyping the name.
        /// </summary>
        public const string TaxSchemeID = "TaxSchemeID";
        public const string TaxSchemeName = "TaxSchemeName";
        public const string TaxNumber = "TaxNumber";
        public const string TaxSubmissionFrequencyTypeId = "TaxSubmissionFrequencyTypeId";
        public const string TaxSubmissionFrequencyTypeName = "TaxSubmissionFrequencyTypeName";
        public const string TaxRate = "TaxRate";
        public const string LimitedCompany = "LimitedCompany";
        public const string VatRegistered = "VatRegistered";
        public const string ChartOfAccount = "ChartOfAccount";
        public const string TaxType = "TaxType";
        public const string TaxOfficeId = "TaxOfficeId";
        public const string TaxAuthNumber = "TaxAuthNumber";
        public const string TaxSchemeSymbol = "TaxSchemeSymbol";
    }
}
