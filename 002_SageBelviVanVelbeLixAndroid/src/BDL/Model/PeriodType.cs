/*
 * Models the period type records from the period_types endpoint, kept as master data. Each has an
 * id held in PeriodId, a name and a symbol from the server. SupportsDiffSync returns false. The
 * downloaded list is cast to PeriodType items and saved, with the server response time, through
 * PeriodTypeDataAccess under the strategy that MutexSyncStrategyFactory returns for this type.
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
	public class PeriodType : APIObject
	{
		#region JSON
		
		/// <summary>
		/// The JSON id field goes into PeriodId, because this class has no property named Id.
		/// </summary>
		[JsonProperty("id")]
		public int PeriodId { get; set; }
		
		[JsonProperty("name")]
		public string Name { get; set; }
		
		[JsonProperty("$symbol")]
		public string Symbol { get; set; }
		
		#endregion JSON

		protected override bool SupportsDiffSync ()
		{
			return false;
		}
		
		#region APIObject implementation

		protected override string EntityAPIURL ()
		{
			return "period_types";
		}

		protected override string SingleAPIURL ()
		{
			throw new NotImplementedException();
		}

		public override int GetEntityId ()
		{
			return 10;
		}

		protected override bool SyncDataToDatabase (IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
		{
			PeriodTypeDataAccess.SavePeriodTypeDiffSync((IReadOnlyList<PeriodType>)syncList, serverLastResponseTime);
			return true;
		}

		protected override ISyncStrategy SyncStrategy {
			get {
				return MutexSyncStrategyFactory.InstanceFor<PeriodType>(this);
			}
		}

		public override bool IsMasterData() {
			return true;
		}
		#endregion APIObject implementation
	}
}
