/*
 * Models the sales invoice summary that the API returns as one object: five buckets (total due,
 * overdue, due this month, due next month and due later), each holding an amount and a count. It
 * is fetched from a single endpoint with diff sync turned off, and the list URL and list sync both
 * throw NotSupportedException. Because of this, the single-object path is the only sync route that
 * works. Saving passes the whole object to SalesInvoiceSummaryDataAccess, and the mutex sync
 * strategy coordinates runs for this type.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
    using Sage.BelviVan.VelbeLix.BDL.Managers;
    using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
    using Sage.BelviVan.VelbeLix.Support.Managers;

    public class SalesInvoiceSummary : APIObject
    {
        #region Constructor
        
        public SalesInvoiceSummary()
        {
        }
        #endregion

        #region Properties

        [JsonProperty("dueTotal")]
        public SummaryItem DueTotal { get; set; }

        [JsonProperty("overdue")]
        public SummaryItem Overdue { get; set; }

        [JsonProperty("dueThisMonth")]
        public SummaryItem DueThisMonth { get; set; }

        [JsonProperty("dueNextMonth")]
        public SummaryItem DueNextMonth { get; set; }

        [JsonProperty("dueLater")]
        public SummaryItem DueLater { get; set; }

        /// <summary>
        /// Returning false turns off diff sync for this type.
        /// </summary>
        protected override bool SupportsDiffSync()
        {
            return false;
        }

        /// <summary>
        /// Throws, so any sync path that asks for the entity URL fails with NotSupportedException.
        /// </summary>
        protected override string EntityAPIURL()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Relative path of the summary resource, fetched as one object rather than as a page of
        /// records.
        /// </summary>
        protected override string SingleAPIURL()
        {
            return "sales_invoices/summary";
        }

        public override int GetEntityId()
        {
            // HACK: SyncState Entity Id is HardCoded.
            return 15;
        }

        /// <summary>
        /// Throws, so no list sync can reach the database for this type.
        /// </summary>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Casts and saves the argument rather than this instance, and reports success without
        /// checking the outcome of the save.
        /// </summary>
        protected override bool SaveToDatabase(APIObject apiObject)
        {
            SalesInvoiceSummaryDataAccess.SaveSalesInvoiceSummary((SalesInvoiceSummary)apiObject);
            return true;
        }

        protected override ISyncStrategy SyncStrategy
        {
            // Fetches the strategy from the factory for this type on every read, passing the
            // current instance.
            get { return MutexSyncStrategyFactory.InstanceFor<SalesInvoiceSummary>(this); }
        }
        #endregion
    }

    /// <summary>
    /// One summary bucket: the total amount and how many invoices it covers.
    /// </summary>
    public class SummaryItem
    {
        #region Constructor
        
        public SummaryItem()
        {
        }
        #endregion

        #region Properties
        
        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        [JsonProperty("count")]
        public int Count { get; set; }

        /// <summary>
        /// Gets the currency formatted amount
        /// </summary>
        /// <returns>Currency Formatted Amount</returns>
        public string FormattedAmount
        {
            // Computed on every read from Amount, so it follows any change to Amount or to the
            // current culture.
            get { return CultureUtilities.FormatCurrencyCulture(this.Amount); }
        }
        #endregion
    }
}
