/*
 * Maps the JSON returned for the "me" endpoint onto a small object graph: a business demo flag
 * plus a user whose ownerships each list their services. AccountMaster plugs into the APIObject
 * sync machinery by overriding its hooks, reporting itself as master and core data with diff sync
 * turned off and a mutex-based sync strategy. Its database step stores nothing, so the
 * deserialized values live only on the object itself.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using ModernHttpClient;

using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;

namespace Sage.BelviVan.VelbeLix.BDL.Model {
    internal class AccountMaster : APIObject {
        [JsonProperty(PropertyName="business")]
        public AccountMasterBusiness Business { get; set; }

        [JsonProperty(PropertyName="user")]
        public AccountMasterUser User { get; set; }

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL() {
            return "me";
        }

        protected override string SingleAPIURL() {
            return "me";
        }

        public override int GetEntityId() {
            return 32;
        }

        /// <summary>
        /// Returns true for any syncList, including an empty one, without reading it, so the sync
        /// is reported as successful while nothing is written to the database.
        /// </summary>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime) {
            return true;
        }

        /// <summary>
        /// Calls the factory on every get; whatever strategy InstanceFor returns for this object
        /// decides how its sync runs.
        /// </summary>
        protected override ISyncStrategy SyncStrategy {
            get { return MutexSyncStrategyFactory.InstanceFor(this); }
        }

        public override bool IsMasterData() {
            return true;
        }

        protected override bool IsCore() {
            return true;
        }
    }

    public class AccountMasterBusiness {
        [JsonProperty(PropertyName="is_demo")]
        public bool IsDemo { get; set; }
    }

    public class AccountMasterService {
        [JsonProperty(PropertyName="uid")]
        public string Uid { get; set; }

        [JsonProperty(PropertyName="name")]
        public string Name { get; set; }
    }

    public class AccountMasterOwnership {
        [JsonProperty(PropertyName="name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName="belvivan_guid")]
        public string BelvivanGuid { get; set; }

        [JsonProperty(PropertyName="services")]
        public List<AccountMasterService> Services { get; set; }
    }

    public class AccountMasterUser {
        /// <summary>
        /// Holds the JSON "ownerships" array under a property named after its element type; each
        /// entry carries its own services list, and the property stays null when the payload omits
        /// the key.
        /// </summary>
        [JsonProperty(PropertyName="ownerships")]
        public List<AccountMasterOwnership> AccountMasterOwnership { get; set; }
    }
}
