using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

using Vernacular;

using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.View.Controls.TableCells;
using Sage.BelviVan.VelbeLix.ViewModel;

namespace Sage.BelviVan.VelbeLix.View.Expenses
{
    public partial class ExpensesCreateEdit : CreateEditPage, ITapLock
    {
        #region Vat Rate

        private void VatRate(StackLayout layout)
        {
            _labelVatRate = new Label
            {
                Text = Catalog.GetString("vatrateLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18d).FontSize
            };

            _vatPicker = InitializePicker(Catalog.GetString("RequiredPlaceholder"), 160d,
                App.Country != CountryEnum.DE
                ?_taxrate.Select(s => s.FormatVatScheme).ToList()
                    :_taxrate.Select(s => s.FormatPercentage).ToList());

            if (IsExistingExpense && (_expensesViewModel.Expenses.TaxRate.Id.HasValue && (_expensesViewModel.Expenses.TaxRate.Id.Value > 0)))
            {
                var existingRate = _taxrate.First(s => s.Id == _expensesViewModel.Expenses.TaxRate.Id);
                var vatRate = App.Country != CountryEnum.DE ? existingRate.FormatVatScheme : existingRate.FormatPercentage;

                _vatPicker.SelectedIndex = _vatPicker.Items.IndexOf(vatRate);
                _expensesViewModel.Expenses.TaxRate =
                    App.Country != CountryEnum.DE
                        ? _taxrate.FirstOrDefault(s => s.FormatVatScheme == _vatPicker.Items[_vatPicker.SelectedIndex])
                        : _taxrate.FirstOrDefault(s => s.FormatPercentage == _vatPicker.Items[_vatPicker.SelectedIndex]);
            }
            else if (App.Country != CountryEnum.DE)
            {
                if (_expensesViewModel.Expenses.TaxRate != null && (_expensesViewModel.Expenses.TaxRate.Id.HasValue && (_expensesViewModel.Expenses.TaxRate.Id.Value > 0)))
                {
                    var vatRate = _taxrate.FirstOrDefault(s => s.Id == _expensesViewModel.Expenses.TaxRate.Id);
                    if (vatRate != null)
                        _vatPicker.SelectedIndex = _vatPicker.Items.IndexOf(vatRate.FormatVatScheme);
                }
                else
                {
                    _vatPicker.SelectedIndex = 0;
                    _expensesViewModel.Expenses.TaxRate =
                           _taxrate.FirstOrDefault(s => s.FormatVatScheme == _vatPicker.Items[_vatPicker.SelectedIndex]);
                }
            }
            else
            {
                if (_expensesViewModel.Expenses.TaxRate != null && (_expensesViewModel.Expenses.TaxRate.Id.HasValue && (_expensesViewModel.Expenses.TaxRate.Id.Value > 0)))
                {
                    var vatRate = _taxrate.FirstOrDefault(s => s.Id == _expensesViewModel.Expenses.TaxRate.Id);
                    if (vatRate != null)
                        _vatPicker.SelectedIndex = _vatPicker.Items.IndexOf(vatRate.Name); 
                }
               
                _vatPicker.IsEnabled = _expensesViewModel.Expenses.Destination !=null && _expensesViewModel.Expenses.Destination.IsVatChangeable;
            }
           

            //+++ Handle index changed!:
            _vatPicker.SelectedIndexChanged += (sender, e) =>
            {
                _expensesViewModel.Expenses.TaxRate =
                    App.Country != CountryEnum.DE
                        ? _taxrate.FirstOrDefault(s => s.FormatVatScheme == _vatPicker.Items[_vatPicker.SelectedIndex])
                        : _taxrate.FirstOrDefault(s => s.FormatPercentage == _vatPicker.Items[_vatPicker.SelectedIndex]);
                //New code to calculate amount in the next field when a value is selected from drop down
                if (_expensesViewModel.Expenses.Amount > 0)
                {
                    CalculateTaxValues(_vatPicker.SelectedIndex.ToString());    
                }              
                IsFormValid();
            };

            //+++ Dropdown box image: 
            var picIcon = new Image
            {
                Source = GetAllInvoiceIconString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30,
            };

            //+++ Wrapper for image:
            var imageLayout = new StackLayout
            {
                Children = { picIcon },
                Padding = new Thickness(0, 4),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            //+++ Set touch event:
            var tgr = new TapGestureRecognizer();
            tgr.Tapped += (sender, e) =>
            {
                _vatPicker.Focus();
            };

            imageLayout.GestureRecognizers.Add(tgr);


            //+++ Stack with Picker and image:
            var pickerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0,
                Children = { _vatPicker }
            };

            


            var rateLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40,48,48),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    _labelVatRate,
                    pickerLayout
                },
                Padding = new Thickness(Device.OnPlatform(10,20,0), Device.OnPlatform(5,10,0), 10, Device.OnPlatform(3,0,0))
            };



            //+++ Add layout after seperator:
            layout.Children.Add(rateLayout);
            
        }

        #endregion

        #region Vat Amount

        private void vatamountentry_textchangedevent(object sender, TextChangedEventArgs e)
        {

            if (String.IsNullOrEmpty(_vatAmountEntry.Text))
            {
                _vatAmountEntry.Text = String.Empty;
                _vatAmountValid = false;
            }

            else

            {
                if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(_vatAmountEntry.Text))
                {
                    _vatAmountEntry.Text = CultureUtilities.GetFormattedCurrencyAmount(_vatAmountEntry.Text);

                    decimal stringAmount;
                    bool parsedOk = decimal.TryParse(
                        _vatAmountEntry.Text,
                        NumberStyles.AllowLeadingWhite |
                        NumberStyles.AllowTrailingWhite |
                        NumberStyles.AllowLeadingSign |
                        NumberStyles.AllowTrailingSign |
                        NumberStyles.AllowParentheses |
                        NumberStyles.AllowDecimalPoint |
                        NumberStyles.AllowCurrencySymbol |
                        NumberStyles.AllowThousands,
                        App.Culture, out stringAmount
                        );

                    if (parsedOk)
                    {
                        double maxValue = 0;
                        maxValue = Convert.ToDouble(stringAmount);

                        if (maxValue < App.Instance.GlobalSettings.MaxValForNumericEntry)
                        {
                            _vatAmountValid = (stringAmount > 0m);
                            _expensesViewModel.Expenses.TaxAmount = stringAmount;
                        }
                        else
                        {
                            _vatAmountEntry.Text = e.OldTextValue;
                        }
                    }
                }

                else  // User enters > two digit after decimal point
                {
                    _vatAmountEntry.Text = e.OldTextValue;
                }
            }

            IsFormValid();

        }

        private void VatAmountEntry(StackLayout layout)
        {
            _vatAmountEntry = InitializeEntryControl(string.Empty, .42 * _deviceWidth);
            _vatAmountEntry.HorizontalOptions = LayoutOptions.EndAndExpand;
            _vatAmountEntry.Keyboard = Keyboard.Numeric;
            string formattedVatAmount;
            switch (App.Country)
            {
                case CountryEnum.FR:
                    formattedVatAmount = CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.VatAmount ?? 0);
                    break;
                default:
                    formattedVatAmount = CultureUtilities.FormatCurrencyCulture(_expensesViewModel.Expenses.TaxAmount);
                    break;
            }

            _vatAmountEntry.TextColor = BrandingManager.SpacerGrey();
            _vatAmountEntry.Text = formattedVatAmount;
            _vatAmountEntry.Focused += vatAmountEntry_Focused;
            _vatAmountEntry.Unfocused += vatAmountEntry_UnFocused;
            _vatAmountEntry.TextChanged += vatamountentry_textchangedevent;
            var labelVatAmount = new Label
            {
                Text = Catalog.GetString("vatamountLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18d).FontSize
            };

            var vatAmountLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40,48,48),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    labelVatAmount,
                    _vatAmountEntry
                },
                Padding = new Thickness(Device.OnPlatform(10,20,0), Device.OnPlatform(5,10,0), 10, Device.OnPlatform(3,0,0))
            };

            layout.Children.Add(vatAmountLayout);

        }
        #endregion

        #region Payment Date

        private void BuildPaymentDateLayout(StackLayout layout)
        {
            var labelPaymentdate = new Label
            {
                Text = Catalog.GetString("paymentdateLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18d).FontSize
            };

            var datePicker = new CustomDatePicker { Format = "d" };
            datePicker.SetBinding(DatePicker.DateProperty, "CreationDateTime", BindingMode.TwoWay);

            var picIcon = new StackLayout
            {
                Children = { datePicker },
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            var dateLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40,48,48),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    labelPaymentdate,
                    picIcon
                },
                Padding = new Thickness(Device.OnPlatform(10,20,0), Device.OnPlatform(5,10,0), 10, Device.OnPlatform(3,0,0))
            };

            layout.Children.Add(dateLayout);
        }
        #endregion

        #region SupplierName

        private Contact Contact
        {
            get { return _expensesViewModel.Expenses.Contact; }
            set { _expensesViewModel.Expenses.Contact = value; }
        }

        private void AddSupplierName(StackLayout mainLayout, StackLayout layout, Xamarin.Forms.View separator = null)
        {
            _descEntry = new AutoCapsEntry
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 0.8 * _width,
                Placeholder = Catalog.GetString("nameLabel"),
                Text = Contact?.DisplayName
            };
            _descEntry.TextChanged += contactName_TextChanged;

            //+++ Info image:
            var picIcon = new Image
            {
                Source = Device.OnPlatform(Catalog.GetString("Add_Expense_NewContactIcon_IOS"),
                    Catalog.GetString("Add_Expense_NewContactIcon_Andr"), Catalog.GetString("Add_Expense_NewContactIcon_Win")),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = .1 * _width
            };

            //+++ Image on-tap:
            var tgr = new TapGestureRecognizer();
#if OTHER_APP_VERSION // contact icon tap: OnContactTapped in View/Expenses/ExpensesCreateEdit.EventHandlers.cs is built in place of this handler, which calls classes that exist nowhere in the tree (EditContactPage, NewContactPage, AddressBookService)
            tgr.Tapped += async (sender, e) =>
            {
                if (_isContactCreated == false)
                {
                    _isContactCreated = true;
                    var contact = _expensesViewModel.CreateNewContact(App.Instance.CultureSettings.ContactType) as EditContactPage;

                    if (contact != null)
                    {
                        Contact = contact.ContactViewModel.Contact;

                        if (App.Instance.CultureSettings.ContactType is ContactTypeEnum)
                            Contact.Type = (ContactTypeEnum)App.Instance.CultureSettings.ContactType;
                        

                        await contact.ReturnDeletedContactText(Catalog.GetString(App.Instance.CultureSettings.UseSupplierContact
                            ? "Deleted_Supplier_Detele_Message"
                            : "Deleted_Contact_Detele_Message"));

                        var newContactPage = new NewContactPage(contact);

                        await Navigation.PushAsync(newContactPage);
                    }
                }
                else
                {
                    _isContactCreated = false;
                    _expensesViewModel.Busy = true;

                    if (_contact != null)
                    {
                        Contact = _contact;
                        _contactViewModel.IsContactDeletedFromWeb = false;
                    }

                    if (_taxrate != null)
                        _taxrate = _expensesViewModel.TaxRate;

                    _expensesViewModel.Busy = false;
                }

                _isContactCreated = !_isContactCreated;
                ((ExpensesViewModel)BindingContext).Expenses.Contact = new AddressBookService().GetContact(_descEntry.Text);
            };
#else
            tgr.Tapped += OnContactTapped;
#endif

            picIcon.GestureRecognizers.Add(tgr);

            //+++ Add supplier name and new info image to layout:
            var supplierLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40,48,48),
                Orientation = StackOrientation.Horizontal,
                Children = { _descEntry, picIcon },
                Padding =
                    new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), 10,
                        Device.OnPlatform(3, 0, 0))
            };
            supplierLayout.IsVisible = IsSupplierNameEditable;

            mainLayout.Children.Add(supplierLayout);

            _contactListView = GetList();
            _contactListView.IsVisible = false;
            mainLayout.Children.Add(_contactListView);

            if (separator != null && supplierLayout.IsVisible)
                layout.Children.Add(separator);
        }

        private bool IsSupplierNameEditable
        {
            get
            {
                switch (App.Country)
                {
                    case CountryEnum.US:
                        return IsNewExpense;
                    default:
                        return true;
                }
            }
        }

        private void contactName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(e.OldTextValue) &&
                e.OldTextValue != e.NewTextValue && _expensesViewModel.TotalContacts.All(x => x.Name !=e.NewTextValue  && x.CompanyName !=e.NewTextValue))
            {
                ShowContactList(e);
            }
            else if (!string.IsNullOrEmpty(e.NewTextValue) && _isContactCreated == false)
            {
                ShowContactList(e);
             }
            else if (string.IsNullOrEmpty(e.NewTextValue))
            {
                _isContactCreated = false;
                _contactListView.IsVisible = false;
                _expensesViewModel.IsViewVisible = true;
                _addEditExpenseFormLayout.IsVisible = true;
            }
            else
            {
                _contactListView.IsVisible = false;
                _expensesViewModel.IsViewVisible = true;
                _addEditExpenseFormLayout.IsVisible = true;
            }

            if (App.Country == CountryEnum.ES)
            {
                IsFormValid();
            }

      
        }

        private void ShowContactList(TextChangedEventArgs e)
        {
            RefreshContactList(e.NewTextValue);
        }


        private void RefreshContactList(string name)
        {
            _expensesViewModel.LstContacts = _expensesViewModel.TotalContacts.Where(x => x.Name.ToLower().Contains(name.ToLower())
                                                                               || x.CompanyName.ToLower().Contains(name.ToLower())).ToList();
            var addContactItem = new Contact
            {
                Name = Catalog.GetString(App.Instance.CultureSettings.UseSupplierContact ? "Expenses_CreateEdit_CreateNewContact_Supplier" : "Expenses_CreateEdit_CreateNewContact_Contact")
            };

            _expensesViewModel.LstContacts.Add(addContactItem);
            _contactListView.IsVisible = true;
            _expensesViewModel.IsViewVisible = false;
            _addEditExpenseFormLayout.IsVisible = false;
        }


        private ListView GetList()
        {
            var listView = new CustomListView();
#if OTHER_APP_VERSION // OnListItemTapped in View/Expenses/ExpensesCreateEdit.EventHandlers.cs is built in place of ItemTapped below
            listView.ItemTapped += (sender, e) => ItemTapped(e);
#else
            listView.ItemTapped += (sender, e) => OnListItemTapped(e);
#endif

            listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "LstContacts");
            listView.HasUnevenRows = true;

            var template = new DataTemplate(typeof(ContactCellWithGrouping));
            listView.ItemTemplate = template;
            return listView;
        }

#if OTHER_APP_VERSION // OnListItemTapped in View/Expenses/ExpensesCreateEdit.EventHandlers.cs is built in its place; ItemTapped calls members that exist nowhere in the tree (_tapManager, Constants.ButtonTapDurationMsec)
        async private void ItemTapped(ItemTappedEventArgs args)
        {
            _tapManager.LockScreen();
            await Task.Delay(Constants.ButtonTapDurationMsec);

            if (args != null && args.Item != null)
            {
                var listView = _contactListView;

                if (listView != null)
                    ((ListView)listView).ClearValue(ListView.SelectedItemProperty);

                _expensesViewModel.Busy = true;
                _contact = _expensesViewModel.Expenses.Contact;
                _expensesViewModel.Expenses.Contact = args.Item as Contact;

                if (_contact != null)
                    _contactViewModel = new ContactViewModel { Contact = _contact };

                if (_taxrate != null)
                    _taxrate = _expensesViewModel.TaxRate;

                _descEntry.Text = _expensesViewModel.Expenses.Contact.DisplayName;

                _expensesViewModel.IsViewVisible = true;
                _contactListView.IsVisible = false;
                _expensesViewModel.Busy = false;
                _addEditExpenseFormLayout.IsVisible = true;

                if (Device.OS == TargetPlatform.iOS)
                {
                    GetContactRestoreAlertIOS();
                }
                else
                {
                    GetContactRestoreAlertAndriod();
                }
            }

            _tapManager.UnlockScreen();
        }
#endif

        async private void GetContactRestoreAlertIOS()
        {
            var _messageService = Xamarin.Forms.DependencyService.Get<IUserDialogServices>();
            _contactViewModel.IsContactDeletedFromWeb = true;

            var alertConfig = new AlertConfig
            {
                Message = Catalog.GetString("Deleted_Contact_Message").Replace("{XXXXX}", _contact.DisplayName),
                OkText = Catalog.GetString("Delete_Contact_Button", _contact.DisplayName),
                CancelText = Catalog.GetString("Restore_Contact_Button", _contact.DisplayName),
                OnOk = delegate
                {
                    OnDeleteClicked();
                },
                OnCancel = delegate
                {
                    OnRestoreClicked();
                }
            };

            _messageService.Alert(alertConfig);

        }

        private void GetContactRestoreAlertAndriod()
        {
            _contactViewModel = new ContactViewModel()
            {
                Contact = _contact
            };

            _contactViewModel.IsContactDeletedFromWeb = true;


            AlertConfig alertConfig = new AlertConfig
            {
                Message = Catalog.GetString("Deleted_Contact_Message"),
                OkText = Catalog.GetString("Delete_Contact_Button"),
                CancelText = Catalog.GetString("Restore_Contact_Button"),
                OnOk = delegate
                {
                    OnDeleteClicked();

                },
                OnCancel = delegate
                {
                    OnRestoreClicked();

                }
            };
            var _messageService = Xamarin.Forms.DependencyService.Get<IUserDialogServices>();
            _messageService.Alert(alertConfig);
        }

        private void OnDeleteClicked()
        {
            ContactDataAccess.DeleteContact(_contact.Id);
            UpdateContactListOnDelete(_contact.Id);
        }

        #endregion
    }
}
