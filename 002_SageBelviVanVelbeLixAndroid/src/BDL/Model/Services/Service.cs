/*
 * Models a billable service whose price is a rate per period. It adds period pricing and a
 * country-dependent tax-inclusion flag to ProductService. A country extension, built in the
 * constructor, supplies both the POST body and the period type name, so the display strings and
 * uploads depend on it. The display strings join the culture-formatted rate with a period label.
 * The APIObject overrides name the "services" and "service" endpoints, enable diff sync, and send
 * batches and single saves to ServiceDataAccess.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model.Services.Extensions;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.BDL.Model.ProductServices;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.Support.Config;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Services
{
    public class Service : ProductService
    {
        private bool _rateIncludesTax;

        public Service ()
        {
            // this is for recreating the factory after app re-start
            Extension = (Extension)CountryExtensionFactory<Service,  ExtensionCountryHelper>.GetExtension(this, new ExtensionCountryHelper());
        }

        [JsonProperty("period_rate_price")]
        public decimal PeriodRatePrice { get; set; }

        [JsonProperty("period_type")]
        public PeriodType PeriodType { get; set; }

        [JsonProperty("period_type_id")]
        public int PeriodTypeId { get; set; }

        /// <summary>
        /// In the US the getter reads PeriodRateIncludesTax and turns null into false. Elsewhere it
        /// returns the stored field. The setter writes only the field, so in the US a value
        /// assigned here is not what the getter returns.
        /// </summary>
        [JsonProperty("rate_includes_tax")]
        public bool RateIncludesTax
        {
            get
            {
                return CountryHelper.CurrentCountry == Support.Common.CountryEnum.US ?
                    (PeriodRateIncludesTax ?? false) :
                    _rateIncludesTax;
            }

            set
            {
                _rateIncludesTax = value;
            }
        }

        [JsonProperty("period_rate_price_includes_tax")]
        public bool? PeriodRateIncludesTax { get; set; }

        /// <summary>
        /// Comes from the country extension, so it is only available once the constructor has set
        /// Extension.
        /// </summary>
        public string PeriodTypeString
        {
            get
            {
                return PeriodTypeName();
            }
        }

        public string PeriodTypeDetail
        {
            get
            {
                return FormattedSalesPriceDetails();
            }
        }

        [JsonProperty("service_code")]
        public string ServiceCode { get; set; }

        protected override ISyncStrategy SyncStrategy
        {
            get
            {
                return MutexSyncStrategyFactory.InstanceFor<Service>(this);
            }
        }

        /// <summary>
        /// GetPostString and PeriodTypeName both delegate to this instance, so the country chosen
        /// when the object is built decides the POST body and the period label.
        /// </summary>
        private Extension Extension { get; set; }

        #region Overrides of APIObject
        protected override bool SupportsDiffSync()
        {
            return true;
        }

        protected override string EntityAPIURL()
        {
            return "services";
        }

        protected override string SingleAPIURL()
        {
            return "service";
        }

        public override Int32 GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.Service;
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            ServiceDataAccess.SaveServiceDiffSync((IReadOnlyList<Service>)syncList, serverLastResponseTime);
            return true;
        }

        protected override bool SaveToDatabase(APIObject apiObject)
        {
            ServiceDataAccess.SaveService((Service)apiObject);
            return true;
        }
        #endregion

        #region Overrides of ProductService
        public override string BatchSyncCompletionKey()
        {
            return @"ServiceBatchSyncCompleted";
        }
        public override string SyncCompletionKey()
        {
            return @"ServiceSyncCompleted";
        }

        protected override string GetPostString()
        {
            return Extension.GetPostString();
        }

        protected override string PrimaryKey()
        {
            return Id;
        }
        #endregion

        #region Overrides of DataBase
        /// <summary>
        /// The period name is lowercased and looked up in GlobalSettings.ServiceTypes. A missing
        /// key gives an empty label, and Trim then strips the trailing space, so a rate of 10 with
        /// an unknown period yields only the formatted currency.
        /// </summary>
        public override string FormattedSalesPrice()
        {
            var salesPrice = PeriodRatePrice;
            var formattedSalesPrice = CultureUtilities.FormatCurrencyCulture(salesPrice);
                
            var serviceType = GetServiceType(PeriodTypeString.ToLower());
            return String.Format("{0} {1}", formattedSalesPrice, serviceType).Trim();
        }

        private string FormattedSalesPriceDetails()
        {
            var salesPrice = PeriodRatePrice;
            var formattedSalesPrice = CultureUtilities.FormatCurrencyCulture(salesPrice);

            // Uses the period name as it stands, without lowercasing or a dictionary lookup. A
            // null or empty name gives just the price after Trim.
            var serviceType = string.IsNullOrEmpty(PeriodTypeString) ? string.Empty : PeriodTypeString;

            return String.Format("{0} {1}", formattedSalesPrice, serviceType).Trim();
        }

        public override string FormattedProductServiceType()
        {
            return "Service";
        }
        #endregion

        /// <summary>
        /// Json.NET calls ShouldSerialize methods named after a property, so returning false leaves
        /// PeriodType out of serialized JSON.
        /// </summary>
        public bool ShouldSerializePeriodType()
        {
            return false; // Just used by mobile
        }

        /// <summary>
        /// Copies the nested PeriodType as well, so edits to the restore copy's period do not reach
        /// this instance. A null PeriodType is replaced with a new empty one, so the copy's
        /// PeriodType is never null.
        /// </summary>
        public Service GetRestoreData()
        {
            Service restoreData = ((Service) ShallowCopy());
            restoreData.PeriodType = PeriodType == null ? new PeriodType() : ((PeriodType) PeriodType.ShallowCopy());

            return restoreData;
        }

        private string PeriodTypeName()
        {
            return Extension.PeriodTypeName();
        }

        /// <summary>
        /// Returns an empty string when the key is absent, which avoids the exception a plain
        /// indexer would throw.
        /// </summary>
        private string GetServiceType(string periodTypeString)
        {
            Dictionary<string, string> dict = GlobalSettings.instance.ServiceTypes;
            return dict.ContainsKey(periodTypeString) ? dict[periodTypeString] : string.Empty;
        }
    }
}
