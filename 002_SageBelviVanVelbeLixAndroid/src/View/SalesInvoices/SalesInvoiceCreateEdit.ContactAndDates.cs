using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;
using ContentPage = Xamarin.Forms.ContentPage;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    public partial class SalesInvoiceCreateEdit : CreateEditPage, ITapLock
    {
        #region Private Methods

        private async Task OnCancelClick()
        {
            base.OnCancelCommand();
        }

        private async void SyncData()
        {
        }

        private void ContactUpdated(object sender, EventArgs eventArgs)
        {
            if (sender != null)
            {
                List<Contact> contacts = ((List<Contact>)sender);
                if (contacts.Count > 0)
                {
                    _viewModel.GetContacts();
                }
            }
        }

        // Add new controls
        private void AddContactName(StackLayout layout)
        {
            var Name = App.Country == CountryEnum.US ?
                Catalog.GetString("CompanyName_Required") :
            Device.OnPlatform(
                Catalog.GetString("ContactNameRequired_IOS"),
                Catalog.GetString("ContactNameRequired_Andr"),
                Catalog.GetString("ContactNameRequired_Win"));
            
            string customerTemplate = null;
            //When com name is empty it uses then contact name else it used com name
            if (_countryCode == CountryEnum.ES)
            {
                customerTemplate = _viewModel.SalesInvoice.Contact != null && !string.IsNullOrEmpty(_viewModel.SalesInvoice.Contact.Name) ? _viewModel.SalesInvoice.Contact.Name :
                                   _viewModel.SalesInvoice.Contact != null && !string.IsNullOrEmpty(_viewModel.SalesInvoice.Contact.CompanyName) ? _viewModel.SalesInvoice.Contact.CompanyName :
                                   !string.IsNullOrEmpty(_viewModel.SalesInvoice.FormattedCompanyName) ? _viewModel.SalesInvoice.FormattedCompanyName : _viewModel.SalesInvoice.FormattedContactName;
            }
            else if (_countryCode == CountryEnum.US)
            {
                //When com name is empty it uses then contact name else it used com name
                customerTemplate = _viewModel.SalesInvoice?.Contact?.CompanyName != null && !string.IsNullOrEmpty(_viewModel.SalesInvoice.Contact.CompanyName) ? _viewModel.SalesInvoice.Contact.CompanyName :
                                   !string.IsNullOrEmpty(_viewModel.SalesInvoice.FormattedCompanyName) ? _viewModel.SalesInvoice.FormattedCompanyName : _viewModel.SalesInvoice.FormattedContactName;
            }
            else
            { 
                //When com name is empty it uses then contact name else it used com name
                customerTemplate = _viewModel.SalesInvoice.Contact != null && !string.IsNullOrEmpty(_viewModel.SalesInvoice.Contact.DisplayName) ?
                                   _viewModel.SalesInvoice.Contact.DisplayName :
                                   App.Country == CountryEnum.ES ? _viewModel.SalesInvoice.FormattedContactName :
                                       !string.IsNullOrEmpty(_viewModel.SalesInvoice.FormattedCompanyName) ? _viewModel.SalesInvoice.FormattedCompanyName : _viewModel.SalesInvoice.FormattedContactName;
            }

            _contactName = new AutoCapsEntry
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 0.8 * _width,
                Placeholder = Name,
                TextColor = Color.FromHex(_isEdit ? "#222222" : "#9a9b9c"),
                Text = customerTemplate
            };
            _contactName.TextChanged += contactName_TextChanged;

            var uriString = Device.OnPlatform(
                Catalog.GetString("SalesInvoiceAddNewContactIcon_IOS"),
                Catalog.GetString("SalesInvoiceAddNewContactIcon_Andr"),
                Catalog.GetString("SalesInvoiceAddNewContactIcon_Win"));

            var uriImage = new Image
            {
                Source = uriString,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 0.1 * _width
            };

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (sender, e) =>
            {
#if OTHER_APP_VERSION // NavigateToContacts: this file's copy, which opens the contact list, stays out (it calls classes that exist nowhere in the tree: ContactsPage, ContactListViewModel, ContactsCategory), the copy built, in View/SalesInvoices/SalesInvoiceCreateEdit.ContactCheckAndSave.cs, creates a new contact; SelectContact in View/SalesInvoices/SalesInvoiceCreateEdit.PageOverrides.cs, which opens the contact list, is built in its place
                await NavigateToContacts();
#else
                await SelectContact();
#endif
            };
            uriImage.GestureRecognizers.Add(tapGestureRecognizer);

            var contactNameStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    _contactName,
                    uriImage
                },
                Padding = new Thickness(10, 10, 10, 10)
            };

            layout.Children.Add(contactNameStackLayout);
            layout.Children.Add(GetBoxView);
        }

#if OTHER_APP_VERSION // NavigateToContacts is built from its other copy, in View/SalesInvoices/SalesInvoiceCreateEdit.ContactCheckAndSave.cs
        async Task NavigateToContacts()
        {
            if (await this.TapLock()) return;

            var childItems = new List<ContactsCategory>
                    {
                        new ContactsCategory()
                        {
                            Name = Contact.SPECIAL_ALL
                        }

                    };

            NavigationHelper.AddPageToTabStack(new ContactsPage(
                                                    new ContactListViewModel(
                                                        childItems,
                                                        NavigationHelper,
                                                        ContactsCategory.ContactViewMode.Overlay),
                                                        NavigationHelper,
                                                        false,
                                                        SetContactForInvoice)
                                               {
                                                   IsSwipeView = false,
                                                   FloatingButtonsAvailable = false
                                               });
        }
#endif

        private void SetContactForInvoice(Contact args)
        {
            Contact contact = args;

            SetContact(contact);

            InitalizeView();
        }

        private void SetContact(Contact contact)
        {
            contact = ContactDataAccess.GetContact(contact.Id);

            _viewModel.SalesInvoice.Contact = contact;
            _viewModel.GetContacts();

            _viewModel.SalesInvoice.MainAddress = string.Empty;
            _viewModel.SalesInvoice.DeliveryAddress = string.Empty;

            switch (_countryCode)
            {
                case CountryEnum.ES:
                    SetContactEquivalenceSurcharge();
                    break;
            }

            if (contact.MainAddress != null)
            {
                SetMainAddress();
            }

            if (contact.DeliveryAddress != null)
            {
                SetDeliveryAddress();
            }

            _customerIsValid = true;
            _isContactCreated = true;
        }

#if OTHER_APP_VERSION // GetCreatedContact is built from its other copy, in View/SalesInvoices/SalesInvoiceCreateEdit.PageOverrides.cs
        private async void GetCreatedContact(Contact contact)
        {
            await Task.Delay(5);
            SetContact(contact);
        }
#endif

        private string GetAddressForES(string baseAddress, Address contactAddress)
        {
            IEnumerable<string> addressLine = new[]
            {
                contactAddress.Street1,
                contactAddress.Street2,
                contactAddress.Town
            }.Where(x => !string.IsNullOrEmpty(x));

            return baseAddress + string.Join("\n", addressLine);
        }

        private string GetAddress(AddressType selectAddress)
        {
            var contact = _viewModel.SalesInvoice.Contact;
            var mainAddress = _viewModel.SalesInvoice.MainAddress;
            var deliveryAddress = _viewModel.SalesInvoice.DeliveryAddress;

            switch (selectAddress)
            {
                case AddressType.USMain:
                    mainAddress += !string.IsNullOrEmpty(contact.MainAddress.Line1) ? contact.MainAddress.Line1 + "\n" : string.Empty;
                    mainAddress += !string.IsNullOrEmpty(contact.MainAddress.Line2) ? contact.MainAddress.Line2 + "\n" : string.Empty;
                    mainAddress += !string.IsNullOrEmpty(contact.MainAddress.Line3) ? contact.MainAddress.Line3 + "\n" : string.Empty;
                    mainAddress += !string.IsNullOrEmpty(contact.MainAddress.Line4) ? contact.MainAddress.Line4 + "\t" : string.Empty;
                    mainAddress += !string.IsNullOrEmpty(contact.MainAddress.Postcode) ? contact.MainAddress.Postcode + "\n" : string.Empty;
                    mainAddress += contact.MainAddress.Country.Name;

                    return mainAddress;

                case AddressType.UKMain:
                    mainAddress += contact.MainAddress.Street1 + "\n";
                    mainAddress += !string.IsNullOrEmpty(contact.MainAddress.Street2) ? contact.MainAddress.Street2 + "\n" : string.Empty;
                    mainAddress += contact.MainAddress.Town + "\n";
                    mainAddress += !string.IsNullOrEmpty(contact.MainAddress.County) ? contact.MainAddress.County + "\t" : string.Empty;
                    mainAddress += contact.MainAddress.Postcode + "\n";
                    mainAddress += contact.MainAddress.Country.Name;

                    return mainAddress;

                case AddressType.USDelivery:
                    deliveryAddress += !string.IsNullOrEmpty(contact.DeliveryAddress.Line1) ? contact.DeliveryAddress.Line1 + "\n" : string.Empty;
                    deliveryAddress += !string.IsNullOrEmpty(contact.DeliveryAddress.Line2) ? contact.DeliveryAddress.Line2 + "\n" : string.Empty;
                    deliveryAddress += !string.IsNullOrEmpty(contact.DeliveryAddress.Line3) ? contact.DeliveryAddress.Line3 + "\n" : string.Empty;
                    deliveryAddress += !string.IsNullOrEmpty(contact.DeliveryAddress.Line4) ? contact.DeliveryAddress.Line4 + "\t" : string.Empty;
                    deliveryAddress += !string.IsNullOrEmpty(contact.DeliveryAddress.Postcode) ? contact.DeliveryAddress.Postcode + "\n" : string.Empty;
                    deliveryAddress += contact.DeliveryAddress.Country.Name;

                    return deliveryAddress;

                case AddressType.UKDelivery:
                    deliveryAddress += !string.IsNullOrEmpty(contact.DeliveryAddress.Street1) ? contact.DeliveryAddress.Street1 + "\n" : string.Empty;
                    deliveryAddress += !string.IsNullOrEmpty(contact.DeliveryAddress.Street2) ? contact.DeliveryAddress.Street2 + "\n" : string.Empty;
                    deliveryAddress += !string.IsNullOrEmpty(contact.DeliveryAddress.Town) ? contact.DeliveryAddress.Town + "\n" : string.Empty;
                    deliveryAddress += !string.IsNullOrEmpty(contact.DeliveryAddress.County) ? contact.DeliveryAddress.County + "\t" : string.Empty;
                    deliveryAddress += !string.IsNullOrEmpty(contact.DeliveryAddress.Postcode) ? contact.DeliveryAddress.Postcode + "\n" : string.Empty;
                    deliveryAddress += contact.DeliveryAddress.Country.Name;

                    return deliveryAddress;

                case AddressType.ESMain:
                    return GetAddressForES(mainAddress, contact.MainAddress);

                case AddressType.ESDelivery:
                    return GetAddressForES(deliveryAddress, contact.DeliveryAddress);

                default:
                    throw new Exception("Culture not available for invoice address.");
            }
        }

        private void SetDeliveryAddress()
        {
            switch (App.Country)
            {
                case CountryEnum.CA:
                case CountryEnum.US:
                    _viewModel.SalesInvoice.DeliveryAddress = _viewModel.SalesInvoice.DeliveryAddressSameAsMain ? _viewModel.SalesInvoice.MainAddress : GetAddress(AddressType.USDelivery);
                    break;
                case CountryEnum.GB:
                case CountryEnum.DE:
                case CountryEnum.FR:
                    _viewModel.SalesInvoice.DeliveryAddress = _viewModel.SalesInvoice.DeliveryAddressSameAsMain ? _viewModel.SalesInvoice.MainAddress : GetAddress(AddressType.UKDelivery);
                    break;
                case CountryEnum.ES:
                    _viewModel.SalesInvoice.DeliveryAddress = _viewModel.SalesInvoice.DeliveryAddressSameAsMain ? _viewModel.SalesInvoice.MainAddress : GetAddress(AddressType.ESDelivery);
                    break;

                default:
                    throw new Exception("Culture not available to get invoice address.");
            }
        }

        private void SetMainAddress()
        {
            switch (App.Country)
            {
                case CountryEnum.CA:
                case CountryEnum.US:
                    _viewModel.SalesInvoice.MainAddress = GetAddress(AddressType.USMain);
                    break;
                case CountryEnum.GB:
                case CountryEnum.DE:
                case CountryEnum.FR:
                    _viewModel.SalesInvoice.MainAddress = GetAddress(AddressType.UKMain);
                    break;
                case CountryEnum.ES:
                    _viewModel.SalesInvoice.MainAddress = GetAddress(AddressType.ESMain);
                    break;

                default:
                    throw new Exception("Culture not available to get invoice address.");
            }
        }

        private void contactName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!String.IsNullOrEmpty(e.NewTextValue) && !String.IsNullOrEmpty(e.OldTextValue) &&
                 e.OldTextValue != e.NewTextValue && _viewModel.TotalContacts.All(x => x.Name != e.NewTextValue && x.CompanyName != e.NewTextValue))
            {
                _customerIsValid = false;
                ShowContactList(e);
            }
            else if (!String.IsNullOrEmpty(e.NewTextValue) && !_isContactCreated)
            {
                _customerIsValid = false;
                ShowContactList(e);
            }
            else if (string.IsNullOrEmpty(e.NewTextValue))
            {
                _isContactCreated = false;
                _customerIsValid = false;

                _contactListView.IsVisible = false;
                _addEditInvoiceFormLayout.IsVisible = true;
            }
            else
            {
                _contactListView.IsVisible = false;
                _addEditInvoiceFormLayout.IsVisible = true;

                if (_viewModel.SalesInvoice.Contact != null) _customerIsValid = true;
            }

            IsValid();

        }

        private void ShowContactList(TextChangedEventArgs e)
        {
            RefreshContactList(e.NewTextValue);
        }

        private void RefreshContactList(String name)
        {
            if (_viewModel.TotalContacts != null)
            {
                _viewModel.LstContacts = _viewModel.TotalContacts.Where(x => x.Name.ToLower().Contains(name.ToLower())
                            || x.CompanyName.ToLower().Contains(name.ToLower())).ToList();
            }
            var newCustomer = new Contact { Name = Catalog.GetString("SalesInvoice_CreateEdit_CreateNewContact") };

            if (_viewModel.LstContacts == null)
                _viewModel.LstContacts = new List<Contact>();

            _viewModel.LstContacts.Add(newCustomer);

            _contactListView.IsVisible = true;
            _addEditInvoiceFormLayout.IsVisible = false;
        }

        private void AddInvoiceNumber(StackLayout layout)
        {
            var lblInvoiceNumber = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                TextColor = BrandingManager.TextDarkGrey(),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 0.6 * _width,
                Text = Catalog.GetString("SalesInvoice_InvoiceNumber_Label")
            };

            var invoiceNumber = new AlignEntry
            {
                WidthRequest = 0.4 * _width,
                TextColor = Color.FromHex("#9a9b9c")
            };
            invoiceNumber.SetBinding(Entry.TextProperty, "InvoiceNumber", BindingMode.TwoWay);

            var invoiceNumberStackLayout = new StackLayout
            {
                HeightRequest = 44,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblInvoiceNumber,
                    invoiceNumber
                },
                Padding = new Thickness(Device.OnPlatform(10, 10, 10), Device.OnPlatform(0, 10, 10), Device.OnPlatform(10, 10, 10), 0)
            };

            layout.Children.Add(invoiceNumberStackLayout);
        }

        private void AddInvoiceDate(StackLayout layout)
        {
            var lblInvoiceDate = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                TextColor = BrandingManager.TextDarkGrey(),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 0.5 * _width,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = Catalog.GetString("InvoiceDateLabel")
            };

            var invoiceDate = new CustomDatePicker
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Format = "d"
            };

            if (_viewModel.InvoiceCreateDateTime.Year <= App.Instance.GlobalSettings.MinDateTimeyear)
            {
                _viewModel.InvoiceCreateDateTime =
                                     DateTime.Now;
            }

            invoiceDate.Date = _viewModel.InvoiceCreateDateTime;
            invoiceDate.DateSelected += invoiceDate_DateSelected;

            var invoiceDateStackLayout = new StackLayout
            {
                HeightRequest = 44,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblInvoiceDate,
                    invoiceDate
                },
                Padding = new Thickness(Device.OnPlatform(10, 10, 10), Device.OnPlatform(0, 10, 10), Device.OnPlatform(10, 10, 10), 0)
            };

            layout.Children.Add(invoiceDateStackLayout);
            layout.Children.Add(GetBoxView);
        }

        void invoiceDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            _viewModel.InvoiceCreateDateTime = e.NewDate;
        }

        private void AddDueDate(StackLayout layout)
        {
            var lblDueDate = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                TextColor = BrandingManager.TextDarkGrey(),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 0.5 * _width,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = Catalog.GetString("DueDateLabel")
            };

            var dueDate = new CustomDatePicker
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Format = "d"
            };

            if (_viewModel.InvoiceDueDateTime.Year <= App.Instance.GlobalSettings.MinDateTimeyear)
            {
                _viewModel.InvoiceDueDateTime =
                                     DateTime.Now.Date.AddDays(_viewModel.SalesInvoice?.InvoiceSettings
                                                                                      ?.CustomerCreditDays ?? 30);
            }

            dueDate.Date = _viewModel.InvoiceDueDateTime;
            dueDate.DateSelected += dueDate_DateSelected;

            var dueDateStackLayout = new StackLayout
            {
                HeightRequest = 44,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblDueDate,
                    dueDate
                },
                Padding = new Thickness(10, Device.OnPlatform(0, 10, 10), 10, 0)
            };

            layout.Children.Add(dueDateStackLayout);
        }
        #endregion
    }
}
