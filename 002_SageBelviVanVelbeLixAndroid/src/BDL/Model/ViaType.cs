/*
 * Describes a road type read from the via_types endpoint and plugs it into the APIObject sync
 * machinery: no diff sync, counted as master data, synced through a mutex strategy and stored
 * through ViaTypeDataAccess.
 */
using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    /// <summary>
    /// Road type of a Spanish address (calle, avenida, ...).
    /// </summary>
    public class ViaType : APIObject
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "symbol")]
        public string Symbol { get; set; }

        #region APIObject members
        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return "via_types";
        }

        public override int GetEntityId()
        {
            // The id comes from ModelEntityEnum, not from this object's Id property.
            return (int)Support.Common.ModelEntityEnum.ViaType;
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            // The cast succeeds only if the list object is itself a list of ViaType; a
            // List<APIObject>, even one holding only ViaType items, throws InvalidCastException.
            ViaTypeDataAccess.SaveViaTypeDiffSync((IReadOnlyList<ViaType>)syncList, serverLastResponseTime);
            return true;
        }

        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<ViaType>(this); }
        }

        public override bool IsMasterData()
        {
            return true;
        }
        #endregion
    }
}
