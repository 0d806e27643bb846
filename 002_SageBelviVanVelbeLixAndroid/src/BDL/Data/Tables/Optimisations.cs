namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Index names of the local database tables.
    /// </summary>
    public static class Optimisations
    {
        /// <summary>
        /// Index names share one namespace in a SQLite database, so each must differ from every
        /// other index name.
        /// </summary>
        public const string TaxRatesIndex = "TaxRatesIndex";
        public const string UserIndex = "UserIndex";
        public const string CurrentVatSchemeIndex = "CurrentVatSchemeIndex";
    }
}
