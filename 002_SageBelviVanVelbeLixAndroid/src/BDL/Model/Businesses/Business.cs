/*
 * Holds a business's contact details and address as mapped from JSON, and syncs them as core
 * master data through the "business" endpoint. At construction a country-specific Extension is
 * obtained from CountryExtensionFactory using ExtensionCountryHelper, and that extension later
 * builds the form body for upload. Batches from a sync go to
 * BusinessDataAccess.SaveBusinessDataSync, while a single saved object goes to
 * BusinessDataAccess.SaveBusiness.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Model.Businesses.Extensions;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Businesses
{
    public class Business : APIObject
    {
        public Business()
        {
            // The helper offers one property per supported country, each creating a fresh
            // extension, and the factory receives it together with this instance.
            var countryHelper = new ExtensionCountryHelper();
            Extension = (Extension)CountryExtensionFactory<Business, ExtensionCountryHelper>.GetExtension(this, countryHelper)  ;
        }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "website")]
        public string Website { get; set; }

        [JsonProperty(PropertyName = "telephone")]
        public string Telephone { get; set; }

        [JsonProperty(PropertyName = "mobile")]
        public string Mobile { get; set; }

        [JsonProperty(PropertyName = "street_1")]
        public string Street1 { get; set; }

        [JsonProperty(PropertyName = "street_2")]
        public string Street2 { get; set; }

        [JsonProperty(PropertyName = "city")]
        public string City { get; set; }

        [JsonProperty(PropertyName = "county")]
        public string County { get; set; }

        [JsonProperty(PropertyName = "country")]
        public Country Country { get; set; }

        [JsonProperty(PropertyName = "postcode")]
        public string PostCode { get; set; }

        /// <summary>
        /// The JSON key is "contact_mail", and Extension.GetPostString sends this value back under
        /// that same key.
        /// </summary>
        [JsonProperty(PropertyName = "contact_mail")]
        public string SettingsContactEmail { get; set; }

        [JsonProperty(PropertyName = "address")]
        public Address Address { get; set; }

        [JsonProperty(PropertyName = "vat_number")]
        public VatNumber VatNumber { get; set; }

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return "business";
        }

        protected override string SingleAPIURL()
        {
            return "business";
        }

        public override int GetEntityId()
        {
            return 30;
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            BusinessDataAccess.SaveBusinessDataSync((IReadOnlyList<Business>)syncList, serverLastResponseTime);
            return true;
        }

        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<Business>(this); }
        }

        public override bool IsMasterData()
        {
            return true;
        }

        protected override bool IsCore()
        {
            return true;
        }

        protected override bool SaveToDatabase(APIObject apiObject)
        {
            BusinessDataAccess.SaveBusiness((Business)apiObject);
            return true;
        }

        /// <summary>
        /// Set only in the constructor, so every GetPostString call goes through the extension
        /// obtained when the object was built.
        /// </summary>
        protected Extension Extension { private set;  get; }

        /// <summary>
        /// MemberwiseClone copies field by field, so the clone shares the same Extension, Country,
        /// Address and VatNumber objects as this one.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// The fields sent depend on the extension; the US one, for example, leaves out
        /// contact_mail and website.
        /// </summary>
        protected override string GetPostString()
        {
            return Extension.GetPostString();
        }
    }
}
