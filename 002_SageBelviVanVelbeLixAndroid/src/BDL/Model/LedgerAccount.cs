/*
 * Models a ledger account record read from the API's JSON and kept as master data. The Json
 * attributes map server fields onto properties, and the APIObject overrides supply the endpoint
 * names, a fixed entity id, the sync strategy and the save step. During a sync the downloaded list
 * reaches SyncDataToDatabase, which casts it to LedgerAccount items and stores it through
 * LedgerAccountDataAccess. The static lookups search the list that GetEntityList returns from
 * LedgerAccountDataAccess.GetAllLedgerAccounts. When the current country is ES, ProcessSync
 * replaces the usual request with two fetches in a row.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json.Serialization;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.Support;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
	public class LedgerAccount : APIObject
	{
		#region JSON
		
		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("nominal_code")]
		public int NominalCode { get; set; }
		
		[JsonProperty("tax_code")]
		public TaxRate TaxCode { get; set; }

		[JsonProperty("display_name")]
		public string DisplayName { get; set; }

		[JsonProperty("ledger_account_type")]
		public LedgerAccountTypes LedgerAccountTypes { get; set; }
		
		public bool IsSelected  { get; set; }

		[JsonProperty("vat_changeable")] 
		public bool IsVatChangeable { get; set; }
		#endregion JSON
		
		
		protected override bool SupportsDiffSync ()
		{
			return false;
		}
		
		#region APIObject implementation

		protected override string EntityAPIURL ()
		{
			return "ledger_accounts";
		}

		protected override string SingleAPIURL ()
		{
			return "ledger_account";
		}

		public override int GetEntityId ()
		{
			return 7;
		}

		protected override bool SyncDataToDatabase (IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
		{
			// The cast works only if the list passed in really holds LedgerAccount items. True is
			// returned once the save call returns.
			LedgerAccountDataAccess.SaveLedgerAccountsDiffSync((IReadOnlyList<LedgerAccount>)syncList, serverLastResponseTime);
			return true;
		}

		protected override ISyncStrategy SyncStrategy {
			get {
				return MutexSyncStrategyFactory.InstanceFor<LedgerAccount>(this);
			}
		}

		public override bool IsMasterData() {
			return true;
		}

		public static LedgerAccount GetLedgerAccount(int nominalCode)
		{
			// Gives null when no account has this code. If several accounts share a code, the
			// first one in the list wins.
			return LedgerAccounts.FirstOrDefault(item => item.NominalCode == nominalCode);
		}
		#endregion APIObject implementation

		public static IReadOnlyList<LedgerAccount> LedgerAccounts {
			get {
				// Each read calls GetEntityList again with the loader. This property keeps no copy
				// of its own.
				return GetEntityList<LedgerAccount>(LedgerAccountDataAccess.GetAllLedgerAccounts);
			}
		}
		
		public static LedgerAccount GetLedgerAccountById(int id)
		{
			return LedgerAccounts.FirstOrDefault(item => item.Id == id);
		}
		
		protected override Task<bool> ProcessSync (string updatedSince)
		{
			if (CountryHelper.CurrentCountry == CountryEnum.ES) 
			{
				// income_types is requested only after expense_types finishes, and only if it
				// returned true, because && short-circuits inside the continuation. The task is
				// true only when both requests succeed. Reading r.Result rethrows if the first
				// request faulted.
				return _ProcessSync ("expense_types", updatedSince).ContinueWith (r => r.Result && _ProcessSync ("income_types", updatedSince).Result);
			} 
			else 
			{
				return base.ProcessSync (updatedSince);
			}
		}
	}
}
