/*
 * Shows a list of expense categories to pick from. When an item is tapped, it raises
 * CategorySelectedEvent with that item and pops the page. For US, DE and FR it shows grouped
 * expense types, plus a search bar, a toolbar toggle and a flat results list; other countries get
 * a plain category list. Which list is visible is controlled two ways: by view-model flags bound
 * to the views, and by setting IsVisible directly on the wrapping layouts, so both must be kept in
 * step. The constructors load categories, mark any preselected one and set up the view; the first
 * OnAppearing syncs categories or warns that there is no connection.
 */
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.View.Controls.TableCells;
using Sage.BelviVan.VelbeLix.View.Expenses;
using Sage.BelviVan.VelbeLix.ViewModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Shared
{
    /// <summary>
    /// Implements ITapLock so that ItemTapped can use AcquireTapLock and ReleaseTapLock through the
    /// TapLock property.
    /// </summary>
    public class CategoryList : BasePage, ITapLock
    {
        private readonly CategoryViewModel _categoryViewModel;
        /// <summary>
        /// Set to true at the end of each constructor and cleared on the first OnAppearing, so
        /// SyncCategory runs once per page instance.
        /// </summary>
        private bool _isInitialLoad;

        /// <summary>
        /// These four views are only created in BuildExpenseTypeView, so only the US, DE and FR
        /// code paths may touch them.
        /// </summary>
        private CustomSearchBar _searchBar;   
        private StackLayout _categoryListLayout;
        private StackLayout _categorysearchListLayout;
        private LightGreenLabel _emptyMessageLabel;

        /// <summary>
        /// A categoryId of 0 or less preselects nothing; otherwise the first item with that Id is
        /// marked selected.
        /// </summary>
        public CategoryList(int categoryId)
        {
            Title = Catalog.GetString("expenseType");
            _categoryViewModel = new CategoryViewModel();
            _categoryViewModel.GetCategory();
            BindingContext = _categoryViewModel;
            
            // UpdateCategoryModel also adds the toolbar search icon for US, DE and FR, and sets
            // the grouped list visible and the search list hidden before the view is built.
            UpdateCategoryModel(categoryId);
            InitalizeView();
            _isInitialLoad = true;
        }

        /// <summary>
        /// Behaves like CategoryList(0): no preselection.
        /// </summary>
        public CategoryList()
        {
            Title = Catalog.GetString("expenseType");
            _categoryViewModel = new CategoryViewModel();
            _categoryViewModel.GetCategory();
            BindingContext = _categoryViewModel;

            UpdateCategoryModel(0);
            InitalizeView();
            _isInitialLoad = true;
        }


        public TapLock TapLock { get; set; }

        public delegate void CategorySelectedHandler(object sender, ItemTappedEventArgs args);

        public event CategorySelectedHandler CategorySelectedEvent;

        /// <summary>
        /// CA and ES mark the match in CategoryList, while US, DE and FR mark it in
        /// ExpenseTypesList and then rebuild ExpenseTypesGrouped so the grouped list shows the
        /// selection. Any other country gets no preselection. The break inside each loop stops
        /// after the first match, so if two items share Id 12 only the first is marked.
        /// </summary>
        protected void UpdateCategoryModel(int categoryId = 0)
        {
            switch (App.Country)
            {
                case CountryEnum.US:
                case CountryEnum.DE:
                case CountryEnum.FR:
                    AddSearchIcon();
                    _categoryViewModel.IsGroupCategoryVisible = true;
                    _categoryViewModel.IsSearchCategoryVisible = false;
                    break;
                default:
                    break;
            }

            if (categoryId > 0)
            {
                switch (App.Country)
                {
                    case CountryEnum.CA:
                    case CountryEnum.ES:
                        foreach (var category in _categoryViewModel.CategoryList.Where(category => category.Id == categoryId))
                        {
                            category.IsSelected = true;
                            break;
                        }
                        break;
                    case CountryEnum.US:
                    case CountryEnum.DE:
                    case CountryEnum.FR:
                        foreach (var category in _categoryViewModel.ExpenseTypesList.Where(category => category.Id == categoryId))
                        {
                            category.IsSelected = true;
                            break;
                        }
                        _categoryViewModel.ExpenseTypesGrouped = _categoryViewModel.GetGroupedExpenseList();
                        break;
                }
            }
        }

        /// <summary>
        /// Names the same three countries that UpdateCategoryModel, GetList and OnAppearing switch
        /// on; adding or removing a country means changing all of these together.
        /// </summary>
        protected bool CountryUsesExpenseTypes
        {
            get
            {
                switch (App.Country)
                {
                    case CountryEnum.DE:
                    case CountryEnum.US:
                    case CountryEnum.FR:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Adds children in order: search bar, empty-message label, grouped-list wrapper, then
        /// search-list wrapper.
        /// </summary>
        protected void BuildExpenseTypeView(StackLayout layout)
        {
            AddSearchBar(layout);

            // The height of the screen minus 80 lets the vertically centred text sit in the middle
            // of the space below the search bar.
            _emptyMessageLabel = new LightGreenLabel(false)
            {
                HeightRequest = App.Instance.DeviceDetails.ScreenHeight() - 80, 
                YAlign = TextAlignment.Center
            };

            // The label's text comes from the IsNoResult string, which SearchItems and
            // ShowOrHideList set to either the no-result or the empty-category message.
            _emptyMessageLabel.SetBinding(Label.TextProperty, "IsNoResult");
            layout.Children.Add(_emptyMessageLabel);

            //Below StackLayout is introduced as a fix for scrolling issue observed in VNext framework.
            _categoryListLayout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            var listView = GetList();
            _categoryListLayout.Children.Add(listView);

            layout.Children.Add(_categoryListLayout);

            //Below StackLayout is introduced as a fix for scrolling issue observed in VNext framework.
            _categorysearchListLayout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            var searchList = GetSearchList();
            _categorysearchListLayout.Children.Add(searchList);

            layout.Children.Add(_categorysearchListLayout);

            // The search bar starts visible on iOS and hidden on Android and WinPhone, where the
            // toolbar icon toggles it.
            _categoryViewModel.IsSearchable = Device.OnPlatform(iOS: true, Android: false, WinPhone: false);
            // The wrapper is bound to the same flag as the search list inside it, so the two hide
            // together.
            _categorysearchListLayout.SetBinding(VisualElement.IsVisibleProperty, "IsSearchCategoryVisible");
        }

        protected override void BuildView(StackLayout layout)
        {
            layout.VerticalOptions = LayoutOptions.FillAndExpand;
            if (CountryUsesExpenseTypes)
            {
                BuildExpenseTypeView(layout);
            }
            else
            {
                layout.Children.Add(GetList());
            }
        }

        /// <summary>
        /// For US, DE and FR, the list-or-empty-message choice is made from the ExpenseTypesList
        /// count on every appearance, not just the first.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (_isInitialLoad)
            {
                _isInitialLoad = false;
                if (HasInternet)
                {
                   
                    _categoryViewModel.SyncCategory();
                }
                else
                {
                    GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                }
            }

            switch (App.Country)
            {
                case CountryEnum.DE:
                case CountryEnum.US:
                case CountryEnum.FR:

                    ShowOrHideList(_categoryViewModel.ExpenseTypesList.Count > 0);

                    break;
            }
        }
    
        /// <summary>
        /// Clearing the flag keeps a later OnAppearing from syncing again.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _isInitialLoad = false;
        }

        /// <summary>
        /// The toolbar action ignores taps while ExpenseTypesList is null or empty. When it opens
        /// the search bar it first clears the text; if the text was not already empty, TextChanged
        /// runs SearchItems with an empty string, which brings the grouped list back.
        /// </summary>
        protected void AddSearchIcon()
        {
            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("Search"), Catalog.GetString("ActionSearchIcon"), () =>
            {
                if (_categoryViewModel.ExpenseTypesList == null)
                {
                    return;
                }

                if (_categoryViewModel.ExpenseTypesList.Count == 0)
                {
                    return;
                }

                if (!_categoryViewModel.IsSearchable)
                {
                    _searchBar.Text = string.Empty;
                    _categoryViewModel.IsSearchable = true;
                }
                else
                {
                    if (!_categoryViewModel.IsSearchable)
                    {
                        return;
                    }

                    _categoryViewModel.IsSearchable = false;
                }
            }));
        }

        /// <summary>
        /// US, DE and FR get the grouped expense-type list; all other countries get the flat
        /// CategoryList.
        /// </summary>
        protected ListView GetList()
        {
            switch (App.Country)
            {
                case CountryEnum.US:
                case CountryEnum.DE:
                case CountryEnum.FR:
                    return GetGroupedList();
                default:
                    return GetDefaultList();
            }
        }

        protected ListView GetDefaultList()
        {
            var listView = new CustomListView();

            // Every list sends taps through ItemTapped, so selection handling and the page pop
            // live in one place.
            listView.ItemTapped += async (sender, e) => { await ItemTapped(e); };
            listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "CategoryList");
            listView.HasUnevenRows = true;
            var template = new DataTemplate(typeof(CategoryCell));
            listView.ItemTemplate = template;

            return listView;
        }



        /// <summary>
        /// Grouped by ExpenseTypesGrouped with HeaderCell group headers; it is hidden through
        /// IsGroupCategoryVisible while search results are shown.
        /// </summary>
        protected ListView GetGroupedList()
        {
            var listView = new CustomListView();
            listView.ItemTapped += async (sender, e) => { await ItemTapped(e); };
            listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ExpenseTypesGrouped");
            listView.SetBinding(VisualElement.IsVisibleProperty, "IsGroupCategoryVisible");
            listView.IsGroupingEnabled = true;
            listView.GroupHeaderTemplate = new DataTemplate(typeof(HeaderCell));
            listView.HasUnevenRows = true;
            var template = new DataTemplate(typeof(Sage.BelviVan.VelbeLix.View.Controls.TableCells.CategoryCellDE));
            listView.ItemTemplate = template;

            return listView;
        }

        protected ListView GetSearchList()
        {
            var itemsView = new CustomListView();

            itemsView.ItemTapped += async (sender, e) =>
            {
                await ItemTapped(e);
                // Clears the selection after the tap is handled, so the same result row can be
                // tapped again.
                itemsView.SelectedItem = null;
            };

            itemsView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ExpenseTypeSearchedList");
            itemsView.SetBinding(VisualElement.IsVisibleProperty, "IsSearchCategoryVisible");
            itemsView.HasUnevenRows = false;
            // HasUnevenRows is false here, so these fixed heights set the height of every result
            // row.
            itemsView.RowHeight = Device.OnPlatform(iOS: 55, Android: 64, WinPhone: 64);
            var template = new DataTemplate(typeof(CategoryCellDE));
            itemsView.ItemTemplate = template;

            return itemsView;
        }

        /// <summary>
        /// The tap lock keeps quick repeated taps from raising the event and popping the page more
        /// than once. The lock is released only after PopAsync completes.
        /// </summary>
        protected async Task ItemTapped(ItemTappedEventArgs args)
        {
            if (!this.AcquireTapLock())
            {
                return;
            }

            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            var handler = CategorySelectedEvent;

            if (handler != null)
            {
                handler(this, args);
            }

            await Navigation.PopAsync();
            this.ReleaseTapLock();
        }

        #region Search Bar Events

        private void AddSearchBar(StackLayout layout)
        {
            _searchBar = new CustomSearchBar
            {
                Placeholder = Catalog.GetString("Search"),
                BackgroundColor = Color.White
            };

            _searchBar.SetBinding(VisualElement.IsVisibleProperty, "IsSearchable");

            layout.Children.Add(_searchBar);
            // Every text change filters the list again, one keystroke at a time.
            _searchBar.TextChanged += (sender, e) =>
            {
                SearchItems(_searchBar.Text);
            };
        }

        /// <summary>
        /// Matching ignores case on DisplayName and uses the string form of Nominal, with results
        /// ordered by Name. For example, "41" matches a DisplayName containing "41" or a Nominal of
        /// 4100. An empty string goes back to the grouped view and reloads the categories through
        /// GetCategory.
        /// </summary>
        private void SearchItems(string searchText)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                _categoryViewModel.ExpenseTypeSearchedList = _categoryViewModel.ExpenseTypesList
                        .Where(x => x.DisplayName.ToLower().Contains(searchText.ToLower()) || x.Nominal.ToString().Contains(searchText.ToLower()))
                        .OrderBy(x => x.Name).ToList();

                // The bound flags and the direct IsVisible settings below are both changed so that
                // the layouts and their inner lists agree.
                _categoryViewModel.IsSearchCategoryVisible = true;
                _categoryViewModel.IsGroupCategoryVisible = false;

                if (_categoryViewModel.ExpenseTypeSearchedList.Count > 0)
                {
                    _emptyMessageLabel.IsVisible = false;
                    _categoryListLayout.IsVisible = false;
                    _categorysearchListLayout.IsVisible = true;
                }
                else
                {
                    // With no matches, every list is hidden and the label shows the NO_RESULT
                    // text.
                    _emptyMessageLabel.IsVisible = true;
                    _categoryViewModel.IsNoResult = Catalog.GetString("NO_RESULT");
                    _categoryViewModel.IsGroupCategoryVisible = false;

                    _categoryListLayout.IsVisible = false;
                    _categorysearchListLayout.IsVisible = false;
                    _categoryViewModel.IsSearchCategoryVisible = false;
                }
            }
            else
            {
                _categoryViewModel.IsGroupCategoryVisible = true;
                _categoryViewModel.IsSearchCategoryVisible = false;
                _emptyMessageLabel.IsVisible = false;
                _categoryListLayout.IsVisible = true;
                _categorysearchListLayout.IsVisible = false;

                _categoryViewModel.GetCategory();
            }
        }


        #endregion

        #region Empty Layout

        /// <summary>
        /// Closes any dialog open on the device before deciding between the list and the empty
        /// message.
        /// </summary>
        private void ShowOrHideList(bool hasData)
        {
            App.Instance.DeviceDetails.HideDialog();

            if (hasData)
            {
                _emptyMessageLabel.IsVisible = false;

                // if there is currrent a search happening then have to punt to the correct list
                if (!string.IsNullOrEmpty(_searchBar.Text) && _categorysearchListLayout.IsVisible)
                {
                    // we are searching
                    _categoryListLayout.IsVisible = false;
                }
                else
                {
                    _categoryListLayout.IsVisible = true;
                }
            }
            else
            {
                // With no expense types at all, both lists are hidden and the label shows the
                // empty-category message instead of the search no-result text.
                _emptyMessageLabel.IsVisible = true;
                _categoryListLayout.IsVisible = false;
                _categorysearchListLayout.IsVisible = false;
                _categoryViewModel.IsNoResult = Catalog.GetString("Category_emptymessage_label");
            }
        }

        #endregion

    }
}
