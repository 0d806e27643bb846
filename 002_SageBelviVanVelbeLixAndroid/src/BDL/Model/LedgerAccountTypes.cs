/*
 * Models the ledger account type records that LedgerAccount embeds under ledger_account_type, kept
 * as master data. The APIObject overrides give the ledger_account_types endpoint for both the list
 * URL and the single URL, a fixed entity id, and the strategy that MutexSyncStrategyFactory
 * returns for this type. They also give a save step that casts the downloaded list and hands it,
 * with the server response time, to LedgerAccountTypeDataAccess.
 */
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.Support;
using System;
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
	public class LedgerAccountTypes : APIObject
	{
		#region JSON
			
		[JsonProperty(PropertyName = "id")]
		public int Id { get; set; }
		
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }
		
		#endregion JSON

		protected override bool SupportsDiffSync ()
		{
			return false;
		}
		
		protected override string EntityAPIURL ()
		{
			return "ledger_account_types";
		}
		
		protected override string SingleAPIURL ()
		{
			return "ledger_account_types";
		}

		public override int GetEntityId ()
		{
			return 23;
		}

		protected override bool SyncDataToDatabase (IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
		{
			LedgerAccountTypeDataAccess.SaveLedgerAccountTypesDiffSync((IReadOnlyList<LedgerAccountTypes>)syncList, serverLastResponseTime);
			return true;
		}

		protected override ISyncStrategy SyncStrategy {
			get {
				return MutexSyncStrategyFactory.InstanceFor<LedgerAccountTypes>(this);
			}
		}

		public override bool IsMasterData() {
			return true;
		}
	}
}
