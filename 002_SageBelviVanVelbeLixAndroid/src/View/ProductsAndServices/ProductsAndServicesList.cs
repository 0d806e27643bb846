/*
 * A page that lists products and services, with a search bar, a filter list and toolbar actions
 * for filtering, searching, refreshing and adding. The constructor sets up a
 * ProductsServiceViewModel as the binding context. TotalProductService holds every loaded item,
 * and LstProductandService holds the subset shown in the bound list. OnAppearing loads the items,
 * subscribes to the sync message and the data-access update events, and runs a sync only on the
 * first appearance. Updates, filter taps and search text changes then rebuild LstProductandService
 * from TotalProductService. Three regions (empty-message label, filter layout and list layout) are
 * shown or hidden against each other to match the current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.ProductServices;
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Sage.BelviVan.VelbeLix.BDL.Model.Services;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.TableCells;
using Sage.BelviVan.VelbeLix.View.Controls.TableCells;
using Sage.BelviVan.VelbeLix.View.ProductsAndServices;
using Sage.BelviVan.VelbeLix.ViewModel;
using Xamarin.Forms;
using Page = Xamarin.Forms.Page;
using Sage.BelviVan.VelbeLix.Helpers;
using System.Threading.Tasks;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.View.ProductsAndServices
{
    /// <summary>
    /// Implements ITapLock: navigation actions acquire the tap lock before pushing a page and
    /// release it after the push completes, so a second tap while the lock is held does nothing.
    /// </summary>
    public class ProductsAndServicesList : ListPage , ITapLock
    {
        /// <summary>
        /// In ItemTapped the sender is always passed as null; only the tapped item in the args
        /// carries data.
        /// </summary>
        public delegate void ProductServiceSelectedHandler (object sender, ItemTappedEventArgs args);

        /// <summary>
        ///     Occurs when a product or service is selected.
        /// </summary>
        public event ProductServiceSelectedHandler ProductSelected;

        /// <summary>
        /// Binding context of the page; TotalProductService is the merged full set and
        /// LstProductandService is what the list displays.
        /// </summary>
        private ProductsServiceViewModel _viewModel;
        private CustomSearchBar _searchBar;
        private ToolbarItem _searchIcon;
        private ToolbarItem _refreshIcons;
        private StackLayout _filterLayout;
        private StackLayout _productServiceListLayout;
        /// <summary>
        /// True until the first OnAppearing triggers the one-time sync; OnDisappearing also clears
        /// it, so returning to the page never syncs again.
        /// </summary>
        private bool _isInitialLoad;
        /// <summary>
        /// Set by the sync message, the data-access update handler and OnDisappearing; OnAppearing
        /// shows the empty message for an empty list only once this is true.
        /// </summary>
        private bool _isSyncCompleted;
        /// <summary>
        /// Its text is bound to IsNoResult, which holds either the add-item prompt or the no-result
        /// message.
        /// </summary>
        private LightGreenLabel _emptyMessageLabel;

        public ProductsAndServicesList ()
        {
            Title = Catalog.GetString ("ProductsAndServicesTitle");
            NavigationPage.SetBackButtonTitle (this, Catalog.GetString ("BackButton_Title"));
            _isInitialLoad = true;
            // Both lists start empty, so the Count checks and the AddRange merge never meet null.
            // Filter Id 1 is the default that SearchItems and SetFilterTitle treat as showing
            // everything.
            _viewModel = new ProductsServiceViewModel {
                LstProductandService = new List<ProductService>(),
                TotalProductService = new  List<ProductService>(),
                SearchFilter = new Filter { Id = 1, FilterType = FilterTypeEnum.ProductAndService }
            };

            // The bindings made later (LstProductandService, FilterList, IsSearchable, SearchText,
            // IsNoResult) resolve against this view model.
            BindingContext = _viewModel;
            AddToolBarItems ();

            _viewModel.GetFilter();
            InitalizeView ();
        }

        public TapLock TapLock { get; set; }

        protected override void RegisterAPIObjects (List<APIObject> registeredObjects)
        {
            registeredObjects.Add (new Product ());
            registeredObjects.Add (new Service ());
        }

        protected override DataTemplate GetTemplate ()
        {
            return new DataTemplate (typeof (ProductServiceCell));
        }

        /// <summary>
        /// Works in two modes. When something subscribes to ProductSelected, the page acts as a
        /// picker: it raises the event and pops itself. Otherwise it opens the detail page for the
        /// tapped item.
        /// </summary>
        protected override async Task ItemTapped (ItemTappedEventArgs args)
        {
            if (this.AcquireTapLock ()) {

                if (ProductSelected != null) {
                    ProductSelected (null, args);
                    await Navigation.PopAsync ();
                    return;
                }

                // The item's ProductServiceType is compared with the localized "Product" string;
                // any other value takes the Service branch and is cast to Service.
                ProductsServiceViewModel viewModel = new ProductsServiceViewModel {
                    ProductService = (ProductService)args.Item
                };

                // Since these two objects share the same table/write target, they need to be type casted in the App layer
                if (viewModel.ProductService.ProductServiceType == Catalog.GetString ("Product")) {
                    viewModel.Product = (Product)viewModel.ProductService;
                } else {
                    viewModel.Service = (Service)viewModel.ProductService;
                }

                var productAndServiceDetailView = new ProductAndServiceDetail (viewModel);
                await Navigation.PushAsync (productAndServiceDetailView);
                // Released only after the detail page push has completed, so taps made during the
                // push are ignored.
                this.ReleaseTapLock ();
            }
        }

        /// <summary>
        /// The search icon toggles the search bar. It does nothing while the filter list is open or
        /// when no items are shown. The first tap clears the text and shows the bar; the next tap
        /// hides the bar and reruns SearchItems with the current text.
        /// </summary>
        protected void AddSearchIcon ()
        {
            _searchIcon = new ToolbarItem (
                Catalog.GetString ("Search"),
                Catalog.GetString ("ActionSearchIcon"),
                () => {
                    CloseDrawerIfVisible ();
                    if (_filterLayout.IsVisible) return;
                    if ((_viewModel.LstProductandService == null) || _viewModel.LstProductandService.Count == 0) return;
                    if (!_viewModel.IsSearchable) {
                        _viewModel.SearchText = string.Empty;
                        _viewModel.IsSearchable = true;
                    } else {

                        if (!_viewModel.IsSearchable) return;
                        _viewModel.IsSearchable = false;
                        SearchItems ();
                    }
                });
            ToolbarItems.Add (_searchIcon);
        }

        /// <summary>
        /// Builds the regions in this order: search bar, empty-message label, filter layout, list
        /// layout. The filter layout starts hidden and the list starts visible.
        /// </summary>
        protected override void BuildView (StackLayout layout)
        {
            layout.Children.Clear ();
            layout.BackgroundColor = BrandingManager.White ();
            layout.VerticalOptions = LayoutOptions.FillAndExpand;

            AddSearchBar (layout);
            // The label height is the screen height minus 80, so its centred text sits roughly in
            // the middle of the visible area.
            _emptyMessageLabel = new LightGreenLabel (false) {HeightRequest = (App.Instance.DeviceDetails.ScreenHeight () - 80), YAlign = TextAlignment.Center};
            _emptyMessageLabel.SetBinding (Label.TextProperty, "IsNoResult", BindingMode.Default, null, null);
            layout.Children.Add (_emptyMessageLabel);

            // Device.OnPlatform takes iOS, Android and Windows Phone values in that order, so the
            // search bar starts visible only on iOS.
            _viewModel.IsSearchable = Device.OnPlatform (true, false, false);

            _filterLayout = new StackLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                HeightRequest = 300,
            };
            _filterLayout.Children.Add (GetFilterList ());
            layout.Children.Add (_filterLayout);

            _productServiceListLayout = new StackLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };

            var productandServiceList = GetList();
            _productServiceListLayout.Children.Add (productandServiceList);
            layout.Children.Add (_productServiceListLayout);

            _filterLayout.IsVisible = false;
            _productServiceListLayout.IsVisible = true;
        }

        /// <summary>
        /// Shows the loading dialog, loads the items, and subscribes to the sync message and update
        /// events. The handlers are attached only when the static events currently have no handler.
        /// The sync is run only on the first appearance.
        /// </summary>
        protected override async void OnAppearing ()
        {
            base.OnAppearing ();

            App.Instance.DeviceDetails.showDialog();
            App.Instance.IsItemTapped = false;

            await _viewModel.GetProductService ();
            MessagingCenter.Subscribe <APIObject> (this, "ServiceSyncCompleted", OnSyncCompleted);

            if (ServiceDataAccess.ProductServiceEventHandler == null) {
                ServiceDataAccess.ProductServiceEventHandler += ProductAndServiceUpdated;
            }

            if (ProductDataAccess.ProductServiceEventHandler == null) {
                ProductDataAccess.ProductServiceEventHandler += ProductAndServiceUpdated;
            }

            if (_isInitialLoad) {
                _isInitialLoad = false;
                await _viewModel.SyncProductService ();
            }

            // Three outcomes. Items present: show the list and hide the dialog. Empty after a
            // sync: show the add-item message. Empty with no sync finished yet: leave the dialog
            // up until an update or the sync message arrives.
            if (_viewModel.LstProductandService.Count > 0) {
                ShowOrHideList (true);
            } else if (_isSyncCompleted) {
                ShowOrHideList (false);
            }

            // Reapplies a search entered earlier when the page comes back with the search bar
            // open.
            if (!string.IsNullOrEmpty (_viewModel.SearchText) && _viewModel.IsSearchable) {
                SearchItems ();
            }
        }

        /// <summary>
        /// Detaches the update handlers and the sync subscription. It also marks the sync as
        /// completed, so an empty list on the next appearance shows the empty message instead of
        /// waiting.
        /// </summary>
        protected override void OnDisappearing ()
        {
            base.OnDisappearing ();

            if (ServiceDataAccess.ProductServiceEventHandler != null) {
                ServiceDataAccess.ProductServiceEventHandler -= ProductAndServiceUpdated;
            }

            if (ProductDataAccess.ProductServiceEventHandler != null) {
                ProductDataAccess.ProductServiceEventHandler -= ProductAndServiceUpdated;
            }

            _isInitialLoad = false;
            _isSyncCompleted = true;

            MessagingCenter.Unsubscribe <APIObject> (this, "ServiceSyncCompleted");
        }

        /// <summary>
        /// Clears any search text and hides the search bar.
        /// </summary>
        protected override void OnPassCodeExtraEventHandler (object sender, EventArgs eventArgs)
        {
            if (!string.IsNullOrEmpty (_viewModel.SearchText)) {
                _viewModel.SearchText = string.Empty;
            }
            _viewModel.IsSearchable = false;
        }


        /// <summary>
        /// Builds the main list with fixed 55-unit rows, bound to LstProductandService.
        /// </summary>
        protected override ListView GetList ()
        {
            var itemsView = new CustomListView();
            itemsView.ItemTapped += async (object sender, ItemTappedEventArgs e) => {
                await ItemTapped (e);
                // Clearing the selection after the tap is handled lets the same row be tapped
                // again and raise ItemTapped once more.
                itemsView.SelectedItem = null;
            };
            itemsView.SetBinding (ItemsView<Cell>.ItemsSourceProperty, "LstProductandService");
            itemsView.HasUnevenRows = false;
            itemsView.RowHeight = 55;
            DataTemplate template = new DataTemplate (typeof (ProductServiceCell));

            itemsView.ItemTemplate = template;
            return itemsView;
        }

        protected override Command RefreshCommand ()
        {
            return _viewModel.RefreshCommand;
        }

        /// <summary>
        /// Always hides the loading dialog. With data, the list is shown only if the filter layout
        /// is hidden, so an open filter list stays on top. Without data, the list is hidden and a
        /// platform-specific add-item prompt is put into IsNoResult.
        /// </summary>
        void ShowOrHideList (bool hasData)
        {
            App.Instance.DeviceDetails.HideDialog();

            if (hasData) {
                _emptyMessageLabel.IsVisible = false;
                if (!_filterLayout.IsVisible) {
                    _productServiceListLayout.IsVisible = true;
                }
            } else {
                _emptyMessageLabel.IsVisible = true;
                _productServiceListLayout.IsVisible = false;
                _viewModel.IsNoResult = Device.OnPlatform (Catalog.GetString ("ADD_PRODUCT_SERVICE_IOS"),
                    Catalog.GetString ("ADD_PRODUCT_SERVICE_Andr"),
                    Catalog.GetString ("ADD_PRODUCT_SERVICE_Win"));
            }
        }

        /// <summary>
        /// Adds the toolbar items in this order: refresh (Android only), filter, search, add.
        /// </summary>
        void AddToolBarItems ()
        {
            string addIcon = Device.OnPlatform (
                Catalog.GetString ("AddIcon_IOS"),
                Catalog.GetString ("AddIcon_Andr"),
                Catalog.GetString ("AddIcon_Win"));

            ToolbarItem addProductServiceItem = new ToolbarItem (
                Catalog.GetString ("ProductService_AddProductService_label"),
                addIcon,
                AddProductService,
                ToolbarItemOrder.Default,
                0);

            String filterIcon = Device.OnPlatform (
                Catalog.GetString ("FilterArrowDownImage_IOS"),
                Catalog.GetString ("FilterArrowDownImage_Andr"),
                Catalog.GetString ("FilterArrowDownImage_Win"));

            ToolbarItem filterItem = new ToolbarItem (
                Catalog.GetString ("ProductService_ToolBar_FilterLabel"), filterIcon,
                () => {
                    CloseDrawerIfVisible ();
                    App.Instance.DeviceDetails.HideKeyboard ();
                    // The filter item toggles the filter layout. Opening it hides the list, the
                    // empty message and the search bar, removes the search and refresh items, and
                    // reloads the filters. CloseProductServiceFilterListLayout restores these on
                    // close.
                    if (_filterLayout.IsVisible) {
                        CloseProductServiceFilterListLayout ();
                    } else {
                        _productServiceListLayout.IsVisible = false;
                        _viewModel.IsSearchable = false;
                        ToolbarItems.Remove (_searchIcon);
                        ToolbarItems.Remove (_refreshIcons);
                        _viewModel.GetFilter ();
                        _filterLayout.IsVisible = true;
                        _emptyMessageLabel.IsVisible = false;
                    }
                });

            AddRefreshIcon ();
            _viewModel.IsSearchable = false;
            ToolbarItems.Add (filterItem);
            AddSearchIcon ();
            ToolbarItems.Add (addProductServiceItem);
        }

        /// <summary>
        /// Does nothing unless the filter layout is open. This keeps the search and refresh items
        /// from being added a second time. The list is shown when the bound list has items, and the
        /// empty message otherwise.
        /// </summary>
        private void CloseProductServiceFilterListLayout ()
        {
            if (_filterLayout.IsVisible) {
                _filterLayout.IsVisible = false;

                if (_viewModel.LstProductandService.Count <= 0) {
                    _emptyMessageLabel.IsVisible = true;
                    _productServiceListLayout.IsVisible = false;
                } else {
                    _emptyMessageLabel.IsVisible = false;
                    _productServiceListLayout.IsVisible = true;
                }

                ToolbarItems.Add (_searchIcon);
                // _refreshIcons stays null on platforms other than Android, because AddRefreshIcon
                // creates it only there.
                if (_refreshIcons != null)
                    ToolbarItems.Add (_refreshIcons);
            }
        }

        void AddRefreshIcon ()
        {
            // Only the Android action is supplied, so the refresh item exists only on Android, in
            // the secondary toolbar order.
            Device.OnPlatform (null,
                () => {
                    _refreshIcons = new ToolbarItem (
                        Catalog.GetString ("Refresh"),
                        string.Empty,
                        () => {
                            CloseDrawerIfVisible ();
                            // Without a connection a dialog is shown. Otherwise the search text is
                            // cleared before the view model's refresh command runs.
                            if (!HasInternet) {
                                GenericDialog (Catalog.GetString ("NoConnectionTitle"), Catalog.GetString ("NoConnectionMessage"));
                            } else {
                                if (!string.IsNullOrEmpty (_viewModel.SearchText)) {
                                    _viewModel.SearchText = string.Empty;
                                }
                                _viewModel.ExecuteRefreshCommand ();
                            }
                        },
                        ToolbarItemOrder.Secondary, 0);
                    if (!ToolbarItems.Contains (_refreshIcons)) {
                        ToolbarItems.Add (_refreshIcons);
                    }
                });
        }

        /// <summary>
        /// Closes the filter list first so its toolbar items come back. It then opens the
        /// create/edit page modally, passing an empty string. Saving leads to
        /// ProductAndServiceSaved; cancelling only resets IsItemTapped.
        /// </summary>
        private async void AddProductService ()
        {
            CloseProductServiceFilterListLayout ();
            CloseDrawerIfVisible ();

            if (this.AcquireTapLock ()) {
                var productandServiceView = new ProductAndServiceCreateEdit (string.Empty);
                productandServiceView.SetSaveProductServiceDelegate (ProductAndServiceSaved);
                productandServiceView.SetProductAndServiceCancelDelegate (ProductandserviceCancelDelegate);
                await Navigation.PushModalAsync (new NavigationPage (productandServiceView));

                this.ReleaseTapLock ();
            }
        }

        /// <summary>
        /// The search bar's visibility follows IsSearchable, and its text is bound two-way to
        /// SearchText. Each text change reruns SearchItems, so results update while typing.
        /// </summary>
        private void AddSearchBar (StackLayout layout)
        {
            _searchBar = new CustomSearchBar {
                Placeholder = Catalog.GetString ("Search"),
                BackgroundColor = Color.White
            };
            _searchBar.SetBinding (IsVisibleProperty, "IsSearchable");
            _searchBar.SetBinding (SearchBar.TextProperty, new Binding ("SearchText", BindingMode.TwoWay));
            layout.Children.Add (_searchBar);
            _searchBar.TextChanged += (sender, e) => SearchItems ();
        }

        /// <summary>
        /// This is a handler for product and service events in product data access layer. 
        /// After a save, delete or product and services sync, this handler will be invoked. The updated
        /// items are merged into the full list, sorted by description, and the view is refreshed.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ProductAndServiceUpdated (object sender, EventArgs eventArgs)
        {
            // The update is marshalled to the main thread because it changes bound properties and
            // visibility. The sender is cast to IReadOnlyList<ProductService>.
            Device.BeginInvokeOnMainThread (() => {
                var hasData = true;
                var lstProduct = (IReadOnlyList<ProductService>)sender;

                if (lstProduct != null && lstProduct.Count > 0) {

                    // Only items whose Id is not already present are appended. For example, if
                    // Total holds Ids 1 and 2 and the event carries 2 and 3, only 3 is added, and
                    // the existing entry for 2 stays as it was.
                    _viewModel.TotalProductService.AddRange (lstProduct.Where (obj => _viewModel.TotalProductService.All (x => x.Id != obj.Id)));
                    // The shown list becomes the whole merged set sorted by Description, whatever
                    // filter or search text was active.
                    _viewModel.LstProductandService = _viewModel.TotalProductService.OrderBy (x => x.Description).ToList ();

                } else if (_viewModel.LstProductandService == null || _viewModel.LstProductandService.Count == 0) {
                    // An empty update leaves hasData true while items are already shown; only with
                    // nothing shown does it switch to the empty message.
                    hasData = false;
                }

                _isSyncCompleted = true;
                ShowOrHideList (hasData);
            });
        }

        /// <summary>
        /// Opens the detail page for the saved item, casting it to Product or Service by the same
        /// localized type check used in ItemTapped.
        /// </summary>
        private async void ProductAndServiceSaved (ProductService productServiceUpdated)
        {
            ProductsServiceViewModel viewModel = new ProductsServiceViewModel {
                ProductService = productServiceUpdated
            };

            if (productServiceUpdated.ProductServiceType == Catalog.GetString ("Product")) {
                viewModel.Product = (Product)productServiceUpdated;
            } else {
                viewModel.Service = (Service)productServiceUpdated;
            }
            App.Instance.IsItemTapped = false;
            var productAndServiceDetailView = new ProductAndServiceDetail (viewModel);
            await Navigation.PushAsync (productAndServiceDetailView);
        }

        private void ProductandserviceCancelDelegate ()
        {
            App.Instance.IsItemTapped = false;
        }

        /// <summary>
        /// Builds the filter list with uneven rows, bound to FilterList and rendered with
        /// FilterCell.
        /// </summary>
        protected ListView GetFilterList ()
        {
            var itemsView = new FilterListView();
            itemsView.ItemTapped += (object sender, ItemTappedEventArgs e) => FilterItemTapped(e);
            itemsView.SetBinding (ItemsView<Cell>.ItemsSourceProperty, "FilterList");
            itemsView.HasUnevenRows = true;
            DataTemplate template = new DataTemplate (typeof (FilterCell));

            itemsView.ItemTemplate = template;
            return itemsView;
        }
 
        /// <summary>
        /// Applies the tapped filter: it hides the filter list, clears any search text, and filters
        /// the items by the filter Id. It then shows the list or the empty message, updates the
        /// title, and re-adds the toolbar items removed when the filter list was opened.
        /// </summary>
        protected void FilterItemTapped (ItemTappedEventArgs args)
        {
            App.Instance.DeviceDetails.showDialog();
            var selectedFilter = (Filter)args.Item;
            _viewModel.SearchFilter = selectedFilter;
            _filterLayout.IsVisible = false;

            if (!string.IsNullOrEmpty (_viewModel.SearchText)) {
                _viewModel.SearchText = string.Empty;
            }

            _viewModel.FilterProductService (selectedFilter.Id);
            ShowOrHideList (_viewModel.LstProductandService.Count > 0);
            SetFilterTitle ();
            App.Instance.DeviceDetails.HideDialog();
            if (_refreshIcons != null)
                ToolbarItems.Add (_refreshIcons);
            ToolbarItems.Add (_searchIcon);
        }
       
        /// <summary>
        /// Set the title according to selected filter.
        /// </summary>
        public void SetFilterTitle ()
        {
            // Filter Id 1 keeps the default title; any other filter uses its Name as the title.
            switch (_viewModel.SearchFilter.Id) {
            case 1:
                Title = Catalog.GetString ("ProductsAndServicesTitle");
                return;
            }

            Title = _viewModel.SearchFilter == null ? Title = Catalog.GetString ("ProductsAndServicesTitle") : _viewModel.SearchFilter.Name;
        }

        /// <summary>
        /// Handles the sync message by showing the list, or the add-item prompt when nothing has
        /// been loaded.
        /// </summary>
        private void OnSyncCompleted (APIObject sender)
        {
            var hasData = true;
            _isSyncCompleted = true;

            if (_viewModel.LstProductandService == null || _viewModel.LstProductandService.Count == 0) {
                hasData = false;
            }

            ShowOrHideList (hasData);
        }

        #region Search

        /// <summary>
        /// With search text, matches Description as a case-insensitive substring across
        /// TotalProductService. Filter Id 1 keeps every type, Id 2 keeps only localized "Product"
        /// items and Id 3 only "Service" items. For example, "cab" under filter 2 keeps a Product
        /// "Cable" and drops a Service "Cabinet fitting". Any other Id leaves the result empty.
        /// </summary>
        private void SearchItems ()
        {
            if (!string.IsNullOrEmpty (_viewModel.SearchText)) {
                var lstSearchResult = new List<ProductService>();
                switch (_viewModel.SearchFilter.Id) {
                case 1:
                    lstSearchResult = _viewModel.TotalProductService.Where (x => x.Description.ToLower ().Contains (_viewModel.SearchText.ToLower ())).ToList ();
                    break;
                case 2:
                    lstSearchResult = _viewModel.TotalProductService.Where (x => x.Description.ToLower ().Contains (_viewModel.SearchText.ToLower ()) &&
                    x.ProductServiceType == Catalog.GetString ("Product")).ToList ();
                    break;
                case 3:
                    lstSearchResult = _viewModel.TotalProductService.Where (x => x.Description.ToLower ().Contains (_viewModel.SearchText.ToLower ()) &&
                    x.ProductServiceType == Catalog.GetString ("Service")).ToList ();
                    break;
                }
                CheckForMatch (lstSearchResult);
            } else {
                // Without search text, the active filter is reapplied, or for Id 1 the bound list
                // is set to the full TotalProductService list itself.
                if (_viewModel.SearchFilter.Id != 1) {
                    _viewModel.FilterProductService (_viewModel.SearchFilter.Id);
                } else {
                    _viewModel.LstProductandService = _viewModel.TotalProductService;
                }

                CheckForMatch (_viewModel.LstProductandService);
            }
        }

        /// <summary>
        /// The bound list is replaced only when there are matches. With zero matches, the previous
        /// list stays in the view model but is hidden, and the no-result message replaces
        /// IsNoResult.
        /// </summary>
        private void CheckForMatch (List<ProductService> lstSearchResult)
        {
            if (lstSearchResult.Count > 0) {
                _viewModel.LstProductandService = lstSearchResult;
                _emptyMessageLabel.IsVisible = false;
                _productServiceListLayout.IsVisible = true;
            } else {
                _emptyMessageLabel.IsVisible = true;
                _productServiceListLayout.IsVisible = false;
                _viewModel.IsNoResult = Catalog.GetString ("NO_RESULT");
            }
        }
        #endregion Search
    }
}
