using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Newtonsoft.Json;
using Xamarin;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    /// <summary>
    /// Model class for Corrective Reason
    /// </summary>
    public class CorrectionReason : APIObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CorrectionReason"/> class.
        /// </summary>
        public CorrectionReason() : base()
        {
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is reason selected.
        /// </summary>
        /// <value><c>true</c> if this instance is reason selected; otherwise, <c>false</c>.</value>
        public bool IsReasonSelected { get; set; }

        /// <summary>
        /// Supports the diff sync.
        /// </summary>
        /// <returns><c>true</c>, if diff sync was supported, <c>false</c> otherwise.</returns>
        protected override bool SupportsDiffSync()
        {
            // Returns false, so correction reasons are not synced as diffs.
            return false;
        }

        /// <summary>
        /// Entities the API URL.
        /// </summary>
        /// <returns>The API URL.</returns>
        protected override string EntityAPIURL()
        {
            // The collection and the single item use the same path.
            return "corrective_reasons";
        }

        /// <summary>
        /// Singles the API URL.
        /// </summary>
        /// <returns>The API URL.</returns>
        protected override string SingleAPIURL()
        {
            // This must stay the same as EntityAPIURL.
            return "corrective_reasons";
        }

        /// <summary>
        /// Syncs the data to database.
        /// </summary>
        /// <param name="syncList">The synchronization list.</param>
        /// <param name="lastSyncTime">The last synchronization time.</param>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime lastSyncTime)
        {
            // The cast works only when the list passed in is a list of CorrectionReason, otherwise
            // it throws InvalidCastException.
            CorrectionReasonDataAccess.SaveCorrectionReasonsDiffSync((IReadOnlyList<CorrectionReason>)syncList, lastSyncTime);
            return true;
        }

        /// <summary>
        /// Gets the entity identifier.
        /// </summary>
        /// <returns>The entity identifier.</returns>
        public override int GetEntityId()
        {
            // The entity id comes from the shared enum. It must match the value that the sync code
            // uses for this type.
            return (int)Support.Common.ModelEntityEnum.CorrectiveReason;
        }

        /// <summary>
        /// Gets the synchronize strategy.
        /// </summary>
        /// <value>The synchronize strategy.</value>
        protected override ISyncStrategy SyncStrategy
        {
            get
            {
                // The strategy comes from the mutex factory for this type, so it is shared per
                // type rather than per instance.
                return MutexSyncStrategyFactory.InstanceFor<CorrectionReason>(this);
            }
        }
    }
}
