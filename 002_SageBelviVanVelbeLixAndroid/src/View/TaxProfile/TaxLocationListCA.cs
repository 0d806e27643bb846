/*
 * Shows a list of Canadian tax locations and reports the user's pick to subscribers. The
 * constructor sets the view model as binding context, so the list's "TaxLocationList" binding
 * resolves against it. BuildView asks the view model for locations before adding the list. A
 * tapped row raises TaxLocationSelectedEvent and then pops the page, under the tap lock.
 */
using System;

using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Controls.TableCells;
using Sage.BelviVan.VelbeLix.Helpers;

namespace Sage.BelviVan.VelbeLix.View.TaxProfile
{
    public class TaxLocationListCA : BasePage, ITapLock
    {
        #region Members

        private readonly TaxProfileViewModel _taxProfileViewModel = new TaxProfileViewModel();

        #endregion Members

        public TaxLocationListCA()
        {
            Title = Catalog.GetString("TaxLocationCanada_Label");
            BindingContext = _taxProfileViewModel;

            InitalizeView();
        }

        /// <summary>
        /// State used by the AcquireTapLock and ReleaseTapLock calls made on this page.
        /// </summary>
        public TapLock TapLock { get; set; }

        public delegate void TaxLocationSelectedHandler(object sender, ItemTappedEventArgs args);

        public event TaxLocationSelectedHandler TaxLocationSelectedEvent;

        #region PageLayout

        /// <summary>
        /// Build the layout area
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            layout.VerticalOptions = LayoutOptions.FillAndExpand;

            // Runs before the list is added to the layout.
            _taxProfileViewModel.GetTaxLocation();
            layout.Children.Add(GetList());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        #endregion PageLayout

        #region List View

        /// <summary>
        /// Get the list view
        /// </summary>
        protected ListView GetList()
        {
            var taxLocationListView = new CustomListView();
            taxLocationListView.ItemTapped += async (sender, e) =>
                                                    {
                                                        await ItemTapped(e);
                                                    };
            taxLocationListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "TaxLocationList");
            // Device.OnPlatform takes iOS, Android and Windows Phone values, so rows are 40 high
            // on iOS and 55 elsewhere.
            taxLocationListView.RowHeight = Device.OnPlatform(40, 55, 55);

            var listTemplate = new DataTemplate(typeof(TaxLocationCellCA));
       
            taxLocationListView.ItemTemplate = listTemplate;

            return taxLocationListView;
        }

        protected async Task ItemTapped(ItemTappedEventArgs args)
        {
            // A tap that cannot take the lock does nothing.
            if (this.AcquireTapLock())
            {
                // Subscribers are told before the page is popped, while it is still on the
                // navigation stack.
                TaxLocationSelectedEvent?.Invoke(this, args);

                await Navigation.PopAsync();

                // The lock is held until the pop has finished.
                this.ReleaseTapLock();
            }
        }

        #endregion List View
    }
}
