/*
 * Models the tax codes of one tax profile for a province. Each profile tax code carries its own
 * detail rows. The APIObject overrides give the "tax_codes" collection endpoint, a single-object
 * endpoint scoped by profile id, no diff sync and master-data status. Batches and single saves go
 * to TaxCodeDataAccess. TaxProfiles reads these records back to find tax names.
 */
using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Newtonsoft.Json;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{

    public class TaxCodes : APIObject
    {
        public TaxCodes()
        {
        }

        /// <summary>
        /// Lets a caller fix the profile before a single fetch, because SingleAPIURL builds its
        /// path from ProfileId.
        /// </summary>
        public TaxCodes(int profileId)
        {
            ProfileId = profileId;
        }

        [JsonProperty(PropertyName = "profile_id")]
        public int ProfileId { get; set; }

        [JsonProperty(PropertyName = "prov_name")]
        public string ProvinceName { get; set; }

        [JsonProperty(PropertyName = "profile_tax_codes")]
        public List<ProfileTaxCode> ProfileTaxCodes { get; set; }

        public TaxCodes GetRestoreData()
        {
            return (TaxCodes)ShallowCopy();
        }

        #region Overrides of APIObject

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return @"tax_codes";
        }

        /// <summary>
        /// For example, ProfileId 7 gives "tax_profiles/7/tax_codes". With the parameterless
        /// constructor the id stays 0 until it is set.
        /// </summary>
        protected override string SingleAPIURL()
        {
            return string.Format("tax_profiles/{0}/tax_codes", ProfileId);
        }

        public override Int32 GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.TaxCodes;
        }

        /// <summary>
        /// The base list is cast to TaxCodes items and passed on with the server response time, and
        /// true is returned once that call returns.
        /// </summary>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            TaxCodeDataAccess.SaveTaxCodesDiffSync((IReadOnlyList<TaxCodes>)syncList, serverLastResponseTime);
            return true;
        }

        protected override bool SaveToDatabase(APIObject apiObject)
        {
            TaxCodeDataAccess.SaveTaxCodes((TaxCodes)apiObject);
            return true;
        }
        #endregion

        protected override ISyncStrategy SyncStrategy
        {
            get
            {
                return MutexSyncStrategyFactory.InstanceFor<TaxCodes>(this);
            }
        }

        public override bool IsMasterData()
        {
            return true;
        }
    }
}
