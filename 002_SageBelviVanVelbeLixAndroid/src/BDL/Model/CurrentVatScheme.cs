using System;
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.BDL.Managers;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    /// <summary>
    /// Class for catching the JSON response from the server to get the current VAT scheme
    /// </summary>
    public class CurrentVatScheme: APIObject
    {
        public CurrentVatScheme()
            : base()
        {            
        }

        /// <summary>
        /// ID of the current VAT scheme from the JSON Response
        /// </summary>        
        [JsonProperty(PropertyName = "current_vat_scheme_id")]
        public int CurrentVatSchemeId { get; set; }

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        /// <summary>
        /// gets the URL for the current VAT scheme end point
        /// </summary>
        /// <returns></returns>
        protected override string EntityAPIURL()
        {
            return "current_vat_scheme";
        }

        /// <summary>
        /// gets the URL for the single current VAT scheme end point
        /// </summary>
        /// <returns></returns>
        protected override string SingleAPIURL()
        {
            return "current_vat_scheme";
        }

        /// <summary>
        /// Gets the Entity ID for the current VAT scheme
        /// </summary>
        /// <returns></returns>
        public override int GetEntityId()
        {
            return (int)(Support.Common.ModelEntityEnum.TaxRate);
        }

        /// <summary>
        /// Batch saving of the current VAT scheme is not supported
        /// </summary>
        /// <param name="syncList"></param>
        /// <param name="serverLastResponseTime"></param>
        /// <returns></returns>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            return SaveToDatabase(syncList.First());
        }

        /// <summary>
        /// Saves the current VAT scheme from the API into the DB
        /// </summary>
        /// <param name="apiObject"></param>
        /// <returns></returns>
        protected override bool SaveToDatabase(APIObject apiObject)
        {
			Data.Tables.VatSchemeDataAccess.SaveCurrentVatScheme((CurrentVatScheme)apiObject);
			return true;
        }

        /// <summary>
        /// Override to return the specialised sync strategy for CurrentVatScheme
        /// </summary>
        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<CurrentVatScheme>(this); }
        }

        public override bool IsMasterData()
        {
            return true;
        }

        private static DateTime _lastSyncInterval = DateTime.MinValue;

        /// <summary>
        /// Override to indicate that vat scheme max sync time has elapsed
        /// </summary>
        /// <returns></returns>
        protected override bool IsLastSyncTimeElapsedForSyncOneObject()
        {
            var timeElapsed = (DateTime.Now - _lastSyncInterval).TotalSeconds;
            return timeElapsed > 120d;
        }

        /// <summary>
        /// Vat scheme sync marker update
        /// </summary>
        protected override void UpdateSyncOneObjectInterval()
        {
            _lastSyncInterval = DateTime.Now;
        }
    }
}
