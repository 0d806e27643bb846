/*
 * Holds the column names shared by the local table queries. Each value is the exact text placed in
 * SQL, so changing one renames the column for every query that uses the constant.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Column names of the local database tables.
    /// </summary>
    public static class Columns
    {
        public const string Id = "Id";
        /// <summary>
        /// ID has the same value as Id, so both spellings name one column.
        /// </summary>
        public const string ID = "Id";
        /// <summary>
        /// Name, Percentage and Current repeat the values of the same-named constants in
        /// ExpenseTypeTable.
        /// </summary>
        public const string Name = "Name";
        public const string Percentage = "Percentage";
        public const string Current = "Current";
        public const string ESPercentage = "ESPercentage";
        public const string Symbol = "Symbol";
        public const string Visible = "Visible";
        public const string Editable = "Editable";
        public const string Deletable = "Deletable";
        public const string IsCombinedTax = "IsCombinedTax";
        public const string ParentTaxId = "ParentTaxId";
        public const string FirstName = "FirstName";
        public const string LastName = "LastName";
        public const string Email = "Email";
        public const string CurrentVatSchemeId = "CurrentVatSchemeId";
        public const string ProfileId = "ProfileId";
        public const string ProvinceName = "ProvinceName";
        public const string TaxCodeId = "TaxCodeId";
        public const string TaxCodeName = "TaxCodeName";
        public const string ContainGST = "ContainGST";
        public const string ContainPST = "ContainPST";
        public const string TaxName = "TaxName";
        public const string IsFederal = "IsFederal";
        public const string IsProvincial = "IsProvincial";
        public const string TaxLocationId = "TaxLocationId";
        public const string OfficeNumber = "OfficeNumber";
    }
}
