/*
 * Presents a create-or-edit form for one expense, built in code from Xamarin.Forms controls and
 * bound to an ExpensesViewModel whose Expenditures object every handler reads and writes. Both
 * constructors load bank accounts, payment methods and tax profiles before the page is
 * initialised, and BuildView lays out a paid-to contact search field, category, bank account,
 * payment method, date, tax location, tax code, total, subtotal and two tax amount rows. Picker
 * and entry handlers derive the subtotal and tax amounts from the total and the selected tax
 * code's percentages, then re-run IsFormValid. Save checks validity and connectivity, saves
 * through the model, reloads the record and reports its Id to an optional delegate before popping
 * the modal. Cancel puts back the snapshot taken on edit, Delete removes the record through the
 * model and ExpenditureDataAccess, and contact choices return from pushed pages through delegates
 * and events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.Support.Services;
using Sage.BelviVan.VelbeLix.Support.Services.Analytics;
using Sage.BelviVan.VelbeLix.Support.Services.Analytics.AdEvents;
using Sage.BelviVan.VelbeLix.View.Contacts;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.View.Controls.DataEntryControls;
using Sage.BelviVan.VelbeLix.View.Controls.TableCells;
using Sage.BelviVan.VelbeLix.View.Shared;
using Sage.BelviVan.VelbeLix.View.TaxProfile;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Expenses
{
    /// <summary>
    /// Implements ITapLock so handlers that push pages can call AcquireTapLock and return early
    /// when it fails, which keeps a second tap from pushing the same page twice while the first
    /// push is pending.
    /// </summary>
    public class ExpensesCreateEditCA : CreateEditPage, ITapLock
    {
        /// <summary>
        /// Callback signature for the caller; it receives the Id of the expense as re-read from
        /// ExpenditureDataAccess after a successful save.
        /// </summary>
        public delegate void ExpensesSaved(int expenseId);

        /// <summary>
        /// Callback run after both expenses.Delete and the local ExpenditureDataAccess delete
        /// succeed, just before the modal pops.
        /// </summary>
        public delegate void ExpensesDeleted();

        /// <summary>
        /// Callback run from the Cancel toolbar item after any edit snapshot has been put back,
        /// just before the modal pops.
        /// </summary>
        public delegate void ExpensesCancel();

        #region Class Variables

        /// <summary>
        /// True only when the parameterless constructor ran; it picks create-mode behaviour across
        /// the builders (placeholders, first tax code, hidden subtotal section) and the failure
        /// message used on save.
        /// </summary>
        private readonly bool _isCreate;
        /// <summary>
        /// Binding context of the page; handlers write straight into its Expenses object, and
        /// Cancel may replace Expenses with the restore snapshot, which the caller sees because in
        /// edit mode this is the caller's own view model.
        /// </summary>
        private readonly ExpensesViewModel _expensesViewModel;

        /// <summary>
        /// Master data loaded by InitializeMasterData and loaded again after sync. Pickers show
        /// names from these lists and map a selected name back with FirstOrDefault, so two entries
        /// with the same name always resolve to the first.
        /// </summary>
        private IReadOnlyList<BankAccounts> _paidFromBankAccounts;
        private IReadOnlyList<PaymentMethods> _paymentMethods;
        /// <summary>
        /// When this list is null or empty, tax location and tax code are not required: both
        /// IsValidTaxLocation and IsValidTaxCode return true.
        /// </summary>
        private IReadOnlyList<TaxProfiles> _taxProfiles;
        /// <summary>
        /// Tax codes of the current tax profile, kept in the same order as the tax code picker
        /// items, so picker index 0 matches element 0 in ResetTaxCodes.
        /// </summary>
        private IReadOnlyList<ProfileTaxCode> _profileTaxCodes;
        /// <summary>
        /// Screen width read once per construction; control widths are fractions of it, e.g. 0.42
        /// of a 400-unit width gives 168 for each amount entry.
        /// </summary>
        private double _deviceWidth;
        private IDeviceDetails _deviceDetails;

        /// <summary>
        /// Per-field validity flags recomputed together by IsFormValid; IsValidTaxCode reads
        /// _isTaxLocationValid, so that flag must be set before it.
        /// </summary>
        private bool _isCategoryValid;
        private bool _isPaidFromBankAccountValid;
        private bool _isPaymentMethodValid;
        private bool _isTaxLocationValid;
        private bool _isTaxCodeValid;

        private Picker _paymentMethodPicker;
        private Picker _paidFromBankAccountPicker;
        private Picker _taxCodesPicker;

        private Label _categoryVal;
        private Label _taxLocationLabelVal;
        private Label _taxAmount1Label;
        private Label _taxAmount2Label;

        private Entry _paidToContactNameEntry;
        private Entry _totalEntry;
        private Entry _subTotalVal;
        private Entry _taxAmount1Entry;
        private Entry _taxAmount2Entry;
        /// <summary>
        /// Set when a save starts and cleared only when Save returns null, so repeat taps on Save
        /// are ignored both while a save is in flight and after it has succeeded.
        /// </summary>
        private bool _isSaving;

        private StackLayout _salesTaxLayoutFinal;
        /// <summary>
        /// Created here so both fields are non-null before GetTaxAmount1Layout and
        /// GetTaxAmount2Layout replace them with the real rows; BuildSubTotalAndTaxes reads their
        /// visibility right after that.
        /// </summary>
        private StackLayout _taxAmount1LayoutFinal = new StackLayout();
        private StackLayout _taxAmount2LayoutFinal = new StackLayout();
        private StackLayout _subTotalAndTaxesLayout;
        private StackLayout _taxesLayout;
        private ExpensesSaved _expensesSaveDelegate;
        private ExpensesDeleted _expensesDeleteDelegate;
        private ExpensesCancel _expensesCancelDelegate;
        private bool _isformValid;
        private ListView _paidToContactListView;
        /// <summary>
        /// Set when a contact was chosen or created through a delegate or event;
        /// PaidToContactName_TextChanged then keeps the search list hidden for the name written
        /// into the entry. Cleared when the entry becomes empty.
        /// </summary>
        private bool _isContactCreated;
        /// <summary>
        /// Restore snapshot taken only by the edit constructor; it stays null in create mode, so
        /// Cancel has nothing to roll back there.
        /// </summary>
        private readonly Expenditures _tempExpenditures;
        private StackLayout _addEditExpenseFormLayout;
        /// <summary>
        /// True until the first OnAppearing, which is the only appearance that starts
        /// SyncMasterData.
        /// </summary>
        private bool _isInitialLoad;
        /// <summary>
        /// Contact last tapped in the search list; the deleted-contact alert handlers and the
        /// restore path act on it.
        /// </summary>
        private Contact _contact;
        private ContactViewModel _contactViewModel;
        #endregion

        #region Constructor
        /// <summary>
        /// Edit constructor: replaces the passed expense with a copy read from
        /// ExpenditureDataAccess by its Id, so editing starts from the stored record rather than
        /// the caller's object.
        /// </summary>
        public ExpensesCreateEditCA(ExpensesViewModel viewModel)
        {
            // Shows the busy dialog; it is hidden in SyncCompletedEvent after the master data sync
            // started by the first OnAppearing completes.
            Xamarin.Forms.DependencyService.Get<IDeviceDetails>().showDialog();
            Title = Catalog.GetString("EditExpense");
            NavigationPage.SetBackButtonTitle(this, Catalog.GetString("BackButton_Title"));
            _expensesViewModel = viewModel;
            _expensesViewModel.Expenses = ExpenditureDataAccess.GetExpenditures(_expensesViewModel.Expenses.Id);
            // Marks the expense dirty unless it was deleted on the web; SaveExpenses logs the
            // first-expense ad event only when IsDirty is false.
            _expensesViewModel.Expenses.IsDirty = !_expensesViewModel.IsExpensesDeletedFromWeb;
            // Snapshot taken after the reload and before any field can change, so Cancel restores
            // exactly the stored values.
            _tempExpenditures = _expensesViewModel.Expenses.GetRestoreData();
            ConstructorInit();
        }

        /// <summary>
        /// Create constructor: builds an empty expense whose tax rate, destination, payment method,
        /// bank account and contact objects are all allocated, so builders such as
        /// BuildPaidToContactNameField can read Contact.DisplayName without a null check.
        /// </summary>
        public ExpensesCreateEditCA()
        {
            Xamarin.Forms.DependencyService.Get<IDeviceDetails>().showDialog();
            Title = Catalog.GetString("addexpense");
            NavigationPage.SetBackButtonTitle(this, Catalog.GetString("BackButton_Title"));
            _isCreate = true;
            _expensesViewModel = new ExpensesViewModel
            {
                Expenses = new Expenditures()
                    {
                        TaxRate = new TaxRate(),
                        Destination = new ExpenseTypes(),
                        PaymentMethod = new ExpenseMethods(),
                        BankAccount = new BankAccounts(),
                        Contact = new Contact()
                    }
            };
            if (_isCreate)
            {
                // New expenses start at a zero total and today's date in the string form
                // CultureUtilities produces; InitializePage converts that back into
                // CreationDateTime for the date picker.
                _expensesViewModel.Expenses.Total = System.Convert.ToDecimal(0.00);
                _expensesViewModel.Expenses.Date = CultureUtilities.FormatCurrentDate(DateTime.Today);
            }
            ConstructorInit();
        }


        #endregion

        #region ITapLock implementation
        /// <summary>
        /// State used by the AcquireTapLock and ReleaseTapLock calls around navigations such as the
        /// category, tax location, contact list and Cancel handlers.
        /// </summary>
        public TapLock TapLock { get; set; }
        #endregion

        #region Set Delegates for Create Edit Expenses

        /// <summary>
        /// The three setters only store the delegates; each call site checks for null, so a caller
        /// that sets none still gets the page closed normally.
        /// </summary>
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
            _expensesCancelDelegate = expensesCancelDelegate;
        }
        #endregion

        /// <summary>
        /// Builds the view for the page
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            // Clears first so a rebuild of the same layout does not stack duplicate controls; the
            // order of the adds below is the on-screen order: name field, contact search list,
            // form, then the delete button.
            layout.Children.Clear();

            layout.BackgroundColor = Sage.BelviVan.VelbeLix.Managers.BrandingManager.White();

            //Build Paid To Name
            BuildPaidToContactNameField(layout);

            //Build Paid To Name Listview
            _paidToContactListView = GetContactListView();
            // The search list starts hidden; RefreshContactList shows it and hides the form while
            // a name is being typed.
            _paidToContactListView.IsVisible = false;
            layout.Children.Add(_paidToContactListView);

            //Build form layout.
            _addEditExpenseFormLayout = new StackLayout { IsVisible = true };
            // The form sits in its own layout so the contact search can hide all of its rows with
            // one IsVisible change.
            BuildExpenseForm(_addEditExpenseFormLayout);
            layout.Children.Add(_addEditExpenseFormLayout);

            //Build Delete button if edit expense
            if (!_isCreate)
            {
                // The delete button exists only on iOS: Device.OnPlatform runs the iOS action and
                // does nothing on the other platforms.
                Device.OnPlatform(iOS: () =>
                {
                    var btn_DeleteExpense = new Button
                    {
                        Text = "  " + Catalog.GetString("DeleteExpenseButton"),
                        TextColor = BrandingManager.Red(),
                        FontSize = Font.SystemFontOfSize(17).FontSize,
                        FontAttributes = FontAttributes.Bold,
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    };
                    btn_DeleteExpense.Clicked += (sender, e) => { GetDeleteConfirmation(_expensesViewModel.Expenses); };
                    // Bound to IsViewVisible so the button hides together with the form while the
                    // contact search list is showing.
                    btn_DeleteExpense.SetBinding(VisualElement.IsVisibleProperty, "IsViewVisible");
                    layout.Children.Add(btn_DeleteExpense);
                });
            }

            // Edit mode validates at once, so a stored expense starts with flags computed from its
            // stored values.
            if (!_isCreate)
            {
                IsFormValid();
            }
        }

        /// <summary>
        /// Handlers are added only when the events have no handler at all, which keeps repeated
        /// appearances from subscribing the same handler twice.
        /// </summary>
        protected override async void OnAppearing()
        {
            if (ContactDataAccess.ContactListEvent == null)
            {
                ContactDataAccess.ContactListEvent += ContactUpdated;
            }

            if (_expensesViewModel.SyncCompletedCreateEditModelEvent == null)
            {
                _expensesViewModel.SyncCompletedCreateEditModelEvent += SyncCompletedEvent;
            }

            // Contact cells publish their contact Id as a string under the key ContactId;
            // receiving it opens that contact's detail page.
            MessagingCenter.Subscribe<ContactCellWithGrouping, string>(this, "ContactId", (sender, arg) => NavigateToContactDetail(arg));
            // Master data sync runs only on the first appearance; its completion handler rebuilds
            // the page and hides the busy dialog.
            if (_isInitialLoad)
            {
                _isInitialLoad = false;
                await _expensesViewModel.SyncMasterData();
            }
            // Revalidates each time the page appears, including on return from pushed pages such
            // as the category or tax location list.
            IsFormValid();
        }

        /// <summary>
        /// Removes the subscriptions OnAppearing adds; the null checks in OnAppearing let them be
        /// added again on the next appearance.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.Instance.IsItemTapped = false;
            if (ContactDataAccess.ContactListEvent != null)
            {
                ContactDataAccess.ContactListEvent -= ContactUpdated;
            }

            if (_expensesViewModel.SyncCompletedCreateEditModelEvent != null)
            {
                _expensesViewModel.SyncCompletedCreateEditModelEvent -= SyncCompletedEvent;
            }
            MessagingCenter.Unsubscribe<ContactCellWithGrouping, string>(this, "ContactId");
        }

        /// <summary>
        /// Save delegate handed to the tax profile list: pops that page, then applies the profile
        /// Id it returned.
        /// </summary>
        private void GetTaxProfile(int taxProfileId)
        {
            Navigation.PopAsync();
            TaxProfileUpdatedDelegate(taxProfileId);
        }

        /// <summary>
        /// Reads the profile through the view model and reloads _taxProfiles, so a profile just
        /// created on the list page is found by IsTaxAmountApplicable and GetCurrentTaxProfile.
        /// </summary>
        private void TaxProfileUpdatedDelegate(int taxProfileId)
        {
            _expensesViewModel.Expenses.TaxProfile = _expensesViewModel.GetTaxProfile(taxProfileId);
            _expensesViewModel.Expenses.TaxProfileId = Convert.ToString(_expensesViewModel.Expenses.TaxProfile.Id);
            _taxProfiles = TaxProfileDataAccess.GetTaxProfiles();
            _taxLocationLabelVal.Text = _expensesViewModel.Expenses.TaxProfile.TaxLocation.Name;

            // Only a positive profile Id shows and enables the tax code row and reloads its codes;
            // an Id of 0 leaves the tax code row as it was.
            if (Convert.ToInt32(_expensesViewModel.Expenses.TaxProfileId) > 0)
            {
                _salesTaxLayoutFinal.IsVisible = true;
                _taxCodesPicker.IsEnabled = true;
                ResetTaxCodes(_expensesViewModel.Expenses.TaxProfile);
            }
        }

        /// <summary>
        /// Opens the detail page for a contact Id received as text; int.Parse throws
        /// FormatException if the text is not a whole number.
        /// </summary>
        private async void NavigateToContactDetail(string contactId)
        {
            if (this.AcquireTapLock())
            {
                var contactDetailView = new ContactDetail(int.Parse(contactId), ModelEntityEnum.Expenditures, true);
                // The detail page reports a restored or deleted contact through these delegates so
                // TotalContacts and the visible list stay in step.
                contactDetailView.SetContactRestoreDelegate(ContactRestoredDelegate);
                contactDetailView.SetContactDeleteDelegate(ContactDeletedDelegate);
                await Navigation.PushAsync(contactDetailView);
            }
            this.ReleaseTapLock();
        }

        //Deleted by another user after you went in for editing it
        private void ContactDeletedDelegate(Contact contact)
        {
            // Keeps a view model for the deleted contact, removes it from TotalContacts and
            // refilters the visible list from the typed name.
            _contactViewModel = new ContactViewModel { Contact = contact };
            UpdateContactListOnDelete(contact.Id);
        }

        /// <summary>
        /// A restored contact comes back under a new Id: the entry with the old Id is removed, then
        /// UpdateContactList reads and selects the new one. SingleOrDefault returns null when no
        /// contact has the old Id and throws when two do.
        /// </summary>
        private void ContactRestoredDelegate(int oldContactId, int newContactId)
        {
            _expensesViewModel.TotalContacts.Remove(_expensesViewModel.TotalContacts.SingleOrDefault(r => r.Id == oldContactId));
            UpdateContactList(newContactId);
        }

        #region Private Methods

        /// <summary>
        /// Shared tail of both constructors; master data is loaded before InitializePage so the
        /// lists are filled when the form builders read them.
        /// </summary>
        private void ConstructorInit()
        {
            // Keeps the platform device service for keyboard calls, and takes the width used for
            // all relative control sizes.
            _deviceDetails = Xamarin.Forms.DependencyService.Get<IDeviceDetails>();
            _deviceWidth = App.Instance.DeviceDetails.ScreenWidth();
            _isInitialLoad = true;
            InitializeMasterData();
            AddToolBarItems();
            InitializePage();
        }

        /// <summary>
        /// Initializes the master data.
        /// </summary>
        private void InitializeMasterData()
        {
            //Master data
            _paidFromBankAccounts = BankAccountDataAccess.GetBankAccounts();
            // Payment methods come from the expenditure-specific query rather than the full list.
            _paymentMethods = PaymentMethodDataAccess.GetPaymentMethodsForExpenditure();
            _taxProfiles = TaxProfileDataAccess.GetTaxProfiles();
        }

        /// <summary>
        /// Initialize the layout based on the masterdata and transactional data.
        /// </summary>
        private void InitializePage()
        {
            // The form starts visible; IsViewVisible also drives the delete button's binding.
            _expensesViewModel.IsViewVisible = true;

            // Converts the stored date string into the DateTime that the date picker binds to
            // two-way; SaveExpenses converts it back.
            _expensesViewModel.CreationDateTime = CultureUtilities.GetDateTimeByLocale(_expensesViewModel.Expenses.Date);

            //Get Contacts
            _expensesViewModel.GetContacts();

            _apiObject = _expensesViewModel.Expenses;

            // Bindings used by the form (LstContacts, CreationDateTime, IsViewVisible and
            // Expenses.Reference) resolve against this view model.
            BindingContext = _expensesViewModel;

            InitalizeView();
        }

        private void AddToolBarItems()
        {
            // Cancel: hides the keyboard, rolls back edits when a snapshot exists, notifies the
            // caller, then closes the modal.
            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("Cancel"), null, async () =>
            {
                if (!this.AcquireTapLock())
                {
                    return;
                }
                _deviceDetails.HideKeyboard();
                // Only edit mode has a snapshot; putting it back on the shared view model undoes
                // the edits for the caller that holds it.
                if (_tempExpenditures != null)
                {
                    _expensesViewModel.Expenses = _tempExpenditures;
                }

                if (_expensesCancelDelegate != null)
                {
                    _expensesCancelDelegate();
                }
                // The page is closed with PopModalAsync on Cancel, Save and Delete, so it is
                // expected to be presented modally.
                await Navigation.PopModalAsync();
                this.ReleaseTapLock();
            }, 
            ToolbarItemOrder.Primary, 
            _toolBarCancelPriority));

            // Save calls SaveExpenses directly without the tap lock; SaveExpenses relies on its
            // own _isSaving flag to refuse a second save.
            var toolBarSave = new ToolbarItem(Catalog.GetString("SaveLabel_Andr"), null, SaveExpenses, 
                ToolbarItemOrder.Primary, 
                _toolBarSavePriority);
            ToolbarItems.Add(toolBarSave);
        }

        /// <summary>
        /// Fires after synchronization is complete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void SyncCompletedEvent(object sender, System.EventArgs eventArgs)
        {
            //Shows the alert message if there is no internet
            if (bool.Parse(sender.ToString()) && !HasInternet)
            {
                // The sender carries a boolean as text; when it parses as true and there is no
                // internet the user is told. bool.Parse throws when the text is not True or False.
                GenericDialog(Catalog.GetString("NoConnectionTitle"),
                    Catalog.GetString("NoConnectionMessage"));
            }

            // Reloads master data and rebuilds the page with it, then hides the busy dialog shown
            // by the constructor.
            InitializeMasterData();
            InitializePage();
            Xamarin.Forms.DependencyService.Get<IDeviceDetails>().HideDialog();

            // Unsubscribes itself so one subscription gives one rebuild; OnAppearing adds it again
            // only when no handler remains.
            if (_expensesViewModel.SyncCompletedCreateEditModelEvent != null)
            {
                _expensesViewModel.SyncCompletedCreateEditModelEvent -= SyncCompletedEvent;
            }
        }

        /// <summary>
        /// Builds the paid-to row: a free-text name entry that drives the contact search and an
        /// icon that opens the full contact list.
        /// </summary>
        private void BuildPaidToContactNameField(StackLayout layout)
        {
            // Starts with the current contact's display name; in create mode that comes from the
            // empty Contact made in the constructor.
            _paidToContactNameEntry = new AutoCapsEntry
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 0.8 * _deviceWidth,
                Placeholder = Catalog.GetString("nameLabel"),
                Text = _expensesViewModel.Expenses.Contact.DisplayName
            };
            // Each text change decides between showing the filtered contact list and showing the
            // form.
            _paidToContactNameEntry.TextChanged += PaidToContactName_TextChanged;

            //Contact Icon
            var icon = new Image
            {
                Source = Device.OnPlatform(Catalog.GetString("Add_Expense_NewContactIcon_IOS"),
                    Catalog.GetString("Add_Expense_NewContactIcon_Andr"),
                    Catalog.GetString("Add_Expense_NewContactIcon_Win")),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = (0.1 * _deviceWidth)
            };
            var recognizer = new TapGestureRecognizer();;
            recognizer.Tapped += AddContactItemTapped;
            icon.GestureRecognizers.Add(recognizer);

            // Device.OnPlatform takes the iOS, Android and Windows values in that order for each
            // height and padding.
            var paidToContactNameLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40, 48, 48),
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                      _paidToContactNameEntry,
                      icon
                    },
                Padding = new Thickness((Device.OnPlatform(10, 20, 0)), (Device.OnPlatform(5, 10, 0)), 10, (Device.OnPlatform(3, 0, 0))),
            };
            layout.Children.Add(paidToContactNameLayout);
        }

        /// <summary>
        /// Opens the contact list page; a contact comes back either created there through
        /// GetCreatedContact or picked through ContactSelected.
        /// </summary>
        private async void AddContactItemTapped(object sender, EventArgs args)
        {
            if (!this.AcquireTapLock())
            {
                return;
            }

            var contactsViewPage = new ContactsList(3, false, true);
            contactsViewPage.SetContactSaveDelegate(GetCreatedContact);
            // Stores the picked contact, refreshes the contact cache and sets the flag before
            // writing the entry text, so the resulting TextChanged keeps the search list hidden.
            contactsViewPage.ContactSelected += (senders, arg) =>
            {
                var contact = arg;
                _expensesViewModel.Expenses.Contact = contact;
                _expensesViewModel.GetContacts();
                _isContactCreated = true;
                if (_expensesViewModel.Expenses.Contact != null)
                {
                    _paidToContactNameEntry.Text = _expensesViewModel.Expenses.Contact.DisplayName;
                }
            };
            await Navigation.PushAsync(contactsViewPage);
            this.ReleaseTapLock();
        }

        private void PaidToContactName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Branch one shows the list when a non-empty, changed text replaces non-empty text and
            // matches no contact name exactly; branch two shows it for any non-empty text unless a
            // contact was just chosen. Example: after UpdateContactList adds Ann to TotalContacts
            // and writes Ann into the entry, branch one fails because a contact is named Ann,
            // branch two fails because the flag is set, and the last branch hides the list.
            // Clearing the entry resets the flag so typing searches again.
            if (!string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(e.OldTextValue) && e.OldTextValue != e.NewTextValue && _expensesViewModel.TotalContacts.All(x => x.Name != e.NewTextValue))
            {
                ShowContactList(e);
            }
            else if (!string.IsNullOrEmpty(e.NewTextValue) && !_isContactCreated)
            {
                ShowContactList(e);
            }
                //Do not display anything if the textfield is blank
            else if (string.IsNullOrEmpty(e.NewTextValue))
            {
                _isContactCreated = false;
                _paidToContactListView.IsVisible = false;
                _expensesViewModel.IsViewVisible = true;
                _addEditExpenseFormLayout.IsVisible = true;
            }
            else
            {
                _paidToContactListView.IsVisible = false;
                _expensesViewModel.IsViewVisible = true;
                _addEditExpenseFormLayout.IsVisible = true;
            }
        }

        /// <summary>
        /// Shows the contact list
        /// </summary>
        private void ShowContactList(TextChangedEventArgs e)
        {
            RefreshContactList(e.NewTextValue);
        }

        /// <summary>
        /// Filters TotalContacts by case-insensitive substring of Name, e.g. "an" matches Ann and
        /// Dan, then appends a create-new-contact row, so the list always has at least that row.
        /// Showing the list hides the form and, through IsViewVisible, the delete button.
        /// </summary>
        private void RefreshContactList(string name)
        {
            _expensesViewModel.LstContacts = _expensesViewModel.TotalContacts.Where(x => x.Name.ToLower().Contains(name.ToLower())).ToList();
            var contact = new Contact()
            {
                Name = Catalog.GetString("Expenses_CreateEdit_CreateNewContact_Contact")
            };
            // This extra Contact carries only a Name; ContactItemTapped recognises it by comparing
            // Name with the same localised string.
            _expensesViewModel.LstContacts.Add(contact);
            _expensesViewModel.IsViewVisible = false;
            _addEditExpenseFormLayout.IsVisible = false;
            _paidToContactListView.IsVisible = true;
        }

        /// <summary>
        /// Gets the contact listview 
        /// </summary>
        /// <returns>Listview</returns>
        private ListView GetContactListView()
        {
            // ItemsSource binds to LstContacts on the view model, and each row is drawn with
            // ContactCellWithGrouping.
            var lstView = new CustomListView(); //use the custom listview instead of the native one
            lstView.ItemTapped += (sender, e) =>
            {
                ContactItemTapped(e);
            };
            lstView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "LstContacts");
            lstView.HasUnevenRows = true;
            var dataTemplate = new DataTemplate(typeof(ContactCellWithGrouping));
            lstView.ItemTemplate = dataTemplate;
            return lstView;
        }

        /// <summary>
        /// Invokes when item is ,tapped
        /// </summary>
        /// <param name="args"></param>
        private async void ContactItemTapped(ItemTappedEventArgs args)
        {
            // The tapped row is either the appended create-new-contact row or a real contact.
            _contact = (Contact)args.Item;
            if (_contact.Name == Catalog.GetString("Expenses_CreateEdit_CreateNewContact_Contact"))
            {
                if (this.AcquireTapLock())
                {
                    // Create path: prefills a new contact's first name from the typed text, gives
                    // it empty addresses and contact type, marks expenditures as the root page,
                    // and opens the create page modally; its save delegate routes the new contact
                    // to UpdateContactList.
                    _contactViewModel = new ContactViewModel
                    {
                        Contact = new Contact
                        {
                            FirstName = _paidToContactNameEntry.Text,
                            MainAddress = new Address(),
                            DeliveryAddress = new Address(),
                            ContactType = new ContactTypes()
                        },
                        RootPage = ModelEntityEnum.Expenditures
                    };
                    // A null or empty typed name becomes string.Empty.
                    _contactViewModel.Contact.FirstName = !String.IsNullOrEmpty(_paidToContactNameEntry.Text)
                        ? _paidToContactNameEntry.Text
                        : string.Empty;
                    var createContactView = new ContactCreateEdit(_contactViewModel);
                    createContactView.SetContactSaveDelegate(ContactUpdatedDelegate);
                    createContactView.SetContactCancelDelegate(ContactCancelDelegate);

                    // The form is shown again before the modal opens, so the page is back in form
                    // mode when the user returns.
                    _paidToContactListView.IsVisible = false;
                    _expensesViewModel.IsViewVisible = true;
                    _addEditExpenseFormLayout.IsVisible = true;

                    await Navigation.PushModalAsync(new NavigationPage(createContactView));
                    this.ReleaseTapLock();
                }
            }
            else
            {
                // Real contact path: syncs it first. ObjectDeletedException means it was deleted
                // on the server and raises the restore-or-delete alert; any other exception
                // returns and leaves the expense's contact unchanged.
                try
                {
                    await EntitiesSyncHelper.Sync(_contact);
                }
                catch (ObjectDeletedException)
                {
                    GetContactRestoreAlertAndriod();
                    return;
                }
                catch (Exception) {
                    return;
                }
                // Only a contact that synced without an exception is placed on the expense.
                GetContact(_contact);
            }
        }

        //Deleted by another user after you went in for editing it
        private async void GetContactRestoreAlertIOS()
        {
            // Alert variant with Restore as the accept button and Delete as cancel, so a false
            // answer deletes the contact.
            _contactViewModel = new ContactViewModel { Contact = _contact };
            _contactViewModel.IsContactDeletedFromWeb = true;
            var answer = await DisplayAlert(string.Empty, Catalog.GetString("Deleted_Contact_Message"),
                Catalog.GetString("Restore_Contact_Button"),
                Catalog.GetString("Delete_Contact_Button"));
            if (!answer)
            {
                OnDeleteClicked();
            }
            else
            {
                OnRestoreClicked();
            }
        }

        private void GetContactRestoreAlertAndriod()
        {
            // Dialog service variant: OK deletes the contact and Cancel restores it, the reverse
            // button order of GetContactRestoreAlertIOS.
            _contactViewModel = new ContactViewModel { Contact = _contact };
            _contactViewModel.IsContactDeletedFromWeb = true;
            
            var alertConfig = new AlertConfig
            {
                Message = Catalog.GetString("Deleted_Contact_Message"),
                OkText = Catalog.GetString("Delete_Contact_Button"),
                CancelText = Catalog.GetString("Restore_Contact_Button"),
                OnOk = OnDeleteClicked,
                OnCancel = OnRestoreClicked
            };

            var confirm = Xamarin.Forms.DependencyService.Get<IUserDialogServices>();
            confirm.Alert(alertConfig, null);
        }

        /// <summary>
        /// Deletes the contact through ContactDataAccess, clears the deleted-from-web flag and
        /// removes it from the search list.
        /// </summary>
        private void OnDeleteClicked()
        {
            ContactDataAccess.DeleteContact(_contact.Id);
            _contactViewModel.IsContactDeletedFromWeb = false;
            UpdateContactListOnDelete(_contact.Id);
        }

        private void UpdateContactListOnDelete(int contactId)
        {
            // Removes the contact with the given Id from TotalContacts, then refilters with the
            // lowercased entry text; RefreshContactList lowercases again, so the result is the
            // same. An empty entry skips the refilter.
            _expensesViewModel.TotalContacts.Remove(
                _expensesViewModel.TotalContacts.SingleOrDefault(r => r.Id == contactId));
            if (!string.IsNullOrEmpty(_paidToContactNameEntry.Text))
            {
                RefreshContactList(_paidToContactNameEntry.Text.ToLower());
            }
        }

        private async void OnRestoreClicked()
        {
            // Drops the stale contact and opens the edit page with IsContactDeletedFromWeb set; on
            // save, ContactUpdatedDelegate reads the contact by its Id and selects it. No cancel
            // delegate is set on this path.
            _expensesViewModel.TotalContacts.Remove(
                _expensesViewModel.TotalContacts.SingleOrDefault(r => r.Id == _contact.Id));
            _contactViewModel = new ContactViewModel { Contact = _contact };
            _contactViewModel.IsContactDeletedFromWeb = true;
            var createContactView = new ContactCreateEdit(_contactViewModel);
            createContactView.SetContactSaveDelegate(ContactUpdatedDelegate);
            await Navigation.PushModalAsync(new NavigationPage(createContactView));
        }

        private void GetContact(Contact contact)
        {
            // Text is written first: its TextChanged handler refilters and shows the list for the
            // selected name, and the lines after it hide the list and show the form again.
            _paidToContactNameEntry.Text = contact.Name;
            _expensesViewModel.Expenses.Contact = contact;
            _paidToContactListView.IsVisible = false;
            _expensesViewModel.IsViewVisible = true;
            _addEditExpenseFormLayout.IsVisible = true;
        }

        private async void GetCreatedContact(Contact contact)
        {
            // Save delegate from the contact list page: pops that page, then selects the created
            // contact.
            await Navigation.PopAsync();
            ContactUpdatedDelegate(contact);
        }

        private void ContactUpdatedDelegate(Contact contactObject)
        {
            // Only the Id of the saved contact is used; the contact itself is read again in
            // UpdateContactList.
            UpdateContactList(contactObject.Id);
        }

        private void UpdateContactList(int contactId)
        {
            // Sets the flag, reads the contact by Id, adds it to TotalContacts and only then
            // writes its name, so the TextChanged check finds that name and keeps the list hidden.
            _isContactCreated = true;
            _expensesViewModel.Expenses.Contact = _expensesViewModel.GetContact(contactId);
            _expensesViewModel.Expenses.Contact.IsIconVisible = true;
            _expensesViewModel.TotalContacts.Add(_expensesViewModel.Expenses.Contact);
            _paidToContactNameEntry.Text = _expensesViewModel.Expenses.Contact.Name;
        }

        //Canceled from creation from ContactsCreateEdit
        private void ContactCancelDelegate()
        {
            // Keeps the typed name only when it equals an existing contact's Name; otherwise the
            // entry is cleared, which also hides the search list and resets _isContactCreated.
            if (_expensesViewModel.TotalContacts.All(x => x.Name != _paidToContactNameEntry.Text))
            {
                _paidToContactNameEntry.Text = String.Empty;
            }
        }

        /// <summary>
        /// Contact Updated event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void ContactUpdated(object sender, EventArgs eventArgs)
        {
            // The sender is cast straight to List<Contact>, so any other type throws
            // InvalidCastException; a null or empty list does not reload contacts.
            var contactObjects = (List<Contact>)sender;
            if (contactObjects != null && contactObjects.Count > 0)
            {
                _expensesViewModel.GetContacts();
            }
        }

        private void BuildExpenseForm(StackLayout layout)
        {
            // Call order sets the on-screen order and a dependency: BuildTaxLocation runs before
            // BuildSalesTaxCode because GetTaxLocation may set the tax profile Id and creates
            // _taxLocationLabelVal, both of which BuildSalesTaxCode reads.
            layout.Children.Add(ListSeparator());
            BuildCategory(layout);
            layout.Children.Add(SpacedSeparator());
            //Build PaidFrom dropdown
            BuildPaidFromBankAccount(layout);
            layout.Children.Add(ListSeparator());

            //Build Payment Method Dropdown
            BuildPaymentMethod(layout);
            layout.Children.Add(ListSeparator());

            //Build Paymnet Date
            BuildPaymentDateLayout(layout);
            layout.Children.Add(SpacedSeparator());

            //Build Tax Location
            BuildTaxLocation(layout);
            layout.Children.Add(ListSeparator());

            //Build Taxes section including SalesTaxext, TaxAmount1(Fed), TaxAmount2(Prov)
            _taxesLayout = new StackLayout { IsVisible = _taxProfiles != null && _taxProfiles.Count > 0 };
            BuildSalesTaxCode(_taxesLayout);
            layout.Children.Add(_taxesLayout);

            //Build Total expense field
            BuildTotalExpense(layout);

            //Build sub total and taxes section
            BuildSubTotalAndTaxes(layout);

            //Build reference
            BuildReference(layout);
        }

        private void BuildCategory(StackLayout layout)
        {
            // Category row: label, current value and arrow; a tap anywhere on the row opens the
            // category list.
            var category = new Label
            {
                Text = Catalog.GetString("expenseType"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };

            // Create mode shows the category name or the required placeholder; edit mode reads
            // LedgerAccountUs.Name directly, so an edited expense must already have a category or
            // this throws NullReferenceException.
            _categoryVal = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.End,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                TextColor = Managers.BrandingManager.SpacerGrey(),
                WidthRequest = 0.5 * _deviceWidth,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = _isCreate
                    ? _expensesViewModel.Expenses.LedgerAccountUs != null
                        ? _expensesViewModel.Expenses.LedgerAccountUs.Name
                        : Catalog.GetString("RequiredPlaceholder")
                    : _expensesViewModel.Expenses.LedgerAccountUs.Name
            };

            var categoryIcon = new Image
            {
                Source = GetAllItemsIconString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = Device.OnPlatform(0.05 * _deviceWidth, 0.1 * _deviceWidth, 0.1 * _deviceWidth)
            };
            var categoryArrowLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                Children = { categoryIcon }
            };
            var categoryRecognizer = new TapGestureRecognizer();
            categoryRecognizer.Tapped += CategoryTapped;
            var categoryLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                      category,
                      _categoryVal,
                      categoryArrowLayout
                    },
                Padding = new
                    Thickness((Device.OnPlatform(10, 20, 20)),
                        (Device.OnPlatform(2, 10, 10)),
                              (Device.OnPlatform(10, 20, 20)), (Device.OnPlatform(4, 0, 0)))
            };
            categoryLayout.GestureRecognizers.Add(categoryRecognizer);
            layout.Children.Add(categoryLayout);
        }

        private async void CategoryTapped(object sender, EventArgs e)
        {
            if (!this.AcquireTapLock())
            {
                return;
            }
            // Passes the current category's Id when one is set; the chosen category comes back
            // through CategorySelectedEvent.
            var categoryListPage = _expensesViewModel.Expenses.LedgerAccountUs != null
                ? new CategoryList(_expensesViewModel.Expenses.LedgerAccountUs.Id)
                : new CategoryList();
            categoryListPage.CategorySelectedEvent += CategoryList_CategorySelectedEvent;
            await Navigation.PushAsync(categoryListPage);
            this.ReleaseTapLock();
        }

        private void CategoryList_CategorySelectedEvent(object sender, ItemTappedEventArgs args)
        {
            // Items from the category list are LedgerAccount objects; the name is shown in the row
            // and validity is rechecked.
            var ledgerAccount = (LedgerAccount)args.Item;
            _expensesViewModel.Expenses.LedgerAccountUs = ledgerAccount;
            _categoryVal.Text = ledgerAccount.Name;
            IsFormValid();
        }

        private void BuildPaidFromBankAccount(StackLayout layout)
        {

            //Paidfrom Bank account Picker
            _paidFromBankAccountPicker = InitializePicker(Catalog.GetString("RequiredPlaceholder"),
                 (Device.OnPlatform(120, 160, 160)),
               _paidFromBankAccounts.Select(s => s.AccountName));

            //Assigned the last used value for paidfrom
            if (_expensesViewModel.Expenses.BankAccount != null)
            {
                // Restores the saved account by Id, then selects the first picker item with its
                // name; an account missing from the list leaves nothing selected, and the bank
                // account check in IsFormValid then fails.
                var assignedPaidFrom = _paidFromBankAccounts
                    .FirstOrDefault(s => s.Id == _expensesViewModel.Expenses.BankAccount.Id);
                if (assignedPaidFrom != null)
                {
                    _paidFromBankAccountPicker.SelectedIndex =
                        _paidFromBankAccountPicker.Items.IndexOf(assignedPaidFrom.AccountName);
                }
            }

            // The handler is attached after the initial selection, so restoring it does not
            // rewrite BankAccount or run validation during the build.
            _paidFromBankAccountPicker.SelectedIndexChanged += PaidFromSelectedIndexChangedEvent;

            layout.Children.Add(GetPaidFromBackAccountPickerLayout());
        }

        private StackLayout GetPaidFromBackAccountPickerLayout()
        {
            // Row with the label on the left and the bank account picker pushed right by
            // EndAndExpand.
            var paidFromLabel = new Label
            {
                Text = Catalog.GetString("bankaccountLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };
            var categoryArrowLayout = new StackLayout
            {
                Children =
                   {
                       new Image
                        {
                          Source = GetAllItemsIconString(),
                          HorizontalOptions = LayoutOptions.EndAndExpand,
                          VerticalOptions = LayoutOptions.CenterAndExpand,
                            WidthRequest = 30
                        }
                   },
                Padding = new Thickness(0.00, 4.00, 0.00, 4.00),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var categoryRecognizer = new TapGestureRecognizer();
            categoryRecognizer.Tapped += (sender, e) =>
            {
                _paidFromBankAccountPicker.Focus();
            };
            categoryArrowLayout.GestureRecognizers.Add(categoryRecognizer);

            var expenseTypeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0,
                Children =
				{
					_paidFromBankAccountPicker
				}
            };
            var pickerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
						{
							paidFromLabel,
							expenseTypeLayout,
						},
                Padding = new Thickness((Device.OnPlatform(10, 20, 0)), (Device.OnPlatform(4, 10, 0)), (Device.OnPlatform(0, 10, 0)), (Device.OnPlatform(2, 0, 0))),
            };
            return pickerLayout;
        }


        private void PaidFromSelectedIndexChangedEvent(object sender, EventArgs e)
        {
            // Ignores the -1 a picker reports with no selection; otherwise maps the selected name
            // back to the first account with that name.
            if (_paidFromBankAccountPicker.Items.Count > 0 && _paidFromBankAccountPicker.SelectedIndex != -1)
            {
                var selectedPaidFrom = _paidFromBankAccounts
                   .FirstOrDefault(s => s.AccountName ==
                                        _paidFromBankAccountPicker.Items[_paidFromBankAccountPicker.SelectedIndex]);
                _expensesViewModel.Expenses.BankAccount = selectedPaidFrom;
                IsFormValid();
            }
        }


        private void BuildPaymentMethod(StackLayout layout)
        {
            //Payment Method Picker
            _paymentMethodPicker = InitializePicker(Catalog.GetString("RequiredPlaceholder"),
                 (Device.OnPlatform(80, 140, 140)),
                _paymentMethods.Select(s => s.Name));

            if (_expensesViewModel.Expenses.PaymentMethod != null && _expensesViewModel.Expenses.PaymentMethod.Id > 0 &&
                _paymentMethods.Count > 0)
            {
                // Maps the stored Id onto the loaded list; FirstOrDefault leaves PaymentMethodUs
                // null when the Id is not in the list.
                _expensesViewModel.Expenses.PaymentMethodUs =
                    _paymentMethods.FirstOrDefault(x => x.Id == _expensesViewModel.Expenses.PaymentMethod.Id);
            }

            // Edit mode always tries to restore the selection; create mode does so only when the
            // mapping above found an entry.
            if (!_isCreate || (_isCreate && _expensesViewModel.Expenses.PaymentMethodUs != null))
            {
                if (_expensesViewModel.Expenses.PaymentMethod != null && _expensesViewModel.Expenses.PaymentMethod.Id > 0)
                {
                    // Prefers the mapped entry's Id and falls back to the stored one.
                    var selectedPaymentMethodId = _expensesViewModel.Expenses.PaymentMethodUs != null
                        ? _expensesViewModel.Expenses.PaymentMethodUs.Id
                        : _expensesViewModel.Expenses.PaymentMethod.Id;
                    var assignedPaymentMethod = _paymentMethods.FirstOrDefault(s => s.Id == selectedPaymentMethodId);
                    if (assignedPaymentMethod != null)
                    {
                        // Selects the first picker item with that name and reads the entry back by
                        // name, so with duplicate names the model holds the first match.
                        _paymentMethodPicker.SelectedIndex =
                            _paymentMethodPicker.Items.IndexOf(assignedPaymentMethod.Name);
                        var selectedPaymentMethod = _paymentMethods
                            .FirstOrDefault(s => s.Name == _paymentMethodPicker.Items[_paymentMethodPicker.SelectedIndex]);
                        _expensesViewModel.Expenses.PaymentMethodUs = selectedPaymentMethod;
                    }
                }
            }

            _paymentMethodPicker.SelectedIndexChanged += PaymentMethodSelectedIndexChangedEvent;

            layout.Children.Add(GetPaymentMethodPickerLayout());
        }

        private StackLayout GetPaymentMethodPickerLayout()
        {
            var paymentMethodLabel = new Label
            {
                Text = Catalog.GetString("paymentmethodLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };
            var categoryArrowLayout = new StackLayout
            {
                Children =
                   {
                       new Image
                        {
                          Source = GetAllItemsIconString(),
                          HorizontalOptions = LayoutOptions.EndAndExpand,
                          VerticalOptions = LayoutOptions.CenterAndExpand,
                            WidthRequest = 30
                        }
                   },
                Padding = new Thickness(0.00, 4.00, 0.00, 4.00),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var categoryRecognizer = new TapGestureRecognizer();
            categoryRecognizer.Tapped += (sender, e) =>
            {
                _paymentMethodPicker.Focus();
            };
            categoryArrowLayout.GestureRecognizers.Add(categoryRecognizer);

            var expenseTypeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0,
                Children =
				{
					_paymentMethodPicker
				}
            };
            var pickerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
						{
							paymentMethodLabel,
							expenseTypeLayout,
						},
                Padding =
                    new Thickness((Device.OnPlatform(10, 20, 0)), (Device.OnPlatform(2, 10, 0)), (Device.OnPlatform(0, 10, 0)), (Device.OnPlatform(4, 0, 0))),
            };
            return pickerLayout;
        }

        private void PaymentMethodSelectedIndexChangedEvent(object sender, EventArgs e)
        {
            // Same rule as the bank account handler: -1 is ignored and the name is mapped back to
            // the first payment method with that name.
            if (_paymentMethodPicker.Items.Count > 0 && _paymentMethodPicker.SelectedIndex != -1)
            {
                var selectedPaymentMethod = _paymentMethods
                   .FirstOrDefault(s => s.Name ==
                                        _paymentMethodPicker.Items[_paymentMethodPicker.SelectedIndex]);
                _expensesViewModel.Expenses.PaymentMethodUs = selectedPaymentMethod;
                IsFormValid();
            }
        }


        private void BuildPaymentDateLayout(StackLayout layout)
        {
            var paymentDateLabel = new Label
            {
                Text = Catalog.GetString("paymentdateLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };
            // Format d uses the culture's short date pattern; the two-way binding keeps
            // CreationDateTime current, and SaveExpenses copies it into Expenses.Date.
            var paymentDate = new CustomDatePicker
            {
                Format = "d"
            };
            paymentDate.SetBinding(DatePicker.DateProperty, "CreationDateTime", BindingMode.TwoWay);

            var paymentDateLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
					{
						paymentDateLabel,
						new StackLayout
						{
							HorizontalOptions = LayoutOptions.EndAndExpand,
							VerticalOptions = LayoutOptions.Center,
							Children =
							{
								paymentDate,
							}
						}
					},
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), (Device.OnPlatform(2, 10, 0)), 10, (Device.OnPlatform(4, 0, 0))),
            };
            layout.Children.Add(paymentDateLayout);
        }

        private void BuildTaxLocation(StackLayout layout)
        {
            // Tax location row showing the current tax profile's location name; tapping the row
            // opens the tax profile list.
            var taxLocationLabel = new Label
            {
                Text = Catalog.GetString("TaxLocationCanada_Label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                WidthRequest = 0.5 * _deviceWidth,
                FontSize = Font.SystemFontOfSize(18).FontSize,
            };

            // GetTaxLocation may also write the primary profile's Id onto the expense as a side
            // effect, which BuildSalesTaxCode then reads.
            _taxLocationLabelVal = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                XAlign = TextAlignment.End,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                WidthRequest = 0.5 * _deviceWidth,
                TextColor = Managers.BrandingManager.SpacerGrey(),
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = GetTaxLocation()
            };

            var taxLocationIcon = new Image
            {
                Source = GetAllItemsIconString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = Device.OnPlatform(0.05 * _deviceWidth, 0.1 * _deviceWidth, 0.1 * _deviceWidth)
            };
            var taxLocationArrowLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                Children = { taxLocationIcon }
            };
            var taxLocationArrowTapRecognizer = new TapGestureRecognizer();
            taxLocationArrowTapRecognizer.Tapped += taxLocationArrowTapGesture_Tapped;
            var taxLocationLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                      taxLocationLabel,
                      _taxLocationLabelVal,
                      taxLocationArrowLayout
                    },
                Padding = new Thickness((Device.OnPlatform(10, 20, 0)), (Device.OnPlatform(4, 10, 0)), 10, (Device.OnPlatform(2, 0, 0)))
            };
            taxLocationLayout.GestureRecognizers.Add(taxLocationArrowTapRecognizer);
            layout.Children.Add(taxLocationLayout);
        }

        private async void taxLocationArrowTapGesture_Tapped(object sender, EventArgs e)
        {
            if (!this.AcquireTapLock())
            {
                return;
            }

            // Opens the profile list with the current profile, or with an empty one when no Id is
            // set; a picked profile returns through TaxProfileSelectedEvent and a newly saved one
            // through GetTaxProfile.
            TaxProfiles taxProfiles = !string.IsNullOrEmpty(_expensesViewModel.Expenses.TaxProfileId)
                ? GetCurrentTaxProfile()
                : new TaxProfiles();
            var taxLocationListPage = new TaxProfileListCA(taxProfiles, false);
            taxLocationListPage.TaxProfileSelectedEvent += TaxLocationList_TaxProfileSelectedEvent;
            taxLocationListPage.SetTaxProfileSaveDelegate(GetTaxProfile);
            await Navigation.PushAsync(taxLocationListPage);
            this.ReleaseTapLock();
        }

        /// <summary>
        /// Tax Location selection changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void TaxLocationList_TaxProfileSelectedEvent(object sender, ItemTappedEventArgs args)
        {
            var taxProfile = (TaxProfiles)args.Item;
            // The profile Id is kept as text; every later reader converts it back with int.Parse.
            _expensesViewModel.Expenses.TaxProfileId = taxProfile.Id.ToString();
            _taxLocationLabelVal.Text = taxProfile.TaxLocation.Name;

            // Shows and enables the tax code row, reloads codes for the profile, which selects the
            // first and recomputes amounts, then validates.
            _salesTaxLayoutFinal.IsVisible = true;
            _taxCodesPicker.IsEnabled = true;
            ResetTaxCodes(taxProfile);
            IsFormValid();
        }

        private string GetTaxLocation()
        {
            // Fallback text is the required placeholder when profiles exist and the please-select
            // placeholder otherwise. With no Id on the expense, the primary profile is taken and
            // its Id written to the expense; with an Id, that profile is looked up. A matched
            // profile without a location keeps the fallback.
            var taxLocationLabel = _taxProfiles != null && _taxProfiles.Count > 0
                ? Catalog.GetString("RequiredPlaceholder")
                : Catalog.GetString("PleaseSelectPlaceholder");
            if (string.IsNullOrEmpty(_expensesViewModel.Expenses.TaxProfileId))
            {
                // _taxProfiles must be non-null here; only the placeholder choice above checks for
                // null.
                var primaryProfile = _taxProfiles.FirstOrDefault(x => x.Primary);
                if (primaryProfile != null)
                {
                    taxLocationLabel = primaryProfile.TaxLocation != null
                        ? primaryProfile.TaxLocation.Name
                        : taxLocationLabel;
                    _expensesViewModel.Expenses.TaxProfileId = primaryProfile.Id.ToString();
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(_expensesViewModel.Expenses.TaxProfileId))
                {
                    var primaryProfile = _taxProfiles.FirstOrDefault(x => x.Id == int.Parse(_expensesViewModel.Expenses.TaxProfileId));
                    if (primaryProfile != null)
                    {
                        taxLocationLabel = primaryProfile.TaxLocation != null
                            ? primaryProfile.TaxLocation.Name
                            : taxLocationLabel;
                    }
                }
            }
            return taxLocationLabel;
        }

        private TaxProfiles GetCurrentTaxProfile()
        {
            // Returns the loaded profile whose Id matches the expense's, or a new empty
            // TaxProfiles when the list is empty or nothing matches; callers pass through only a
            // non-empty Id, which int.Parse needs.
            if (_taxProfiles != null && _taxProfiles.Count > 0)
            {
                var currentTaxProfile = _taxProfiles.FirstOrDefault(x => x.Id == int.Parse(_expensesViewModel.Expenses.TaxProfileId));
                if (currentTaxProfile != null)
                {
                    return currentTaxProfile;
                }
            }
            return new TaxProfiles();
        }

        private void ResetTaxCodes(TaxProfiles taxProfile)
        {
            // Replaces the picker's items with this profile's codes, selects the first and
            // recomputes amounts with it; a profile without codes leaves the picker empty and
            // TaxCodeId unchanged.
            var taxCodes = TaxCodeDataAccess.GetTaxCodesByTaxProfileId(taxProfile.Id);
            _profileTaxCodes = new List<ProfileTaxCode>();

            if (taxCodes != null)
            {
                _profileTaxCodes = taxCodes.ProfileTaxCodes;
            }

            // Items are copied into a separate list first because removing from a collection while
            // enumerating it throws.
            var lstItems = new List<string>(_taxCodesPicker.Items);

            foreach (var item in lstItems)
            {
                _taxCodesPicker.Items.Remove(item);
            }

            foreach (var profileTaxCode in _profileTaxCodes)
            {
                _taxCodesPicker.Items.Add(profileTaxCode.TaxCodeName);
            }

            if (_taxCodesPicker.Items.Count > 0)
            {
                // Setting index 0 raises SelectedIndexChanged only when the index changes;
                // TaxCodeId comes from element 0, which matches item 0 because items were added in
                // list order.
                _taxCodesPicker.SelectedIndex = 0;
                _expensesViewModel.Expenses.TaxCodeId = _profileTaxCodes[0].TaxCodeId;
                var selectedTaxCode = _profileTaxCodes.FirstOrDefault(
                    s => s.TaxCodeName == _taxCodesPicker.Items[_taxCodesPicker.SelectedIndex]);
                // The explicit update also covers the case where the index was already 0 and no
                // change event fired.
                UpdateAmounts(selectedTaxCode != null && selectedTaxCode.ContainGST,
                    selectedTaxCode != null && selectedTaxCode.ContainPST);
            }
        }


        private void BuildSalesTaxCode(StackLayout layout)
        {
            // Loads codes for the expense's profile, which GetTaxLocation may have just set; with
            // no profile the code list is empty and InitializePicker disables the picker.
            var taxCodes = !string.IsNullOrEmpty(_expensesViewModel.Expenses.TaxProfileId)
                ? TaxCodeDataAccess.GetTaxCodesByTaxProfileId(int.Parse(_expensesViewModel.Expenses.TaxProfileId))
                : null;
            _profileTaxCodes = new List<ProfileTaxCode>();

            if (taxCodes != null)
            {
                _profileTaxCodes = taxCodes.ProfileTaxCodes;
            }

            _taxCodesPicker = InitializePicker(Catalog.GetString("RequiredPlaceholder"),
                 (Device.OnPlatform(120, 160, 160)),
                _profileTaxCodes.Select(s => s.TaxCodeName));

            // Edit mode restores the stored code by Id; create mode selects the first code and
            // stores its Id, but only when a profile is set.
            if (!_isCreate)
            {
                if (_expensesViewModel.Expenses.TaxCodeId != null)
                {
                    var assignedTaxCode = _profileTaxCodes.FirstOrDefault(s => s.TaxCodeId == _expensesViewModel.Expenses.TaxCodeId);
                    if (assignedTaxCode != null)
                    {
                        _taxCodesPicker.SelectedIndex = _taxCodesPicker.Items.IndexOf(assignedTaxCode.TaxCodeName);
                    }
                }
            }
            else
            {
                if (_taxCodesPicker.Items.Count > 0 && !string.IsNullOrEmpty(_expensesViewModel.Expenses.TaxProfileId))
                {
                    _taxCodesPicker.SelectedIndex = 0;
                    var selectedTaxCode = _profileTaxCodes.FirstOrDefault(
                        s => s.TaxCodeName == _taxCodesPicker.Items[_taxCodesPicker.SelectedIndex]);
                    if (selectedTaxCode != null)
                    {
                        _expensesViewModel.Expenses.TaxCodeId = selectedTaxCode.TaxCodeId;
                    }
                }
            }
            // Attached after the initial selection so the build itself does not trigger amount
            // recalculation.
            _taxCodesPicker.SelectedIndexChanged += TaxCodesPicker_SelectedIndexChanged;

            // The row stays hidden while the tax location row still shows the required
            // placeholder; picking a profile makes it visible.
            _salesTaxLayoutFinal = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    GetSalesTaxCodeLayout(),
                    ListSeparator()
                },
                Spacing = 0,
                IsVisible = _taxLocationLabelVal.Text != Catalog.GetString("RequiredPlaceholder")
            };
            layout.Children.Add(_salesTaxLayoutFinal);
        }

        private StackLayout GetSalesTaxCodeLayout()
        {

            // Sales tax row with the label on the left and the tax code picker pushed right.
            var salesTaxLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                Text = Catalog.GetString("Expenses_Detail_SalesTax_Label")
            };
            var taxCodeArrowLayout = new StackLayout
            {
                Children =
                   {
                       new Image
                        {
                          Source = GetAllItemsIconString(),
                          HorizontalOptions = LayoutOptions.EndAndExpand,
                          VerticalOptions = LayoutOptions.CenterAndExpand,
                            WidthRequest = Device.OnPlatform(0.05 * _deviceWidth, 0.1 * _deviceWidth, 0.1 * _deviceWidth)
                        }
                   },
                Padding = new Thickness(0.00, 4.00, 0.00, 4.00),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var categoryRecognizer = new TapGestureRecognizer();
            categoryRecognizer.Tapped += (sender, e) =>
            {
                _taxCodesPicker.Focus();
            };
            taxCodeArrowLayout.GestureRecognizers.Add(categoryRecognizer);

            var expenseTypeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0,
                Children =
				{
					_taxCodesPicker
				}
            };
            var pickerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
						{
							salesTaxLabel,
							expenseTypeLayout,
						},
                Padding = new Thickness((Device.OnPlatform(10, 20, 0)), (Device.OnPlatform(4, 10, 0)), 10, (Device.OnPlatform(8, 2, 0))),
            };
            return pickerLayout;
        }

        private void TaxCodesPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any selection change shows the subtotal section, stores the chosen code's Id and
            // recomputes subtotal and tax amounts with that code's flags.
            _subTotalAndTaxesLayout.IsVisible = true;
            if (_taxCodesPicker.Items.Count > 0 && _taxCodesPicker.SelectedIndex != -1)
            {
                var selectedTaxCode = _profileTaxCodes.FirstOrDefault(
                    s => s.TaxCodeName == _taxCodesPicker.Items[_taxCodesPicker.SelectedIndex]);
                if (selectedTaxCode != null)
                {
                    _expensesViewModel.Expenses.TaxCodeId = selectedTaxCode.TaxCodeId;
                }
                UpdateAmounts(selectedTaxCode != null && selectedTaxCode.ContainGST,
                    selectedTaxCode != null && selectedTaxCode.ContainPST);
                IsFormValid();
            }
        }

        private void BuildTotalExpense(StackLayout layout)
        {
            // The total entry shows a culture currency string while unfocused and a plain
            // invariant number while focused; Text is set before the handlers are attached, so
            // this initial value is not processed by TotalEntry_TextChanged.
            _totalEntry = InitializeEntryControl(string.Empty, 0.42 * _deviceWidth);
            _totalEntry.HorizontalOptions = LayoutOptions.EndAndExpand;
            _totalEntry.Keyboard = Keyboard.Numeric;
            _totalEntry.Text =
                Convert.ToString(
                    CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.Total));
            _totalEntry.TextColor = Managers.BrandingManager.SpacerGrey();
            _totalEntry.Focused += TotalEntry_Focused;
            _totalEntry.Unfocused += TotalEntry_UnFocused;
            _totalEntry.TextChanged += TotalEntry_TextChanged;

            var totalLabel = new Label
            {
                Text = Catalog.GetString("TotalLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };
            var totalLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                   {
                       totalLabel,
                       _totalEntry
                   },
                Padding = new Thickness((Device.OnPlatform(10, 20, 0)), (Device.OnPlatform(4, 10, 0)), 10, (Device.OnPlatform(8, 2, 0)))
            };
            // Add Total Layout to Container Layout
            layout.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { totalLayout },
                Spacing = 0
            });
        }

        private void BuildSubTotalAndTaxes(StackLayout layout)
        {
            // Edit mode shows the section from the start; create mode shows it only if a tax
            // amount row is visible, which is checked after both rows have been built.
            _subTotalAndTaxesLayout = new StackLayout { IsVisible = !_isCreate };
            var subTotalLayout = GetSubTotalLayout();
            _subTotalAndTaxesLayout.Children.Add(subTotalLayout);

            var taxAmount1Layout = GetTaxAmount1Layout();
            _subTotalAndTaxesLayout.Children.Add(taxAmount1Layout);

            var taxAmount2Layout = GetTaxAmount2Layout();
            _subTotalAndTaxesLayout.Children.Add(taxAmount2Layout);
            _subTotalAndTaxesLayout.IsVisible = !_isCreate || (_isCreate && (_taxAmount1LayoutFinal.IsVisible || _taxAmount2LayoutFinal.IsVisible));
            layout.Children.Add(_subTotalAndTaxesLayout);
        }

        private StackLayout GetSubTotalLayout()
        {
            var subTotalLabel = new ReadOnlyEntry
            {
                WidthRequest = _deviceWidth * .5,
                Text = Catalog.GetString("SubTotal_Label"),
                HorizontalOptions = LayoutOptions.End
            };
            // Shows Total when SubTotal is zero, e.g. a new expense with total 50.00 and no
            // subtotal shows 50.00.
            var subTotal = _expensesViewModel.Expenses.SubTotal == 0 ? CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.Total) : CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.SubTotal);


            _subTotalVal = new ReadOnlyEntry
            {
                Text = subTotal,
                WidthRequest = 0.42 * _deviceWidth,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            var subTotalFinalLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
				{
					subTotalLabel,
					_subTotalVal
				},
                BackgroundColor = BrandingManager.LightGrey(),
                Padding = new Thickness((Device.OnPlatform(10, 20, 0)), (Device.OnPlatform(4, 10, 0)), (Device.OnPlatform(10, 20, 0)), (Device.OnPlatform(8, 18, 0)))
            };

            var subTotalSection = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { subTotalFinalLayout },
                Spacing = 0
            };
            return subTotalSection;
        }

        private StackLayout GetTaxAmount1Layout()
        {
            // Tax amount 1 row: the label is the profile's tax name, the value the stored amount
            // when the tax applies, and the whole row is hidden when it does not.
            _taxAmount1Label = new Label
            {
                HeightRequest = 18,
                Text = GetTaxAmountLabel(),
                FontSize = Font.SystemFontOfSize(18).FontSize,
                XAlign = TextAlignment.Start
            };

            _taxAmount1Entry = InitializeEntryControl(string.Empty, 0.42 * _deviceWidth);
            _taxAmount1Entry.HorizontalOptions = LayoutOptions.EndAndExpand;
            _taxAmount1Entry.Keyboard = Keyboard.Numeric;
            var isTaxAmount1Applicable = IsTaxAmountApplicable();
            // TaxAmount1 is nullable; null, or a tax that does not apply, shows as zero.
            _taxAmount1Entry.Text = Convert.ToString(CultureUtilities.FormatCurrencyCulture(isTaxAmount1Applicable ? _expensesViewModel.Expenses.TaxAmount1 ?? 0 : 0));
            _taxAmount1Entry.TextColor = Managers.BrandingManager.SpacerGrey();
            _taxAmount1Entry.Focused += TaxAmount1ValEntry_Focused;
            _taxAmount1Entry.Unfocused += TaxAmount1ValEntry_UnFocused;
            _taxAmount1Entry.TextChanged += TaxAmount1ValEntry_TextChanged;

            var taxAmount1Layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
					{
						_taxAmount1Label,
						_taxAmount1Entry
					},
                Padding = new Thickness((Device.OnPlatform(10, 20, 0)), (Device.OnPlatform(4, 10, 0)), 10, (Device.OnPlatform(8, 18, 0)))
            };

            // Add Total Layout to Container Layout
            _taxAmount1LayoutFinal = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    taxAmount1Layout,
                    ListSeparator()
                },
                Spacing = 0,
                IsVisible = isTaxAmount1Applicable
            };
            return _taxAmount1LayoutFinal;

        }

        private StackLayout GetTaxAmount2Layout()
        {
            // Mirror of the tax amount 1 row, using the provincial name and
            // IsTaxAmountApplicable(true).
            _taxAmount2Label = new Label
            {
                HeightRequest = 18,
                Text = GetTaxAmountLabel(true),
                FontSize = Font.SystemFontOfSize(18).FontSize,
                XAlign = TextAlignment.Start
            };

            _taxAmount2Entry = InitializeEntryControl(string.Empty, 0.42 * _deviceWidth);
            _taxAmount2Entry.HorizontalOptions = LayoutOptions.EndAndExpand;
            _taxAmount2Entry.Keyboard = Keyboard.Numeric;
            var isTaxAmount2Applicable = IsTaxAmountApplicable(true);
            _taxAmount2Entry.Text = Convert.ToString(CultureUtilities.FormatCurrencyCulture(isTaxAmount2Applicable ? _expensesViewModel.Expenses.TaxAmount2 ?? 0 : 0));
            _taxAmount2Entry.TextColor = Managers.BrandingManager.SpacerGrey();
            _taxAmount2Entry.Focused += TaxAmount2ValEntry_Focused;
            _taxAmount2Entry.Unfocused += TaxAmount2ValEntry_UnFocused;
            _taxAmount2Entry.TextChanged += TaxAmount2ValEntry_TextChanged;

            var taxAmount2Layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
					{
						_taxAmount2Label,
						_taxAmount2Entry
					},
                Padding = new Thickness((Device.OnPlatform(10, 20, 0)), (Device.OnPlatform(4, 10, 0)), 10, (Device.OnPlatform(8, 18, 0)))
            };

            // Add Total Layout to Container Layout
            _taxAmount2LayoutFinal = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    taxAmount2Layout,
                    ListSeparator()
                },
                Spacing = 0,
                IsVisible = isTaxAmount2Applicable
            };
            return _taxAmount2LayoutFinal;
        }

        private string GetTaxAmountLabel(bool isProvincial = false)
        {
            // Returns the profile's tax name, the provincial one when isProvincial is true, or an
            // empty string when no profile is set.
            return !string.IsNullOrEmpty(_expensesViewModel.Expenses.TaxProfileId)
                ? TaxProfiles.GetTaxNameByTaxProfileId(int.Parse(_expensesViewModel.Expenses.TaxProfileId), isProvincial)
                : string.Empty;
        }

        private void TotalEntry_Focused(object sender, FocusEventArgs e)
        {
            decimal total = default(decimal);
            // On focus the currency text is parsed with App.Culture and replaced by a plain
            // invariant number for editing, e.g. a display of 1,234.50 becomes 1234.50. A zero
            // total or unparsable text clears the entry and sets Total to zero.
            string convertText = string.IsNullOrEmpty(((Entry)sender).Text) ? "0.00" : ((Entry)sender).Text;
            //Format the text when it is focused
            if (_expensesViewModel.Expenses.Total != 0.00M &&
                decimal.TryParse(convertText, NumberStyles.Currency, App.Culture, out total))
            {
                // decimal.Round uses banker's rounding to two places, e.g. 2.345 becomes 2.34 and
                // 2.355 becomes 2.36.
                _expensesViewModel.Expenses.Total = decimal.Round(total, 2);
                ((Entry)sender).Text = Convert.ToString(total, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                _expensesViewModel.Expenses.Total = 0.00M;
                ((Entry)sender).Text = string.Empty;
            }
            _deviceDetails.ShowKeyboard();
        }

        private void TaxAmount1ValEntry_Focused(object sender, FocusEventArgs e)
        {
            // Same as the total's focus handler, but only when tax amount 1 applies; a null or
            // zero amount clears the entry.
            if (IsTaxAmountApplicable())
            {
                decimal taxAmount = default(decimal);
                string convertText = string.IsNullOrEmpty(((Entry)sender).Text) ? "0.00" : ((Entry)sender).Text;
                //Format the text when it is focused
                if (_expensesViewModel.Expenses.TaxAmount1 != null &&
                    _expensesViewModel.Expenses.TaxAmount1 != 0.00M &&
                    decimal.TryParse(convertText, NumberStyles.Currency, App.Culture, out taxAmount))
                {
                    _expensesViewModel.Expenses.TaxAmount1 = decimal.Round(taxAmount, 2);
                    ((Entry)sender).Text = Convert.ToString(taxAmount, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    _expensesViewModel.Expenses.TaxAmount1 = 0.00M;
                    ((Entry)sender).Text = string.Empty;
                }
                _deviceDetails.ShowKeyboard();
            }
        }

        private void TaxAmount2ValEntry_Focused(object sender, FocusEventArgs e)
        {
            // Same as the tax amount 1 focus handler for the provincial amount.
            if (IsTaxAmountApplicable(true))
            {
                decimal taxAmount = default(decimal);
                string convertText = string.IsNullOrEmpty(((Entry)sender).Text) ? "0.00" : ((Entry)sender).Text;
                //Format the text when it is focused
                if (_expensesViewModel.Expenses.TaxAmount2 != null &&
                    _expensesViewModel.Expenses.TaxAmount2 != 0.00M &&
                    decimal.TryParse(convertText, NumberStyles.Currency, App.Culture, out taxAmount))
                {
                    _expensesViewModel.Expenses.TaxAmount2 = decimal.Round(taxAmount, 2);
                    ((Entry)sender).Text = Convert.ToString(taxAmount, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    _expensesViewModel.Expenses.TaxAmount2 = 0.00M;
                    ((Entry)sender).Text = string.Empty;
                }
                _deviceDetails.ShowKeyboard();
            }
        }

        private void TotalEntry_UnFocused(object sender, FocusEventArgs e)
        {
            decimal total;
            // On leaving, valid text is rounded to two places and shown as culture currency; empty
            // or unparsable text resets the total to zero.
            if (!string.IsNullOrEmpty(((Entry)sender).Text) && (decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out total)))
            {
                _expensesViewModel.Expenses.Total = decimal.Round(total, 2);
                ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.Total);
            }
            else
            {
                _expensesViewModel.Expenses.Total = 0;
                ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(0.00M);
            }
        }

        private void TaxAmount1ValEntry_UnFocused(object sender, FocusEventArgs e)
        {
            //Format the text when it is unfocused
            decimal taxAmount;
            // Also zeroes TaxAmount1 when the tax does not apply.
            if (IsTaxAmountApplicable() && !string.IsNullOrEmpty(((Entry)sender).Text) &&
                (decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out taxAmount)))
            {
                _expensesViewModel.Expenses.TaxAmount1 = decimal.Round(taxAmount, 2);
                ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.TaxAmount1.Value);
            }
            else
            {
                _expensesViewModel.Expenses.TaxAmount1 = 0;
                ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(0.00M);
            }
        }

        private void TaxAmount2ValEntry_UnFocused(object sender, FocusEventArgs e)
        {
            //Format the text when it is unfocused
            decimal taxAmount;
            // Also zeroes TaxAmount2 when the provincial tax does not apply.
            if (IsTaxAmountApplicable(true) && !string.IsNullOrEmpty(((Entry)sender).Text) &&
                (decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out taxAmount)))
            {
                _expensesViewModel.Expenses.TaxAmount2 = decimal.Round(taxAmount, 2);
                ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.TaxAmount2.Value);
            }
            else
            {
                _expensesViewModel.Expenses.TaxAmount2 = 0;
                ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(0.00M);
            }
        }

        private void TotalEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on each keystroke and on its own reassignments. Text with more than two
            // decimals is put back to the previous text, as is text that parses to a value at or
            // above MaxValForNumericEntry; text that fails to parse is left as typed. Validity is
            // rechecked at the end in every case.
            if (!string.IsNullOrEmpty(_totalEntry.Text))
            {
                if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(_totalEntry.Text))
                {
                    // Reformats the typed text; assigning a different string raises this handler
                    // again, which then sees the formatted text.
                    _totalEntry.Text = CultureUtilities.GetFormattedCurrencyAmount(_totalEntry.Text);
                    decimal total;
                    if (decimal.TryParse(_totalEntry.Text, NumberStyles.Currency, App.Culture, out total))
                    {
                        double dTotal = 0;
                        dTotal = System.Convert.ToDouble(total);
                        // The limit comparison is done in double after converting the parsed
                        // decimal.
                        if (dTotal < App.Instance.GlobalSettings.MaxValForNumericEntry)
                        {
                            _expensesViewModel.Expenses.Total = decimal.Round(total, 2);
                            // Finds the selected code by the picker's current item name; with no
                            // selection the result is null.
                            var selectedTaxCode = _taxCodesPicker.SelectedIndex >= 0 ? _profileTaxCodes.FirstOrDefault(
                                s => s.TaxCodeName == _taxCodesPicker.Items[_taxCodesPicker.SelectedIndex]) : null;
                            // Any code with an Id other than 1 gets subtotal and both taxes
                            // recomputed from its GST and PST flags.
                            if (selectedTaxCode != null && selectedTaxCode.TaxCodeId != 1)
                            {
                                UpdateAmounts(selectedTaxCode.ContainGST, selectedTaxCode.ContainPST);
                                _subTotalAndTaxesLayout.IsVisible = true;
                            }
                            else if (selectedTaxCode != null && selectedTaxCode.TaxCodeId == 1)
                            {
                                // The code with Id 1 derives the subtotal from the total with the
                                // current percentages and then zeroes both tax amounts.
                                UpdateSubTotal(false);
                                ResetTaxes();
                                _subTotalVal.Text = CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.SubTotal);
                                _subTotalAndTaxesLayout.IsVisible = true;
                            }
                            else
                            {
                                // With no code selected the section is hidden and subtotal and
                                // taxes are zeroed.
                                _subTotalAndTaxesLayout.IsVisible = false;
                                ResetTaxesAndSubTotal();
                            }
                        }
                        else
                        {
                            _totalEntry.Text = e.OldTextValue;
                        }
                    }
                }
                else
                {
                    _totalEntry.Text = e.OldTextValue;
                }
            }
            else
            {
                _totalEntry.Text = string.Empty;
            }
            IsFormValid();
        }

        private void ResetTaxesAndSubTotal()
        {
            _expensesViewModel.Expenses.SubTotal = 0;
            _subTotalVal.Text = CultureUtilities.FormatCurrencyCulture(0.00M);
            ResetTaxes();
        }

        private void ResetTaxes()
        {
            _expensesViewModel.Expenses.TaxAmount1 = 0;
            _expensesViewModel.Expenses.TaxAmount2 = 0;
            _taxAmount1Entry.Text = CultureUtilities.FormatCurrencyCulture(0.00M);
            _taxAmount2Entry.Text = CultureUtilities.FormatCurrencyCulture(0.00M);
        }

        private void TaxAmount1ValEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Edits to tax amount 1 pass the same checks as the total, then the subtotal becomes
            // total minus both taxes, e.g. total 113.00 with taxes 6.00 and 8.00 gives 99.00.
            // Nothing happens when tax amount 1 does not apply.
            if (IsTaxAmountApplicable())
            {
                if (!string.IsNullOrEmpty(_taxAmount1Entry.Text))
                {
                    if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(_taxAmount1Entry.Text))
                    {
                        _taxAmount1Entry.Text = CultureUtilities.GetFormattedCurrencyAmount(_taxAmount1Entry.Text);
                        decimal taxAmount1;
                        if (decimal.TryParse(_taxAmount1Entry.Text, NumberStyles.Currency, App.Culture, out taxAmount1))
                        {
                            double dTotal = 0;
                            dTotal = System.Convert.ToDouble(taxAmount1);
                            if (dTotal < App.Instance.GlobalSettings.MaxValForNumericEntry)
                            {
                                _expensesViewModel.Expenses.TaxAmount1 = decimal.Round(taxAmount1, 2);
                                UpdateSubTotal(true);
                                _subTotalVal.Text = CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.SubTotal);
                            }
                            else
                            {
                                _taxAmount1Entry.Text = e.OldTextValue;
                            }
                        }
                    }
                    else
                    {
                        _taxAmount1Entry.Text = e.OldTextValue;
                    }
                }
                else
                {
                    _taxAmount1Entry.Text = string.Empty;
                }
            }
        }

        private void TaxAmount2ValEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same as the tax amount 1 handler for the provincial amount, with the same subtotal
            // rule.
            if (IsTaxAmountApplicable(true))
            {
                if (!string.IsNullOrEmpty(_taxAmount2Entry.Text))
                {
                    if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(_taxAmount2Entry.Text))
                    {
                        _taxAmount2Entry.Text = CultureUtilities.GetFormattedCurrencyAmount(_taxAmount2Entry.Text);
                        decimal taxAmount2;
                        if (decimal.TryParse(_taxAmount2Entry.Text, NumberStyles.Currency, App.Culture, out taxAmount2))
                        {
                            double dTotal = 0;
                            dTotal = System.Convert.ToDouble(taxAmount2);
                            if (dTotal < App.Instance.GlobalSettings.MaxValForNumericEntry)
                            {
                                _expensesViewModel.Expenses.TaxAmount2 = decimal.Round(taxAmount2, 2);
                                UpdateSubTotal(true);
                                _subTotalVal.Text = CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.SubTotal);
                            }
                            else
                            {
                                _taxAmount2Entry.Text = e.OldTextValue;
                            }
                        }
                    }
                    else
                    {
                        _taxAmount2Entry.Text = e.OldTextValue;
                    }
                }
                else
                {
                    _taxAmount2Entry.Text = string.Empty;
                }
            }
        }

        private void UpdateAmounts(bool collectTaxAmount1 = true, bool collectTaxAmount2 = true)
        {
            // Order matters: the subtotal is computed before SetTaxAmounts because tax amount 2 is
            // taken from it. Each tax row is then shown with its label and amount only when the
            // tax applies and the caller's flag is true; otherwise it is hidden and blanked.
            UpdateSubTotal(false);
            SetTaxAmounts();
            _subTotalVal.Text = CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.SubTotal);

            if (IsTaxAmountApplicable() && collectTaxAmount1)
            {
                _taxAmount1LayoutFinal.IsVisible = true;
                _taxAmount1Label.Text = GetTaxAmountLabel();
                _taxAmount1Entry.Text = _expensesViewModel.Expenses.TaxAmount1.HasValue ? CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.TaxAmount1.Value) : CultureUtilities.FormatCurrencyCulture(0.00M);
            }
            else
            {
                _taxAmount1LayoutFinal.IsVisible = false;
                _taxAmount1Label.Text = string.Empty;
                _taxAmount1Entry.Text = string.Empty;
            }
            if (IsTaxAmountApplicable(true) && collectTaxAmount2)
            {
                _taxAmount2LayoutFinal.IsVisible = true;
                _taxAmount2Label.Text = GetTaxAmountLabel(true);
                _taxAmount2Entry.Text = _expensesViewModel.Expenses.TaxAmount2.HasValue ? CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.TaxAmount2.Value) : CultureUtilities.FormatCurrencyCulture(0.00M);
            }
            else
            {
                _taxAmount2LayoutFinal.IsVisible = false;
                _taxAmount2Label.Text = string.Empty;
                _taxAmount2Entry.Text = string.Empty;
            }
        }

        private void SetTaxAmounts()
        {
            // Splits the total by percentage: with total 100.00, rates 0.05 and 0.07 and SubTotal
            // 89.29, TaxAmount1 is 100.00 / 1.12 * 0.05 rounded to 4.46, and TaxAmount2 is the
            // remainder 100.00 - 89.29 - 4.46 = 6.25, so the three parts add back to the total.
            // Needs a profile Id and a tax code Id.
            if (!string.IsNullOrEmpty(_expensesViewModel.Expenses.TaxProfileId))
            {
                if (_expensesViewModel.Expenses.TaxCodeId != null)
                {
                    decimal taxAmount1Percentage = GetTaxAmount1Percentage();
                    decimal taxAmount2Percentage = GetTaxAmount2Percentage();
                    decimal subTotal = IsTaxAmountApplicable() ? (_expensesViewModel.Expenses.Total / (1.0M + taxAmount1Percentage + taxAmount2Percentage)) * taxAmount1Percentage : Convert.ToDecimal(0.00);
                    _expensesViewModel.Expenses.TaxAmount1 = decimal.Round(subTotal, 2);
                    decimal taxAmount2 = IsTaxAmountApplicable(true) ? _expensesViewModel.Expenses.Total - _expensesViewModel.Expenses.SubTotal - _expensesViewModel.Expenses.TaxAmount1.Value : Convert.ToDecimal(0.00);
                    _expensesViewModel.Expenses.TaxAmount2 = decimal.Round(taxAmount2, 2);
                }
            }
        }

        private void UpdateSubTotal(bool overridden)
        {
            // With overridden false the subtotal is the total with both rates taken out, e.g.
            // 113.00 / (1 + 0.05 + 0.08) = 100.00; with true it is the total less the entered
            // taxes. Without a profile Id and a tax code Id, SubTotal is left unchanged.
            if (!string.IsNullOrEmpty(_expensesViewModel.Expenses.TaxProfileId))
            {
                if (_expensesViewModel.Expenses.TaxCodeId != null)
                {
                    decimal taxAmount1Percentage = GetTaxAmount1Percentage();
                    decimal taxAmount2Percentage = GetTaxAmount2Percentage();
                    decimal subTotal = overridden == false ? (_expensesViewModel.Expenses.Total / (1.0M + taxAmount1Percentage + taxAmount2Percentage)) : (_expensesViewModel.Expenses.Total - (_expensesViewModel.Expenses.TaxAmount1 ?? 0) - (_expensesViewModel.Expenses.TaxAmount2 ?? 0));
                    _expensesViewModel.Expenses.SubTotal = decimal.Round(subTotal, 2);
                }
            }
        }

        private bool IsTaxAmountApplicable(bool isTaxAmount2 = false)
        {
            // Starts from the profile's CollectGST or CollectPST flag, then, once a tax code is
            // set, replaces it with the code's ContainGST or ContainPST, which is false when the
            // code is not in _profileTaxCodes. No profile Id gives false.
            if (!string.IsNullOrEmpty(_expensesViewModel.Expenses.TaxProfileId))
            {
                var taxProfile = _taxProfiles.FirstOrDefault(
                    x => x.Id == int.Parse(_expensesViewModel.Expenses.TaxProfileId));
                var isApplicable = taxProfile != null
                    && (((!(isTaxAmount2) && taxProfile.CollectGST != null) && Convert.ToBoolean(taxProfile.CollectGST))
                    || (((isTaxAmount2) && taxProfile.CollectPST != null) && Convert.ToBoolean(taxProfile.CollectPST)));
                if ((!isTaxAmount2 && _expensesViewModel.Expenses.TaxCodeId != null) || (isTaxAmount2 && _expensesViewModel.Expenses.TaxCodeId != null && _profileTaxCodes != null && _profileTaxCodes != null))
                {
                    var selectedTaxCode = _profileTaxCodes.FirstOrDefault(
                        s => s.TaxCodeId == _expensesViewModel.Expenses.TaxCodeId);
                    isApplicable = selectedTaxCode != null
                        ? (isTaxAmount2 ? selectedTaxCode.ContainPST : selectedTaxCode.ContainGST)
                        : false;
                }
                return isApplicable;
            }
            return false;
        }

        private decimal GetTaxAmount1Percentage()
        {
            // Looks the code up again through TaxCodeDataAccess and returns its federal detail's
            // Percentage scaled by 0.01, e.g. 5 becomes 0.05; any missing step returns 0.
            if (IsTaxAmountApplicable())
            {
                if (_expensesViewModel.Expenses.TaxCodeId != null)
                {
                    var taxCodes =
                       TaxCodeDataAccess.GetTaxCodesByTaxProfileId(int.Parse(_expensesViewModel.Expenses.TaxProfileId));
                    if (taxCodes != null)
                    {
                        var profileTaxCode = taxCodes.ProfileTaxCodes.FirstOrDefault(
                            x => x.TaxCodeId == _expensesViewModel.Expenses.TaxCodeId);
                        if (profileTaxCode != null)
                        {
                            if (profileTaxCode.ContainGST)
                            {
                                var taxCodeDetails = profileTaxCode.TaxCodeDetails.FirstOrDefault(x => x.IsFederal);
                                if (taxCodeDetails != null)
                                {
                                    return taxCodeDetails.Percentage * 0.01M;
                                }
                            }
                        }
                    }
                }
            }
            return 0;
        }

        private decimal GetTaxAmount2Percentage()
        {
            // Same lookup as GetTaxAmount1Percentage for the provincial detail, gated by
            // ContainPST and IsTaxAmountApplicable(true).
            if (IsTaxAmountApplicable(true))
            {
                if (_expensesViewModel.Expenses.TaxCodeId != null)
                {
                    var taxCodes =
                        TaxCodeDataAccess.GetTaxCodesByTaxProfileId(int.Parse(_expensesViewModel.Expenses.TaxProfileId));
                    if (taxCodes != null)
                    {
                        var profileTaxCode = taxCodes.ProfileTaxCodes.FirstOrDefault(
                            x => x.TaxCodeId == _expensesViewModel.Expenses.TaxCodeId);
                        if (profileTaxCode != null)
                        {
                            if (profileTaxCode.ContainPST)
                            {
                                var taxCodeDetails = profileTaxCode.TaxCodeDetails.FirstOrDefault(x => x.IsProvincial);
                                if (taxCodeDetails != null)
                                {
                                    return taxCodeDetails.Percentage * 0.01M;
                                }
                            }
                        }
                    }
                }
            }
            return 0;
        }

        private void BuildReference(StackLayout layout)
        {
            // Reference section: a grey header and an optional free-text entry bound two-way to
            // Expenses.Reference; no handler or validation reads it.
            var referenceLabel = new Label()
            {
                TextColor = Managers.BrandingManager.TextDarkGrey(),
                Text = Catalog.GetString("referenceLabel"),
                HeightRequest = 32,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize((Device.OnPlatform(16, 14, 14))).FontSize,
                FontAttributes = FontAttributes.Bold
            };
            var referenceHeaderLayout = new StackLayout
            {
                Children =
						{
							referenceLabel
						},
                BackgroundColor = BrandingManager.LightGrey(),
                Padding = new Thickness((Device.OnPlatform(10, 20, 0)), 0.00, 0.00, 0.00)
            };
            layout.Children.Add(referenceHeaderLayout);

            var referenceTextEntry = new BorderlessEntry
            {
                HeightRequest = 35,
                Placeholder = Catalog.GetString("OptionalPlaceHolder")
            };
            referenceTextEntry.SetBinding(Entry.TextProperty, "Expenses.Reference", BindingMode.TwoWay);
            var referenceLayout = new StackLayout
            {
                Children =
				{
					referenceTextEntry
				},
                Padding = new Thickness(10.0, 0.00, 10.0, (Device.OnPlatform(5, 0, 0)))
            };
            var referenceListSeparator = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
						{
							referenceLayout,
							ListSeparator(),
						},
                Spacing = 0,
                Padding = new Thickness(0.00, 0.00, 0.00, (Device.OnPlatform(20, 0, 0)))
            };
            layout.Children.Add(referenceListSeparator);
        }
        #endregion
        #region Component Initialization

        private Picker InitializePicker(string title, double width, IEnumerable<string> list)
        {
            // Creates a picker filled with the given strings in order and disabled when there are
            // none; Count() enumerates the sequence once before the loop enumerates it again.
            var picker = new CustomPicker
            {
                Title = title,
                WidthRequest = width,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                IsEnabled = list.Count() > 0
            };
            foreach (var item in list)
            {
                picker.Items.Add(item);
            }
            return picker;
        }

        private Entry InitializeEntryControl(string placeHolder, double width)
        {
            return new AlignEntry
            {
                Placeholder = placeHolder,
                WidthRequest = width
            };
        }
        #endregion

        #region Common Methods
        private string GetAllItemsIconString()
        {
            // Returns the platform's arrow icon resource name from the string catalog.
            return Device.OnPlatform(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("AllInvoiceIcon_Andr"), Catalog.GetString("AllInvoiceIcon_Win"));
        }
        //Show delete expense confirmation
        private async void GetDeleteConfirmation(Expenditures expenses)
        {
            // Nothing is deleted unless the user confirms.
            var answer = await DisplayAlert(Catalog.GetString("Expenses_DeleteConfirmationTitle_Alert_Message"),
                Catalog.GetString("Expenses_DeleteConfirmation_Alert_Message"),
                Catalog.GetString("DeleteItemButton"), Catalog.GetString("Cancel"));
            if (!answer)
            {
                return;
            }

            try
            {
                Xamarin.Forms.DependencyService.Get<IDeviceDetails>().showDialog();

                // Deletes through the model first and locally only if that succeeds; an exception
                // from either skips the delete delegate and the pop, hides the busy dialog and
                // shows a failure alert.
                await expenses.Delete();
                ExpenditureDataAccess.DeleteExpenditures(Convert.ToInt32(expenses.Id));

                //Delegate call for the CheckSpend pages
                if (_expensesDeleteDelegate != null)
                {
                    _expensesDeleteDelegate();
                }

                Xamarin.Forms.DependencyService.Get<IDeviceDetails>().HideDialog();
                await Navigation.PopModalAsync();
            }
            catch (Exception)
            {
                Xamarin.Forms.DependencyService.Get<IDeviceDetails>().HideDialog();
                await DisplayAlert(Catalog.GetString("Expenses_DeleteFailureTitle_Alert_Message"), Catalog.GetString("ExpenseDeleteFailure"), Catalog.GetString("OKButton"));
            }
        }

        private void IsFormValid()
        {
            // A category counts only with a non-empty name that is not the required placeholder
            // text.
            _isCategoryValid = _expensesViewModel.Expenses.LedgerAccountUs != null && !String.IsNullOrEmpty(_expensesViewModel.Expenses.LedgerAccountUs.Name) && _expensesViewModel.Expenses.LedgerAccountUs.Name != Catalog.GetString("RequiredPlaceholder");
            _isPaidFromBankAccountValid = _paidFromBankAccountPicker != null && _paidFromBankAccountPicker.SelectedIndex >= 0;
            _isPaymentMethodValid = _paymentMethodPicker != null && _paymentMethodPicker.SelectedIndex >= 0;
            _isTaxLocationValid = IsValidTaxLocation();
            _isTaxCodeValid = IsValidTaxCode();

            // Recomputes every flag and combines them into _isformValid; SaveExpenses calls this
            // again before deciding, so earlier calls only keep the flags current.
            _isformValid = _isCategoryValid && _isPaidFromBankAccountValid && _isPaymentMethodValid && _isTaxLocationValid && _isTaxCodeValid;
        }

        private bool IsValidTaxLocation()
        {
            // Valid when there are no profiles at all, or when the expense has a profile Id that
            // does not contain the placeholder text.
            return _taxProfiles == null || _taxProfiles.Count == 0 || (!String.IsNullOrEmpty(_expensesViewModel.Expenses.TaxProfileId) && !_expensesViewModel.Expenses.TaxProfileId.Contains(Catalog.GetString("RequiredPlaceholder")));
        }

        private bool IsValidTaxCode()
        {
            // Valid when there are no profiles, or when the tax location is valid and a tax code
            // is selected; it reads _isTaxLocationValid, so IsFormValid sets that first.
            return _taxProfiles == null || _taxProfiles.Count == 0 || (_taxCodesPicker != null && _isTaxLocationValid && _taxCodesPicker.SelectedIndex >= 0);
        }

        private async void SaveExpenses()
        {
            // Validates, hides the keyboard, checks connectivity, then refuses a second save while
            // one is running or after one succeeded.
            IsFormValid();
            _deviceDetails.HideKeyboard();
            if (_isformValid)
            {
                if (!HasInternet)
                {
                    GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                    return;
                }
                if (_isSaving) { return; } //Refuses to save when it has already been saved (stops users from hammering the save button)
                
                _isSaving = true; //Flag that it is saving
                // Writes the picked date back into the stored string form before saving.
                _expensesViewModel.Expenses.Date = CultureUtilities.FormatCurrentDate(_expensesViewModel.CreationDateTime.Date);

                // An emptied name entry detaches the contact by replacing it with a blank Contact.
                if (_expensesViewModel.Expenses.Contact != null && String.IsNullOrEmpty(_paidToContactNameEntry.Text))
                {
                    _expensesViewModel.Expenses.Contact = new Contact();
                }
                Xamarin.Forms.DependencyService.Get<IDeviceDetails>().showDialog();
                // Save returns the saved item, or null on failure.
                var item = await _expensesViewModel.Expenses.Save();
                if (item != null)
                {
                    // The first-expense ad event is logged only when IsDirty is false; the edit
                    // constructor sets it false only for expenses deleted on the web.
                    if (!_expensesViewModel.Expenses.IsDirty)
                    {
                        AdEventLogger.LogAdEvent(UniqueAdEvent<FirstExpensesEvent>.Instance);
                    }

                    var expenseTransactionItem = (Expenditures)item;
                    // Re-reads the saved record by its returned Id so the view model holds the
                    // stored version when the caller's delegate runs.
                    _expensesViewModel.Expenses = ExpenditureDataAccess.GetExpenditures(expenseTransactionItem.Id);

                    if (_expensesSaveDelegate != null)
                    {
                        _expensesSaveDelegate(expenseTransactionItem.Id);
                    }

                    Xamarin.Forms.DependencyService.Get<IDeviceDetails>().HideDialog();
                    await Navigation.PopModalAsync();
                }
                else
                {
                    // Failure clears the guard so the user can retry; the alert text comes from
                    // the expense's GetAlertMessage with the create or the update failure message.
                    _isSaving = false; //Flag that it has returned from the api and isn't saving
                    
                    if (_isCreate)
                    {
                        var errorMessage = Catalog.GetString("ExpensesCreateFailure");
                        await DisplayAlert(string.Empty, _expensesViewModel.Expenses.GetAlertMessage(errorMessage), Catalog.GetString("OKButton"));
                        Xamarin.Forms.DependencyService.Get<IDeviceDetails>().HideDialog();
                    }
                    else
                    {
                        var errorMessage = Catalog.GetString("ExpensesUpdateFailure");
                        await DisplayAlert(string.Empty, _expensesViewModel.Expenses.GetAlertMessage(errorMessage), Catalog.GetString("OKButton"));
                        Xamarin.Forms.DependencyService.Get<IDeviceDetails>().HideDialog();

                    }
                }
            }
            else
            {
                // Invalid forms get one general required-fields message rather than a message for
                // each field.
                GenericDialog(string.Empty, Catalog.GetString("Required_Multiple_Field_Error_Title"));
            }
        }
        protected BoxView SingleSeparator()
        {
            // Thin light grey line, one unit high, with no padding.
            var singleSeparator = new BoxView
            {
                Color = BrandingManager.LightGrey(),
                HeightRequest = 1,
            };

            return singleSeparator;
        }

        protected BoxView SpacedSeparator()
        {
            // Taller light grey band separating groups of rows, 25 units on iOS and 30 elsewhere.
            var spacedSeparator = new BoxView
            {
                Color = BrandingManager.LightGrey(),
                HeightRequest = Device.OnPlatform(25, 30, 30)
            };
            return spacedSeparator;
        }
        protected StackLayout ListSeparator()
        {
            // One-unit very light grey line inset by platform padding, used between rows of the
            // form.
            var separator = new BoxView
            {
                Color = BrandingManager.VeryLightGrey(),
                HeightRequest = 1,
                IsVisible = true,
            };

            var listSeparatorLayout = new StackLayout
            {
                Children =
                {
                      separator
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0, Device.OnPlatform(0, 20, 0), 0),
                IsVisible = true
            };
            return listSeparatorLayout;
        }

        protected StackLayout SectionSeparator()
        {
            // One-unit very light grey line with no inset.
            var separator = new BoxView()
            {
                Color = BrandingManager.VeryLightGrey(),
                HeightRequest = 1,
            };
            var breakdownSeparator = new StackLayout
            {
                Children =
                {
                      separator
                },
            };
            return breakdownSeparator;
        }
        #endregion
    }
}
