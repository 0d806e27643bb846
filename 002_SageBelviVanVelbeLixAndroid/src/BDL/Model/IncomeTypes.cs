/*
 * Describes an income type fetched from "income_types", with its display name and nominal code.
 * Its default tax code and ledger account type are nested as objects. It is master data with diff
 * sync off, and synced lists are stored by IncomeTypeDataAccess under the strategy that
 * MutexSyncStrategyFactory gives for IncomeTypes.
 */
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using System;
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class IncomeTypes : APIObject
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("display_name")]
        public string DisplayName { get; set; }

        [JsonProperty("nominal_code")]
        public string Nominal { get; set; }

        /// <summary>
        /// Bound from the "tax_code" key, yet typed as a whole TaxRate object.
        /// </summary>
        [JsonProperty("tax_code")]
        public TaxRate TaxRate { get; set; }

        [JsonProperty("ledger_account_type")]
        public LedgerAccountTypes LedgerAccountType { get; set; }
        #region APIObject members

        protected override bool SupportsDiffSync()
        {
            return false;
        }
        protected override string EntityAPIURL()
        {
            return "income_types";
        }

        /// <summary>
        /// The single-item path is the singular "income_type", while lists come from the plural
        /// "income_types".
        /// </summary>
        protected override string SingleAPIURL()
        {
            return "income_type";
        }

        public override int GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.IncomeTypes;
        }

        /// <summary>
        /// The list's runtime type must implement IReadOnlyList&lt;IncomeTypes&gt;, or the cast
        /// throws InvalidCastException. The method returns true once the save call returns.
        /// </summary>
        protected override bool SyncDataToDatabase(System.Collections.Generic.IReadOnlyList<APIObject> incomeTypesList, DateTime serverLastResponseTime)
        {
            IncomeTypeDataAccess.SaveIncomeTypeDataSync((IReadOnlyList<IncomeTypes>)incomeTypesList, serverLastResponseTime);
            return true;
        }

        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<IncomeTypes>(this); }
        }

        public override bool IsMasterData()
        {
            return true;
        }
        #endregion 
    }
}
