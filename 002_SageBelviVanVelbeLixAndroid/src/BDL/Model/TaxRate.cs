/*
 * Models a tax rate, possibly with nested sub-rates, read from the "tax_rates" endpoint. It adds
 * display strings for the percentage and VAT scheme, plus editable, deletable and sales flags that
 * default to true. The APIObject overrides decline diff sync, mark the rate as master data, give a
 * sync completion key, and send batches and single saves to TaxRateDataAccess. A form-encoded POST
 * body is built only in the US. Its fields depend on whether the object is dirty and whether an
 * effective date is set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class TaxRate : APIObject
    {
        public TaxRate(){}
        #region Properties

        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("$symbol")]
        public string Symbol { get; set; }

        [JsonProperty("percentage")]
        public decimal Percentage { get; set; }

        [JsonProperty("current")]
        public bool Current { get; set; }

        [JsonProperty("e_s_percentage")]
        public decimal ESPercentage { get; set; }

        [JsonProperty("sub_tax_rates")]
        public List<TaxRate> SubTaxRate { get; set; }

        /// <summary>
        /// With DefaultValueHandling.Populate, Json.NET sets true when "editable" is missing from
        /// the JSON. Without it, a missing field would leave the bool false. IsDeletable below
        /// works the same way.
        /// </summary>
        [DefaultValue(true)]
        [JsonProperty("editable", DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool IsEditable { get; set; }

        [DefaultValue(true)]
        [JsonProperty("deletable", DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool IsDeletable { get; set; }

        /// <summary>
        /// Has no JsonProperty name; it is a plain nullable id on the model.
        /// </summary>
        public int? ParentTaxId { get; set; }

        /// <summary>
        /// Whether the rate may be charged on sales (offered for a customer); a rate is, unless the server says otherwise.
        /// </summary>
        [JsonProperty("allow_sales_tax")]
        public bool AllowSalesTax { get; set; } = true;

        /// <summary>
        /// Uses the decimal's own scale and the current culture. For example, 17.5 gives "17.5%".
        /// </summary>
        public string FormatPercentage
        {
            get { return string.Format(@"{0}%", Percentage); }
        }

        public string FormatVatScheme
        {
            get
            {
                // In the US, or when the percentage is zero, only the name is shown. Otherwise,
                // for example, name S at 20 gives "S (20)%", with the percent sign outside the
                // parentheses as the format string places it.
                return (CountryHelper.CurrentCountry == CountryEnum.US || this.Percentage == 00.00m)
                    ? this.Name
                    : string.Format(@"{0} ({1})%", this.Name, this.Percentage);
            }
        }

        public string FormatVatSchemeES
        {
            get
            {
                // A positive percentage shows both parts. For example, name S with 21 and 5.2
                // gives "S (21% + 5.2%)". Zero or a negative percentage falls back to "S (0)%".
                return this.Percentage > 00.00m
                    ? string.Format(@"{0} ({1}% + {2}%)", this.Name, this.Percentage, this.ESPercentage)
                    : string.Format(@"{0} ({1})%", this.Name, this.Percentage);
            }
        }

        public bool IsChecked { get; set; }

        public DateTime? TaxRateEffectiveDate { get; set; }

        public bool IsCombinedTax { get; set; }
        #endregion
        public override string SyncCompletionKey()
        {
            return @"TaxRateSyncCompleted";
        }

        #region Overrides of APIObject

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return @"tax_rates";
        }

        public override Int32 GetEntityId()
        {
            return (int)ModelEntityEnum.TaxRate;
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            TaxRateDataAccess.SaveTaxRatesDiffSync((IReadOnlyList<TaxRate>)syncList, serverLastResponseTime);
            return true;
        }

        protected override bool SaveToDatabase(APIObject apiObject)
        {
            TaxRateDataAccess.SaveTaxRate((TaxRate)apiObject);
            return true;
        }

        protected override string PrimaryKey()
        {
            return Id.ToString();
        }

        /// <summary>
        /// Outside the US the body is an empty string. In the US it is assembled from key-value
        /// pairs, so the fields vary by state.
        /// </summary>
        protected override string GetPostString()
        {
            string result;
            switch (CountryHelper.CurrentCountry)
            {
                case CountryEnum.US:
                    var postString = new List<KeyValuePair<string, string>>();
                    // A dirty rate posts its id and its Symbol under the "name" key. The
                    // percentage and start date are added only when an effective date is set. A
                    // rate that is not dirty posts only its name and percentage.
                    if (IsDirty)
                    {
                        postString.Add(new KeyValuePair<string, string>(@"core_accounting_taxes_models_tax_rate[id]", this.Id.ToString()));
                        postString.Add(new KeyValuePair<string, string>(@"core_accounting_taxes_models_tax_rate[name]", this.Symbol));
                        
                        if (TaxRateEffectiveDate != null)
                        {
                            postString.Add(new KeyValuePair<string, string>(@"core_accounting_taxes_models_tax_rate[percentage]", this.Percentage.ToString()));
                            // The date is formatted by CultureUtilities.FormatCurrentDate. The
                            // cast is valid because the null check above guards it.
                            postString.Add(new KeyValuePair<string, string>(@"core_accounting_taxes_models_tax_rate[start_date]", CultureUtilities.FormatCurrentDate((DateTime)TaxRateEffectiveDate)));
                        }
                    }
                    else
                    {
                        postString.Add(new KeyValuePair<string, string>(@"core_accounting_taxes_models_tax_rate[name]", this.Symbol));
                        // Percentage.ToString uses the current culture, so the decimal separator
                        // follows the device setting.
                        postString.Add(new KeyValuePair<string, string>(@"core_accounting_taxes_models_tax_rate[percentage]", this.Percentage.ToString()));
                    }
                    
                    // Each value is escaped and null becomes empty. For example, dirty Id 5 with
                    // Symbol X and no date gives
                    // "core_accounting_taxes_models_tax_rate[id]=5&core_accounting_taxes_models_tax_rate[name]=X".
                    result = string.Join(@"&", postString.Select(x => string.Format(@"{0}={1}", x.Key, Uri.EscapeDataString(x.Value ?? string.Empty))));
                    break;

                default:
                    result = string.Empty;
                    break;
            }

            return result;
        }
        #endregion

        protected override ISyncStrategy SyncStrategy
        {
            get
            {
                return MutexSyncStrategyFactory.InstanceFor<TaxRate>(this);
            }
        }

        public override bool IsMasterData()
        {
            return true;
        }
    }
}
