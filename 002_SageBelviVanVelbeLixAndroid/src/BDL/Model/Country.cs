using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    /// <summary>
    /// Model class for country
    /// </summary>
    public class Country : APIObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Country"/> class.
        /// </summary>
        public Country() : base()
        {
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [JsonProperty("id")]
        public int? Id { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Supports the diff sync.
        /// </summary>
        /// <returns><c>true</c>, if diff sync was supported, <c>false</c> otherwise.</returns>
        protected override bool SupportsDiffSync()
        {
            // Returns false, so countries are not synced as diffs.
            return false;
        }

        /// <summary>
        /// Entities the API URL.
        /// </summary>
        /// <returns>The API URL.</returns>
        protected override string EntityAPIURL()
        {
            return "countries";
        }

        /// <summary>
        /// Singles the API URL.
        /// </summary>
        /// <returns>The API URL.</returns>
        protected override string SingleAPIURL()
        {
            // There is no single-item path. Any call that needs one for Country throws
            // NotImplementedException.
            throw new NotImplementedException();
        }

		/// <summary>
		/// Gets the entity identifier.
		/// </summary>
		/// <returns>The entity identifier.</returns>
		public override int GetEntityId()
		{
			// The entity id comes from the shared enum.
			return (int)Support.Common.ModelEntityEnum.Country;
		}

		/// <summary>
		/// Syncs the data to database.
		/// </summary>
		/// <param name="syncList">The synchronization list.</param>
		/// <param name="serverLastResponseTime">The server last response time.</param>
		protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
		{
			// The cast works only when the list passed in is a list of Country, otherwise it
			// throws InvalidCastException.
			CountryDataAccess.SaveCountryDataSync((IReadOnlyList<Country>)syncList, serverLastResponseTime);
            return true;
		}

        /// <summary>
        /// Gets the synchronize strategy.
        /// </summary>
        /// <value>The synchronize strategy.</value>
        protected override ISyncStrategy SyncStrategy
        {
            get
            {
                // The strategy comes from the mutex factory for Country.
                return MutexSyncStrategyFactory.InstanceFor<Country>(this);
            }
        }
		
        /// <summary>
		/// Determines whether this instance is master data.
		/// </summary>
		/// <returns><c>true</c> if this instance is master data; otherwise, <c>false</c>.</returns>
		public override bool IsMasterData()
		{
			// Countries count as master data. Address posts send Country.Id as country_id, so the
			// stored ids must match the server's.
			return true;
		}
	}
}
