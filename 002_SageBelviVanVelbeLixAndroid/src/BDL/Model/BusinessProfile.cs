/*
 * Describes a business profile entry with an id and a name, and plugs it into the APIObject sync
 * machinery as master data. The overrides make the base class do full rather than diff syncs
 * against the "vat_schemes" and "vat_scheme" endpoints, and store each synced batch through
 * BusinessProfileDataAccess.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using System;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class BusinessProfile : APIObject
    {

        public BusinessProfile()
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
            return "vat_schemes";
        }

        protected override string SingleAPIURL()
        {
            return "vat_scheme";
        }

        public override int GetEntityId()
        {
            return 3;
        }

        /// <summary>
        /// The whole batch and the server response time go to the data access layer in one call,
        /// and true is returned without checking the outcome.
        /// </summary>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            BusinessProfileDataAccess.SaveBusinessProfileDataSync((IReadOnlyList<BusinessProfile>)syncList, serverLastResponseTime);
            return true;
        }

        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<BusinessProfile>(this); }
        }

        public override bool IsMasterData()
        {
            return true;
        }
    }
}
