/*
 * Shows a list of expenditures bound to an ExpensesViewModel, with a filter panel that takes the
 * list's place when opened and an empty-message label shown when nothing matches. Each time the
 * page appears it loads expenditures for the current SearchFilter and subscribes to the
 * sync-completed message; it attaches to the data-change event only when no handler is attached,
 * and on the first appearance it starts a sync. Disappearing detaches these again. Filter taps and
 * date-range picks rewrite SearchFilter, reload through FilterExpenses and rebuild the title in
 * SetFilterTitle. Create and row taps push editor or detail pages, and the shared
 * App.Instance.IsItemTapped flag makes further taps do nothing until it is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;

using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.ViewModel;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.TableCells;
using Sage.BelviVan.VelbeLix.View.Controls.TableCells;

namespace Sage.BelviVan.VelbeLix.View.Expenses
{
    public class ExpensesList : ListPage
    {
        #region properties
        public delegate void ExpensesSelectedHandler(object sender, ItemTappedEventArgs args);    
        /// <summary>
        /// Also the page's BindingContext: LstExpenses feeds the expense list, FilterList feeds the
        /// filter panel and IsNoResult supplies the empty-message text.
        /// </summary>
        readonly ExpensesViewModel _expensesViewModel;
        private ToolbarItem _refreshIcons;
        private StackLayout _filterLayout;
        private StackLayout _expenseListLayout;
        /// <summary>
        /// Set to true when the date-range picker is pushed and cleared in OnDateRangeSelected, so
        /// repeated taps on the date-range filter push only one picker.
        /// </summary>
        private bool _isDateRangeClicked;
        /// <summary>
        /// True from construction until the first OnAppearing, which uses it to start SyncExpenses
        /// once. OnDisappearing also clears it, so coming back to the page never starts another
        /// sync.
        /// </summary>
        private bool _isInitialLoad;
        private LightGreenLabel _emptyMessageLabel;
        /// <summary>
        /// Stays false until a sync message arrives or the page disappears. While it is false,
        /// OnAppearing with an empty list changes nothing, so the loading dialog stays up until
        /// ExpensesSynced decides what to show.
        /// </summary>
        private bool _isSyncCompleted;
        #endregion

        #region constructor
        public ExpensesList()
        {
            Title = Vernacular.Catalog.GetString("ExpensesTitle");
            NavigationPage.SetBackButtonTitle(this, Vernacular.Catalog.GetString("BackButton_Title"));

            // The search filter starts with a new DateRange. SetFilterTitle later replaces it with
            // the span of the stored data when both ends are null.
            _expensesViewModel = new ExpensesViewModel
            {
                LstExpenses = new List<Expenditures>(),
                TotalExpenses = new List<Expenditures>(),
                SearchFilter = new Filter
                {
                    Id = 10,
                    FilterType = FilterTypeEnum.Expenditure,
                    DateRange = new DateRange()
                }
            };

            BindingContext = _expensesViewModel;
            AddToolBarItems();
            InitalizeView();

            // A custom date range chosen earlier (saved in OnDateRangeSelected) is restored, so a
            // new instance of this page keeps the user's range. Only the DateRange is copied; the
            // Id stays as set above.
            Filter previousFilterState = App.Instance.PreviousExpenseFilterState;

            if (previousFilterState != null)
            {
                _expensesViewModel.SearchFilter.DateRange = previousFilterState.DateRange;
            }

            _isInitialLoad = true;
        }
        #endregion

        #region methods

        /// <summary>
        /// Register objects for pull down to refresh
        /// </summary>
        /// <param name="registeredObjects"></param>
        protected override void RegisterAPIObjects(List<APIObject> registeredObjects)
        {
            registeredObjects.Add(new Expenditures());
        }

        /// <summary>
        /// Get Custom Template
        /// </summary>
        /// <returns></returns>
        protected override DataTemplate GetTemplate()
        {
            return new DataTemplate(typeof(ExpensesCell));
        }

        /// <summary>
        /// BuildView
        /// </summary>
        /// <param name="layout"></param>
        protected override void BuildView(StackLayout layout)
        {
            // Clearing first means that repeated calls rebuild the layout rather than add
            // duplicate children.
            layout.Children.Clear();
            layout.VerticalOptions = LayoutOptions.FillAndExpand;

            // The label is the screen height minus 80 and centred vertically, so the empty message
            // sits in the middle of the page. Its text comes from IsNoResult, which ShowOrHideList
            // sets.
            _emptyMessageLabel = new LightGreenLabel(false)
            {
                HeightRequest = App.Instance.DeviceDetails.ScreenHeight() - 80,
                YAlign = TextAlignment.Center
            };

            _emptyMessageLabel.SetBinding(Label.TextProperty, "IsNoResult");

            layout.Children.Add(_emptyMessageLabel);

            _filterLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                HeightRequest = 300
            };

            // The filter panel and the expense list are sibling layouts that are built once.
            // Opening and closing the filter only flips their IsVisible flags.
            _filterLayout.Children.Add(GetFilterList());
            layout.Children.Add(_filterLayout);            

            _expenseListLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };

            _expenseListLayout.Children.Add(GetList());
            layout.Children.Add(_expenseListLayout);

            _filterLayout.IsVisible = false;
            _expenseListLayout.IsVisible = true;
        }

        /// <summary>
        /// Fires when Add button o the Toolbar clicked
        /// </summary>
        /// <returns></returns>
        protected override Task OnCreateClicked()
        {
            // The tap guard stops a second tap from opening a second editor. OnAppearing, the
            // cancel delegate and the save delegate each clear it again.
            if (App.Instance.IsItemTapped) return null;

            App.Instance.IsItemTapped = true;

            // Canada gets its own editor; the five other listed countries share
            // ExpensesCreateEdit. Any other country value pushes nothing.
            switch (App.Country)
            {
                case CountryEnum.CA:
                    var caExpenses = new ExpensesCreateEditCA();
                    caExpenses.SetExpensesSaveDelegate(ExpensesSavedDelegate);
                    caExpenses.SetExpensesCancelDelegate(ExpensesCancelDelegate);
                    // The editor is pushed modally inside a NavigationPage. It reports back
                    // through the save and cancel delegates set just before.
                    Navigation.PushModalAsync(new NavigationPage(caExpenses));
                    break;
                case CountryEnum.ES:
                case CountryEnum.DE:
                case CountryEnum.FR:
                case CountryEnum.US:
                case CountryEnum.GB:
                    var expenses = new ExpensesCreateEdit();
                    expenses.SetExpensesSaveDelegate(ExpensesSavedDelegate);
                    expenses.SetExpensesCancelDelegate(ExpensesCancelDelegate);
                    Navigation.PushModalAsync(new NavigationPage(expenses));
                    break;
            }

            return null;
        }

        /// <summary>
        /// Returns a list of expenses
        /// </summary>
        /// <returns></returns>
        protected override ListView GetList()
        {
            ListView itemsView = new CustomListView();
            // Clearing SelectedItem after handling the tap stops the row from staying highlighted
            // when the user returns from the detail page.
            itemsView.ItemTapped += (sender, e) =>
            {
                OnItemTapped(e);
                ((ListView)sender).SelectedItem = null;
            };
            itemsView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "LstExpenses");
            itemsView.HasUnevenRows = false;
            // Rows have a fixed height of 80 because HasUnevenRows is off.
            itemsView.RowHeight = 80;
            
            // Spain uses ExpensesCellES and every other country uses ExpensesCell. This list sets
            // its own template, so it does not use GetTemplate.
            var itemTemplate = new DataTemplate(
                 App.Country == CountryEnum.ES ?
                 typeof(ExpensesCellES) :
                 typeof(ExpensesCell));
            itemsView.ItemTemplate = itemTemplate;

            return itemsView;
        }

        /// <summary>
        /// OnDisappearing
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Detaching while the page is hidden stops data-change reloads; OnAppearing attaches
            // the handler again.
            if (ExpenditureDataAccess.ExpenseEvent != null)
            {
                ExpenditureDataAccess.ExpenseEvent -= ExpenseUpdated;
            }

            _expensesViewModel.IsBusy = true;
            _isInitialLoad = false;
            // Marking the sync as done means that, on return, an empty list shows the empty
            // message straight away instead of waiting for another sync message.
            _isSyncCompleted = true;
            // Pairs with the Subscribe in OnAppearing. Because OnAppearing subscribes each time,
            // unsubscribing here keeps one callback per appearance.
            MessagingCenter.Unsubscribe<APIObject>(this, "ExpensesSyncCompleted");
        }

        /// <summary>
        /// OnAppearing
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            
            // The loading dialog opened here is closed only by ShowOrHideList.
            App.Instance.DeviceDetails.showDialog();
            App.Instance.IsItemTapped = false;
            // The load finishes before the subscription below, so a sync message sent during this
            // await is not delivered to this page.
            await _expensesViewModel.GetExpenditures(_expensesViewModel.SearchFilter);
            MessagingCenter.Subscribe<APIObject>(this, "ExpensesSyncCompleted", ExpensesSynced);
            SetFilterTitle();
            
            if (ExpenditureDataAccess.ExpenseEvent == null)
            {
                ExpenditureDataAccess.ExpenseEvent += ExpenseUpdated;    
            }

            // The sync starts only on the first appearance after construction.
            if (_isInitialLoad)
            {
                _isInitialLoad = false;
                _expensesViewModel.SyncExpenses();
            }

            // Example: with an empty list and no sync finished yet, neither branch runs, and
            // ExpensesSynced later hides the dialog and picks the list or the empty message.
            if (_expensesViewModel.LstExpenses.Count > 0)
            {
                ShowOrHideList(true);
            }
            else if(_isSyncCompleted)
            {
                ShowOrHideList(false);
            }
        }

        /// <summary>
        /// Fires when refresh is called on the pull to refresh
        /// </summary>
        /// <returns></returns>
        protected override Command RefreshCommand()
        {
            return _expensesViewModel.RefreshCommand;
        }

        /// <summary>
        /// Fires when user Cancels the edit operation - needed for color correction
        /// </summary>
        private void ExpensesCancelDelegate()
        {
            // Clears the tap guard so create and row taps work again, then reapplies the title.
            App.Instance.IsItemTapped = false;
            SetFilterTitle();
        }

        /// <summary>
        /// Fires when an expense in list is selected
        /// </summary>
        /// <param name="args"></param>
        private void OnItemTapped(ItemTappedEventArgs args)
        {
            if (App.Instance.IsItemTapped) return;

            App.Instance.IsItemTapped = true;

            // Each detail page gets its own view model holding the tapped expenditure.
            // IsItemTapped is cleared by OnAppearing when the user comes back.
            var exViewModel = new ExpensesViewModel
            {
                Expenses = (Expenditures) args.Item
            };

            var exp = new ExpensesDetail(exViewModel);
            exp.SetExpensesDeleteDelegate(Expensedelete);
            Navigation.PushAsync(exp);
        }

        /// <summary>
        /// Handle the Expense delete call and refresh the listview
        /// </summary>
        private void Expensedelete()
        {
            // Runs after a delete on the detail page. It calls the parameterless overload without
            // awaiting it.
            _expensesViewModel.GetExpenditures();
        }

        private async void ExpenseUpdated(object sender, EventArgs eventArgs)
        {
            // The event passes its flag as the sender, so the sender's text must be True or False
            // (any case); otherwise bool.Parse throws. A false flag skips the reload.
            bool isUpdated = bool.Parse(sender.ToString());
            if (isUpdated)
            {
                await _expensesViewModel.GetExpenditures(_expensesViewModel.SearchFilter);
            }
        }

        /// <summary>
        /// Update the Filter date fields
        /// </summary>
        private void UpdateDateRangeFilter()
        {
            var start = _expensesViewModel.LstExpenses.OrderBy(x => x.CreationDate).FirstOrDefault();

            _expensesViewModel.SearchFilter.DateRange.DateFrom = start != null
                ? start.CreationDate : Convert.ToDateTime(_expensesViewModel.SearchFilter.DateRange.DateFrom);

            var endDate = _expensesViewModel.LstExpenses.OrderBy(x => x.CreationDate).LastOrDefault();

            _expensesViewModel.SearchFilter.DateRange.DateTo = endDate != null
                ? endDate.CreationDate : Convert.ToDateTime(_expensesViewModel.SearchFilter.DateRange.DateTo);

            SetFilterTitle();
        }

        /// <summary>
        /// Add the Toolbar items to screen
        /// </summary>
        private void AddToolBarItems()
        {
            string imageFilter = string.Empty;
            // Device.OnPlatform picks the iOS, Android or Windows resource name, in that order.
            imageFilter = Device.OnPlatform(Vernacular.Catalog.GetString("FilterArrowDownImage_IOS"),
                Vernacular.Catalog.GetString("FilterArrowDownImage_Andr"),
                Vernacular.Catalog.GetString("FilterArrowDownImage_Win"));

            // The filter icon toggles the panel. Opening it hides the list and the empty label,
            // reloads FilterList through GetFilter and removes the refresh item; tapping again
            // closes it through CloseExpenseFilterListLayout, which puts the refresh item back.
            var filterIcon = new ToolbarItem("Filter", imageFilter, () =>
            {
                CloseDrawerIfVisible();
                App.Instance.DeviceDetails.HideKeyboard();
                if (_filterLayout.IsVisible)
                {
                    CloseExpenseFilterListLayout();
                }
                else
                {
                    _expenseListLayout.IsVisible = false;
                    _emptyMessageLabel.IsVisible = false;
                    _expensesViewModel.GetFilter();
                    _filterLayout.IsVisible = true;
                    ToolbarItems.Remove(_refreshIcons);
                }                
            }, ToolbarItemOrder.Default);

            // Only the Android action is given, so _refreshIcons is created only on Android.
            Device.OnPlatform(
                null,
                 () =>
                 {
                     _refreshIcons = new ToolbarItem(Vernacular.Catalog.GetString("Refresh"), string.Empty, () =>
                     {          
                         CloseDrawerIfVisible();
                         // When offline, the item shows a no-connection dialog instead of running
                         // the view model's refresh.
                         if (!HasInternet)
                         {
                             GenericDialog(Vernacular.Catalog.GetString("NoConnectionTitle"),
                                 Vernacular.Catalog.GetString("NoConnectionMessage"));
                         }
                         else
                         {
                             _expensesViewModel.ExecuteRefreshCommand();
                         }
                     }, ToolbarItemOrder.Secondary);

                     if (!ToolbarItems.Contains(_refreshIcons))
                     {
                         ToolbarItems.Add(_refreshIcons);
                     }
                 },
                null);

            BindingContext = _expensesViewModel;

            if (!ToolbarItems.Contains(filterIcon))
            {
                ToolbarItems.Add(filterIcon);
            }
            
            AddExpenseIcon();
        }

        void AddExpenseIcon()
        {
            string imageNameCreate = string.Empty;            
            imageNameCreate = Device.OnPlatform(Vernacular.Catalog.GetString("AddIcon_IOS"),
                Vernacular.Catalog.GetString("AddIcon_Andr"),
                Vernacular.Catalog.GetString("AddIcon_Win"));

            // Creating closes the filter panel first, so the list and empty-label visibility are
            // restored before the editor opens.
            var createIcon = new ToolbarItem(Vernacular.Catalog.GetString("addexpense"), imageNameCreate, () =>
            {
                CloseDrawerIfVisible();
                CloseExpenseFilterListLayout();
                lastLoaded = DateTime.MinValue;
                OnCreateClicked();
            }, ToolbarItemOrder.Default);

            ToolbarItems.Add(createIcon);
        }

        /// <summary>
        /// Does nothing unless the panel is open. Otherwise it shows the list when LstExpenses has
        /// rows and the empty label when it is null or empty, then re-adds the refresh item that
        /// opening the panel removed.
        /// </summary>
        private void CloseExpenseFilterListLayout()
        {
            if (_filterLayout.IsVisible)
            {
                _filterLayout.IsVisible = false;

                if (_expensesViewModel.LstExpenses == null || _expensesViewModel.LstExpenses.Count == 0)
                {
                    _expenseListLayout.IsVisible = false;
                    _emptyMessageLabel.IsVisible = true;
                }
                else
                {
                    _expenseListLayout.IsVisible = true;
                    _emptyMessageLabel.IsVisible = false;
                }

                ToolbarItems.Add(_refreshIcons);
            }
        }

        /// <summary>
        /// Doc Save Delegate Triggered when an Expense is Saved
        /// </summary>
        private void ExpensesSavedDelegate(int expenseId)
        {
            //Get UI to refresh and show the newly added item.
            var exViewModel = new ExpensesViewModel();
            // After a save, the new expenditure is read back by its id and its detail page is
            // pushed, so the user lands on the saved item.
            exViewModel.Expenses = ExpenditureDataAccess.GetExpenditures(expenseId);
            App.Instance.IsItemTapped = false;

            var exp = new ExpensesDetail(exViewModel);
            exp.SetExpensesDeleteDelegate(Expensedelete);
            Navigation.PushAsync(exp);                 
        }

        #endregion
        #region Filters
        /// <summary>
        /// Shows or hides list
        /// </summary>
        /// <param name="hasData"></param>
        private void ShowOrHideList(bool hasData)
        {
            // Closes the dialog opened by OnAppearing or FilterExpenses, whichever branch follows.
            App.Instance.DeviceDetails.HideDialog();

            if (hasData)
            {
                _emptyMessageLabel.IsVisible = false;

                // With data, the list is shown only when the filter panel is closed, so it never
                // covers an open panel.
                if (!_filterLayout.IsVisible)
                {
                    _expenseListLayout.IsVisible = true;
                }
            }
            else
            {
                _emptyMessageLabel.IsVisible = true;
                _expenseListLayout.IsVisible = false;
                // The no-data text is chosen per platform and reaches the label through its
                // IsNoResult binding.
                _expensesViewModel.IsNoResult =
                    Device.OnPlatform(Vernacular.Catalog.GetString("ADD_EXPENSE_IOS"),
                        Vernacular.Catalog.GetString("ADD_EXPENSE_Andr"),
                        Vernacular.Catalog.GetString("ADD_EXPENSE_Win"));    
            }
        }

        /// <summary>
        /// Gets the Filter Lists
        /// </summary>
        /// <returns></returns>
        protected ListView GetFilterList()
        {
            ListView listView = new FilterListView();
            listView.ItemTapped += async (sender, e) =>
            {
                await FilterItemTapped(e);
            };

            listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "FilterList");
            // Filter cells may differ in height, unlike the fixed 80-unit expense rows.
            listView.HasUnevenRows = true;
            var dataTemplate = new DataTemplate(typeof(FilterCell));
            listView.ItemTemplate = dataTemplate;

            return listView;
        }

        /// <summary>
        /// Fires when a Filter item is selected
        /// </summary>
        /// <param name="args"></param>
        protected async Task FilterItemTapped(ItemTappedEventArgs args)
        {
            // Opening the panel removed the refresh item, so choosing a filter puts it back.
            if (!ToolbarItems.Contains(_refreshIcons))
            { ToolbarItems.Add(_refreshIcons); }

            var item = (Filter)args.Item;

            // A date-range entry opens a modal picker, and filtering happens later in
            // OnDateRangeSelected. Any other entry filters right away.
            if (item.IsDateRange)
            {
                if (!_isDateRangeClicked)
                {
                    var dateRangeSelection = new DateRangeList(item.DateRange);
                    dateRangeSelection.DateRangeSelected += OnDateRangeSelected;
                    _isDateRangeClicked = true;
                    await Navigation.PushModalAsync(new NavigationPage(dateRangeSelection));
                }
            }
            else
            {
                //Reset the viewmodel with the latest selected filter.
                _expensesViewModel.SearchFilter = item;                
                // A saved custom-range filter takes precedence over the tapped item, and either
                // way its range becomes the span of the stored expenditures. Example: with a saved
                // state P and a tapped item X, SearchFilter ends up as P with the full span.
                // Because filter and the saved state are the same object, the saved range is
                // overwritten too.
                Filter filter = App.Instance.PreviousExpenseFilterState ?? item;
                filter.DateRange = ExpenditureDataAccess.GetStartAndEndDateExpenditures();
                _expensesViewModel.SearchFilter = filter;

                FilterExpenses();
            }

            // The panel closes and the list shows at once, even while the date picker is still
            // open.
            _filterLayout.IsVisible = false;
            _expenseListLayout.IsVisible = true;
        }

        /// <summary>
        /// Do the actual filter and call refreh
        /// </summary>
        private async void FilterExpenses()
        {           
            // The dialog is closed by ShowOrHideList once the reload completes.
            App.Instance.DeviceDetails.showDialog();

            await _expensesViewModel.GetExpenditures(_expensesViewModel.SearchFilter);
            SetFilterTitle();
            ShowOrHideList(_expensesViewModel.LstExpenses.Count > 0);
        }

        /// <summary>
        /// Sets the Filter title for the view
        /// </summary>
        public void SetFilterTitle()
        {
            // The page title is reset on each call; the date-range text goes into FilterTitle.
            Title = Vernacular.Catalog.GetString("ExpensesTitle");

            if (_expensesViewModel.SearchFilter != null)
            {
                if (_expensesViewModel.SearchFilter.DateRange != null)
                {
                    //the date range is empty set to default 30 days
                    if (_expensesViewModel.SearchFilter.DateRange.DateFrom == null
                        && _expensesViewModel.SearchFilter.DateRange.DateTo == null
                        || _expensesViewModel.SearchFilter.DateRange.DateFrom == DateTime.Now.Date.AddDays(-30)
                        && _expensesViewModel.SearchFilter.DateRange.DateTo == DateTime.Now.Date)
                    {
                        // Reached when both dates are null, or when the range is exactly the last
                        // 30 days up to today; && binds before ||. The range becomes the span of
                        // the stored data, and a missing end falls back to that window. Example:
                        // if the span has no start, DateFrom becomes today minus 30 days.
                        _expensesViewModel.SearchFilter.DateRange = ExpenditureDataAccess.GetStartAndEndDateExpenditures();
                        _expensesViewModel.SearchFilter.DateRange.DateFrom = _expensesViewModel.SearchFilter.DateRange.DateFrom ?? DateTime.Now.Date.AddDays(-30);
                        _expensesViewModel.SearchFilter.DateRange.DateTo = _expensesViewModel.SearchFilter.DateRange.DateTo ?? DateTime.Now.Date;
                    }

                    // Convert.ToDateTime turns a null date into DateTime.MinValue, so a range
                    // missing either end leaves FilterTitle unchanged. Otherwise the title reads
                    // "from - to" in culture-specific formatting.
                    if (Convert.ToDateTime(_expensesViewModel.SearchFilter.DateRange.DateFrom) != DateTime.MinValue.Date
                        && Convert.ToDateTime(_expensesViewModel.SearchFilter.DateRange.DateTo) != DateTime.MinValue.Date)
                    {
                        FilterTitle = string.Empty;

                        FilterTitle = string.Format("{0} - {1}",
                            CultureUtilities.GetFormatedDateForFilter(Convert.ToDateTime(_expensesViewModel.SearchFilter.DateRange.DateFrom)),
                                CultureUtilities.GetFormatedDateForFilter(Convert.ToDateTime(_expensesViewModel.SearchFilter.DateRange.DateTo)));
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the ExpensesSyncCompleted message and marks the sync as done.
        /// </summary>
        private async void ExpensesSynced(APIObject sender)
        {
            bool hasData = true;
            _isSyncCompleted = true;
            var lastSync = VelbeLixDatabase.GetLastSyncForEntity((int)ModelEntityEnum.Expenditures);
            
            // Reloads only when the list is still empty and the expenditures entity has a recorded
            // sync response. With rows already loaded, hasData stays true; with an empty list and
            // no response, the empty message is shown.
            if (lastSync != null && lastSync.LastResponseTime != null && _expensesViewModel.LstExpenses.Count == 0)
            {
                await _expensesViewModel.GetExpenditures(_expensesViewModel.SearchFilter);
                hasData = _expensesViewModel.LstExpenses.Count > 0;
            }
            else if(_expensesViewModel.LstExpenses.Count == 0)
            {
                hasData = false;
            }

            SetFilterTitle();
            ShowOrHideList(hasData);
        }

        /// <summary>
        /// Fires when date range filter is selected
        /// </summary>
        /// <param name="senders"></param>
        /// <param name="dateRangeArgs"></param>
        private void OnDateRangeSelected(object senders, DateRange dateRangeArgs)
        {
            // Clearing the flag lets the picker open again. A cancelled pick leaves SearchFilter
            // as it was.
            _isDateRangeClicked = false;
            FilterTitle = string.Empty;
            var dateRange = dateRangeArgs;

            if (!dateRange.IsCancel)
            {
                // The chosen range goes into the current filter, and that same object is kept as
                // the saved state that a new page instance restores in its constructor.
                _expensesViewModel.SearchFilter.Id = 100;
                _expensesViewModel.SearchFilter.DateRange = dateRange;
                App.Instance.PreviousExpenseFilterState = _expensesViewModel.SearchFilter;
            }

            // The reload runs even after a cancel, so the dialog and visibility are refreshed
            // either way.
            FilterExpenses();
        }
        #endregion    
    }
}
