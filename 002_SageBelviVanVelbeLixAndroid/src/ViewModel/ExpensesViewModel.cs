using System;
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.ViewModel.Expenses.Extensions;
using Xamarin.Forms;
using Vernacular;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.Helpers;
using Task = System.Threading.Tasks.Task;
using ListFilterOption = Sage.BelviVan.VelbeLix.Support.Common.ExpenseFilterEnum;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class ExpensesViewModel : Notifier
    {
        #region Fields

        /// <summary>The model event handler.</summary>
        public EventHandler<EventArgs> SyncCompletedModelEvent;

        /// <summary>The create/edit event handler.</summary>
        public EventHandler<EventArgs> SyncCompletedCreateEditModelEvent;

        /// <summary>
        /// The _extension.
        /// </summary>
        private readonly Extension _extension = Extension.CreateExtension();

        /// <summary>
        /// The _expenses.
        /// </summary>
        private List<Expenditures> _lstexpenses;

        /// <summary>
        /// The _expenses.
        /// </summary>
        private Expenditures _expenses;

        /// <summary>
        /// The _is data available.
        /// </summary>
        private bool _isDataAvailable;

        /// <summary>
        /// The _is no result displayed.
        /// </summary>
        private string _isNoResult;

        /// <summary>
        /// The _is sales available.
        /// </summary>
        private bool _isExpenseAvailable;

        /// <summary>
        /// The _is searchable.
        /// </summary>
        private bool _isSearchable;

        /// <summary>
        /// The list of customers.
        /// </summary>
        private List<Contact> _lstContacts;

        /// <summary>
        /// The is view visible.
        /// </summary>
        private bool _isViewVisible;

        /// <summary>
        /// The is reference visible.
        /// </summary>
        private bool _isReferenceVisible;

        /// <summary>
        /// Title for TaxAmount1
        /// </summary>
        private string _taxAmount1Title;

        /// <summary>
        /// Title for TaxAmount2
        /// </summary>
        private string _taxAmount2Title;

        /// <summary>
        /// The _filter list.
        /// </summary>
        private List<Filter> _filterList;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpensesViewModel"/> class.
        /// </summary>
        public ExpensesViewModel()
        {
            // The extension reads ViewModel.Expenses and both sync handlers, so it needs this view
            // model before SyncMasterData runs.
            _extension.Attach(this);
        }

        #region Public Properties
        /// <summary>
        /// Gets or sets a value indicating whether this instance is expenses deleted from web.
        /// </summary>
        /// <value><c>true</c> if this instance is expenses deleted from web; otherwise, <c>false</c>.</value>
        public bool IsExpensesDeletedFromWeb { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [ignore date range setting].
        /// </summary>
        /// <value><c>true</c> if [ignore date range setting]; otherwise, <c>false</c>.</value>
        public bool IgnoreDateRangeSetting { get; set; }

        /// <summary>
        /// Gets or sets the expense filter.
        /// </summary>
        /// <value>The expense filter.</value>
        public ExpenseFilterEnum ExpenseFilter { get; set; }

        /// <summary>
        /// Gets or sets the expenses.
        /// </summary>
        /// <value>
        /// The expenses.
        /// </value>
        public List<Expenditures> TotalExpenses { get; set; }

        /// <summary>
        /// Gets or sets the search filter.
        /// </summary>
        /// <value>The search filter.</value>
        public Filter SearchFilter { get; set; }

        /// <summary>
        /// Gets or sets the contacts.
        /// </summary>
        /// <value>
        /// The contacts.
        /// </value>
        public List<Contact> TotalContacts { get; set; }

        /// <summary>
        /// Gets or sets the sales.
        /// </summary>
        /// <value>
        /// The sales.
        /// </value>
        public List<Expenditures> LstExpenses
        {
            get
            {
                return _lstexpenses;
            }

            // Raises PropertyChanged on every set, even for the same list, so reassigning forces
            // bound views to refresh.
            set
            {
                _lstexpenses = value;
                OnPropertyChanged("LstExpenses");
            } 
        }
        
        /// <summary>
        /// Gets or sets the sales.
        /// </summary>
        /// <value>
        /// The sales.
        /// </value>
        public Expenditures Expenses
        {
            get
            {
                return _expenses;
            }

            // Raises no PropertyChanged. The tax titles are recomputed from this value each time
            // they are read.
            set
            {
                if (Equals(_expenses, value))
                {
                    return;
                }

                _expenses = value;
            } 
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is data available.
        /// </summary>
        /// <value><c>true</c> if this instance is data available; otherwise, <c>false</c>.</value>
        public bool IsDataAvailable
        {
            get
            {
                return _isDataAvailable;
            }

            set
            {
                if (_isDataAvailable == value) 
                {
                    return;
                }

                _isDataAvailable = value;
                OnPropertyChanged("IsDataAvailable");
            } 
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is busy.
        /// </summary>
        /// <value><c>true</c> if this instance is busy; otherwise, <c>false</c>.</value>
        public bool IsBusy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is no result displayed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is no result displayed; otherwise, <c>false</c>.
        /// </value>
        public string IsNoResult
        {
            get
            {
                return _isNoResult;
            }

            set
            {
                if (_isNoResult == value)
                {
                    return;
                }

                _isNoResult = value;
                OnPropertyChanged("IsNoResult");
            } 
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expense available.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is expense available; otherwise, <c>false</c>.
        /// </value>
        public bool IsExpenseAvailable
        {
            get
            {
                return _isExpenseAvailable;
            }

            set
            {
                if (_isExpenseAvailable == value)
                {
                    return;
                }

                _isExpenseAvailable = value;
                OnPropertyChanged("IsExpenseAvailable");
            } 
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is searchable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is searchable; otherwise, <c>false</c>.
        /// </value>
        public bool IsSearchable
        {
            get
            {
                return _isSearchable;
            }

            set
            {
                if (_isSearchable == value)
                {
                    return;
                }

                _isSearchable = value;
                OnPropertyChanged("IsSearchable");
            } 
        }

        /// <summary>
        /// Gets or sets the list of customers.
        /// </summary>
        /// <value>
        /// The list of customers.
        /// </value>
        public List<Contact> LstContacts
        {
            get
            {
                return _lstContacts;
            }

            set
            {
                // Compared by reference. A different list with the same contacts still notifies.
                if (_lstContacts == value) 
                {
                    return;
                } 

                _lstContacts = value;
                OnPropertyChanged("LstContacts");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is view visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is view visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsViewVisible
        {
            get
            {
                return _isViewVisible;
            }

            set
            {
                if (_isViewVisible == value)
                {
                    return;
                }

                _isViewVisible = value;
                OnPropertyChanged("IsViewVisible");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is reference visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is reference visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsReferenceVisible
        {
            get
            {
                return _isReferenceVisible;
            }

            set
            {
                if (_isReferenceVisible == value)
                {
                    return;
                }

                _isReferenceVisible = value;
                OnPropertyChanged("IsReferenceVisible");
            }
        }

        /// <summary>
        /// Gets or sets the creation date time.
        /// </summary>
        /// <value>The creation date time.</value>
        public DateTime CreationDateTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is create edit clicked.
        /// </summary>
        /// <value><c>true</c> if this instance is create edit clicked; otherwise, <c>false</c>.</value>
        public bool IsCreateEditClicked { get; set; }

        /// <summary>
        /// Gets or sets the tax amount 1 title.
        /// </summary>
        /// <value>The tax amount 1 title.</value>
        public string TaxAmount1Title
        {
            get
            {
                // Always recomputed from Expenses, so Expenses must be set before this is read.
                return _taxAmount1Title = GetTaxAmountLabel();
            }

            set
            {
                if (_taxAmount1Title == value)
                {
                    return;
                }

                _taxAmount1Title = value;
                OnPropertyChanged("TaxAmount1Title");
            }
        }

        /// <summary>
        /// Gets or sets the tax amount 2 title.
        /// </summary>
        /// <value>The tax amount 2 title.</value>
        public string TaxAmount2Title
        {
            get
            {
                return _taxAmount2Title = GetTaxAmountLabel(true);
            }

            set
            {
                if (_taxAmount2Title == value)
                {
                    return;
                }

                _taxAmount2Title = value;
                OnPropertyChanged("TaxAmount2Title");
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Gets the list of contacts, both Customers and Suppliers from the database.
        /// </summary>
        private async void GetContactList()
        {
            // The query runs on the thread pool. With GetAllContacts off, only suppliers are
            // listed.
            this.TotalContacts = await Task.Run(() => (App.Instance.CultureSettings.GetAllContacts)
                ? ContactDataAccess.GetContactForList(null).ToList()
                : ContactDataAccess.GetContactBycontactTypeId((int)ContactTypeEnum.Supplier).ToList());

            // LstContacts and TotalContacts share one list instance.
            this.LstContacts = this.TotalContacts;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns>custom sales list.</returns>
        private async Task GetData()
        {
            // TotalExpenses keeps the full query result, and LstExpenses starts as the same list.
            TotalExpenses = await Task.Run(GetQueryData);
            LstExpenses = TotalExpenses;
        }

        /// <summary>
        /// Gets the tax amount label.
        /// </summary>
        /// <param name="isProvincial">if set to <c>true</c> [is provincial].</param>
        /// <returns>The tax name.</returns>
        private string GetTaxAmountLabel(bool isProvincial = false)
        {
            // A non-empty TaxProfileId must be a decimal integer, or int.Parse throws.
            // isProvincial picks the second tax name.
            return !string.IsNullOrEmpty(Expenses.TaxProfileId) ? TaxProfiles.GetTaxNameByTaxProfileId(int.Parse(Expenses.TaxProfileId), isProvincial) : string.Empty;
        }
        #endregion

        /// <summary>
        /// Gets the contacts.
        /// </summary>
        public void GetContacts()
        {
            // Returns before the contacts are loaded. LstContacts raises PropertyChanged when they
            // arrive.
            GetContactList();
        }

        /// <summary>
        /// Gets the contact.
        /// </summary>
        /// <param name="contactId">The contact id.</param>
        /// <returns>Returns Contact object</returns>
        public Contact GetContact(int contactId)
        {
            return ContactDataAccess.GetContact(contactId);
        }

        /// <summary>
        /// Gets the tax profile.
        /// </summary>
        /// <returns>The tax profile.</returns>
        /// <param name="profileId">Profile identifier.</param>
        public TaxProfiles GetTaxProfile(int profileId)
        {
           return TaxProfileDataAccess.GetTaxProfiles(profileId);
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        public void GetExpenditures()
        {
            // Whenever filter is reset, set the expense filter to All.
            ExpenseFilter = ExpenseFilterEnum.All;

            // This is for Status and Search Button Click
            GetExpenditures(SearchFilter); 
        }

        /// <summary>
        /// Gets the customers.
        /// </summary>  
        /// <param name="expenseFilter">The expense Filter.</param>
        /// <returns>
        /// custom sales list.
        /// </returns>
        public Task GetExpenditures(Filter expenseFilter)
        {
            // A saved filter state supplies the date range for All. Without one, the range spans
            // the stored expenditures.
            Filter oldfilter = App.Instance.PreviousExpenseFilterState;
            // expenseFilter must not be null. Ids other than All and DateRange leave ExpenseFilter
            // as it was.
            switch (expenseFilter.Id)
            {
                case (int)ListFilterOption.All:
                    {
                        ExpenseFilter = ExpenseFilterEnum.All;
                        IgnoreDateRangeSetting = false;

                        // Writes to SearchFilter, not to expenseFilter. The two are the same
                        // object only when called from GetExpenditures().
                        SearchFilter.DateRange = oldfilter != null ? oldfilter.DateRange : ExpenditureDataAccess.GetStartAndEndDateExpenditures();
                        break;
                    }

                case (int)ListFilterOption.DateRange:
                    {
                        ExpenseFilter = ExpenseFilterEnum.DateRange;
                        IgnoreDateRangeSetting = false;
                        break;
                    }
            }

            //// This is to set the date as ALL if Date Range was cancelled.
            if (expenseFilter.DateRange != null && expenseFilter.DateRange.IsCancel)
            {
                // The cancelled range itself stays in place. IgnoreDateRangeSetting is unchanged,
                // so GetQueryData may still filter by date.
                ExpenseFilter = ExpenseFilterEnum.All;
            }

            return GetData(); 
        }

        /// <summary>
        /// Shows the empty data message.
        /// </summary>
        public void ShowEmptyDataMessage()
        {
            var iOS = Catalog.GetString("ADD_EXPENSE_IOS");
            var droid = IsNoResult = Catalog.GetString("ADD_EXPENSE_Andr");
            var wp = IsNoResult = Catalog.GetString("ADD_EXPENSE_Win");

            // Device.OnPlatform picks the iOS, Android or Windows Phone string for the running
            // platform.
            IsNoResult = Device.OnPlatform(iOS, droid, wp);
            // Marks the list as loaded but empty.
            IsDataAvailable = true;
            IsExpenseAvailable = false;
        }

        /// <summary>
        /// Gets the expenditures.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Returns Expenditure object</returns>
        public Expenditures GetExpenditures(int id)
        {
            var expenditure = ExpenditureDataAccess.GetExpenditures(id);
            // A missing expenditure or an empty reference hides the reference.
            _isReferenceVisible = !string.IsNullOrEmpty(expenditure?.Reference);
            return expenditure;
        }

        /// <summary>
        /// Executes the refresh command.
        /// </summary>
        public async override void ExecuteRefreshCommand()
        {
            // The expense and contact syncs run concurrently. The list reloads only after both
            // have finished.
            await
                Task.WhenAll(
                    SyncDataOnce(EntitiesSyncHelper.SyncEntity<Expenditures>()),
                    EntitiesSyncHelper.SyncEntity<Contact>());

            await GetData();
        }

        #region Api Calls
 
        /// <summary>
        /// This will sync only one model
        /// </summary>
        public async void SyncExpenses()
        {
            // Not awaitable by callers, so they cannot tell when this sync finishes.
            await EntitiesSyncHelper.SyncEntity<Expenditures>(false, false);
        }

        /// <summary>
        /// Sync all the expenses data
        /// </summary>
        /// <returns>Noting</returns>
        public async Task SyncMasterData()
        {
            // Each country decides which master entities are synced.
            await _extension.SyncMasterData();
        }

        #endregion
        #region Databases CRUD

        /// <summary>
        /// Gets the filter.
        /// </summary>
        /// <value>The filter.</value>
        public List<Filter> FilterList
        {
            get
            {
                return _filterList;
            } 

            set
            {
                _filterList = value;
                OnPropertyChanged("FilterList");
            }
        }

        /// <summary>
        /// Initializes the variables
        /// </summary>
        public void GetFilter()
        {
            FilterList = InitializeFilter();
            _filterList = FilterList;
            // InitializeFilter always builds exactly one All filter, so Single cannot throw here.
            FilterList[FilterList.IndexOf(FilterList.Single(x => x.Id == (int)ListFilterOption.All))].IsVisible = true;
        }

        #endregion

        /// <summary>
        /// Initializes the filter.
        /// </summary>
        /// <returns>
        /// Filter List
        /// </returns>
        public List<Filter> InitializeFilter()
        {
            // Read before SearchFilter, which must not be null. Only its DateRange is null-guarded
            // below.
            var expenditureDate = ExpenditureDataAccess.GetStartAndEndDateExpenditures();

            return new List<Filter>
            {
                new Filter
                {
                    Id = (int)ListFilterOption.All,
                    Name = Catalog.GetString("Filter_Option_All"),            
                    FilterType = FilterTypeEnum.Expenditure,
                    FilterGroup = FilterGroupEnum.Status
                },

                new Filter
                {
                    Id = (int)ListFilterOption.DateRange,
                    Name = Catalog.GetString("Filter_Expences_Option_DateRange"),
                    HasHeader = true,
                    HasDetails = true,
                    HeaderTitle = Device.OnPlatform(Catalog.GetString("Filter_DateRange_Title_IOS"), Catalog.GetString("Filter_DateRange_Title_Andr"), null), 
                    IsDateRange = true,
                    DateRange = new DateRange
                    {
                        DateFrom = SearchFilter.DateRange?.DateFrom ?? expenditureDate.DateFrom ?? DateTime.Now.Date.AddDays(-30),
                        DateTo = SearchFilter.DateRange?.DateTo ?? expenditureDate.DateTo ?? DateTime.Now.Date
                    },
                    FilterType = FilterTypeEnum.Expenditure,
                    FilterGroup = FilterGroupEnum.DateRange
                }
            };
        }

        /// <summary>
        /// Gets the query data.
        /// </summary>
        /// <returns>the query data</returns>
        private List<Expenditures> GetQueryData()
        {
            // Null bounds are passed only when IgnoreDateRangeSetting is true. Otherwise
            // SearchFilter.DateRange must be set.
            return ExpenditureDataAccess.GetExpendituresByFilterForList(IgnoreDateRangeSetting ? null : SearchFilter.DateRange.DateFrom, IgnoreDateRangeSetting ? null : SearchFilter.DateRange.DateTo, ExpenseFilter);
        }
    }
}
