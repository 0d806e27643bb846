/*
 * Holds the string returned under "result" by the "sales_invoices/next_artefact_number" endpoint,
 * which is reached through SingleAPIURL.
 */
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using System;
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class InvoiceNumber : APIObject
    {
        /// <summary>
        /// Kept as a string, so the value is used exactly as the API returns it.
        /// </summary>
        [JsonProperty("result")]
        public string InvoiceNumberValue { get; set; }

        protected override bool SupportsDiffSync()
        {
            throw new NotImplementedException();
        }

        protected override string EntityAPIURL()
        {
            throw new NotImplementedException();
        }

        protected override string SingleAPIURL()
        {
            return "sales_invoices/next_artefact_number";
        }

        /// <summary>
        /// Uses the shared NonblockSyncStrategy instance rather than a per-type strategy from
        /// MutexSyncStrategyFactory.
        /// </summary>
        protected override ISyncStrategy SyncStrategy
        {
            get { return NonblockSyncStrategy.Instance; }
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime lastSyncTime)
        {
            throw new NotImplementedException();
        }

        public override int GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.InvoiceNumber;
        }
    }
}
