/*
 * Models payment status records kept as master data, each with a display symbol whose source
 * depends on the current country. EntityAPIURL picks the endpoint name per country. The downloaded
 * list is cast and saved, with the server response time, through PaymentStatusDataAccess under the
 * strategy from MutexSyncStrategyFactory.
 */
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.Support;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
	public class PaymentStatus : APIObject
	{
		#region JSON
		
		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		/// <summary>
		/// Filled from the server's $symbol field. StatusSymbol returns it as is only for DE and
		/// ES.
		/// </summary>
		[JsonProperty("$symbol")]
		public string Status { get; set; }

        #endregion JSON
		
		public string StatusSymbol
		{
            get
            {
                if(CountryHelper.CurrentCountry == CountryEnum.DE ||
                   CountryHelper.CurrentCountry == CountryEnum.ES)
                {
                    // Germany and Spain use the status symbol received from the server
                    return Status;
                }

                // Other countries take the name of the PaymentStatusEnum member whose value equals
                // Id, in upper case. An Id with no matching member gives an empty string.
                // Enum.GetName is called twice: once to test for null and once to use the name.
                return Enum.GetName(typeof(PaymentStatusEnum), Id) != null ? Enum.GetName(typeof(PaymentStatusEnum), Id).ToUpper() : string.Empty;
            }
		}

		protected override bool SupportsDiffSync ()
		{
			return false;
		}
		
		#region APIObject implementation
		
		protected override string EntityAPIURL ()
		{
            // GB uses payment_statuses, and the other five listed countries share
            // artefact_statuses. Any other country value gets an empty string.
            switch(CountryHelper.CurrentCountry)
            {
                case CountryEnum.GB:
                    return "payment_statuses";
                    
                case CountryEnum.US:
                case CountryEnum.CA:
                case CountryEnum.DE:
                case CountryEnum.FR:
                case CountryEnum.ES:
                    return "artefact_statuses";

                default:
                    return string.Empty;
            }
		}
		
		protected override string SingleAPIURL ()
		{
			throw new NotImplementedException();
		}

		public override int GetEntityId ()
		{
			return 9;
		}

		protected override bool SyncDataToDatabase (IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
		{
			PaymentStatusDataAccess.SavePaymentStatusDiffSync((IReadOnlyList<PaymentStatus>)syncList, serverLastResponseTime);
			return true;
		}
		
		protected override ISyncStrategy SyncStrategy {
			get {
				return MutexSyncStrategyFactory.InstanceFor<PaymentStatus>(this);
			}
		}

		public override bool IsMasterData() {
			return true;
		}
		#endregion APIObject implementation
	}
}
