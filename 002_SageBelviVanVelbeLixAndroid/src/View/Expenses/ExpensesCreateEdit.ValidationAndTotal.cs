using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.View.Shared;
using Sage.BelviVan.VelbeLix.ViewModel;
using Xamarin.Forms;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.View.Expenses
{
    public partial class ExpensesCreateEdit : CreateEditPage, ITapLock
    {
        private void BuildESExpenseForm(StackLayout layout, StackLayout mainLayout)
        {
            AddSupplierName(mainLayout, layout, ListSeparator());
            AddCategoryLayout(layout);
            layout.Children.Add(ListSeparator());
            AddReferenceLayoutES(layout);
            layout.Children.Add(SpacedSeperator());
            BankAccount(layout);
            layout.Children.Add(ListSeparator());
            PaymentMethod(layout);
            layout.Children.Add(ListSeparator());
            BuildPaymentDateLayout(layout);
            layout.Children.Add(SpacedSeperator());
            TotalExpense(layout);
            layout.Children.Add(ListSeparator());
            BuildIRPFPercentLayout(layout);
            layout.Children.Add(ListSeparator());
            BuildDeductionPercentLayout(layout);
            layout.Children.Add(SpacedSeperator());
        }

        private void BuildFRExpenseForm(StackLayout layout, StackLayout mainLayout)
        {

            AddSupplierName(mainLayout, layout, ListSeparator());
            AddCategoryLayout(layout);
            layout.Children.Add(ListSeparator());
            TotalExpense(layout);
            layout.Children.Add(SpacedSeperator());
            PaymentMethod(layout);
            layout.Children.Add(ListSeparator());
            BankAccount(layout);
            layout.Children.Add(ListSeparator());
            BuildPaymentDateLayout(layout);
            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                layout.Children.Add(ListSeparator());
                VatRate(layout);
                layout.Children.Add(ListSeparator());
                layout.Children.Add(VatTotalStackLayout());
            }
            // Reference
            AddReference(layout);
        }

        private bool HasValidBankAccountPicker { get { return (App.Country == CountryEnum.DE || App.Country == CountryEnum.US) && HasValidPicker(_bankAccountPicker); } }
        private bool HasValidPaymentMethodPicker { get { return HasValidPicker(_paymentMethodPicker); } }
        private bool HasValidPicker(Picker picker) { return picker != null && picker.SelectedIndex >= 0; }
        private bool NonAccountUser { get { return AccountSettingsHelper.GetCurrentAccountType() != AccountTypeEnum.AccountsUser; } }


        /// <summary>
        /// Checks to see if a valid category has been applied
        /// </summary>
        /// <value><c>true</c> if category valid; otherwise, <c>false</c>.</value>
        private bool CategoryValid
        {
            get { return _categoryValue != null && !string.IsNullOrEmpty(_categoryValue.Text) && _categoryValue.Text != Catalog.GetString("RequiredPlaceholder"); }
        }

        /// <summary>
        /// Is the form valid?
        /// </summary>
        private void IsFormValid()
        {
            var country = App.Country;

            if (IsNewExpense)
            {
                _isPaymentMethodValid = ((country != CountryEnum.US && NonAccountUser) || HasValidBankAccountPicker || HasValidPaymentMethodPicker);
                _isCategoryValid = CategoryValid;

                if (country == CountryEnum.DE)
                {
                    _descriptionValid = !string.IsNullOrEmpty(_expenseDescription.Text);
                    _supplierNameValid = true;
                }
                else if (country == CountryEnum.ES)
                {
                    _supplierNameValid = !string.IsNullOrEmpty(_irpfPercentEntry.Text) && _irpfPercentValid ? !string.IsNullOrEmpty(_descEntry.Text) : true;
                    if (Contact.Id == 0)
                    {
                        _supplierNameValid = false;
                    }
                    _descriptionValid = true;
                }
                else
                {
                    _isExpensetypeValid = _expenseTypePicker != null && _expenseTypePicker.SelectedIndex >= 0;
                    _descriptionValid = true;
                    _supplierNameValid = true;
                }
            }
            else
            {
                _isExpensetypeValid = true;
                _isCategoryValid = true;
                _isPaymentMethodValid = true;
                _descriptionValid = true;
                _supplierNameValid = country == CountryEnum.ES && !string.IsNullOrEmpty(_irpfPercentEntry.Text) && _irpfPercentValid ? !string.IsNullOrEmpty(_descEntry.Text) : true;
                if (country == CountryEnum.ES && Contact.Id == 0)
                {
                    _supplierNameValid = false;
                }
            }

            switch (country)
            {
                case CountryEnum.GB:
                    _isformValid = _isExpensetypeValid && _isPaymentMethodValid && _totalValid;
                    break;
                case CountryEnum.US:
                    _isformValid = _isCategoryValid && _isPaymentMethodValid;
                    break;
                case CountryEnum.DE:
                    _isformValid = _descriptionValid && _isCategoryValid && _isPaymentMethodValid && _totalValid;
                    break;
                case CountryEnum.ES:
                    _isformValid = _descriptionValid && _isCategoryValid && _isPaymentMethodValid && (_irpfPercentValid ? _supplierNameValid : true);
                    break;
                case CountryEnum.FR:
                    _isformValid = true;
                    break;
                default:
                    throw new NotSupportedException("Country not supported");
            }
        }

        /// <summary>
        /// To initialize page
        /// </summary>
        void InitializePage()
        {
            _expensesViewModel.CreationDateTime = CultureUtilities.GetDateTimeByLocale(_expensesViewModel.Expenses.Date);
            _isInitialLoad = true;
            _width = App.Instance.DeviceDetails.ScreenWidth();
            _expensesViewModel.IsViewVisible = true;
            _expensesViewModel.GetContacts();
            _apiObject = _expensesViewModel.Expenses;
            BindingContext = _expensesViewModel;
            InitalizeView();
        }

#if OTHER_APP_VERSION // NavigateToContactDetail calls classes that exist nowhere in the tree (DetailsViewModelFactory, ContactDetailsPage); ContactSelected in View/Expenses/ExpensesCreateEdit.TaxCalculationAndSave.cs is built in its place
        async void NavigateToContactDetail(string contactId)
        {
            _contactViewModel = await DetailsViewModelFactory.GetExpenseContacts(contactId, _apiObject);
            _contactViewModel.OnContactDeleted = ContactDeletedDelegate;
            await _contactViewModel.LoadAccountInformation(_contactViewModel.BankAccount);
            var detailsPage = new ContactDetailsPage(_contactViewModel)
            {
                OnContactUpdated = ContactUpdated
            };
            await Navigation.PushAsync(detailsPage);
        }
#endif

        void ContactDeletedDelegate(Contact contact)
        {
            _contactViewModel = new ContactViewModel { Contact = contact };
            UpdateContactListOnDelete(contact.Id);
        }

        private void ContactRestoredDelegate(int oldContactId, int newContactId)
        {
            _expensesViewModel.TotalContacts.Remove(_expensesViewModel.TotalContacts.SingleOrDefault(r => r.Id == oldContactId));
            UpdateContactList(newContactId);
        }

#if OTHER_APP_VERSION // GetCreatedContact calls classes that exist nowhere in the tree (DetailsViewModelFactory, ContactDetailsPage); ContactSavedDelegate in View/Expenses/ExpensesCreateEdit.TaxCalculationAndSave.cs is built in its place
        async void GetCreatedContact(Contact contact)
        {
            _contactViewModel = await DetailsViewModelFactory.GetExpenseContacts(contact.ApiId, _apiObject);
            _contactViewModel.OnContactDeleted = ContactDeletedDelegate;
            await _contactViewModel.LoadAccountInformation(_contactViewModel.BankAccount);
            await Navigation.PushAsync(new ContactDetailsPage(_contactViewModel));
        }
#endif

        /// <summary>
        /// Contact updated within details page
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="eventArgs">Event arguments.</param>
        void ContactUpdated(object sender, EventArgs eventArgs)
        {
            var contacts = (List<Contact>)sender;
            if (contacts != null && contacts.Count > 0)
            {
                _expensesViewModel.GetContacts();
            }
        }

#if OTHER_APP_VERSION // SaveExpenses calls classes that exist nowhere in the tree (SaveExpensesCommand, AttachmentViewModel, AttachmentDataService, UserDialogs, ExceptionHandlingService); GetSaveConfirmation in View/Expenses/ExpensesCreateEdit.TaxCalculationAndSave.cs is built in its place
        private async void SaveExpenses()
        {

#pragma warning disable  4014 // Call is not awaited as it will execute on a different thread
            if (IsBusy || IsInProcess)
            {
                return;
            }

            try
            {
                IsInProcess = true;
                ShowIndicatorWithoutMessage();
                _isSaving = true;
                ToolbarItems.Clear();

                _expensesViewModel.Expenses.Date = CultureUtilities.GetDateByLocale(_expensesViewModel.CreationDateTime);
                var validationError = AttachmentViewModel.ValidateModel(AttachmentsList);
                if (validationError != null)
                {
                    Alert(validationError.FriendlyError.Title, validationError.FriendlyError.FirstLine);
                }
                else
                {
                    // Save Expenses
                    var command = new SaveExpensesCommand(_expensesViewModel.Expenses, false);
                    SaveResult saveResult = await command.ExecuteSave();

                    if (saveResult.Success)
                    {
                        _expensesViewModel.ExpenseSaved = true;
                        await SaveAttachmentsAsync(_expensesViewModel.Expenses.Id, saveResult.Guid);
                        // Service call to send Attachments to the file server
                        if (AttachmentViewModel.NewAttachments(AttachmentsList).Count > 0 && ServiceHelper.RequestRequiresAttachmentToBeUploaded())
                        {
                            try
                            {
                                SendAttachmentResult result = null;
                                await Task.Run(async () => result = await AttachmentDataService.UploadAttachments(AttachmentsList, _expensesViewModel.Expenses.Id));

                                if (result != null && result.Success)
                                {
                                    AttachmentDataManager.DeleteAllForRecord(_expensesViewModel.Expenses.Id, false);
                                    AttachmentsList = null;
                                }
                                else
                                {
                                    UserDialogs.AlertWarning(Catalog.GetString("OperationCouldNotBeCompletedKey"));
                                    Navigation.PopAsync();
                                    HideIndicatorWithoutMessage();
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex);
                                ExceptionHandlingService.ProcessException(ex);
                            }
                        }
                    }
                }
                // close request
                _callbackCommand = null;
                _isSaving = false;
                this.ToolbarItems.Clear();
                SetTitleView();
                SaveAttachmentAction();
                PopViewWhenBackButtonPressed = true;
                await Navigation.PopAsync();
                HideIndicatorWithoutMessage();
                IsInProcess = false;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ExceptionHandlingService.ProcessException(ex);
            }
#pragma warning restore
        }
#endif

        /// <summary>
        /// To create and initialize the picker controls
        /// </summary>
        /// <returns>The picker.</returns>
        /// <param name="title">Title.</param>
        /// <param name="width">Width.</param>
        /// <param name="list">List.</param>
        private Picker InitializePicker(string title, double width, IEnumerable<string> list)
        {
            var pickerList = list as string[] ?? list.ToArray();

            var picker = new CustomPicker()
            {
                Title = title,
                WidthRequest = width,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                IsEnabled = pickerList.Any()
            };

            foreach (var item in pickerList)
            {
                picker.Items.Add(item);
            }
            return picker;
        }
        /// <summary>
        /// To create and initialize the control
        /// </summary>
        /// <returns>The editor control.</returns>
        /// <param name="placeHolder">Place holder.</param>
        /// <param name="width">Width.</param>
        private Entry InitializeEntryControl(string placeHolder, double width)
        {
            var _entryControl = new AlignEntry()
            {
                Placeholder = placeHolder,
                WidthRequest = width,
            };
            return _entryControl;
        }

        /// <summary>
        /// When the total entry is focused remove formatting, parse value and calculate vat on its text changed
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Argument.</param>
        private void totalEntry_Focused(object sender, FocusEventArgs e)
        {
            decimal total;
            var validTotal = decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out total);
            if (validTotal)
            {
                _totalValid = total > 0;
                _expensesViewModel.Expenses.Amount = total;
                ((Entry)sender).Text = _totalValid ? Convert.ToString(total) : string.Empty;
            }
            _deviceDetails.ShowKeyboard();
        }

        /// <summary>
        /// When the total entry is unfocused format the control text
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Argument.</param>
        private void totalEntry_UnFocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(_totalEntry.Text))
            {
                decimal amount;
                decimal.TryParse(((Entry)sender).Text, NumberStyles.Number, App.Culture, out amount);
                ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(amount);
            }
            else
            {
                ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(0.00M);
            }
        }

        /// <summary>
        /// When the tax entry is focused remove formatting, parse value and calculate vat on its text changed
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Argument.</param>
        private void vatAmountEntry_Focused(object sender, FocusEventArgs e)
        {
            _deviceDetails.ShowKeyboard();
            decimal total;
            var validTotal = decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out total);
            if (validTotal)
            {
                _vatAmountValid = total > 0;
                _expensesViewModel.Expenses.TaxAmount = total;
                ((Entry)sender).Text = _vatAmountValid ? Convert.ToString(total) : string.Empty;
            }
        }

        /// <summary>
        /// When the tax entry is unfocused format the control text
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Argument.</param>
        private void vatAmountEntry_UnFocused(object sender, FocusEventArgs e)
        {
            if (_vatAmountValid)
            {
                var taxAmount = _expensesViewModel.Expenses.TaxAmount;
                ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(taxAmount);
            }
            else
            {
                ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(0.00M);
            }
        }

        private void totalEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(_totalEntry.Text))
            {
                _totalEntry.Text = string.Empty;
                _totalValid = false;
                _expensesViewModel.Expenses.Amount = 0;
                if (App.Country != CountryEnum.ES)
                {
                    CalculateTaxValues(_totalEntry.Text);
                }
            }

            else if (Sage.BelviVan.VelbeLix.Support.Managers.CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(_totalEntry.Text))
            {
                _totalEntry.Text = Sage.BelviVan.VelbeLix.Support.Managers.CultureUtilities.GetFormattedCurrencyAmount(_totalEntry.Text);
                decimal total;
                var validTotal = decimal.TryParse(_totalEntry.Text, NumberStyles.Currency, App.Culture, out total);
                if (validTotal)
                {
                    var maxValNumericEntry = 0.0d;
                    maxValNumericEntry = Convert.ToDouble(total);
                    if (maxValNumericEntry < App.Instance.GlobalSettings.MaxValForNumericEntry)
                    {
                        _expensesViewModel.Expenses.Amount = total;
                        switch (App.Country)
                        {
                            case CountryEnum.GB:
                            case CountryEnum.DE:
                            case CountryEnum.FR:
                                _totalValid = total > 0;
                                if (_totalValid)
                                { CalculateTaxValues(_totalEntry.Text); }
                                break;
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
			IsFormValid();
        }

        /// <summary>
        /// To create UI layout to add the total amount as per the country
        /// </summary>
        /// <param name="layout">Layout passed to build the amount layout.</param>
        void TotalExpense(StackLayout layout)
        {
            _totalEntry = InitializeEntryControl(string.Empty, 0.42 * _deviceWidth);
            _totalEntry.HorizontalOptions = LayoutOptions.EndAndExpand;
            _totalEntry.Keyboard = Keyboard.Numeric;
			_totalEntry.Focus();

            _totalValue = CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.Amount);
            _totalEntry.Text = _totalValue;
            _totalEntry.TextColor = BrandingManager.SpacerGrey();

            _totalEntry.Focused += totalEntry_Focused;
            _totalEntry.Unfocused += totalEntry_UnFocused;
            _totalEntry.TextChanged += (totalEntry_TextChanged);

            _totalLabel = new Label()
            {
                Text = Catalog.GetString("TotalLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };

            var _totalStackLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40, 48, 48),
                Orientation = StackOrientation.Horizontal,
                Children = { _totalLabel, _totalEntry },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0),
                                        (Device.OnPlatform(5, 10, 0)),
                                        10,
                                        (Device.OnPlatform(3, 0, 0))),
            };

            layout.Children.Add(_totalStackLayout);
        }

        void VatSwitch(StackLayout layout)
        {
            var switchIncludeVatLabel = new Label()
            {
                Text = Catalog.GetString("totalincludesvat"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };

            var switchIncludeVat = new Xamarin.Forms.Switch()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            switchIncludeVat.IsToggled = _expensesViewModel.Expenses.ExpensesIncludesTax;
            switchIncludeVat.Toggled += (sender, e) =>
            {
                _expensesViewModel.Expenses.ExpensesIncludesTax = e.Value;
                CalculateTaxValues(switchIncludeVat.ToString());
            };

            var switchStackLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40, 48, 48),
                Orientation = StackOrientation.Horizontal,
                Children = { switchIncludeVatLabel, switchIncludeVat },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0),
                                        (Device.OnPlatform(5, 10, 0)),
                                        10,
                                        (Device.OnPlatform(3, 0, 0)))
            };
            layout.Children.Add(switchStackLayout);
        }

        string GetAllInvoiceIconString()
        {
            return Device.OnPlatform(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("AllInvoiceIcon_Andr"), Catalog.GetString("AllInvoiceIcon_Win"));
        }
    }
}
