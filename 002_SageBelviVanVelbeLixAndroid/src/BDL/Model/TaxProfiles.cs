/*
 * Models a tax profile: a name, a rate, a ledger account, GST/PST collection flags and tax
 * numbers, a tax location and a primary flag. The APIObject overrides use "tax_profiles" for both
 * collection and single endpoints, decline diff sync, and send batches and single saves to
 * TaxProfileDataAccess. GetPostString builds a form-encoded body whose fields depend on the
 * current country: Canada posts the collection flags, tax numbers and location, while other
 * countries post the ledger account, name and rate. A static helper finds a federal or provincial
 * tax name through the TaxCodes stored for a profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class TaxProfiles : APIObject
	{
        public TaxProfiles()
        {
        }

		#region Public properties

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

        [JsonProperty(PropertyName = "ledger_account")]
        public LedgerAccount LedgerAccount{ get; set; }

        [JsonProperty(PropertyName = "rate")]
        public decimal Rate { get; set; }

        /// <summary>
        /// Has no JsonProperty name; it is a plain settable display string, like FormatToPercentage
        /// below.
        /// </summary>
        public string FormatTaxProfile { get; set; }

        public string FormatToPercentage { get; set; }

        public bool IsVisible { get; set; }

        [JsonProperty(PropertyName = "provincial_tax_number")]
		public string ProvincialTaxNumber { get; set; }

        /// <summary>
        /// Nullable. GetPostString posts 1 only when the value is present and true, so both null
        /// and false post 0. The same applies to CollectGST.
        /// </summary>
        [JsonProperty(PropertyName = "collect_pst")]
        public bool? CollectPST { get; set; }

        [JsonProperty(PropertyName = "federal_tax_number")]
		public string FederalTaxNumber { get; set; }

        [JsonProperty(PropertyName = "collect_gst")]
        public bool? CollectGST { get; set; }

        [JsonProperty(PropertyName = "tax_location")]
		public TaxLocations TaxLocation { get; set; }

        [JsonProperty(PropertyName = "primary")]
		public bool Primary { get; set; }

		public string TaxCodeName { get; set; }

		public DateTime TaxRateEffectiveDate { get; set; }

        public bool IsCombinedTax { get; set; }
        #endregion
        /// <summary>
        /// Copies LedgerAccount as well, so the restore copy does not share it with this instance.
        /// A null account stays null. TaxLocation is not copied separately.
        /// </summary>
        public TaxProfiles GetRestoreData()
        {
            TaxProfiles restoreData = ((TaxProfiles)ShallowCopy());
            restoreData.LedgerAccount = LedgerAccount == null ? null : ((LedgerAccount)LedgerAccount.ShallowCopy());
            return restoreData;
        }

        #region Overrides of APIObject

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return @"tax_profiles";
        }

        protected override string SingleAPIURL()
        {
            return "tax_profiles";
        }

        public override Int32 GetEntityId()
        {
            return (int)ModelEntityEnum.TaxProfiles;
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            TaxProfileDataAccess.SaveTaxProfilesDiffSync((IReadOnlyList<TaxProfiles>)syncList, serverLastResponseTime);
            return true;
        }

        protected override bool SaveToDatabase(APIObject apiObject)
        {
            TaxProfileDataAccess.SaveTaxProfile((TaxProfiles)apiObject);
            return true;
        }

        protected override string PrimaryKey()
        {
            return Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The result is a URL-encoded form body with no leading "?". String fields are escaped
        /// with Uri.EscapeDataString, and null strings become empty.
        /// </summary>
        protected override string GetPostString()
        {
            const bool defaultValue = true;
            var result = string.Empty;

            switch (CountryHelper.CurrentCountry)
            {
                case CountryEnum.CA:
                    result = @"tax_profile[collect_gst]={0}&tax_profile[collect_pst]={1}&tax_profile[federal_tax_number]={2}&tax_profile[primary]={3}&tax_profile[provincial_tax_number]={4}&tax_profile[tax_location_id]={5}";
                    // For example, CollectGST true, CollectPST null, no tax numbers, Primary false
                    // and no location give
                    // "tax_profile[collect_gst]=1&tax_profile[collect_pst]=0&tax_profile[federal_tax_number]=&tax_profile[primary]=0&tax_profile[provincial_tax_number]=&tax_profile[tax_location_id]=0".
                    result = string.Format(result, CollectGST.HasValue && CollectGST.Value == defaultValue ? 1 : 0
                                                 , CollectPST.HasValue && CollectPST.Value == defaultValue ? 1 : 0
                                                 , Uri.EscapeDataString(this.FederalTaxNumber ?? string.Empty)
                                                 , this.Primary ? 1 : 0
                                                 , Uri.EscapeDataString(this.ProvincialTaxNumber ?? string.Empty)
                                                 , this.TaxLocation == null ? 0 : this.TaxLocation.Id);
                    break;

                default:
                    result = @"tax_profile[ledger_account_id]={0}&tax_profile[name]={1}&tax_profile[rate]={2}";
                    // Invariant culture keeps the rate's decimal separator a dot on any device
                    // culture. For example, rate 13.5 posts "13.5", not "13,5". A null ledger
                    // account posts id 0, and a name with a space is sent as "%20".
                    result = string.Format(System.Globalization.CultureInfo.InvariantCulture, result, this.LedgerAccount == null ? 0 : this.LedgerAccount.Id
                                                 , Uri.EscapeDataString(this.Name ?? string.Empty)
                                                 , this.Rate);                               
                    break;
            }
            
            return result;
        }
        #endregion

        protected override ISyncStrategy SyncStrategy
        {
            get
            {
                return MutexSyncStrategyFactory.InstanceFor<TaxProfiles>(this);
            }
        }

        public override bool IsMasterData()
        {
            return true;
        }

        /// <summary>
        /// Returns an empty string when no tax codes are stored for the profile or when no matching
        /// detail is found. isProvincial picks provincial details; otherwise federal ones are used.
        /// </summary>
        public static string GetTaxNameByTaxProfileId(int taxProfileId, bool isProvincial = false)
        {
            var taxProfile = TaxCodeDataAccess.GetTaxCodesByTaxProfileId(taxProfileId);
            if (taxProfile == null)
            {
                return string.Empty;
            }

            // Skips profile tax codes with TaxCodeId 1. From each remaining code it takes the
            // first detail whose federal or provincial flag matches the request, then drops codes
            // that had no match. For example, codes 1 and 2, where only code 2 has a federal
            // detail named A, give A.
            var taxProfileCodeDetail =
                taxProfile.ProfileTaxCodes.Where(profileTaxCode => profileTaxCode.TaxCodeId != 1)
                    .Select(
                        profileTaxCode =>
                            profileTaxCode.TaxCodeDetails.FirstOrDefault(
                                x => (!isProvincial && x.IsFederal) || (isProvincial && x.IsProvincial)))
                    .Where(taxCodeDetail => taxCodeDetail != null);

            // The loop returns on its first item, so only the first matching code is used. Because
            // the query is lazy, later codes are not examined.
            foreach (var tax in taxProfileCodeDetail)
            {
                return tax.TaxName;
            }

            return string.Empty;
        }
	}
}
