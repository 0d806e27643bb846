/*
 * Models the payment method records from the payment_methods endpoint, kept as master data, each
 * with an id and a name. SupportsDiffSync returns false. The save step casts the downloaded list
 * to PaymentMethods items and passes it, with the server response time, to
 * PaymentMethodDataAccess. Syncs run under the strategy that MutexSyncStrategyFactory returns for
 * this type.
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
	public class PaymentMethods : APIObject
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
		
		#region implemented abstract members of APIObject
		
		protected override string EntityAPIURL ()
		{
			return "payment_methods";
		}

		protected override string SingleAPIURL ()
		{
			return "payment_methods";
		}

		public override int GetEntityId ()
		{
			return 25;
		}

		protected override bool SyncDataToDatabase (IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
		{
			PaymentMethodDataAccess.SavePaymentMethodsDiffSync((IReadOnlyList<PaymentMethods>)syncList, serverLastResponseTime);
			// True is returned once the save call returns. An exception from the cast or the save
			// is passed on to the caller instead.
			return true;
		}

		protected override ISyncStrategy SyncStrategy {
			get {
				return MutexSyncStrategyFactory.InstanceFor<PaymentMethods>(this);
			}
		}

		public override bool IsMasterData() {
			return true;
		}

		#endregion implemented abstract members of APIObject
		
	}
}
