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
            if (_expensesViewModel.TotalContacts.All(x => x.Name != _descEntry.Text || x.CompanyName != _descEntry.Text))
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
                    _expensesViewModel.Expenses.LedgerAccountUs.LedgerAccountTypes = new BDL.Model.LedgerAccountTypes();
                    _expensesViewModel.Expenses.LedgerAccountUs.TaxCode = new BDL.Model.TaxRate();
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
            if (_bankAccounts.Count > 0)
            {
                _bankAccountPicker.SelectedIndex = 0;
                _expensesViewModel.Expenses.BankAccount = _bankAccounts[0];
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
                    _paymethod = _paymentMethods.FirstOrDefault(
                                s =>
                                    s.Name ==
                                    _paymentMethodPicker.Items[
                                        _paymentMethodPicker.SelectedIndex]);
                    _expensesViewModel.Expenses.PaymentMethodUs = _paymethod;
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
                foundMethod = _expensemethods.FirstOrDefault(
                            s =>
                                s.Name ==
                                _paymentMethodPicker.Items[
                                    _paymentMethodPicker.SelectedIndex]);
                _expensesViewModel.Expenses.PaymentMethod = foundMethod;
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

        #endregion

    }

}
