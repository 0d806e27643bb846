/*
 * Bindable view model for choosing a tax rate. GetTaxRates loads the stored rates sorted by Symbol
 * and marks the one matching the current TaxRate as checked. SyncTaxRate runs the tax rate data
 * sync on a background task. Each property setter raises a change notification for binding.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.Helpers;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
	public class TaxRateViewModel : Notifier
	{
		public TaxRateViewModel ()
		{
		}

		private List<TaxRate> _taxRateList;
		public List<TaxRate> TaxRateList {
			get {
				return _taxRateList;
			}
			set { 
				_taxRateList = value;
				OnPropertyChanged ("TaxRateList");
			}
		}

		private TaxRate _taxRate;
		public TaxRate TaxRate {
			get {
				return _taxRate;
			}
			set { 
				_taxRate = value;
				OnPropertyChanged ("TaxProfile");
			}
		}

		private bool _isEffectiveDateVisible;
		public bool IsEffectiveDateVisible {
			get {
				return _isEffectiveDateVisible;
			}
			set { 
				_isEffectiveDateVisible = value;
				OnPropertyChanged ("IsEffectiveDateVisible");
			}
		}

		public async void SyncTaxRate()
		{
			// async void: callers cannot await the sync or catch its exceptions.
			await  Task.Run(async () =>
			{
				await EntitiesSyncHelper.DataSync(new TaxRate(), true, false);
			});
		}

		public void GetTaxRates()
		{
			TaxRateList = TaxRateDataAccess.GetTaxRates().OrderBy(x => x.Symbol).ToList();

			if (TaxRate != null)
			{
				// The match is by Id, not by reference. Only the matching list item gets IsChecked
				// set, and the other items keep whatever value they had. If TaxRate is null or has
				// no match, nothing is checked.
				var record = TaxRateList.FirstOrDefault(x => x.Id == TaxRate.Id);
				if(record != null) {
					record.IsChecked = true;
				}
			}
		}
	}
}
