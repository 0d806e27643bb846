/*
 * Maps the company's financial settings JSON onto one object, stores it locally and posts back
 * three tax fields. Both the list and the single URL are "financial_settings", and diff sync is
 * off. SaveToDatabase and SyncDataToDatabase hand the object or list to
 * FinancialSettingsDataAccess, and the type reports itself as master data. GetPostString builds a
 * form-encoded body from the tax authentication number, the tax number and the tax office id.
 */
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using System;
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class FinancialSettings : APIObject
    {
        /// <summary>
        /// The id is read from the "$key" property rather than "id".
        /// </summary>
        [JsonProperty(PropertyName = "$key")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "last_updated")]
        public string LastUpdated { get; set; }

        [JsonProperty(PropertyName = "year_end_date")]
        public string YearEndDate { get; set; }

        [JsonProperty(PropertyName = "accounts_start_date")]
        public string AccountsStartDate { get; set; }

        [JsonProperty(PropertyName = "year_end_lock_down")]
        public string YearEndLockDown { get; set; }

        /// <summary>
        /// With no JsonProperty, Json.NET binds this to a JSON property named VatRegistered,
        /// matched case-insensitively.
        /// </summary>
        public string VatRegistered { get; set; }

        [JsonProperty(PropertyName = "tax_scheme")]
        public TaxScheme TaxScheme { get; set; }

        [JsonProperty(PropertyName = "tax_submission_frequency_type")]
        public TaxSubmissionFrequencyType TaxSubmissionFrequencyType { get; set; }

        [JsonProperty(PropertyName = "tax_number")]
        public string TaxNumber { get; set; }

        [JsonProperty(PropertyName = "tax_rate")]
        public string TaxRate { get; set; }

        [JsonProperty(PropertyName = "tax_authentication_number")]
        public string TaxAuthNumber { get; set; }

        [JsonProperty(PropertyName = "tax_type")]
        public string TaxType { get; set; }

        [JsonProperty(PropertyName = "tax_office")]
        public TaxOffice TaxOffice { get; set; }

        [JsonProperty(PropertyName = "coa_template")]
        public string ChartOfAccount { get; set; }
        
        #region APIObject members
        protected override bool SupportsDiffSync()
        {
            return false;
        }
         protected override string EntityAPIURL()
        {
            return "financial_settings";
        }

        protected override string SingleAPIURL()
        {
            return "financial_settings";
        }


        /// <summary>
        /// The cast throws InvalidCastException when the object passed is not a FinancialSettings.
        /// The method returns true whenever the save call returns without throwing.
        /// </summary>
        protected override bool SaveToDatabase(APIObject apiObject)
        {
            FinancialSettingsDataAccess.SaveFinancialSettings((FinancialSettings)apiObject);
            return true;
        }

        public override int GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.FinancialSettings;
        }

        /// <summary>
        /// The explicit cast succeeds only if the list's runtime type implements
        /// IReadOnlyList&lt;FinancialSettings&gt;, such as a List&lt;FinancialSettings&gt;. A
        /// List&lt;APIObject&gt; holding the same items throws InvalidCastException.
        /// </summary>
        protected override bool SyncDataToDatabase(System.Collections.Generic.IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            FinancialSettingsDataAccess.SaveFinancialSettingsDataSync((IReadOnlyList<FinancialSettings>)syncList, serverLastResponseTime);
            return true;
        }

        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<FinancialSettings>(this); }
        }

        public override bool IsMasterData()
        {
            return true;
        }
        #endregion

        #region POST Data
        /// <summary>
        /// Nulls become empty values and each value is percent-escaped, so a TaxNumber of "A
        /// B&amp;C" is sent as A%20B%26C. A missing TaxOffice, or one with Id 0, sends an empty
        /// tax_office_id, while Id 12 sends "12".
        /// </summary>
        protected override string GetPostString()
        {
            string results = "financial_settings[tax_authentication_number]={0}&financial_settings[tax_number]={1}&financial_settings[tax_office_id]={2}";

            results = string.Format(results,
               Uri.EscapeDataString(TaxAuthNumber ?? string.Empty),
               Uri.EscapeDataString(TaxNumber ?? string.Empty),
               Uri.EscapeDataString(TaxOffice != null && TaxOffice.Id != 0 ? Convert.ToString(TaxOffice.Id) : string.Empty));
            return results;
        }
        #endregion
    }
}
