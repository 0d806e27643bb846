/*
 * Models a tax location record with an id and a name, read from the "tax_locations" endpoint. The
 * same endpoint is used for single objects. It declines diff sync, counts as master data and gets
 * its sync strategy from MutexSyncStrategyFactory. Batches and single saves go to
 * TaxLocationDataAccess. The primary key is the id as invariant text. TaxProfiles refers to a
 * location and posts its id.
 */
using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Newtonsoft.Json;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class TaxLocations : APIObject
	{
        public TaxLocations()
        {

        }
		#region Public properties

		[JsonProperty(PropertyName = "id")]
		public int Id { get; set; }

		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

        /// <summary>
        /// Has no JsonProperty name, unlike Id and Name; it is a plain settable flag on the model.
        /// </summary>
        public bool IsVisible { get; set; }

		/// <summary>
		/// Returns Name unchanged, so a null name shows as null.
		/// </summary>
		public string DisplayName { get { return Name; } }
		#endregion

        public TaxLocations GetRestoreData()
        {
            return (TaxLocations)ShallowCopy();
        }

        #region Overrides of APIObject

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return @"tax_locations";
        }

        protected override string SingleAPIURL()
        {
            return "tax_locations";
        }

        public override Int32 GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.TaxLocations;
        }

        /// <summary>
        /// The list is cast to TaxLocations items and handed over with the server's last response
        /// time, and true is returned once that call returns.
        /// </summary>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            TaxLocationDataAccess.SaveTaxLocationsDiffSync((IReadOnlyList<TaxLocations>)syncList, serverLastResponseTime);
            return true;
        }

        protected override bool SaveToDatabase(APIObject apiObject)
        {
            TaxLocationDataAccess.SaveTaxLocations((TaxLocations)apiObject);
            return true;
        }

        /// <summary>
        /// Uses invariant culture so the key text is the same on any device culture. For example,
        /// Id 1234 always gives "1234".
        /// </summary>
        protected override string PrimaryKey()
        {
            return Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion

        protected override ISyncStrategy SyncStrategy
        {
            get
            {
                return MutexSyncStrategyFactory.InstanceFor<TaxLocations>(this);
            }
        }

        public override bool IsMasterData()
        {
            return true;
        }
    }
}
