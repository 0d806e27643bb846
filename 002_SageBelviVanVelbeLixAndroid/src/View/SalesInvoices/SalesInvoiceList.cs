/*
 * Shows a searchable, filterable list of sales invoices on top of ListPage, with a filter panel, a
 * search bar and toolbar items for filtering, searching, refreshing (Android only) and creating.
 * The page binds to a SalesInvoiceViewModel: TotalSalesInvoices holds the loaded invoices, and
 * LstSalesInvoices holds the cell view models shown in the list, which searching rebuilds from
 * TotalSalesInvoices. OnAppearing loads invoices, subscribes to the "SalesInvoiceSyncCompleted"
 * message and the static SalesInvoiceDataAccess.SalesInvoiceEventHandler, and runs a sync on the
 * first appearance; OnDisappearing removes both subscriptions. Incoming invoice batches are merged
 * on the main thread without duplicate Ids, re-sorted, and used to reset the date range shown in
 * the filter title. Several methods toggle the visibility of the filter panel, the list and the
 * empty-message label by hand, and App.Instance.IsItemTapped blocks repeated taps while
 * navigating.
 */
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.TableCells;
using Sage.BelviVan.VelbeLix.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    public class SalesInvoiceList : ListPage, ITapLock
    {
        /// <summary>
        /// Also the page's BindingContext, so the bindings to IsNoResult, LstSalesInvoices,
        /// FilterList, IsSearchable and SearchText all resolve against this view model.
        /// </summary>
        readonly SalesInvoiceViewModel _viewModel;
        /// <summary>
        /// While this panel is visible, the invoice list and empty label are hidden and the refresh
        /// and search toolbar items are removed; CloseSalesInvoiceFilterListLayout restores them.
        /// </summary>
        StackLayout _filterLayout;
        StackLayout _salesInvoiceListLayout;
        CustomSearchBar _searchBar;
        ToolbarItem _searchIcon;
        ToolbarItem _refreshIcons;
        /// <summary>
        /// Set true at the end of the constructor. The first OnAppearing clears it and runs a sync,
        /// and OnDisappearing also clears it, so the sync runs only on the first appearance of this
        /// instance.
        /// </summary>
        private bool _isInitialLoad;
        /// <summary>
        /// Starts false so that an empty list on first appearance does not show the empty message
        /// before any sync result arrives. It becomes true on the sync-completed message, on an
        /// invoice update, or when the page disappears.
        /// </summary>
        private bool _isSyncCompleted;
        /// <summary>
        /// Its text is bound to IsNoResult, which ShowOrHideList and FilterSalesInvoice set to the
        /// message that fits the current empty case.
        /// </summary>
        LightGreenLabel _emptyMessageLabel;

        /// <summary>
        /// Builds the view model with empty lists, sets the title, chooses how the date range is
        /// handled from belviVanEnum, and then adds toolbar items and builds the view.
        /// </summary>
        public SalesInvoiceList(BelviVanEnum belviVanEnum, InvoiceTypeEnum invoiceType)
        {
            _viewModel = new SalesInvoiceViewModel
            {
                SearchFilter = new InvoiceFilter(belviVanEnum, invoiceType),
                LstSalesInvoices = new List<SalesInvoiceListCellViewModel>(),
                TotalSalesInvoices = new List<SalesInvoice>()
            };

            BindingContext = _viewModel;

            // An All status gives the generic title; any other status uses the filter's Name.
            switch (_viewModel.SearchFilter.InvoiceStatus)
            {
                case BelviVanEnum.All:
                    Title = Catalog.GetString("SalesInvoicesTitle");
                    break;
                default:
                    Title = _viewModel.SearchFilter == null ? Catalog.GetString("SalesInvoicesTitle") : _viewModel.SearchFilter.Name;
                    break;
            }

            NavigationPage.SetBackButtonTitle(this, Catalog.GetString("BackButton_Title"));

            // For Outstanding and Overdue the saved date range is ignored and RootPage follows the
            // enum. Any other value makes RootPage All and reuses a range saved by FilterStatus on
            // an earlier page, but only when both ends of that range have values.
            switch (belviVanEnum)
            {
                case BelviVanEnum.Outstanding:
                    _viewModel.IgnoreDateRangeSetting = true;
                    _viewModel.RootPage = BelviVanEnum.Outstanding;
                    break;

                case BelviVanEnum.Overdue:
                    _viewModel.IgnoreDateRangeSetting = true; // Overdue Page Option
                    _viewModel.RootPage = BelviVanEnum.Overdue;
                    break;

                default:
                    _viewModel.IgnoreDateRangeSetting = false; // Use last saved values
                    _viewModel.RootPage = BelviVanEnum.All;
                    // Transfer Date Range Filter from previous Sales Invoice screen 
                    var previousDateFrom = App.Instance.PreviousSalesInvoiceFilterStateDateFrom;
                    var previousDateTo = App.Instance.PreviousSalesInvoiceFilterStateDateTo;

                    if (previousDateFrom.HasValue && previousDateTo.HasValue)
                    {
                        _viewModel.SearchFilter.DateRange.DateFrom = previousDateFrom;
                        _viewModel.SearchFilter.DateRange.DateTo = previousDateTo;
                    }
                    break;
            }

            // _isInitialLoad is set last, so the first OnAppearing of this page triggers
            // SyncSalesInvoice.
            AddToolBarItems();
            InitalizeView();
            _isInitialLoad = true;
        }

        /// <summary>
        /// Used by FilterItemTapped, which acquires the lock before opening the date range page and
        /// releases it afterwards, so a second tap cannot push another copy of that page.
        /// </summary>
        public TapLock TapLock { get; set; }

        protected override void RegisterAPIObjects(List<APIObject> registeredObjects)
        {
            registeredObjects.Add(new SalesInvoice());
        }

        protected override DataTemplate GetTemplate()
        {
            return new DataTemplate(typeof(SalesInvoiceCell));
        }

        /// <summary>
        /// Clears the layout and stacks, in order, the search bar, the empty-message label, the
        /// filter panel and the invoice list. The filter panel starts hidden, and the search bar is
        /// hidden while IsSearchable is false.
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            layout.Children.Clear();

            layout.VerticalOptions = LayoutOptions.FillAndExpand;

            AddSearchBar(layout);

            // The label is given the screen height less 80 units, with its text centred vertically
            // inside that space.
            _emptyMessageLabel = new LightGreenLabel(false)
            {
                HeightRequest = App.Instance.DeviceDetails.ScreenHeight() - 80,
                YAlign = TextAlignment.Center
            };

            _emptyMessageLabel.SetBinding(Label.TextProperty, "IsNoResult");

            layout.Children.Add(_emptyMessageLabel);

            _viewModel.IsSearchable = false;

            _filterLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                HeightRequest = 300
            };

            _filterLayout.Children.Add(GetFilterList());

            layout.Children.Add(_filterLayout);

            _salesInvoiceListLayout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };

            var listView = GetList();
            _salesInvoiceListLayout.Children.Add(listView);

            layout.Children.Add(_salesInvoiceListLayout);
            _viewModel.IsSearchable = false;
            _filterLayout.IsVisible = false;
        }

        /// <summary>
        /// Row taps go to ItemTapped. After that navigation has been awaited, the selection is
        /// cleared so the same row can be tapped again.
        /// </summary>
        protected override ListView GetList()
        {
            var itemsView = new CustomListView();
            itemsView.ItemTapped += async (sender, e) =>
            {
                await ItemTapped(e);
                itemsView.SelectedItem = null;
            };

            itemsView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "LstSalesInvoices");
            // Rows use a fixed height of 75 with uneven rows turned off, so every invoice cell has
            // the same height.
            itemsView.RowHeight = 75;
            itemsView.HasUnevenRows = false;

            var template = new DataTemplate(typeof(SalesInvoiceCell));
            itemsView.ItemTemplate = template;

            return itemsView;
        }

        /// <summary>
        /// The shared IsItemTapped flag stops a second create from starting while one is in
        /// progress. Every exit path, including the early ones, clears the flag again.
        /// </summary>
        protected override async Task OnCreateClicked()
        {
            if (App.Instance.IsItemTapped)
            {
                return;
            }

            App.Instance.IsItemTapped = true;

            if (!HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                App.Instance.IsItemTapped = false;
                return;
            }

            // The invoice settings are synced before the page decides whether creating is allowed.
            // The same settings object is then passed to the create page.
            var iSetting = new InvoiceSettings();
            iSetting = (InvoiceSettings)await iSetting.SyncOneObject(false);

            // The upgrade page appears only when CanCreateInvoices has a value and that value is
            // false. Null settings or a null value let creation go ahead.
            if (iSetting?.CanCreateInvoices != null && !(iSetting != null && (bool)iSetting.CanCreateInvoices))
            {
                await Navigation.PushAsync(new UpgradeNotifyPage());
                App.Instance.IsItemTapped = false;
                return;
            }

            //Create
            var page = new SalesInvoiceCreateEdit(iSetting);
            // After a save, the delegate opens the new invoice's detail page. On cancel, the
            // delegate clears the tap flag and refreshes the title.
            page.SetSalesInvoiceSaveDelegate(NewSalesInvoiceDelegateMethod);
            page.SetSalesInvoiceCancel(InvoiceCancelDelegate);
            await Navigation.PushModalAsync(new NavigationPage(page));
            App.Instance.IsItemTapped = false;
        }

        /// <summary>
        /// Opens the detail page for the Id of the tapped row. IsItemTapped stays set here and is
        /// cleared when OnAppearing runs again after the user returns.
        /// </summary>
        protected override async Task ItemTapped(ItemTappedEventArgs args)
        {
            if (App.Instance.IsItemTapped)
            {
                return;
            }

            App.Instance.IsItemTapped = true;

            var salesInvoice = (SalesInvoiceListCellViewModel)args.Item;
            var invoiceDetailPage = new SalesInvoiceDetail(salesInvoice.Id);
            await Navigation.PushAsync(invoiceDetailPage);
        }

        protected override void AddCreateIcon()
        {
            var platformSpecificImage = Device.OnPlatform(Catalog.GetString("AddIcon_IOS"), Catalog.GetString("AddIcon_Andr"), Catalog.GetString("AddIcon_Win"));

            // Before the create flow starts, the toolbar action hides the keyboard, closes the
            // drawer and closes the filter panel, and sets lastLoaded to DateTime.MinValue.
            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("SalesInvoice_AddInvoice_label"), platformSpecificImage, async () =>
            {
                App.Instance.DeviceDetails.HideKeyboard();
                CloseDrawerIfVisible();
                CloseSalesInvoiceFilterListLayout();

                lastLoaded = DateTime.MinValue;

                await OnCreateClicked();

            }, ToolbarItemOrder.Default, 0));
        }

        /// <summary>
        /// Detaches the static invoice handler and the sync message so that updates stop reaching
        /// this page while it is hidden. Marking the sync as complete lets a later OnAppearing show
        /// the empty message at once when there are no rows.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (SalesInvoiceDataAccess.SalesInvoiceEventHandler != null)
            {
                SalesInvoiceDataAccess.SalesInvoiceEventHandler -= UpdateSalesInvoice;
            }

            _isInitialLoad = false;
            _isSyncCompleted = true;

            MessagingCenter.Unsubscribe<APIObject>(this, "SalesInvoiceSyncCompleted");
        }

        /// <summary>
        /// The order matters here. Invoices are loaded and the title is set first. The handlers are
        /// attached before the first-time sync, so results raised during that sync can be handled
        /// by UpdateSalesInvoice and OnSalesInvoiceSyncCompleted.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The loading dialog opened here is closed only through ShowOrHideList.
            App.Instance.DeviceDetails.showDialog();
            App.Instance.IsItemTapped = false;
            await _viewModel.GetSalesInvoice();
            SetFilterTitle();

            MessagingCenter.Subscribe<APIObject>(this, "SalesInvoiceSyncCompleted", OnSalesInvoiceSyncCompleted);

            // The handler is added only when the static event has no subscriber, so repeated
            // appearances do not attach it twice. If some other subscriber is already attached,
            // this page is not added.
            if (SalesInvoiceDataAccess.SalesInvoiceEventHandler == null)
            {
                SalesInvoiceDataAccess.SalesInvoiceEventHandler += UpdateSalesInvoice;
            }

            // Initial load
            if (_isInitialLoad)
            {
                _isInitialLoad = false;
                await _viewModel.SyncSalesInvoice();
            }

            // With rows, the list is shown. With no rows, the empty message is shown only after a
            // sync has completed; until then the dialog stays up until a sync callback calls
            // ShowOrHideList.
            if (_viewModel.LstSalesInvoices.Count > 0)
            {
                ShowOrHideList(true);
            }
            else if (_isSyncCompleted)
            {
                ShowOrHideList(false);
            }

            // Re-applies a search that was active before the page was hidden, as long as the
            // search bar is still open.
            if (!string.IsNullOrEmpty(_viewModel.SearchText) && _viewModel.IsSearchable)
            {
                FilterSalesInvoice();
            }
        }

        /// <summary>
        /// Handles the sync-completed message. A null or empty LstSalesInvoices shows the empty
        /// message; otherwise the list is shown.
        /// </summary>
        void OnSalesInvoiceSyncCompleted(APIObject sender)
        {
            var showList = true;

            _isSyncCompleted = true;

            if (_viewModel.LstSalesInvoices == null || _viewModel.LstSalesInvoices.Count == 0)
            {
                showList = false;
            }

            SetFilterTitle();
            ShowOrHideList(showList);
        }

        /// <summary>
        /// Clears any search text and hides the search bar.
        /// </summary>
        protected override void OnPassCodeExtraEventHandler(object sender, EventArgs eventArgs)
        {
            if (!string.IsNullOrEmpty(_viewModel.SearchText))
            {
                _viewModel.SearchText = string.Empty;
            }

            _viewModel.IsSearchable = false;
        }

        protected override Command RefreshCommand()
        {
            return _viewModel.RefreshCommand;
        }

        /// <summary>
        /// Adds toolbar items in this order: refresh (Android only), filter, search, create.
        /// </summary>
        private void AddToolBarItems()
        {
            var platformSpecificImage = Device.OnPlatform(Catalog.GetString("FilterArrowDownImage_IOS"), Catalog.GetString("FilterArrowDownImage_Andr"), Catalog.GetString("FilterArrowDownImage_Win"));
            // Toggles the filter panel. A tap while the panel is open closes it through
            // CloseSalesInvoiceFilterListLayout. Opening it hides the list and empty label, loads
            // the filter entries with GetFilter, hides the search bar, and removes the refresh and
            // search items.
            var filterIcon = new ToolbarItem("Filter", platformSpecificImage, () =>
            {
                CloseDrawerIfVisible();
                App.Instance.DeviceDetails.HideKeyboard();

                if (_filterLayout.IsVisible)
                {
                    CloseSalesInvoiceFilterListLayout();
                    return;
                }

                _salesInvoiceListLayout.IsVisible = false;
                _viewModel.GetFilter();
                _filterLayout.IsVisible = true;
                _emptyMessageLabel.IsVisible = false;
                _viewModel.IsSearchable = false;
                _viewModel.IsSearchable = false;
                ToolbarItems.Remove(_refreshIcons);
                ToolbarItems.Remove(_searchIcon);
                return;
            }, ToolbarItemOrder.Default, 0);

            AddRefreshIcon();

            _viewModel.IsSearchable = false;

            ToolbarItems.Add(filterIcon);

            AddSearchIcon();

            AddCreateIcon();
        }

        /// <summary>
        /// Returns early when the panel is already hidden, so the refresh and search items are
        /// added back only once per close. It then shows either the list or the empty label,
        /// depending on whether LstSalesInvoices has rows.
        /// </summary>
        void CloseSalesInvoiceFilterListLayout()
        {
            if (!_filterLayout.IsVisible)
            {
                return;
            }

            _filterLayout.IsVisible = false;

            if (_viewModel.LstSalesInvoices == null || _viewModel.LstSalesInvoices.Count <= 0)
            {
                _emptyMessageLabel.IsVisible = true;
                _salesInvoiceListLayout.IsVisible = false;
            }
            else
            {
                _emptyMessageLabel.IsVisible = false;
                _salesInvoiceListLayout.IsVisible = true;
            }

            // _refreshIcons is null on platforms where AddRefreshIcon created no item.
            if (_refreshIcons != null)
            {
                ToolbarItems.Add(_refreshIcons);
            }
            ToolbarItems.Add(_searchIcon);
        }

        /// <summary>
        /// Runs on every change to the search text and rebuilds LstSalesInvoices from
        /// TotalSalesInvoices.
        /// </summary>
        void FilterSalesInvoice()
        {
            if (!string.IsNullOrEmpty(_viewModel.SearchText))
            {
                // Matches case-insensitive substrings of the contact or company name. For example,
                // the text "ac" matches the contact "Acme Ltd". When nothing matches,
                // LstSalesInvoices keeps its previous rows, and only the empty label with
                // NO_RESULT is shown.
                var searchResult = _viewModel.TotalSalesInvoices.Where(x => x.FormattedContactName.ToLower().Contains(_viewModel.SearchText.ToLower()) || x.FormattedCompanyName.ToLower().Contains(_viewModel.SearchText.ToLower())).Select(x => new SalesInvoiceListCellViewModel(x)).ToList();

                if (searchResult.Count <= 0)
                {
                    _emptyMessageLabel.IsVisible = true;
                    _salesInvoiceListLayout.IsVisible = false;
                    _viewModel.IsNoResult = Catalog.GetString("NO_RESULT");
                    return;
                }

                _viewModel.LstSalesInvoices = searchResult;
                _emptyMessageLabel.IsVisible = false;
                _salesInvoiceListLayout.IsVisible = true;
            }
            else
            {
                // Empty search text restores every loaded invoice. If there are none, the
                // status-specific empty message is shown.
                _viewModel.LstSalesInvoices = _viewModel
                    .TotalSalesInvoices
                    .Select(x => new SalesInvoiceListCellViewModel(x))
                    .ToList();

                if (_viewModel.LstSalesInvoices.Count <= 0)
                {
                    ShowOrHideList(false);
                    return;
                }

                _emptyMessageLabel.IsVisible = false;
                _salesInvoiceListLayout.IsVisible = true;
            }
        }

        /// <summary>
        /// Creates the refresh item only on Android, because it is the second action passed to
        /// OnPlatform; on other platforms _refreshIcons stays null. The item uses the Secondary
        /// order, so it appears in the overflow menu.
        /// </summary>
        void AddRefreshIcon()
        {
            Device.OnPlatform(null, 
            () => {

                _refreshIcons = new ToolbarItem(Catalog.GetString("Refresh"), string.Empty, () =>
                    {

                        CloseDrawerIfVisible();
                        // Without a connection, the action only shows the no-connection dialog and
                        // does not refresh.
                        if (!HasInternet)
                        {
                            GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                            return;
                        }

                        // The search text is cleared before refreshing.
                        if (!string.IsNullOrEmpty(_viewModel.SearchText))
                        {
                            _viewModel.SearchText = string.Empty;
                        }

                        _viewModel.ExecuteRefreshCommand();
                    
                }, ToolbarItemOrder.Secondary, 0);
                // The item is added only if this exact instance is not already in the toolbar.
                if (!ToolbarItems.Contains(_refreshIcons))
                {
                    ToolbarItems.Add(_refreshIcons);
                }
            }, null);
        }

        /// <summary>
        /// Closes the loading dialog that OnAppearing or FilterSalesInvoices opened. With data, it
        /// hides the empty label and shows the list unless the filter panel is open, in which case
        /// the list stays hidden.
        /// </summary>
        void ShowOrHideList(bool hasData)
        {
            App.Instance.DeviceDetails.HideDialog();
            if (hasData)
            {
                _emptyMessageLabel.IsVisible = false;

                if (!_filterLayout.IsVisible)
                {
                    _salesInvoiceListLayout.IsVisible = true;
                }
                return;
            }

            // With no data, the label first gets the platform's add-invoices text. Overdue,
            // Outstanding and Paid statuses then replace it with their own message; for example,
            // InvoiceStatus Paid shows the SalesInvoice_Filter_Paid_Message text.
            _emptyMessageLabel.IsVisible = true;
            _salesInvoiceListLayout.IsVisible = false;
            _viewModel.IsNoResult = Device.OnPlatform(Catalog.GetString("ADD_INVOICES_IOS"), Catalog.GetString("ADD_INVOICES_Andr"), Catalog.GetString("ADD_INVOICES_Win"));

            var overdueFilterStatus = Catalog.GetString("SalesInvoice_Filter_Overdue_Message");
            var outstandingFilterStatus = Catalog.GetString("SalesInvoice_Filter_Outstanding_Message");
            var paidFilterStatus = Catalog.GetString("SalesInvoice_Filter_Paid_Message");

            switch (_viewModel.SearchFilter.InvoiceStatus)
            {
                case BelviVanEnum.Overdue:
                    _viewModel.IsNoResult = overdueFilterStatus;
                    break;
                case BelviVanEnum.Outstanding:
                    _viewModel.IsNoResult = outstandingFilterStatus;
                    break;
                case BelviVanEnum.Paid:
                    _viewModel.IsNoResult = paidFilterStatus;
                    break;
            }

        }

        /// <summary>
        /// Runs when the create page is cancelled. It clears the tap flag and refreshes the title.
        /// </summary>
        private void InvoiceCancelDelegate()
        {
            App.Instance.IsItemTapped = false;
            SetFilterTitle();
        }

        /// <summary>
        /// Handles invoice batches raised through SalesInvoiceDataAccess, with sender carrying the
        /// List&lt;SalesInvoice&gt;. The work runs on the main thread because it changes bound
        /// properties and view visibility.
        /// </summary>
        void UpdateSalesInvoice(object sender, EventArgs eventArgs)
        {
            Device.BeginInvokeOnMainThread(() =>
            {

                // Adds an incoming invoice only if its Id is not yet loaded. Under the Overdue
                // status it must also not be PAID, must have a positive OutstandingAmount or
                // Outstanding, and must have a due date before today; a missing due date counts as
                // today, so it is left out. Under Outstanding only PART_PAID or UNPAID invoices
                // are added. For example, an UNPAID invoice due yesterday with 50 outstanding is
                // added under Overdue, but not if it is due today.
                var salesInvoices = (List<SalesInvoice>)sender;

                // If there are new Sales Invoices
                if (salesInvoices != null && salesInvoices.Count > 0)
                {
                    // Add Sales Invoices to list
                    _viewModel.TotalSalesInvoices.AddRange(from obj in salesInvoices
                                                           where _viewModel.TotalSalesInvoices.All(x => x.Id != obj.Id) &&
                                                           (_viewModel.SearchFilter.InvoiceStatus != BelviVanEnum.Overdue ||
                                                            (obj.Status.StatusSymbol != Enum.GetName(typeof(PaymentStatusEnum), PaymentStatusEnum.Paid).ToUpperInvariant() &&
                                                             (obj.OutstandingAmount > 0 || obj.Outstanding > 0) &&
                                                             (string.IsNullOrEmpty(obj.DueDate) ? DateTime.Now.Date : DateTime.Parse(obj.DueDate).Date) < DateTime.Now.Date)) &&
                                                           (_viewModel.SearchFilter.InvoiceStatus != BelviVanEnum.Outstanding ||
                                                            obj.Status.StatusSymbol == Enum.GetName(typeof(PaymentStatusEnum), PaymentStatusEnum.Part_Paid).ToUpperInvariant() ||
                                                            obj.Status.StatusSymbol == Enum.GetName(typeof(PaymentStatusEnum), PaymentStatusEnum.Unpaid).ToUpperInvariant())
                                                           select obj);

                    // The bound list is rebuilt from the full set, newest CreationDate first, with
                    // ties ordered by Id descending.
                    _viewModel.LstSalesInvoices =
                        _viewModel.TotalSalesInvoices
                        .OrderByDescending(x => x.CreationDate)
                        .ThenByDescending(y => y.Id)
                        .Select(x => new SalesInvoiceListCellViewModel(x))
                        .ToList();

                    // Moves the date range to span the loaded invoices before the list or empty
                    // message is shown.
                    UpdateDateRangeFilter();
                    _isSyncCompleted = true;

                    ShowOrHideList(_viewModel.LstSalesInvoices.Count > 0);
                }
                else
                {
                    // An empty or null batch still marks the sync as done, so an empty list now
                    // shows the empty message instead of waiting.
                    _isSyncCompleted = true;
                    ShowOrHideList(_viewModel.LstSalesInvoices.Count > 0);
                }
            });
        }

        /// <summary>
        /// Sets the range to the earliest and latest CreationDate among the rows. For example, rows
        /// created on the 3rd and the 20th give a range from the 3rd to the 20th. With no rows,
        /// each end keeps its value after passing through Convert.ToDateTime, which turns a null
        /// end into DateTime.MinValue.
        /// </summary>
        void UpdateDateRangeFilter()
        {
            var minValue = _viewModel.LstSalesInvoices
                            .OrderBy(x => x.CreationDate)
                            .FirstOrDefault();

            _viewModel.SearchFilter.DateRange.DateFrom = minValue != null ? minValue.CreationDate : Convert.ToDateTime(_viewModel.SearchFilter.DateRange.DateFrom);

            var maxValue = _viewModel.LstSalesInvoices
                            .OrderBy(x => x.CreationDate)
                            .LastOrDefault();

            _viewModel.SearchFilter.DateRange.DateTo = maxValue != null ? maxValue.CreationDate : Convert.ToDateTime(_viewModel.SearchFilter.DateRange.DateTo);

            SetFilterTitle();
        }

        /// <summary>
        /// Visibility is bound to IsSearchable, and the text is bound two-way to SearchText. Each
        /// text change reruns FilterSalesInvoice, so searching happens as the user types.
        /// </summary>
        void AddSearchBar(StackLayout layout)
        {
            _searchBar = new CustomSearchBar
            {
                Placeholder = Catalog.GetString("Search"),
                BackgroundColor = Color.White
            };

            _searchBar.SetBinding(SearchBar.IsVisibleProperty, "IsSearchable");
            _searchBar.SetBinding(SearchBar.TextProperty, new Binding("SearchText", BindingMode.TwoWay));
            layout.Children.Add(_searchBar);

            _searchBar.TextChanged += (sender, e) =>
            {
                FilterSalesInvoice();
            };
        }

        void AddSearchIcon()
        {
            // Does nothing while the filter panel is open or the list has no rows. If the bar is
            // hidden, a tap clears the text and shows the bar. If the bar is shown, a tap hides it
            // and re-runs FilterSalesInvoice with the current text.
            _searchIcon = new ToolbarItem(Catalog.GetString("Search"), Catalog.GetString("ActionSearchIcon"), () =>
                {
                    CloseDrawerIfVisible();

                    if (_filterLayout.IsVisible)
                    {
                        return;
                    }

                    if (_viewModel.LstSalesInvoices == null || _viewModel.LstSalesInvoices.Count == 0)
                    {
                        return;
                    }

                    if (!_viewModel.IsSearchable)
                    {
                        _viewModel.SearchText = string.Empty;
                        _viewModel.IsSearchable = true;
                        return;
                    }

                    if (!_viewModel.IsSearchable)
                    {
                        return;
                    }

                    _viewModel.IsSearchable = false;
                    FilterSalesInvoice();
                    return;
                }, 
            ToolbarItemOrder.Default, 0);
            ToolbarItems.Add(_searchIcon);
        }

        /// <summary>
        /// The create page calls this after a save. It clears the tap flag and pushes the detail
        /// page for the saved invoice.
        /// </summary>
        async void NewSalesInvoiceDelegateMethod(SalesInvoice salesInvoice)
        {
            App.Instance.IsItemTapped = false;
            var invoiceDetailPage = new SalesInvoiceDetail(salesInvoice.Id);
            await Navigation.PushAsync(invoiceDetailPage);
        }

        /// <summary>
        /// Builds the filter panel's list. It is bound to the view model's FilterList, uses
        /// FilterCell rows, and sends taps to FilterItemTapped.
        /// </summary>
        protected ListView GetFilterList()
        {
            var itemsView = new CustomListView();
            itemsView.ItemTapped += async (sender, e) =>
            {
                await FilterItemTapped(e);
            };

            itemsView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "FilterList");
            itemsView.HasUnevenRows = true;

            var template = new DataTemplate(typeof(FilterCell));
            itemsView.ItemTemplate = template;

            return itemsView;
        }

        /// <summary>
        /// Hides the panel and clears any search text before applying the tapped entry.
        /// </summary>
        protected async Task FilterItemTapped(ItemTappedEventArgs args)
        {
            var filter = (InvoiceFilter)args.Item;
            _filterLayout.IsVisible = false;

            if (!string.IsNullOrEmpty(_viewModel.SearchText))
            {
                _viewModel.SearchText = string.Empty;
            }

            // A date-range entry opens DateRangeList modally, and its DateRangeSelected event is
            // routed to FilterStatus.
            if (filter.IsDateRange)
            {
                if (this.AcquireTapLock())
                {
                    var dateRangeFilterPage = new DateRangeList(filter.DateRange);
                    dateRangeFilterPage.DateRangeSelected += FilterStatus;
                    await Navigation.PushModalAsync(new NavigationPage(dateRangeFilterPage));

                    // The lock is released when PushModalAsync completes, which is once the page
                    // is shown, not when it closes.
                    this.ReleaseTapLock();
                }
            }
            else
            {
                FilterTitle = string.Empty;
                var filterName = string.Empty;
                // Picking a type keeps the status from the visible Status entry in FilterList, or
                // All if there is none. Picking a status keeps the type from the visible ItemType
                // entry, or All if there is none.
                if (filter.FilterGroup == FilterGroupEnum.ItemType)
                {
                    _viewModel.SearchFilter.InvoiceType = filter.InvoiceType;

                    var invoiceStatusFilter = _viewModel.FilterList.FirstOrDefault(x => x.FilterGroup == FilterGroupEnum.Status && x.IsVisible);
                    _viewModel.SearchFilter.InvoiceStatus = invoiceStatusFilter?.InvoiceStatus ?? BelviVanEnum.All;

                    // With a specific type, the title uses the tapped entry's name. With All
                    // types, it uses the current status name; for example, Overdue gives the
                    // OverdueHeader_Andr text.
                    filterName = _viewModel.SearchFilter.InvoiceType != InvoiceTypeEnum.All ? filter.Name : GetStatusNameByInvoiceStatusEnum(_viewModel.SearchFilter.InvoiceStatus);
                }
                else
                {
                    _viewModel.SearchFilter.InvoiceStatus = filter.InvoiceStatus;

                    var invoiceTypeFilter = _viewModel.FilterList.FirstOrDefault(x => x.FilterGroup == FilterGroupEnum.ItemType && x.IsVisible);
                    _viewModel.SearchFilter.InvoiceType = invoiceTypeFilter?.InvoiceType ?? InvoiceTypeEnum.All;

                    filterName = _viewModel.SearchFilter.InvoiceStatus == BelviVanEnum.All ? Catalog.GetString("SalesInvoicesTitle") : filter.Name;
                }

                _viewModel.SearchFilter.Name = filterName;

                FilterSalesInvoices();
            }
        }

        /// <summary>
        /// Maps a status to its display name. Any status not listed, including All, falls back to
        /// the generic title.
        /// </summary>
        string GetStatusNameByInvoiceStatusEnum(BelviVanEnum status)
        {
            switch (status)
            {
                case BelviVanEnum.Outstanding:
                    return Catalog.GetString("Filter_Invoices_Option_Outstanding");
                case BelviVanEnum.Overdue:
                    return Catalog.GetString("OverdueHeader_Andr");
                case BelviVanEnum.Paid:
                    return Catalog.GetString("Filter_Invoices_Option_Paid");
                default:
                    return Catalog.GetString("SalesInvoicesTitle");
            }
        }

        /// <summary>
        /// Reloads through GetSalesInvoice with the updated SearchFilter, then resets the title,
        /// restores toolbar items, and shows either the list or the empty message.
        /// </summary>
        async void FilterSalesInvoices()
        {
            App.Instance.DeviceDetails.showDialog();
            await _viewModel.GetSalesInvoice();
            SetFilterTitle();
            ShowHideControls();
            ShowOrHideList(_viewModel.LstSalesInvoices.Count > 0);
        }

        /// <summary>
        /// Adds the search and refresh items back, because FilterItemTapped hides the panel
        /// directly instead of through CloseSalesInvoiceFilterListLayout.
        /// </summary>
        void ShowHideControls()
        {
            AddSearchIcon();
            AddRefreshIcon();
        }

        /// <summary>
        /// Applies the range returned by DateRangeList, even on cancel, and re-enables the
        /// date-range setting. Only a range that was not cancelled is stored on App.Instance, where
        /// a later page built for neither Outstanding nor Overdue picks it up.
        /// </summary>
        void FilterStatus(object senders, DateRange dateRangeArgs)
        {
            FilterTitle = string.Empty;
            var filter = dateRangeArgs;
            _viewModel.SearchFilter.DateRange = filter;

            _viewModel.IgnoreDateRangeSetting = false;
            if (!filter.IsCancel)
            {
                App.Instance.PreviousSalesInvoiceFilterStateDateFrom = _viewModel.SearchFilter.DateRange.DateFrom;
                App.Instance.PreviousSalesInvoiceFilterStateDateTo = _viewModel.SearchFilter.DateRange.DateTo;
            }

            FilterSalesInvoices();
        }

        /// <summary>
        /// Sets Title from the filter and then fills in the date range and FilterTitle. Under the
        /// All status, the filter name is used only when a specific invoice type is selected.
        /// </summary>
        public void SetFilterTitle()
        {
            switch (_viewModel.SearchFilter.InvoiceStatus)
            {
                case BelviVanEnum.All:
                    Title = _viewModel.SearchFilter.InvoiceType != InvoiceTypeEnum.All ? _viewModel.SearchFilter.Name : Catalog.GetString("SalesInvoicesTitle");
                    break;
                default:
                    Title = _viewModel.SearchFilter == null ? Catalog.GetString("SalesInvoicesTitle") : _viewModel.SearchFilter.Name;
                    break;
            }

            if (_viewModel.SearchFilter == null || _viewModel.SearchFilter.DateRange == null)
            {
                return;
            }

            //Check if we apply current default date range - 1 month
            if ((!_viewModel.SearchFilter.DateRange.DateFrom.HasValue && !_viewModel.SearchFilter.DateRange.DateTo.HasValue) ||
                 (_viewModel.SearchFilter.DateRange.DateFrom == DateTime.Now.Date.AddDays(-30) && _viewModel.SearchFilter.DateRange.DateTo == DateTime.Now.Date))
            {
                // The dates come from SalesInvoiceDataAccess's start and end invoice dates. If
                // either is null, it falls back to the last 30 days ending today.
                _viewModel.SearchFilter.DateRange.DateFrom = SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice();
                _viewModel.SearchFilter.DateRange.DateTo = SalesInvoiceDataAccess.GetEndInvoiceDateSalesInvoice();

                _viewModel.SearchFilter.DateRange.DateFrom = _viewModel.SearchFilter.DateRange.DateFrom ?? DateTime.Now.Date.AddDays(-30);
                _viewModel.SearchFilter.DateRange.DateTo = _viewModel.SearchFilter.DateRange.DateTo ?? DateTime.Now.Date;
            }

            // FilterTitle shows "from - to" using CultureUtilities formatting, and only when
            // neither end is DateTime.MinValue.Date. A null end converts to MinValue, so in that
            // case FilterTitle keeps its earlier value.
            if (Convert.ToDateTime(_viewModel.SearchFilter.DateRange.DateFrom) != DateTime.MinValue.Date && Convert.ToDateTime(_viewModel.SearchFilter.DateRange.DateTo) != DateTime.MinValue.Date)
            {
                FilterTitle = string.Empty;
                FilterTitle = $"{CultureUtilities.GetFormatedDateForFilter(Convert.ToDateTime(_viewModel.SearchFilter.DateRange.DateFrom))} - {CultureUtilities.GetFormatedDateForFilter(Convert.ToDateTime(_viewModel.SearchFilter.DateRange.DateTo))}";
            }
        }
    }
}
