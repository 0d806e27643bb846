namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Names of the TaxOffice table and the columns read from it.
    /// </summary>
    public static class TaxOfficeTable
    {
        /// <summary>
        /// These must match the TaxOffice schema names, because queries find the table and columns
        /// by these strings.
        /// </summary>
        public const string Table = "TaxOffice";
        public const string Name = "Name";
        public const string OfficeNumber = "OfficeNumber";
    }
}
