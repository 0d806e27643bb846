/*
 * Models a tax office read from the "tax_offices" endpoint, keyed by the JSON field "$key".
 * DisplayName combines the office number and name, or shows a localized placeholder when no number
 * is set. The APIObject overrides decline diff sync, mark the record as master data and send
 * batches and single saves to TaxOfficeDataAccess. The key turns a missing id into "0".
 */
using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Newtonsoft.Json;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class TaxOffice : APIObject
    {
        public TaxOffice()
        {
        }

        #region Public properties

        /// <summary>
        /// Nullable because the "$key" field may be absent. PrimaryKey turns that case into "0".
        /// </summary>
        [JsonProperty(PropertyName = "$key")]
        public int? Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "office_number")]
        public int OfficeNumber { get; set; }

        public string DisplayName
        {
            get
            {
                // An office number of zero or less shows the localized "RequiredPlaceholder" text
                // from Vernacular's Catalog. Otherwise, for example, number 12 with name N gives
                // "12 - N".
                return OfficeNumber <= 0 ? Catalog.GetString("RequiredPlaceholder") : string.Format("{0} - {1}", OfficeNumber, Name);
            }
        }

        /// <summary>
        /// Has no JsonProperty name; it is a plain flag on the model.
        /// </summary>
        public bool IsSelected { get; set; }
        #endregion

        #region Overrides of APIObject

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return @"tax_offices";
        }

        protected override string SingleAPIURL()
        {
            return "tax_offices";
        }

        public override Int32 GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.TaxOffice;
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            TaxOfficeDataAccess.SaveTaxOfficeDiffSync((IReadOnlyList<TaxOffice>)syncList, serverLastResponseTime);
            return true;
        }

        protected override bool SaveToDatabase(APIObject apiObject)
        {
            TaxOfficeDataAccess.SaveTaxOffice((TaxOffice)apiObject);
            return true;
        }

        protected override string PrimaryKey()
        {
            // A null Id gives "0", so an office without an id still has a non-null key.
            return Id.HasValue ? Id.Value.ToString() : "0";
        }
        #endregion

        protected override ISyncStrategy SyncStrategy
        {
            get
            {
                return MutexSyncStrategyFactory.InstanceFor<TaxOffice>(this);
            }
        }

        public override bool IsMasterData()
        {
            return true;
        }
    }
}
