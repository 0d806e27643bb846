using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.ViewModel;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.Helpers;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.View.Expenses
{
    public partial class ExpensesCreateEdit : CreateEditPage, ITapLock
    {
        #region Contact Create Events
        private void UpdateContactListOnDelete(int contactId)
        {

            _expensesViewModel.TotalContacts.Remove(_expensesViewModel.TotalContacts.SingleOrDefault(r => r.Id == contactId));

            // hide add new contact option
            if (!string.IsNullOrEmpty(_descEntry.Text))
            {
                RefreshContactList(_descEntry.Text);
            }
        }

        private async void OnRestoreClicked()
        {
        }
        private void ContactUpdatedDelegate(BDL.Model.Contacts.Contact contactObject)
        {
			UpdateContactList(contactObject.Id);
        }

        private void UpdateContactList(int contactId)
        {
            //we set this so we do not get empty errors when entering payment screen, as we are not enabled it will skip the validations
            _isContactCreated = true;

            Contact = _expensesViewModel.GetContact(contactId);
            Contact.IsIconVisible = true;
            _expensesViewModel.TotalContacts.Add(Contact);

            // refresh dropdownlist
            InitalizeView();
        }
         
        private void ContactCancelDelegate()
        {
            if (_expensesViewModel.TotalContacts.All(x => x.Name != _descEntry.Text && x.CompanyName != _descEntry.Text))
                _descEntry.Text = string.Empty;
        }
        #endregion

        private void ExpenseType(StackLayout layout)
        { 
            _lblexpenseTypes = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                Text = Catalog.GetString("expenseType")
            };
            _expenseTypePicker = InitializePicker(
                Catalog.GetString("RequiredPlaceholder"),
                Device.OnPlatform<int>(140, 160, 160),
                App.Country == CountryEnum.US
                    ? _ledgerAccount.Select(s => s.Name)
                    : _expenseTypes.Select(s => s.Name));
                
            //set expense type if editing an existing expense
            if (IsExistingExpense)
            {
                if (App.Instance.CultureSettings.UseUSLayout)
                {
                    if (_expensesViewModel.Expenses.LedgerAccountUs != null)
                    {
                        _expensesViewModel.Expenses.LedgerAccountUs.LedgerAccountTypes = _expensesViewModel.Expenses.LedgerAccountUs.LedgerAccountTypes ?? new BDL.Model.LedgerAccountTypes();
                        _expensesViewModel.Expenses.LedgerAccountUs.TaxCode = _expensesViewModel.Expenses.LedgerAccountUs.TaxCode ?? new BDL.Model.TaxRate();
                    }
                    if (_expensesViewModel.Expenses.LedgerAccountUs != null &&
                        _expensesViewModel.Expenses.LedgerAccountUs.Id > 0)
                        _expenseTypePicker.SelectedIndex =
                            _expenseTypePicker.Items.IndexOf(
                                _ledgerAccount.First(s => s.Id == _expensesViewModel.Expenses.LedgerAccountUs.Id).Name);
                    _expenseTypePicker.SelectedIndexChanged += (sender, e) =>
                    {
                        var selectedType = _ledgerAccount.FirstOrDefault(
                            s =>
                                s.Name ==
                                _expenseTypePicker.Items[
                                    _expenseTypePicker.SelectedIndex]);
                        _expensesViewModel.Expenses.LedgerAccountUs = selectedType;
                        IsFormValid();
                    };
                }else //UK
                {
                    if (_expensesViewModel.Expenses.Destination != null &&
                        _expensesViewModel.Expenses.Destination.Id > 0)
                        _expenseTypePicker.SelectedIndex =
                            _expenseTypePicker.Items.IndexOf(
                                _expenseTypes.First(s => s.Id == _expensesViewModel.Expenses.Destination.Id).Name);
                    _expenseTypePicker.SelectedIndexChanged += (sender, e) =>
                    {
                        var selectedType = _expenseTypes.FirstOrDefault(
                            s =>
                                s.Name ==
                                _expenseTypePicker.Items[
                                    _expenseTypePicker.SelectedIndex]);
                        _expensesViewModel.Expenses.Destination = selectedType;
                        IsFormValid();
                    };
                }
            }
            else
            {
                if (App.Instance.CultureSettings.UseUSLayout)
                {

                    // This will set default value of the expense type in picker if one is set
                    if (_expensesViewModel.Expenses.LedgerAccountUs != null &&
                        _expensesViewModel.Expenses.LedgerAccountUs.Id > 0)
                    {
                        var ledgerAccounttype =
                            _ledgerAccount.FirstOrDefault(s => s.Id == _expensesViewModel.Expenses.LedgerAccountUs.Id);
                        if (ledgerAccounttype != null)
                            _expenseTypePicker.SelectedIndex = _expenseTypePicker.Items.IndexOf(ledgerAccounttype.Name);
                    }

                    _expenseTypePicker.SelectedIndexChanged += (sender, e) =>
                    {
                        var selectedMethod = _ledgerAccount.FirstOrDefault(
                            s =>
                                s.Name ==
                                _expenseTypePicker.Items[
                                    _expenseTypePicker.SelectedIndex]);
                        _expensesViewModel.Expenses.LedgerAccountUs = selectedMethod;
                        IsFormValid();
                    };
                }else{

                    // This will set default value of the expense type in picker if one is set
                    if (_expensesViewModel.Expenses.Destination != null &&
                        _expensesViewModel.Expenses.Destination.Id > 0)
                    {
                        var foundtype =
                            _expenseTypes.FirstOrDefault(s => s.Id == _expensesViewModel.Expenses.Destination.Id);
                        if (foundtype != null)
                            _expenseTypePicker.SelectedIndex = _expenseTypePicker.Items.IndexOf(foundtype.Name);
                    }

                    _expenseTypePicker.SelectedIndexChanged += (sender, e) =>
                    {
                        var selectedMethod = _expenseTypes.FirstOrDefault(
                            s =>
                                s.Name ==
                                _expenseTypePicker.Items[
                                    _expenseTypePicker.SelectedIndex]);
                        _expensesViewModel.Expenses.Destination = selectedMethod;
                        IsFormValid();
                    };
                }
            }
            var addIcon = new Image
            {
                Source = GetAllInvoiceIconString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30
            };
            var imageLayout = new StackLayout()
			{
				Children = {  
					addIcon 
				},
				Padding = new Thickness(0, 4),
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (sender, e) => { _expenseTypePicker.Focus (); };
            imageLayout.GestureRecognizers.Add(tapGesture);
            var test = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };
            test.Children.Add(_expenseTypePicker);
            
            var expensetypeStack = new StackLayout
            {
                HeightRequest = Device.OnPlatform<int>(40, 48, 48),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    _lblexpenseTypes, test
                }
                ,
                Padding = new Thickness(Device.OnPlatform<int>(10, 20, 0), Device.OnPlatform<int>(5, 5, 0), 10,
                    Device.OnPlatform<int>(3, 0, 0))
            };
            var firstLayout = new StackLayout
            {
                Children =
                    {
                        expensetypeStack,
                        ListSeparator()
                    },
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            layout.Children.Add(firstLayout);
        }

        #region Payment Method Bank Account

        private void UpdateBankAccountsAsPerEnum(IReadOnlyList<BDL.Model.BankAccounts> bankAccounts)
        {
            var existingItems = new List<string>(_bankAccountPicker.Items);
            foreach (var item in existingItems)
            {
                _bankAccountPicker.Items.Remove(item);
            }
            foreach (var bankAccount in bankAccounts)
            {
                _bankAccountPicker.Items.Add(bankAccount.AccountName);
            }
            if (bankAccounts.Count > 0)
            {
                _bankAccountPicker.SelectedIndex = 0;
                _expensesViewModel.Expenses.BankAccount = bankAccounts[0];
            } 
        }

        private void PaymentMethod(StackLayout layout)
        {
            var lblPaymentmethod = new Label
            {
				Text = Catalog.GetString ("paymentmethodLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };
            if (App.Instance.CultureSettings.UseUKPaymentMethod &&
                AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.AccountsExtraUser)
            {
                _paymentMethodPicker = InitializePicker(
                    Catalog.GetString("RequiredPlaceholder"),
                    Device.OnPlatform<int>(120, 160, 160),
                    _expensemethods.Select(s => s.Name));
            }else{

                _paymentMethodPicker = InitializePicker(
                    Catalog.GetString("RequiredPlaceholder"),
                    Device.OnPlatform<int>(120, 160, 160),
                    _paymentMethods.Select(s => s.Name)); 
            }
            if (App.Instance.CultureSettings.UseUSLayout || App.Country == CountryEnum.FR)
            {

                if (_expensesViewModel.Expenses.PaymentMethodUs != null && _expensesViewModel.Expenses.PaymentMethodUs.Id > 0)
                {
                    var foundMethod = _paymentMethods.FirstOrDefault(
                        s => s.Id == _expensesViewModel.Expenses.PaymentMethodUs.Id);
                    if (foundMethod != null)
                        _paymentMethodPicker.SelectedIndex =
                            _paymentMethodPicker.Items.IndexOf(foundMethod.Name);
                    if (_paymentMethodPicker.SelectedIndex >= 0)
                    {
                        _paymethod = _paymentMethods.FirstOrDefault(
                                    s =>
                                        s.Name ==
                                        _paymentMethodPicker.Items[
                                            _paymentMethodPicker.SelectedIndex]);
                        _expensesViewModel.Expenses.PaymentMethodUs = _paymethod;
                    }
                }
            }else // This will set default value of the payment method in picker if one is set in settings
            if (_expensesViewModel.Expenses.PaymentMethod != null &&
                _expensesViewModel.Expenses.PaymentMethod.Id > 0)
            {
                var foundMethod = _expensemethods.FirstOrDefault(
                        s => s.Id == _expensesViewModel.Expenses.PaymentMethod.Id);
                if (foundMethod != null)
                    _paymentMethodPicker.SelectedIndex =
                        _paymentMethodPicker.Items.IndexOf(foundMethod.Name);
                if (_paymentMethodPicker.SelectedIndex >= 0)
                {
                    foundMethod = _expensemethods.FirstOrDefault(
                                s =>
                                    s.Name ==
                                    _paymentMethodPicker.Items[
                                        _paymentMethodPicker.SelectedIndex]);
                    _expensesViewModel.Expenses.PaymentMethod = foundMethod;
                }
            }

            _paymentMethodPicker.SelectedIndexChanged += PaymentMethodSelectedIndexChangedEvent;

            var addIcon = new Image
            {
                Source = GetAllInvoiceIconString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = Device.OnPlatform(0.05*_deviceWidth, 0.1 * _deviceWidth, 0.1 * _deviceWidth)
            };
            var imageLayout = new StackLayout()
			{
				Children = {  
					addIcon
				},
				Padding = new Thickness(0, 4),
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (sender, e) => { _paymentMethodPicker.Focus (); };
            imageLayout.GestureRecognizers.Add(tapGesture);

            var test = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };
            test.Children.Add(_paymentMethodPicker);

            var paymentmethodStack = new StackLayout
            {
                HeightRequest = Device.OnPlatform<int>(40, 48, 48),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblPaymentmethod, test
                }
                ,
                Padding = new Thickness(Device.OnPlatform<int>(10, 20, 0), Device.OnPlatform<int>(5, 10, 0), Device.OnPlatform<int>(5, 10, 0),
                    Device.OnPlatform<int>(3, 0, 0))
            };

            layout.Children.Add(paymentmethodStack);
        }

#if OTHER_APP_VERSION // PaymentMethodSelectedIndexChangedEvent and UpdateBankAccountLayout are built from their other copies, in View/Expenses/ExpensesCreateEdit.EventHandlers.cs
        private async void PaymentMethodSelectedIndexChangedEvent(object sender, EventArgs e)
        {
            if (_paymentMethodPicker.SelectedIndex < 0)
            {
                return;
            }
            if (App.Instance.CultureSettings.UseUSLayout || App.Country == CountryEnum.FR)
            {
                var selectedMethod = _paymentMethods.FirstOrDefault(
                                s =>
                                    s.Name ==
                                    _paymentMethodPicker.Items[
                                        _paymentMethodPicker.SelectedIndex]);
                _expensesViewModel.Expenses.PaymentMethodUs = selectedMethod;
                _paymethod = selectedMethod;
            }else
            {
                var foundMethod =
                _expensemethods.FirstOrDefault(
                    s =>
                        s.Name ==
                        _paymentMethodPicker.Items[
                            _paymentMethodPicker.SelectedIndex]);
                _expensesViewModel.Expenses.PaymentMethod = foundMethod;
            }
            if(IsExistingExpense)
            {
                // when payment method is changed, old selected bank should be, if present bank is greater then last bank, present one will be taken into consideration.
                if (_expensesViewModel.Expenses.PaymentMethod != null)
                {
                    var presentIndex = _expensesViewModel.PaymentMethods == null ? -1 : Array.IndexOf(
                        Enum.GetValues(typeof(PaymentMethodType)), _expensesViewModel.PaymentMethods.PaymentMethodType);
                    bool runUpdate = _expensesViewModel.PaymentMethods != null;

                    if (App.Instance.CultureSettings.UseUSLayout || App.Country == CountryEnum.FR)
                    {
                        if (_paymethod.Id != presentIndex)
                        {
                            runUpdate = true;
                        }
                        if (_paymethod.Id == (int)PaymentMethodType.DirectDebit ||
                            _paymethod.Id == (int)PaymentMethodType.Bacs)
                        {
                            runUpdate = false;
                        }
					}else{

						if (_expensesViewModel.Expenses.PaymentMethod.Id != presentIndex)
						{
							runUpdate = true;
						}
						if (_expensesViewModel.Expenses.PaymentMethod.Id == (int)PaymentMethodType.DirectDebit ||
							_expensesViewModel.Expenses.PaymentMethod.Id == (int)PaymentMethodType.Bacs)
						{
							runUpdate = false;
						}
                    }
                    if (runUpdate)
                    {
                        var bankAccounts =
                            await _expensesViewModel.SelectBankAccountAccordingToPaymentMethod(_bankAccounts);
                        if (bankAccounts != null)
                        {
                            UpdateBankAccountsAsPerEnum(bankAccounts);
                        }
                        UpdateBankAccountLayout();
                    }
                }
            }
            else
            {
                if (App.Instance.CultureSettings.UseUSLayout || App.Country == CountryEnum.FR)
                {
                    if (_paymethod.Id == (int)PaymentMethodType.DirectDebit || _paymethod.Id == (int)PaymentMethodType.Bacs)
                {
                        _expensesViewModel.BankTypeSelection((int)_paymethod.Id, 0, 0);
                }else
                {
                        var bankAccounts =
                            await
                                _expensesViewModel.SelectBankAccountAccordingToPaymentMethod(_bankAccounts);
                    if (bankAccounts != null)
                    {
                        UpdateBankAccountsAsPerEnum(bankAccounts);
                    }
                    UpdateBankAccountLayout();
                }
                }
                else if (_expensesViewModel.Expenses.PaymentMethod.Id == (int) PaymentMethodType.DirectDebit ||
                    _expensesViewModel.Expenses.PaymentMethod.Id == (int) PaymentMethodType.Bacs)
                {
                    _expensesViewModel.BankTypeSelection(_expensesViewModel.Expenses.PaymentMethod.Id, 0, 0);
                }
                else
                {
                    var bankAccounts =
                        await
                            _expensesViewModel.SelectBankAccountAccordingToPaymentMethod(_bankAccounts);
                    if (bankAccounts != null)
                    {
                        UpdateBankAccountsAsPerEnum(bankAccounts);
                    }

                    UpdateBankAccountLayout();
                }
                if (_paymentMethodPicker.SelectedIndex != 2 && _paymentMethodPicker.SelectedIndex!=7)
                {
					_bankAccountPicker.WidthRequest = _deviceWidth - _deviceWidth * 0.14;
                }
                else
                {
                    _bankAccountPicker.WidthRequest = Device.OnPlatform<int>(140, 160, 160);
                }
            }
        }

        private async Task UpdateBankAccountLayout()
        {
            if (_expensesViewModel.Expenses.BankAccount == null &&
                ((_expensesViewModel.Expenses.PaymentMethod != null) || _paymethod != null) &&
                (App.Instance.CultureSettings.UseUSLayout || (int)_paymethod.Id != (int)PaymentMethodType.DirectDebit ||
                 (int)_paymethod.Id == (int)PaymentMethodType.Bacs ||
                 (int)_paymethod.Id == (int)PaymentMethodType.DirectDepsit ||
                 (int)_paymethod.Id != (int)PaymentMethodType.DebitCard ||
                 (int)_paymethod.Id != (int)PaymentMethodType.Cash ||
                 (int)_expensesViewModel.Expenses.PaymentMethod.Id !=
                 (int)PaymentMethodType.DirectDebit || (int)_expensesViewModel.Expenses.PaymentMethod.Id != (int)PaymentMethodType.Bacs ||
                (int)_expensesViewModel.Expenses.PaymentMethod.Id !=
                 (int)PaymentMethodType.DirectDepsit ||
                 (int)_expensesViewModel.Expenses.PaymentMethod.Id != (int)PaymentMethodType.DebitCard ||
                 (int)_expensesViewModel.Expenses.PaymentMethod.Id != (int)PaymentMethodType.Cash))
            {
                var bankAccounts =
                    await _expensesViewModel.SelectBankAccountAccordingToPaymentMethod(_bankAccounts);
                if (bankAccounts != null)
                {
                    UpdateBankAccountsAsPerEnum(bankAccounts);
                }
            }
            else
            {
                    _bankAccountPicker.SelectedIndex = ((App.Instance.CultureSettings.UseUSLayout || _paymethod !=null)
                    && (int)_paymethod.Id != (int)PaymentMethodType.DebitCard &&
                    (int)_paymethod.Id != (int)PaymentMethodType.Cash && (int)_paymethod.Id !=
                    (int)PaymentMethodType.DirectDepsit)
                    ? _bankAccounts.ToList().IndexOf(_expensesViewModel.Expenses.BankAccount)
                    : _expensesViewModel.DefaultBankIndex;


                _expensesViewModel.Expenses.BankAccount =
                    (App.Instance.CultureSettings.UseUSLayout || _paymethod != null) && (int)_paymethod.Id != (int)PaymentMethodType.DebitCard &&
                    (int)_paymethod.Id != (int)PaymentMethodType.Cash && (int)_paymethod.Id !=
                    (int)PaymentMethodType.DirectDepsit
                        ? _bankAccounts[_expensesViewModel.Expenses.BankAccount.Id]
                        : _bankAccounts[_expensesViewModel.DefaultBankIndex];
                _paymethod = ((App.Instance.CultureSettings.UseUSLayout || App.Country == CountryEnum.FR)
                    && (int)_paymethod.Id != (int)PaymentMethodType.DebitCard &&
                    (int)_paymethod.Id != (int)PaymentMethodType.Cash && (int)_paymethod.Id != (int)PaymentMethodType.DirectDepsit)
                    ? _paymentMethods.FirstOrDefault(s => s.Id == _expensesViewModel.Expenses.PaymentMethodUs.Id)
                    : (int)_expensesViewModel.Expenses.PaymentMethod.Id != (int)PaymentMethodType.DebitCard &&
                      (int)_expensesViewModel.Expenses.PaymentMethod.Id != (int)PaymentMethodType.Cash &&
                      (int)_expensesViewModel.Expenses.PaymentMethod.Id != (int)PaymentMethodType.DirectDepsit?_expensemethods[_expensesViewModel.Expenses.PaymentMethod.Id]:null;


            }
            if ((App.Instance.CultureSettings.UseUSLayout || _paymethod != null ) && (int)_paymethod.Id != (int)PaymentMethodType.DebitCard &&
                (int)_paymethod.Id != (int)PaymentMethodType.Cash && (int)_paymethod.Id != (int)PaymentMethodType.DirectDepsit)
            {
                if (_expensesViewModel.Expenses.BankAccount.Status)
                {
                    _bankAccountPicker.WidthRequest = Device.OnPlatform<double>(_deviceWidth * 0.183, 160, 160);
                    _bankAccountPicker.SelectedIndexChanged += (sender, e) =>
                    {
                        _expensesViewModel.Expenses.BankAccount =
                            _bankAccounts[_bankAccountPicker.SelectedIndex];
                    };
                }
            }
            else
            {
                _bankAccountPicker.WidthRequest = Device.OnPlatform<double>(_deviceWidth * 0.014, 160, 160);
                _bankAccountPicker.TextColor = Color.Transparent;
                _bankAccountPicker.InputTransparent = true;
                _bankAccountPicker.Title = null;
            }
        }
#endif

        #endregion

    }

}
