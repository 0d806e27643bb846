namespace Sage.BelviVan.VelbeLix.View.Expenses
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BDL.Helpers;

    using BDL.Data.Tables;

    using BDL.Model;
    using BDL.Model.Contacts;
    using BDL.Model.Expenditures;


    using Sage.BelviVan.VelbeLix.Helpers;

    using Managers;

    using Support.Common;
    using Support.DependencyService;
    using Support.Managers;
    using ViewModel;

    using Vernacular;

    using Xamarin.Forms;


    using ExpenseTypes = BDL.Model.Expenditures.ExpenseTypes;
    using Sage.BelviVan.VelbeLix.View.Controls.TableCells;
    using Sage.BelviVan.VelbeLix.Controls;

    #endregion

    public partial class ExpensesCreateEdit : CreateEditPage, ITapLock
    {
        private bool _isExpensetypeValid;

        private bool _isCategoryValid;

        private bool _isPaymentMethodValid;

        private bool _vatAmountValid;

        private bool _descriptionValid;

        private bool _irpfPercentValid;

        private bool _deductionPercentValid;

        private bool _supplierNameValid;

        private Picker _vatPicker;

        private Picker _expenseTypePicker;

        private Picker _paymentMethodPicker;

        private Picker _bankAccountPicker;

        private Entry _vatAmountEntry = new Entry();

        private Label _labelVatRate;

        private Label _lblexpenseTypes;

        private Label _totalLabel;

        private Label _categoryValue;

        private Label _irpfPercentLabel;

        private Label _deductionPercentLabel;

        private Label _netTotalValue;

        private Label _vatTotalValue;

        private Label _grossTotalValue;

        private Entry _descEntry;

        private Entry _totalEntry;

        private Entry _irpfPercentEntry;

        private Entry _deductionPercentEntry;

        private bool _isSaving;

        private double _deviceWidth;

        private ExpensesSaved _expensesSaveDelegate;
        
        private ExpensesDeleted _expensesDeleteDelegate;

        private readonly ExpensesViewModel _expensesViewModel;

        private ExpensesCancel _expensescancelDelegate;

        private bool _totalValid;

        private bool _isformValid;

        private PaymentMethods _paymethod;

        private IReadOnlyList<TaxRate> _taxrate;

        private IReadOnlyList<ExpenseTypes> _expenseTypes;

        private IReadOnlyList<ExpenseMethods> _expensemethods;

        private IReadOnlyList<BankAccounts> _bankAccounts;
        
        private IReadOnlyList<LedgerAccount> _ledgerAccount;

        private IReadOnlyList<PaymentMethods> _paymentMethods;

        private string _totalValue;

        private string _irpfPercentValue;

        private string _deductionPercentValue;

        private ListView _contactListView;

        private bool _isContactCreated;

        private readonly IDeviceDetails _deviceDetails;

        private double _width;

        private StackLayout _addEditExpenseFormLayout;

        private StackLayout _bankAccount = new StackLayout();

        private StackLayout _bankSeparator = new StackLayout();

        private bool _isInitialLoad;

        private AutoCapsEntry _expenseDescription;

        private AutoCapsEntry _referenceEntry;

        private const string NumericFormatString = "F";

        private Contact _contact;

        private ContactViewModel _contactViewModel;

        private const string NoVATLabel = "No VAT";

#if OTHER_APP_VERSION // Contact is built from its other copy, in View/Expenses/ExpensesCreateEdit.VatAndSupplier.cs
        private Sage.BelviVan.VelbeLix.BDL.Model.Contacts.Contact Contact { get; set; }
#endif

        public ExpensesCreateEdit(ExpensesViewModel viewmodel)
        {
            DependencyService.Get<IDeviceDetails>().showDialog();
            _expensesViewModel = viewmodel;
            _expensesViewModel.Expenses = ExpenditureDataAccess.GetExpenditures(_expensesViewModel.Expenses.Id);
            _expensesViewModel.Expenses.IsDirty = !_expensesViewModel.IsExpensesDeletedFromWeb;
            _totalValid = true;

            if (App.Country == CountryEnum.ES && _expensesViewModel.Expenses.IrpfPercent > 0)
            {
                _irpfPercentValid = true;
            }

            _deviceDetails = DependencyService.Get<IDeviceDetails>();
            Title = Catalog.GetString("EditExpense");
            InitializeMasterData();
            if (viewmodel.Expenses.BankAccount.LedgerAccount == null)
            {
                viewmodel.Expenses.BankAccount.LedgerAccount = new LedgerAccount();
            }
            
            InitializePage();

            AddToolBarItems();
        }

        public ExpensesCreateEdit()
        {
            DependencyService.Get<IDeviceDetails>().showDialog();
            IsNewExpense = true;
            Title = Catalog.GetString("addexpense");
            NavigationPage.SetBackButtonTitle(this, Catalog.GetString("BackButton_Title"));
            _deviceDetails = DependencyService.Get<IDeviceDetails>();
            _expensesViewModel = new ExpensesViewModel
            {
                Expenses = new Expenditures
                {
                    ExpensesIncludesTax = (App.Country == CountryEnum.FR), 
                    TaxRate = new TaxRate(), 
                    Destination = new ExpenseTypes(), 
                    PaymentMethod = new ExpenseMethods(), 
                    BankAccount = new BankAccounts(), 
                    Contact = new Contact(),
                    LedgerAccountUs = new LedgerAccount(),
                    DeductionPercent = -1
                }
            };

            _expensesViewModel.Expenses.Date = CultureUtilities.FormatCurrentDate(DateTime.Today);

            // load the master data before populating page
            InitializeMasterData();
            InitializePage();

            // Default the tax rate to No VAT.
            if (App.Country == CountryEnum.GB || App.Country == CountryEnum.US)
            {
                _expensesViewModel.Expenses.TaxRate = _taxrate.FirstOrDefault(t => t.Name == NoVATLabel);
            }

            AddToolBarItems();
        }

        public TapLock TapLock { get; set; }

        private bool IsNewExpense { get; set; }

        private bool IsExistingExpense
        {
            get
            {
                return !IsNewExpense;
            }
        }

        public void SetExpensesDeleteDelegate(ExpensesDeleted expensesDeleteDelegate)
        {
            _expensesDeleteDelegate = expensesDeleteDelegate;
        }

        public void SetExpensesSaveDelegate(ExpensesSaved expensesSavedDelegate)
        {
            _expensesSaveDelegate = expensesSavedDelegate;
        }

        public void SetExpensesCancelDelegate(ExpensesCancel expensesCancelDelegate)
        {
            _expensescancelDelegate = expensesCancelDelegate;
        }

        protected override void BuildView(StackLayout layout)
        {
            layout.Children.Clear();

            layout.BackgroundColor = BrandingManager.White();

            _deviceWidth = App.Instance.DeviceDetails.ScreenWidth();

            _addEditExpenseFormLayout = new StackLayout { IsVisible = true };
            switch (App.Country)
            {
                case CountryEnum.GB:
                    BuildUKExpenseForm(_addEditExpenseFormLayout, layout);
                    break;
                case CountryEnum.US:
                    BuildUSExtraExpenseForm(_addEditExpenseFormLayout, layout);
                    break;
                case CountryEnum.DE:
                    BuildDEExpenseForm(_addEditExpenseFormLayout, layout);
                    break;
                case CountryEnum.ES:
                    BuildESExpenseForm(_addEditExpenseFormLayout, layout);
                    break;
                case CountryEnum.FR:
                    BuildFRExpenseForm(_addEditExpenseFormLayout, layout);
                    break;
            }

            layout.Children.Add(_addEditExpenseFormLayout);

            if (IsExistingExpense)
            {
                // the delete button is only added on iOS
                Device.OnPlatform(() =>
                {
                    var deleteButton = new Button
                    {
                        Text = "  " + Catalog.GetString("DeleteExpenseButton"), 
                        TextColor = BrandingManager.Red(), 
                        FontSize = Font.SystemFontOfSize(17d).FontSize, 
                        FontAttributes = FontAttributes.Bold, 
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    };

#if OTHER_APP_VERSION // GetDeleteConfirmation (View/Expenses/ExpensesCreateEdit.TaxCalculationAndSave.cs) calls members that exist nowhere in the tree; OnDelete in View/Expenses/ExpensesCreateEdit.EventHandlers.cs is built in its place
                    deleteButton.Clicked += (sender, e) => GetDeleteConfirmation(_expensesViewModel.Expenses);
#else
                    deleteButton.Clicked += (sender, e) => OnDelete();
#endif
                    deleteButton.SetBinding(IsVisibleProperty, "IsViewVisible");
                    layout.Children.Add(deleteButton);
                }, null, null, null);

                IsFormValid();
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
#if OTHER_APP_VERSION // OnAppearing: this body calls classes that exist nowhere in the tree (MasterDetailPageNavigationRequestedEventArgs, MoneyJson, DinoSerializationHelper, ILocalizeService, ApplicationSettingsDataAccess); InitializeView in View/Expenses/ExpensesCreateEdit.TaxCalculationAndSave.cs is built in its place
            IsEditVisible = true;
            MessagingCenter.Send(new MasterDetailPageNavigationRequestedEventArgs(false), "ToggleNavigation");

            // Enable Sync to happen; this happens when the user creates a contact while recording an expense; using MessageCenter we receive the Notification
            // of a new Contact created.
            MessagingCenter.Subscribe<ContactCellWithGrouping, string>(this, "ContactId", async (sender, contactUuid) =>
            {
               await CreateContactInUI();
            });

            if (!_isInitialLoad)
            {
                _isInitialLoad = true;
                return;
            }

            _contactViewModel.SyncCompletedEvent += SyncContactCellCompletedEvent;

            if (App.DataCreatedOnLaunch)
            {
                App.DataCreatedOnLaunch = false;
                _deviceDetails.showDialog();
            }

            if (_expensesViewModel.VendorCreationCompleted)
            {
                _deviceDetails.showDialog();
                _expensesViewModel.VendorCreationCompleted = false;
            }

            if (_expensesViewModel.IsLedgerCreationCompleted)
            {
                _deviceDetails.showDialog();
            }

            if (_expensesViewModel.PaymentMethodCreationCompleted)
            {
                _deviceDetails.showDialog();
            }

            if (!IsNewExpense)
            {
                if (LedgerAccountDataAccess.IsLedgerCreationCompleted) 
                {
                    LedgerAccountDataAccess.IsLedgerCreationCompleted = false;
                }    

                if (_expensesViewModel.Expenses.Money == null)
                {
                    _expensesViewModel.Expenses.Money = new MoneyJson();
                }

                if (_expensesViewModel.IsExpensesDeletedFromWeb)
                {
                    _deviceDetails.HideDialog();
                    await DisplayAlert(string.Empty, Catalog.GetString("expensesDeletedMessage"), Catalog.GetString("OKButton"));
                    _expensesDeleteDelegate();
                    return;
                }
                
                _expensesViewModel.Expenses = ExpenditureDataAccess.GetExpenditures(_expensesViewModel.Expenses.Id);

                if (!_expensesViewModel.Expenses.IsDirty)
                {
                    // check whether the expense was marked for deletion AFTER a connection was re-established
                    _expensesDeleteDelegate();
                    return;
                }

                try
                {
                    _isInitialLoad = true;

                    switch (App.Country)
                    {
                        case CountryEnum.GB:
                            BuildView(_addEditExpenseFormLayout);
                            break;
                        case CountryEnum.US:
                            BuildViewForUSCountry();
                            break;
                        case CountryEnum.DE:
                            BindDEEmployee();
                            SetContent();
                            break;
                        case CountryEnum.ES:
                            BindESSupplier();
                            Content = new ScrollView { Content = ContentView };
                            break;
                        case CountryEnum.FR:
                            Content = new ScrollView { Content = ContentView };
                            break;
                    }

                    if (_expensesViewModel.Expenses.BankAccount != null)
                    {
                        var paymentDate = DinoSerializationHelper.FormatSageDate(_expensesViewModel.Expenses.BankAccount.PaymentDate);
                        PaymentDate.Text = Xamarin.Forms.DependencyService.Get<ILocalizeService>().FormatDate(paymentDate.Date.Date);
                    }

                    InitializeMasterData();
                }
                catch (Exception exception)
                {
                    ShowIssueReport(IssueReportType.Error, "Expense_CreateEdit_BindExpenseDetails", exception, "Expense creation form Error");
                    _deviceDetails.HideDialog();
                    await DisplayAlert(string.Empty, Catalog.GetString("DefaultExceptionMessage"), Catalog.GetString("OKButton"));
                    _expensesDeleteDelegate();
                    return;
                }
            }
            else
            {
                if (ContactDataAccess.IsContactCreationCompleted)
                {
                    _deviceDetails.showDialog();
                    _contactViewModel.SyncCompletedEvent -= SyncContactCellCompletedEvent;
                }
            }

            SetContent();

            if (!(Contact == null)) return;

            VendorCell.SetValueText(Catalog.GetString("Vendor_Placeholder"));

            var boolVal = bool.Parse(ApplicationSettingsDataAccess.Get(ApplicationSettingsConstants.IsSyncingEnabled));
            if (boolVal)
            {
                _deviceDetails.showDialog();
            }
#else
            InitializeView();
#endif
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (ContactDataAccess.ContactListEvent != null)
            {
                ContactDataAccess.ContactListEvent -= ContactUpdated;
            }

            if (LedgerAccountDataAccess.ExpenseEditLedgerEventHandler != null)
            {
                LedgerAccountDataAccess.ExpenseEditLedgerEventHandler -= ExpenseUpdatedLedger;
            }

            if (_expensesViewModel.SyncCompletedCreateEditModelEvent != null)
            {
                _expensesViewModel.SyncCompletedCreateEditModelEvent -= SyncCompletedEvent;
            }

            MessagingCenter.Unsubscribe<ContactCellWithGrouping, string>(this, "ContactId");

            App.Instance.IsItemTapped = false;
            _expensesViewModel.IsCreateEditClicked = false;
        }

        private void ExpenseUpdatedLedger(object sender, EventArgs eventArgs)
        {
            _ledgerAccount = LedgerAccountDataAccess.GetLedgerAccountsForExpenditure();
        }

        private void SyncCompletedEvent(object sender, EventArgs eventArgs)
        {
            if (bool.Parse(sender.ToString()) && !HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
            }

            if (App.Country == CountryEnum.DE && !FinancialSettingsDataAccess.HasFinancialSettingSetup())
            {
                _deviceDetails.HideDialog();
                DisplayAlert(
                    string.Empty, 
                    Catalog.GetString("Expense_CreateEdit_SetUpFinancialInfoAlertMessage", "Set up Financial Information (Chart of Account, Type of Sales Tax)/You must set up your Financial and Tax information in the web application to create an expense. Sign in to BelviVan on your laptop or desktop and provide this information."),
                    Catalog.GetString("OKButton"));
            }

            InitializeMasterData();
            InitalizeView();
            _deviceDetails.HideDialog();
            if (_expensesViewModel.SyncCompletedCreateEditModelEvent != null)
            {
                _expensesViewModel.SyncCompletedCreateEditModelEvent -= SyncCompletedEvent;
            }
        }

        private void AddToolBarItems()
        {
#if OTHER_APP_VERSION // Cancel toolbar item: this handler calls classes that exist nowhere in the tree (MasterDetailPageNavigationRequestedEventArgs, ValidationHelper); OnPageTapped in View/Expenses/ExpensesCreateEdit.EventHandlers.cs is built in its place
            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("Cancel"), null, async () =>
            {
                MessagingCenter.Send(new MasterDetailPageNavigationRequestedEventArgs(true), "ToggleNavigation");
                if (_expensescancelDelegate != null)
                {
                    await _deviceDetails.showContactCreatedDialog();
                }

                if (ValidationHelper.HasChangedData(_expensesViewModel, this))
                {
                    bool isTransaction = CultureUtilities.TransactionDialogQuestion();
                    if ((isTransaction && _expensescancelDelegate != null) || !isTransaction)
                    {
                        _expensescancelDelegate();
                    }
                    else
                    {
                        _deviceDetails.HideDialog();
                    }
                }
                else
                {
                    _expensescancelDelegate();
                }
            }, 
#else
            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("Cancel"), null, () => OnPageTapped(this, EventArgs.Empty), 
#endif
            ToolbarItemOrder.Primary, 
            _toolBarCancelPriority));

            var saveButtonText = Device.OnPlatform(Catalog.GetString("SaveLabel_IOS"), Catalog.GetString("SaveLabel_Andr"), Catalog.GetString("SaveLabel_Win"));
#if OTHER_APP_VERSION // SaveExpenses (View/Expenses/ExpensesCreateEdit.ValidationAndTotal.cs) calls classes that exist nowhere in the tree; GetSaveConfirmation in View/Expenses/ExpensesCreateEdit.TaxCalculationAndSave.cs is built in its place
            var toolBarSave = new ToolbarItem(saveButtonText, null, SaveExpenses, ToolbarItemOrder.Primary, _toolBarSavePriority);
#else
            var toolBarSave = new ToolbarItem(saveButtonText, null, GetSaveConfirmation, ToolbarItemOrder.Primary, _toolBarSavePriority);
#endif
            ToolbarItems.Add(toolBarSave);
        }

        private void BuildUKExpenseForm(StackLayout layout, StackLayout mainLayout)
        {
            AddSupplierName(mainLayout, layout, SpacedSeperator());
            TotalExpense(layout);

            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                layout.Children.Add(ListSeparator());
            }
            else
            {
                layout.Children.Add(SpacedSeperator());
            }

            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                VatSwitch(layout);
                layout.Children.Add(ListSeparator());
                VatRate(layout);
                layout.Children.Add(ListSeparator());
                VatAmountEntry(layout);
                layout.Children.Add(SpacedSeperator());
            }

            ExpenseType(layout);
            if (AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.AccountsExtraUser)
            {
                _bankSeparator = ListSeparator();
                PaymentMethod(layout);
                layout.Children.Add(ListSeparator());
                BankAccount(layout);
                layout.Children.Add(_bankSeparator);
                BuildPaymentDateLayout(layout);
                AddReference(layout); 
            }
            else
            {
                BuildPaymentDateLayout(layout);
                layout.Children.Add(ListSeparator());
                BankAccount(layout);
                AddReference(layout);
            }
        }

        private void BuildUSExtraExpenseForm(StackLayout layout, StackLayout mainLayout)
        {
            AddSupplierName(mainLayout, layout, ListSeparator());
            ExpenseDetailsUSExtra(layout);
            layout.Children.Add(ListSeparator());
            TotalExpense(layout);
            layout.Children.Add(SpacedSeperator());
            if (IsNewExpense)
            {
                BankAccount(layout);
                layout.Children.Add(ListSeparator());
            }

            BuildPaymentDateLayout(layout);
            layout.Children.Add(ListSeparator());
            AddCategoryLayout(layout);
            layout.Children.Add(ListSeparator());
            AddReferenceUSExtra(layout);
            if (IsExistingExpense)
            {
                AddReadOnlyInfo(layout);
            }
        }

        private StackLayout CreateReadOnlyBase(string label, string value)
        {
            var labelValue = new Label
            {
                Text = Catalog.GetString(label), 
                HorizontalOptions = LayoutOptions.StartAndExpand, 
                YAlign = TextAlignment.Center, 
                FontSize = Font.SystemFontOfSize(18d).FontSize, 
                FontAttributes = FontAttributes.Bold
            };

            var bankValue = new Label
            {
                Text = value, 
                HorizontalOptions = LayoutOptions.EndAndExpand, 
                YAlign = TextAlignment.Center, 
                FontSize = Font.SystemFontOfSize(18d).FontSize
            };

            var vendor = new StackLayout { Orientation = StackOrientation.Horizontal };
            vendor.Children.Add(labelValue);
            vendor.Children.Add(bankValue);
            return vendor;
        }

        private StackLayout CreateReadOnlyVendorNameLayout()
        {
            var vendor = CreateReadOnlyBase("nameLabel", Contact?.DisplayName);
            vendor.Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(15, 25, 0), 10, Device.OnPlatform(0, 0, 0));
            return vendor;
        }

        private StackLayout CreateReadOnlyBankLayout()
        {
            var bank = string.Empty;
            if (_expensesViewModel.Expenses.BankAccount != null)
            {
                var bankAccount =
                    _bankAccounts.FirstOrDefault(s => s.Id == _expensesViewModel.Expenses.BankAccount.Id);
                bank = bankAccount?.AccountName;
            }

            var bankLayout = CreateReadOnlyBase("bankaccountLabel", bank);
            bankLayout.Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(0, 0, 0), 10, Device.OnPlatform(0, 0, 0));
            return bankLayout;
        }

        private void AddReadOnlyInfo(StackLayout layout)
        {
            var vendor = CreateReadOnlyVendorNameLayout();
            var bankAccount = CreateReadOnlyBankLayout();
            var readOnlyStackLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(120, 128, 128), 
                Orientation = StackOrientation.Vertical, 
                Children = { vendor, bankAccount }, 
                BackgroundColor = BrandingManager.LightGrey()
            };
            layout.Children.Add(readOnlyStackLayout);
        }

        private void BuildDEExpenseForm(StackLayout layout, StackLayout mainLayout)
        {
            AddSupplierName(mainLayout, layout, ListSeparator());
            ExpenseDescriptonDE(layout);
            layout.Children.Add(SpacedSeperator());
            AddCategoryLayout(layout);
            layout.Children.Add(ListSeparator());
            BankAccount(layout);
            layout.Children.Add(ListSeparator());
            BuildPaymentDateLayout(layout);
            layout.Children.Add(SpacedSeperator());
            TotalExpense(layout);
            layout.Children.Add(ListSeparator());
            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                VatSwitch(layout);
                layout.Children.Add(ListSeparator());
                VatRate(layout);
                layout.Children.Add(ListSeparator());
            }

            AddTotalLayout(layout);
        }
    }
}
