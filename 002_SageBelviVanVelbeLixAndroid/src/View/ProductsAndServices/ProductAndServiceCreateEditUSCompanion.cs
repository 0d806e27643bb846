/*
 * Applies defaults to the pickers of the product and service create/edit screen through
 * IProductAndServiceCreateEditCompanion: a default ledger account on create, a leading default tax
 * entry and a default frequency. Whether a record counts as existing, and so keeps its stored
 * choices, depends on the create flag and IsDeletedFromWeb. ProductAndServiceUIUtils builds
 * pickers from string lists.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.ViewModel;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.ProductsAndServices
{
	public class ProductAndServiceCreateEditUSCompanion : IProductAndServiceCreateEditCompanion
	{
		private readonly bool _isCreate;
		private readonly ProductsServiceViewModel _viewModel;

		public ProductAndServiceCreateEditUSCompanion (bool isCreate, ProductsServiceViewModel viewModel)
		{
			_isCreate = isCreate;
			_viewModel = viewModel;
		}

		/// <summary>
		/// True when editing, and also when creating a record flagged IsDeletedFromWeb.
		/// </summary>
		private bool IsExisting {
			get { return !_isCreate || _viewModel.IsDeletedFromWeb; }
		}

		public void UpdateLedgerAccountPicker (Picker ledgerAccountPicker, IReadOnlyList<LedgerAccount> ledgerAccounts, bool isService)
		{
			if (_isCreate) {
				// Services default to nominal code 4000 and other items to 4050; the position
				// found in ledgerAccounts is used as the picker index, and that index is -1 if no
				// account has the code.
				var defaultNominalCode = isService ? 4000 : 4050;
				ledgerAccountPicker.SelectedIndex = ledgerAccounts.ToList ().FindIndex (x => x.NominalCode == defaultNominalCode);
			}
		}

		public void UpdateTaxRatePicker (Picker taxRatePicker, IReadOnlyList<TaxRate> taxRates)
		{
			// Inserting at 0 shifts the other entries down by one, so index 0 means the default
			// tax rate.
			taxRatePicker.Items.Insert (0, _viewModel.ProductService.DefaultTaxRateName ());

			if (IsExisting) {
				var taxRate = taxRates.FirstOrDefault (s => s.Id == _viewModel.ProductService.TaxId);
				// Looks up the stored TaxId among taxRates and selects the entry whose text is
				// that rate's FormatVatScheme; if no rate matches, the default entry is selected.
				var selectedIndex = taxRate == null ? 0 : taxRatePicker.Items.IndexOf (taxRate.FormatVatScheme);
				taxRatePicker.SelectedIndex = selectedIndex;
			} else {
				taxRatePicker.SelectedIndex = 0;
				_viewModel.ProductService.TaxId = null;
			}
		}

		public void SetDefaultPeriodType (Picker frequencyPicker, IReadOnlyList<PeriodType> periodTypes)
		{
			if (!IsExisting) {
				// SingleOrDefault throws if more than one period type has PeriodId 1.
				var item = periodTypes.SingleOrDefault (x => x.PeriodId == 1);
				if (item != null) {
					frequencyPicker.SelectedIndex = frequencyPicker.Items.IndexOf (item.Name);
				}
			}
		}
	}

	public static class ProductAndServiceUIUtils
	{
		public static Picker CreatePicker (string title, double width, IEnumerable<string> list)
		{
			// Materialised once so the sequence is enumerated a single time; an empty list gives a
			// disabled picker.
			var pickerList = list.ToList ();

			var picker = new CustomPicker {
				Title = title,
				WidthRequest = width,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				IsEnabled = pickerList.Any ()
			};

			foreach (var item in pickerList) {
				picker.Items.Add (item);
			}

			return picker;
		}
	}
}
