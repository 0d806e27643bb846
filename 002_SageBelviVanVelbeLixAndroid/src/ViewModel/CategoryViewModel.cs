/*
 * View model whose property setters raise change notifications through the base Notifier so bound
 * views refresh. Category loading and syncing are forwarded to an extension object that the
 * constructor attaches to this instance. GetGroupedExpenseList turns the flat ExpenseTypesList
 * into groups keyed by ledger account type name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.View.Base;
using Sage.BelviVan.VelbeLix.ViewModel.Categories.Extensions;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class CategoryViewModel : Notifier
    {
        private List<LedgerAccount> _categoryList;
        private ObservableCollection<GroupPage<string, ExpenseTypes>> _expenseTypesGrouped;
        private List<ExpenseTypes> _expenseTypeSearchedList;
        private bool _isSearchable;
        private bool _isSearchCategoryVisible;
        private bool _isGroupCategoryVisible;
        /// <summary>
        /// One extension per view model. The constructor attaches this instance to it before any
        /// public method can forward calls to it.
        /// </summary>
        private readonly Extension _extension = Extension.CreateExtension();
        private string _isNoResult;

        public CategoryViewModel()
        {
            _extension.Attach(this);
        }

        public List<LedgerAccount> CategoryList
        {
            get { return _categoryList; }
            set
            {
                _categoryList = value;
                OnPropertyChanged("CategoryList");
            }
        }

        public LedgerAccount Category { get; set; }

        public ObservableCollection<GroupPage<string, ExpenseTypes>> ExpenseTypesGrouped
        {
            get { return _expenseTypesGrouped; }
            set
            {
                _expenseTypesGrouped = value;
                OnPropertyChanged("ExpenseTypesGrouped");
            }
        }

        /// <summary>
        /// Auto-property with no change notification, so setting it does not refresh the view. The
        /// list is only read when GetGroupedExpenseList is called.
        /// </summary>
        public List<ExpenseTypes> ExpenseTypesList { get; set; }

        public List<ExpenseTypes> ExpenseTypeSearchedList
        {
            get { return _expenseTypeSearchedList; }
            set
            {
                _expenseTypeSearchedList = value;
                OnPropertyChanged("ExpenseTypeSearchedList");
            }
        }

        public bool IsSearchable
        {
            get { return _isSearchable; }
            set
            {
                // Of the setters here, only this one skips the notification when the value is
                // unchanged. The others notify even when given an equal value.
                if (_isSearchable == value) return;
                _isSearchable = value;
                OnPropertyChanged("IsSearchable");
            }
        }

        public bool IsSearchCategoryVisible
        {
            get { return _isSearchCategoryVisible; }
            set
            {
                _isSearchCategoryVisible = value;
                OnPropertyChanged("IsSearchCategoryVisible");
            }
        }

        public bool IsGroupCategoryVisible
        {
            get { return _isGroupCategoryVisible; }
            set
            {
                _isGroupCategoryVisible = value;
                OnPropertyChanged("IsGroupCategoryVisible");
            }
        }

        public string IsNoResult
        {
            get { return _isNoResult; }
            set
            {
                _isNoResult = value;
                OnPropertyChanged("IsNoResult");
            }
        }

        public void GetCategory()
        {
            _extension.GetCategory();
        }

        /// <summary>
        /// Being async void, this returns no task, so callers cannot await the sync or observe its
        /// completion.
        /// </summary>
        public async void SyncCategory()
        {
            await _extension.SyncCategory();
        }

        //Group Categories
        public ObservableCollection<GroupPage<string, ExpenseTypes>> GetGroupedExpenseList()
        {
            // A null or empty list yields null rather than an empty collection, so callers must
            // handle null.
            if (ExpenseTypesList != null && ExpenseTypesList.Count > 0)
            {
                // Sorting before grouping makes the groups come out in alphabetical order, since
                // GroupBy keeps first-occurrence order. For example, names Travel, Fuel, Travel
                // give Fuel (1 item) then Travel (2 items). Every entry needs a non-null
                // LedgerAccountType.
                var expenseTypesGrouped = ExpenseTypesList.OrderBy(expenseTypes => expenseTypes.LedgerAccountType.Name)
                    .GroupBy(
                        expenseTypes => expenseTypes.LedgerAccountType.Name,
                        expenseTypes => expenseTypes);

                // Each group becomes a page whose key, the type name, serves as its header.
                var grouped = expenseTypesGrouped.Select(
                    expenseTypeGroup => new GroupPage<string, ExpenseTypes>(expenseTypeGroup.Key, expenseTypeGroup));

                return new ObservableCollection<GroupPage<string, ExpenseTypes>>(grouped);
            }
            return null;
        }
    }
}
