/*
 * Registered-countries list synced from the API through the APIObject base, flagged as master and
 * core data and synced without diff sync.
 */
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.Support.Common;
using System.Collections.Generic;


namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class RegisteredCountries : APIObject
    {
        public RegisteredCountries()
        {
        }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return WebAPIConstants.RegisteredCountriesPlural;
        }

        protected override string SingleAPIURL()
        {
            // The singular URL is a literal string, while the plural comes from WebAPIConstants.
            return "registered_countries";
        }

        public override int GetEntityId()
        {
            return (int)ModelEntityEnum.RegisteredCountries;
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, System.DateTime serverLastResponseTime)
        {
            // Reports success without writing the synced list anywhere, so this method stores
            // nothing locally.
            return true;
        }

        protected override ISyncStrategy SyncStrategy
        {
            // Sync goes through the strategy MutexSyncStrategyFactory returns for this type and
            // instance, as in Product.
            get { return MutexSyncStrategyFactory.InstanceFor<RegisteredCountries>(this);  }
        }

        /// <summary>
        /// Both this flag and IsCore return true, marking the list as master and core data for the
        /// base class.
        /// </summary>
        public override bool IsMasterData()
        {
            return true;
        }

        protected override bool IsCore()
        {
            return true;
        }
    }
}
