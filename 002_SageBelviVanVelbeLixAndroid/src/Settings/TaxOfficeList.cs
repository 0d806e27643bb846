/*
 * A page that lists tax offices from a view model and marks the office whose id was passed in as
 * selected when the page appears. A tap raises TaxOfficeSelectedEvent with the tapped item and
 * then pops the page, guarded by a tap lock. The list starts empty and is filled in OnAppearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Vernacular;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.ViewModel;
using Sage.BelviVan.VelbeLix.View;
using Sage.BelviVan.VelbeLix.View.Controls.TableCells;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;

using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Settings
{
    public class TaxOfficeList : BasePage, ITapLock
    {
        private readonly FinancialSettingViewModel _financialSettingViewModel;
        private readonly int _taxOfficeId;
        public TapLock TapLock { get; set; }

        public delegate void TaxOfficeSelectedHandler(object sender, ItemTappedEventArgs args);
        public event TaxOfficeSelectedHandler TaxOfficeSelectedEvent;

        public TaxOfficeList(int taxOfficeId)
        {
            Title = Catalog.GetString("Tax_Office_Title", "Taxoffice screen Title");
            // An empty list gives the binding a non-null source until GetTaxOfficeList fills it.
            _financialSettingViewModel = new FinancialSettingViewModel { TaxOfficeList = new List<TaxOffice>() };
            _taxOfficeId = taxOfficeId;
            // The binding path in GetList resolves against this view model.
            BindingContext = _financialSettingViewModel;
            InitalizeView();
        }
        /// <summary>
        /// Build view for Tax office screen
        /// </summary>
        /// <param name="layout"></param>
        protected override void BuildView(StackLayout layout)
        {
            layout.VerticalOptions = LayoutOptions.FillAndExpand;
            layout.Children.Add(GetList());
        }
        /// <summary>
        /// This event called when this view appears
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _financialSettingViewModel.GetTaxOfficeList();
            // An id of 0 means nothing is preselected. For example, an id of 5 marks the first
            // office whose Id is 5.
            if (_taxOfficeId != 0 && _financialSettingViewModel.TaxOfficeList.Count > 0)
            {
                foreach (var taxOffice in _financialSettingViewModel.TaxOfficeList.Where(category => category.Id == _taxOfficeId))
                {
                    taxOffice.IsSelected = true;
                    // Stops after the first match, so duplicate ids never leave more than one
                    // office marked by this loop.
                    break;
                }
            }
        }
        /// <summary>
        /// Display taxoffice items in list view
        /// </summary>
        /// <returns>List view</returns>
        protected ListView GetList()
        {
            var list = new CustomListView();
            list.ItemTapped += async (sender, e) => await ItemTapped(e);

            // "TaxOfficeList" is a property path on the BindingContext, which is the
            // FinancialSettingViewModel.
            list.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "TaxOfficeList");
            list.HasUnevenRows = true;

            var itemTemplate = new DataTemplate(typeof(TaxOfficeListCell));
            list.ItemTemplate = itemTemplate;
            return list;
        }

        protected async Task ItemTapped(ItemTappedEventArgs args)
        {
            // A second tap while the first is still being handled fails to acquire the lock and is
            // ignored. This stops a double pop.
            if (this.AcquireTapLock())
            {
                // Copying to a local before the null check keeps the delegate from changing
                // between the check and the call.
                var handler = TaxOfficeSelectedEvent;
                if (handler != null) handler(this, args);
                // The lock is released only after the pop completes.
                await Navigation.PopAsync();
                this.ReleaseTapLock();
            }
        }
    }
}
