/*
 * Describes an income method, made of an id, name and code, read from "income_methods" as master
 * data with diff sync off. A synced list is written by VelbeLixDatabase.SaveIncomeMethodsDataSync
 * directly, not through a per-table data-access class. Syncing uses the strategy that
 * MutexSyncStrategyFactory returns for IncomeMethods.
 */
using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Newtonsoft.Json;
using System.Net.Http;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Data;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class IncomeMethods : APIObject
    {

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return "income_methods";
        }

        protected override string SingleAPIURL()
        {
            throw new NotImplementedException();
        }

        public override int GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.IncomeMethods;
        }

        /// <summary>
        /// The parameter is cast to IReadOnlyList&lt;IncomeMethods&gt;, so its runtime type must
        /// implement that interface or InvalidCastException is thrown. The method reports true once
        /// the save returns.
        /// </summary>
        protected override bool SyncDataToDatabase(System.Collections.Generic.IReadOnlyList<APIObject> incomeMethodsList, DateTime serverLastResponseTime)
        {
            VelbeLixDatabase.SaveIncomeMethodsDataSync((IReadOnlyList<IncomeMethods>)incomeMethodsList, serverLastResponseTime);

            return true;
        }

        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<IncomeMethods>(this); }
        }

        public override bool IsMasterData()
        {
            return true;
        } 
    }
}
