/*
 * Maps a service subscription record from the API's JSON and fills in the APIObject overrides for
 * it. It names the "service_subscriptions" collection endpoint, declines diff sync and marks
 * itself as master data. It gets its sync strategy from MutexSyncStrategyFactory for its own type.
 * Each synced batch goes to ServiceSubscriptionDataAccess together with the server's last response
 * time.
 */
using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class ServiceSubscriptions : APIObject
    {
        public ServiceSubscriptions() { }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "service_uid")]
        public string ServiceUid { get; set; }

        /// <summary>
        /// Typed as a string rather than a bool, so the API's text is kept exactly as sent, with no
        /// conversion.
        /// </summary>
        [JsonProperty(PropertyName = "active")]
        public string Active { get; set; }

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return @"service_subscriptions";
        }

        public override Int32 GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.ServiceSubscriptions;
        }

        /// <summary>
        /// The base list is cast to a list of ServiceSubscriptions before saving, and true is
        /// returned once the data access call comes back.
        /// </summary>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            ServiceSubscriptionDataAccess.SaveServiceSubscriptionsDataSync((IReadOnlyList<ServiceSubscriptions>)syncList, serverLastResponseTime);
            return true;
        }

        protected override ISyncStrategy SyncStrategy
        {
            get
            {
                return MutexSyncStrategyFactory.InstanceFor<ServiceSubscriptions>(this);
            }
        }

        public override bool IsMasterData()
        {
            return true;
        }
    }
}
