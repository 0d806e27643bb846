/*
 * Describes a contact type with a nullable id and a name, synced in full as master data from
 * "contact_types" and saved through ContactTypeDataAccess.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Contacts
{
    [JsonObject]
    public class ContactTypes : APIObject
    {
        public ContactTypes()
        {
        }

        /// <summary>
        /// A null Id is read as 0 by Contact.GetContactTypeId, and the CA contact extension posts
        /// it through AddNullable.
        /// </summary>
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return "contact_types";
        }

        public override int GetEntityId()
        {
            return 4;
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            // The whole list goes to the data access layer in one call, and true is returned
            // regardless of the outcome.
            ContactTypeDataAccess.SaveContactTypeDataSync((IReadOnlyList<ContactTypes>)syncList, serverLastResponseTime);
            return true;
        }

        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<ContactTypes>(this); }
        }

        public override bool IsMasterData()
        {
            return true;
        }
    }
}
