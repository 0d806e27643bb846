/*
 * Represents one account type, a numeric id and a name, fetched from the account_types endpoint,
 * and tells the APIObject sync machinery how to handle it: master data, diff sync turned off, a
 * mutex-based strategy, and persistence through AccountTypeDataAccess.
 */
using System;
using System.Collections.Generic;

using ModernHttpClient;

using Newtonsoft.Json;

using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;


namespace Sage.BelviVan.VelbeLix.BDL.Model {
    public class AccountTypes : APIObject {
        
        [JsonProperty("id")]
	    public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL() {
            return "account_types";
        }

        public override int GetEntityId() {
            return 20;
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime) {
            // The cast back to IReadOnlyList<AccountTypes> succeeds only when the list's runtime
            // type implements that interface, for example a List<AccountTypes>; a List<APIObject>
            // throws InvalidCastException here even if every item is an AccountTypes.
            AccountTypeDataAccess.SaveAccountTypesDiffSync((IReadOnlyList<AccountTypes>)syncList, serverLastResponseTime);
            return true;
        }

        protected override ISyncStrategy SyncStrategy {
            get { return MutexSyncStrategyFactory.InstanceFor(this); }
        }

        public override bool IsMasterData() {
            return true;
        }
    }
}
