/*
 * Keeping these names as const strings lets code share one spelling of each; each value matches
 * its field name, so renaming a field alone leaves the stored name unchanged.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Table and index names of the local database.
    /// </summary>
    public static class Tables
    {
        public const string TaxRates = "TaxRates";
        public const string SubTaxRates = "SubTaxRates";
        public const string User = "User";
        public const string CurrentVatScheme = "CurrentVatScheme";
        public const string ViaType = "ViaType";
        public const string UnSyncMasterData = "UnSyncMasterData";
        public const string TaxCodes = "TaxCodes";
        public const string ProfileTaxCodes = "ProfileTaxCodes";
        public const string TaxCodeDetails = "TaxCodeDetails";
        public const string TaxLocations = "TaxLocations";
        /// <summary>
        /// This one and TaxOfficeIndex name indexes rather than tables, though they sit in the same
        /// class.
        /// </summary>
        public const string TaxLocationsIndex = "TaxLocationsIndex";
        public const string TaxProfiles = "TaxProfiles";
        /// <summary>
        /// Same string as TaxOfficeTable.Table, so both classes name one table; change them
        /// together.
        /// </summary>
        public const string TaxOffice = "TaxOffice";
        public const string TaxOfficeIndex = "TaxOfficeIndex";
    }
}
