/*
 * Holds an identifier type, an id and a name, fetched from "identifier_types" and persisted
 * through IdentifierTypeDataAccess. The APIObject overrides turn diff sync off, mark the type as
 * both master and core data, and use one path for list and single requests.
 */
using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class IdentifierType : APIObject
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        #region APIObject members
        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return "identifier_types";
        }

        protected override string SingleAPIURL()
        {
            return "identifier_types";
        }

        protected override bool SaveToDatabase(APIObject apiObject)
        {
            IdentifierTypeDataAccess.SaveIdentifierType((IdentifierType)apiObject);
            return true;
        }

        public override int GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.IdentifierType;
        }

        /// <summary>
        /// The list's runtime type must implement IReadOnlyList&lt;IdentifierType&gt;, or the cast
        /// throws InvalidCastException. The method returns true once the save call returns.
        /// </summary>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            IdentifierTypeDataAccess.SaveIdentifierTypeDiffSync((IReadOnlyList<IdentifierType>)syncList, serverLastResponseTime);
            return true;
        }

        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<IdentifierType>(this); }
        }

        public override bool IsMasterData()
        {
            return true;
        }

        /// <summary>
        /// Unlike FinancialSettings, IncomeMethods and IncomeTypes, this type also overrides IsCore
        /// to return true.
        /// </summary>
        protected override bool IsCore()
        {
            return true;
        }
        #endregion
    }
}
