/*
 * Holds one bank account read from the service's JSON through Newtonsoft property names, and tells
 * the APIObject base how to sync it: the "bank_accounts" endpoint path, entity id 21, master-data
 * status and a mutex-based strategy. SupportsDiffSync returns false, yet received lists are saved
 * through the diff-sync save method along with the server response time.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using System;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
	public class BankAccounts : APIObject
	{

		public BankAccounts()
		{
		}

		[JsonProperty("id")]
		public int Id { get;set; }

		[JsonProperty("account_name")]
		public string AccountName { get; set; }

		[JsonProperty("account_number")]
		public string AccountNumber { get; set; }

		[JsonProperty("sort_code")]
		public string SortCode { get; set; }

		[JsonProperty("telephone")]
		public string Telephone { get; set; }

		[JsonProperty("email")]
		public string Email { get; set; }

		[JsonProperty("address")]
		public Address Address { get; set; }

		[JsonProperty("account_type")]
		public AccountTypes AccountType { get; set; }

		[JsonProperty("ledger_account")]
		public LedgerAccount LedgerAccount { get; set; }

		[JsonProperty("balance")]
		public decimal Balance { get; set; }

		protected override bool SupportsDiffSync()
		{
			return false;
		}

		protected override string EntityAPIURL()
		{
			return "bank_accounts";
		}

		public override int GetEntityId()
		{
			return 21;
		}

		protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
		{
			// The cast succeeds only when the runtime list implements IReadOnlyList<BankAccounts>,
			// such as a List<BankAccounts>. A List<APIObject> throws InvalidCastException even if
			// every element is a BankAccounts.
			BankAccountDataAccess.SaveBankAccountsDiffSync ((IReadOnlyList<BankAccounts>)syncList, serverLastResponseTime);
			return true;
		}

		protected override ISyncStrategy SyncStrategy
		{
			get { return MutexSyncStrategyFactory.InstanceFor<BankAccounts>(this);}
		}

		public override bool IsMasterData()
		{
			return true;
		}
	}
}
