using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using ModernHttpClient;
using System.Net.Http;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.ViewModel;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.AnalyticsTracking;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Support.AnalyticsTracking.BelviVanControlNames;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.Helpers;

namespace Sage.BelviVan.VelbeLix.View.Contacts
{
    using Vernacular = global::Vernacular.Catalog;

    /// <summary>
    /// Contact Create and Edit Screen
    /// </summary>

    internal partial class ContactCreateEdit : CreateEditPage
    {
        #region private member variables

        private ViewModel.ContactViewModel _contactViewModel;

        private StackLayout _deliveryAddressLayout;
        private StackLayout taxIdFinalLayout;

        /// <summary>
        /// The _address toggler
        /// </summary>
        private Switch _addressSwitcher;
        /// <summary>
        /// The _surcharge toggler
        /// </summary>
        private Switch _surchargeSwitcher;
        private bool _restore_Contact;

        ContactSaved _contactSaveDelegate;
        ContactDeleted _contactDeleteDelegate;
        private Label labelTaxRateAmount;
        private readonly Contact _tempContact;
        private AutoCapsEntry _descEntryName;

        private readonly double _width = App.Instance.DeviceDetails.ScreenWidth();

        private Support.DependencyService.IDeviceDetails _deviceDetails;
        private int _maxPostalCodeLength = 10;
        private ContactCancel _contactCancelDelegate;
        private bool _isformValid;
        private bool _isInitialLoad;
        private bool _isEquivalenceSurchargeUpdated;
        private StackLayout _taxRateLayout;
        private ProductServiceTabButton _detailsTab;
        private ServiceButton _addressTab;
        private StackLayout _detailsTabLayout;
        private StackLayout _addressesTabLayout;
        private StackLayout _switchCashchargeFinalLayout;
        private StackLayout _switchSurchargeFinalLayout;
        private List<SalesInvoice> _associatedInvoices;
        private Entry _address1;
        private Entry _address2;

        #endregion

        #region constructors

        /// <summary>
        /// Constructors for Contact Create/Edit screen to pass ViewModel
        /// </summary>
        public ContactCreateEdit(object dataContext)
        {
            _isEquivalenceSurchargeUpdated = false;
            _deviceDetails = DependencyService.Get<Support.DependencyService.IDeviceDetails>(DependencyFetchTarget.GlobalInstance);

            _contactViewModel = dataContext != null ? dataContext as ContactViewModel : new ContactViewModel();
            var tempNotes = _contactViewModel.Contact.Notes;

            if (_contactViewModel.Contact != null && _contactViewModel.Contact.Id != 0)
            {
                _contactViewModel.Contact = ContactDataAccess.GetContact(_contactViewModel.Contact.Id);
                _contactViewModel.Contact.Notes = tempNotes;
            }

            if (_contactViewModel.IsContactDeletedFromWeb)
            {
                _restore_Contact = true;
            }
            SetCreateEditContext();
            _tempContact = _contactViewModel.Contact.GetRestoreData();
        }

        public ContactCreateEdit()
        {
            InitializePage();
        }

        public ContactCreateEdit(bool isFromInvoice, bool isFromExpense)
        {
            InitializePage();
            _contactViewModel.SetRootPage(isFromInvoice, isFromExpense);
        }

        public void SetContactSaveDelegate(ContactSaved contactSavedDelegate)
        {
            _contactSaveDelegate = contactSavedDelegate;
        }

        public void SetContactDeleteDelegate(ContactDeleted contactDeletedDelegate)
        {
            _contactDeleteDelegate = contactDeletedDelegate;
        }

        public void SetContactCancelDelegate(ContactCancel contactCancelDelegate)
        {
            _contactCancelDelegate = contactCancelDelegate;
        }

        #endregion

#if false // OnAppearing is built from its other copy, in View/Contacts/ContactCreateEdit.CountrySaveAndDelete.cs
        /// <summary>
        /// Invoked whenever the page is displayed
        /// </summary>
        protected override async void OnAppearing()
        {

            // When you tap the Address Book row, the ContactListView page is shown.
            // Before it appears we should rebuild the view (if necessary).
            // There is a potential race condition between the ContactListView OnAppearing and the SyncCompletedEvent
            if (_contactViewModel.ReBuildCreateEditView)
            {
                InitalizeView();

                _contactViewModel.ReBuildCreateEditView = false;
            }

            base.OnAppearing();

            _contactViewModel.TabIndex = -1;

            if (IsInternetOperation())
            {
                _deviceDetails.ShowMessage();
            }

            _contactViewModel.SyncCompletedEvent += SyncCompletedEvent;


            if (!_contactViewModel.IsNewContact && _contactViewModel.Contact!=null && _contactViewModel.Contact.IsInstance)
            {
                var model = await new ContactAssociatedInvoicesApiService(true).GetAssociatedInvoices(_contactViewModel.Contact.Id);
                if (model!=null)
                 _associatedInvoices = model.AssociatedInvoice;
            }

            if (!_isInitialLoad && !_restore_Contact && _contactViewModel.IsExistingContact && !_contactViewModel.IsFromInvoiceOrExpense
                && (_tempContact.IsInstance && _contactViewModel.Contact.IsInstance)&& !_tempContact.Equals(_contactViewModel.Contact, _associatedInvoices))
            {
                _contactViewModel.IsClicked = true;
                string AdditionalTrackingIP = (_contactViewModel.Contact != null) ? _contactViewModel.Contact.Status.ToString() : "-1";
                CloseConfirmationDialog(ContactControlNames.ContactCreateEdit, _contactViewModel.IsExistingContact ? ContactControlNames.ContactEdit : ContactControlNames.ContactNew, AdditionalTrackingIP, _contactViewModel.IsExistingContact ? "ContactEdit" : "ContactNew");
            }
            else if (!_isInitialLoad
                && _restore_Contact && _contactViewModel.IsExistingContact
                && _contactViewModel.Contact.IsInstance && !_tempContact.Equals(_contactViewModel.Contact, _associatedInvoices))
            {
                _contactViewModel.IsClicked = true;
                string AdditionalTrackingIP = _contactViewModel.Contact.Status.ToString();
                CloseConfirmationDialog(ContactControlNames.ContactCreateEdit, ContactControlNames.ContactEdit, AdditionalTrackingIP, "ContactEdit");
            }
            
            IsBusy = false;
        }
#endif

        /// <summary>
        /// When the View is Exiting
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _contactViewModel.IsClicked = false;

            if (_contactViewModel.SyncCompletedEvent != null)
            {
                _contactViewModel.SyncCompletedEvent -= SyncCompletedEvent;
            }
        }

        /// <summary>
        /// Builds the view.
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            try
            {
                base.BuildView(layout);

                layout.BackgroundColor = BrandingManager.White();

                /*Adding TabView Layout*/
                layout.Children.Add(TabBarLayout());
                _detailsTabLayout=new StackLayout() { Orientation = StackOrientation.Vertical };
                _addressesTabLayout = new StackLayout() { Orientation = StackOrientation.Vertical };

                AddNameSection(_detailsTabLayout);

                if (_contactViewModel.IsContactTypeVisible)
                {
                    AddContactType(_detailsTabLayout);
                }
                else if (_contactViewModel.IsFromInvoiceOrExpense) //If the Contact is from Invoice, by default set the contact type to Customer.
                {
                    _contactViewModel.Contact.ContactType.Id = (int)ContactTypeEnum.Customer;

                    if (App.Instance.CultureSettings.UseSupplierContact && _contactViewModel.RootPage == ModelEntityEnum.Expenditures)
                    {
                        _contactViewModel.Contact.ContactType.Id = (int)ContactTypeEnum.Supplier;
                    }
                }

                switch (App.Country)
                {
                    case CountryEnum.US:
                        AddTaxRateField(_detailsTabLayout);
                        break;
                }

                if (App.Country == CountryEnum.ES)// Build UI for Spain
                {
                    AddTaxationType(_detailsTabLayout);
                    _detailsTabLayout.Children.Add(GreyLine());
                    _detailsTabLayout.Children.Add(GetVatLayout(Vernacular.GetString("Tax_ID"), "Contact.VatNumber.Identifier", true));
                    AddSurchargeToggle(_detailsTabLayout);
                    AddCashChargeToggle(_detailsTabLayout);
                    UpdateSurchargeCashCriteriaVisibility();

                    _detailsTabLayout.Children.Add(BuildSectionHeader(Device.OnPlatform(Vernacular.GetString("contactinformation_IOS"),
                                                                            Vernacular.GetString("contactinformation_Andr"),
                                                                            Vernacular.GetString("contactinformation_Win"))));  // Contact Info
                    AddContactInfo(_detailsTabLayout);

                    // The client wants to change the label either if from an invoice or from Addresses.
                    string keyText = Device.OnPlatform(Vernacular.GetString("Contact_CreateEdit_MainAddress_Label_Required_IOS"), Vernacular.GetString("Contact_CreateEdit_MainAddress_Label_Required_Andr"), Vernacular.GetString("Contact_CreateEdit_MainAddress_Label_Required_Win"));
                    _addressesTabLayout.Children.Add(BuildSectionHeader(_contactViewModel.RootPage == ModelEntityEnum.SalesInvoice ? keyText : GetMainaddrsString()));  // Main Address
                    AddMainAddressDetailsES(_addressesTabLayout);
                    AddDeliveryAddressDetailsES(_addressesTabLayout);

                    _detailsTabLayout.Children.Add(BuildSectionHeader(Device.OnPlatform(Vernacular.GetString("NotesLabel"),
                                                                            Vernacular.GetString("NotesLabel_Andr"),
                                                                            Vernacular.GetString("Contact_NotesLabel_Win"))));  // Notes
                    AddNotesOptional(_detailsTabLayout);
                }                
                else // Build UI for all other countries
                {
                    UpdateDeliveryAddressVisibility();

                    _detailsTabLayout.Children.Add(BuildSectionHeader(Device.OnPlatform(Vernacular.GetString("contactinformation_IOS"),
                                                                            Vernacular.GetString("contactinformation_Andr"),
                                                                            Vernacular.GetString("contactinformation_Win"))));  // Contact Info

                    AddContactInfo(_detailsTabLayout);
                    AddVatField(_detailsTabLayout);

                    // The client wants to change the label either if from an invoice or from Addresses.
                    string keyText = Device.OnPlatform(Vernacular.GetString("Contact_CreateEdit_MainAddress_Label_Required_IOS"), Vernacular.GetString("Contact_CreateEdit_MainAddress_Label_Required_Andr"), Vernacular.GetString("Contact_CreateEdit_MainAddress_Label_Required_Win"));
                    _addressesTabLayout.Children.Add(BuildSectionHeader(_contactViewModel.RootPage == ModelEntityEnum.SalesInvoice && (App.Country == CountryEnum.GB || App.Country == CountryEnum.DE) ? keyText : GetMainaddrsString()));  // Main Address
                    AddMainAddressDetails(_addressesTabLayout);
                    AddDeliveryAddressDetails(_addressesTabLayout);

                    if (App.Country == CountryEnum.DE)
                    {
                        _detailsTabLayout.Children.Add(BuildSectionHeader(Vernacular.GetString("Contact_CreateEdit_Control_Information_Label")));
                        AddTaxTypeLayout(_detailsTabLayout);
                        _detailsTabLayout.Children.Add(GreyLine());
                        AddTaxIdLayout(_detailsTabLayout);
                        _detailsTabLayout.Children.Add(GetVatLayout(Vernacular.GetString("Settings_FinancialCreateEdit_TAX_Number"), "Contact.TaxAuthNumber", false));
                    }
                    
                    if (App.Country!=CountryEnum.DE)
                    {
                        _detailsTabLayout.Children.Add(BuildSectionHeader(Device.OnPlatform(Vernacular.GetString("NotesLabel"),
                                                                            Vernacular.GetString("NotesLabel_Andr"),
                                                                            Vernacular.GetString("Contact_NotesLabel_Win"))));  // Notes
                        AddNotesOptional(_detailsTabLayout);
                    }
                }

                _addressesTabLayout.IsVisible = false;

                layout.Children.Add(_detailsTabLayout);
                layout.Children.Add(_addressesTabLayout);
            }
            catch (Exception )
            {
             
            }
        }      
      
        private void OnDetailsTabClicked(object sender, EventArgs e)
        {
            if (_addressesTabLayout.IsVisible)
            {
                _addressesTabLayout.IsVisible = false;
            }

            _detailsTabLayout.IsVisible = true;
            _detailsTab.Pressed = true;
            _addressTab.Pressed = false;

            _detailsTab.FontAttributes = FontAttributes.Bold;
            _addressTab.FontAttributes = FontAttributes.None;
        }

        private void OnAddressesTabClicked(object sender, EventArgs e)
        {
            if(_detailsTabLayout.IsVisible)
            {
                _detailsTabLayout.IsVisible = false;
            }

            _addressesTabLayout.IsVisible = true;
            _addressTab.Pressed = true;
            _detailsTab.Pressed = false;

            _addressTab.FontAttributes = FontAttributes.Bold;
            _detailsTab.FontAttributes = FontAttributes.None;
        }

        private StackLayout TabBarLayout()
        {
             _detailsTab = new ProductServiceTabButton 
                {
                    Text = Vernacular.GetString("Contact_CreateEdit_DetailsTab_Label", "Details"),
                    FontSize = Font.SystemFontOfSize(Device.OnPlatform<int>(14, 16, 16)).FontSize,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = (0.49 * _width),
                    Pressed = true,
                    TextColor = BrandingManager.Black()
                };
                _detailsTab.Clicked += OnDetailsTabClicked;
  
                _addressTab = new ServiceButton 
                {
                    Text = Vernacular.GetString("Contact_CreateEdit_AddressesTab_Label", "Addresses"),
                    FontSize = Font.SystemFontOfSize(Device.OnPlatform<int>(14, 16, 16)).FontSize,
                    Pressed = false,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = (0.50 * _width),
                    TextColor = BrandingManager.Black()
                };
                _addressTab.Clicked += OnAddressesTabClicked;

            var line = new BoxView() { Color = BrandingManager.VeryLightGrey(), HeightRequest = 30, WidthRequest = 1, VerticalOptions = LayoutOptions.Center };
            var grid = new SegRoundLayout 
                {
                    HeightRequest = Device.OnPlatform(30,48,48),
                    BackgroundColor = BrandingManager.LightGrey(),
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 0,
                    Children =
                    {
                        _detailsTab,
                        line,
                        _addressTab
                    }

                };
            

            return grid;
        }

        protected string GetMainaddrsString()
        {
            return Device.OnPlatform(Vernacular.GetString("mainaddrs_IOS"),
                                     Vernacular.GetString("mainaddrs_Andr"),
                                     Vernacular.GetString("mainaddrs_Win"));
        }

        #region private methods

        private void InitializePage()
        {
            _deviceDetails = DependencyService.Get<Support.DependencyService.IDeviceDetails>(DependencyFetchTarget.GlobalInstance);

            _contactViewModel = new ViewModel.ContactViewModel
                {
                    Contact = new Contact
                    {
                        IsTaxEligible = true //New Contact by default has Is Taxable flag checked
                    }  //Initialize a new Contact object
                };
            SetCreateEditContext();
        }

        private void UpdateDeliveryAddressVisibility()
        {
            if (App.Country == CountryEnum.DE)
            {
                _contactViewModel.IsDeliveryAddressRequired = _contactViewModel.Contact.ContactType.Id == (int)ContactTypeEnum.Customer;

                if (_deliveryAddressLayout != null && _deliveryAddressLayout.IsVisible)
                {
                    _deliveryAddressLayout.IsVisible = false;                    
                    //setting addressSwitcher toggle to ON state manually  
                    _addressSwitcher.IsToggled = true;                    
                }
            }
            else
            {
                _contactViewModel.IsDeliveryAddressRequired = true;
            }
        }

        private void UpdateTaxRateVisibility()
        {
            switch (App.Country)
            {
                case CountryEnum.US:
                    _taxRateLayout.IsVisible = _contactViewModel.Contact.ContactType.Id == (int)ContactTypeEnum.Customer;
                    break;
            }
        }

        //Update Surcharge_Cash Criteria visibility
        private void UpdateSurchargeCashCriteriaVisibility()
        {
            if (_contactViewModel.Contact.ContactType.Id == (int)ContactTypeEnum.Supplier) //Supplier Contact
            {
                if (_switchCashchargeFinalLayout != null && !_switchCashchargeFinalLayout.IsVisible)
                {
                    _switchCashchargeFinalLayout.IsVisible = true;
                    _switchSurchargeFinalLayout.IsVisible = false;
                }
            }
            else
            {
                if (_switchSurchargeFinalLayout != null && !_switchSurchargeFinalLayout.IsVisible)
                {
                    _switchSurchargeFinalLayout.IsVisible = true;
                    _switchCashchargeFinalLayout.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Adds the tool bar items.
        /// </summary>
        private void AddToolBarItems()
        {
            var save = new ToolbarItem(Device.OnPlatform(Vernacular.GetString("SaveLabel_IOS"),
                                           Vernacular.GetString("SaveLabel_Andr"),
                                           Vernacular.GetString("SaveLabel_Win")), null, () =>
                                           {
                                               CheckDetailsAndSaveData();
                                           }, ToolbarItemOrder.Primary, _toolBarSavePriority);

            ToolbarItems.Add(save);
            ToolbarItems.Add(new ToolbarItem(Vernacular.GetString("Cancel"), null, async () =>
                {
                      if(_contactViewModel.Contact != null)
                    {
                        string additionalTrackingIP = _contactViewModel.Contact.Status.ToString();
                        this.TrackScreenActionClose(ContactControlNames.ContactCreateEdit, _contactViewModel.IsExistingContact ? ContactControlNames.ContactEdit : ContactControlNames.ContactNew, additionalTrackingIP, _contactViewModel.IsExistingContact ? "ContactEdit" : "ContactNew");
                    }

                    await (App.Current as IApp).HandleBackButtonPressed();
                }, ToolbarItemOrder.Primary, _toolBarCancelPriority));
        }

        private void SyncCompletedEvent(object sender, System.EventArgs eventArgs)
        {
            if (Boolean.Parse(sender.ToString()))
            {
                if (!HasInternet) GenericDialog(Vernacular.GetString("NoConnectionTitle"), Vernacular.GetString("NoConnectionMessage"));

            }

            InitalizeView();

            _deviceDetails.HideDialog();


        }

        private async void OnNewTaxRateSelected(TaxRate taxRate)
		{
            _contactViewModel.Contact.TaxRate = taxRate;
            
            if (_contactViewModel.TaxRateList == null
                 && App.Country == CountryEnum.US
                 && _contactViewModel.Contact.Id == 0)
            {
                var taxRateHandler = new TaxRateHandler();

                _contactViewModel.Contact.TaxRateList = await taxRateHandler.GetContactTaxRates(true);

                if(_contactViewModel.Contact.TaxRateList != null && _contactViewModel.Contact.TaxRateList.Count > 0)
                {
                    //Remove tax rates where IsActive != true
                    foreach(var tr in _contactViewModel.Contact.TaxRateList.ToList())
                    {
#if OTHER_APP_VERSION // TaxRate.IsActive exists nowhere in the tree; TaxRate.Current (BDL/Model/TaxRate.cs) is built in its place
                        if (tr.IsActive != true || 
#else
                        if (tr.Current != true || 
#endif
                            tr.Id == 10)
                        {
                            _contactViewModel.Contact.TaxRateList.Remove(tr);
                        }
                    }
                }                

            }

            if (_contactViewModel.Contact.TaxRateList != null &&
                _contactViewModel.Contact.TaxRateList.Any()
                && _contactViewModel.Contact.TaxRate != null
                &&  (_contactViewModel.Contact.TaxRate.Id != null ||
                    _contactViewModel.Contact.TaxRate.Id != 0))
            {
                labelTaxRateAmount.Text = _contactViewModel.Contact.TaxRate.Name;
            }
        }

        private void OnTaxRateSelected(TaxRate taxRate)
		{
		    _contactViewModel.Contact.TaxRate = taxRate;
		    labelTaxRateAmount.Text = _contactViewModel.Contact.TaxRate.Name;
		}

        private void SetCreateEditContext()
        {
            _isInitialLoad = true;

            Title = Vernacular.GetString("NewContactLabel");
            _contactViewModel.Contact.IsDirty = false;           

            if (_contactViewModel.IsNewContact)
            {
                if (_contactViewModel.Contact == null)
                {
                    _contactViewModel.Contact = new Contact();
                }
                _contactViewModel.Contact.ContactType = new ContactTypes();
                _contactViewModel.Contact.VatNumber = new VatNumber { IdentifierType = new IdentifierType() };
                _contactViewModel.Contact.MainAddress = new Address { ViaType = new ViaType() };
                _contactViewModel.Contact.DeliveryAddress = new Address { ViaType = new ViaType() };
            }

            else if (_restore_Contact)
            {
                Title = Vernacular.GetString("EditContactLabel");
            }
            else
            {
                _contactViewModel.Contact.IsDirty = true;
                Title = Vernacular.GetString("EditContactLabel");
            }

            BindingContext = _contactViewModel;

            _apiObject = _contactViewModel.Contact;

            _contactViewModel.GetViaType();
            _contactViewModel.GetTaxationType();
            AddToolBarItems();
            InitalizeView();
        }

        private void ContactReceivedFromAddressBook(object sender, EventArgs eventArgs)
        {
            var contact = (Contact)sender;

            contact.TaxProfileUs = contact.TaxProfileUs ?? new TaxProfiles();

            if ((contact.MainAddress.Country == null))
            {
                contact.MainAddress.Country = new Country();
                var countries = APIObject.Countries;
                if (countries != null && countries.Count > 0)
                {
                    contact.MainAddress.Country.Id = countries.FirstOrDefault(s => s.Name == App.Instance.CultureSettings.CountryName).Id;
                }
            }

            contact.ContactType = contact.ContactType ?? new ContactTypes();
            contact.ContactType = _contactViewModel.Contact.ContactType;

            contact.VatNumber = new VatNumber { IdentifierType = new IdentifierType() };

            contact.DeliveryAddress = contact.DeliveryAddress ?? new Address() { ViaType = new ViaType() };

            if (_contactViewModel.TaxationTypeList != null && _contactViewModel.TaxationTypeList.Count > 0)
            {
                contact.VatNumber.IdentifierType = _contactViewModel.TaxationTypeList.FirstOrDefault(s => s.Id == 1); ;
            }

            contact.DeliveryAddress.Country = contact.DeliveryAddress.Country ?? new Country();
            
			if (contact.DeliveryAddress.Country.Id == 0 || contact.DeliveryAddress.Country.Id == null)
			{
				contact.DeliveryAddress.Country.Id = _contactViewModel.Contact.DeliveryAddress.Country.Id;
			}

            contact.IsTaxEligible = true; //New Contact by default has Is Taxable flag checked

            _contactViewModel.Contact = contact;

            // change event from set to null after address is imported.
            if (App.Instance.ImportContactEventHandler != null)
            {
                App.Instance.ImportContactEventHandler -= ContactReceivedFromAddressBook;
            }
        }

        private async void CheckDetailsAndSaveData()
        {
            foreach (Entry view in GetEntryList(_detailsTabLayout))
            {                
                if (view == _descEntryName && string.IsNullOrWhiteSpace(_descEntryName.Text))
                {
                    _contactViewModel.TabIndex = 0;
#if OTHER_APP_VERSION // IApp.HandleSaveEvent exists nowhere in the tree; SaveContact in View/Contacts/ContactCreateEdit.CountrySaveAndDelete.cs is built in its place
                    await (App.Current as IApp).HandleSaveEvent(ContactCancel, ContactDeleted);
#else
                    SaveContact();
#endif
                    return;
                }               
            }

            foreach (Entry view in GetEntryList(_addressesTabLayout))
            {
                if (view.IsEnabled && string.IsNullOrWhiteSpace(view.Text) &&
                    (view == _address1 || view == _address2))
                {
                    _contactViewModel.TabIndex = 1;
#if OTHER_APP_VERSION // IApp.HandleSaveEvent exists nowhere in the tree; SaveContact in View/Contacts/ContactCreateEdit.CountrySaveAndDelete.cs is built in its place
                    await (App.Current as IApp).HandleSaveEvent(ContactCancel, ContactDeleted);
#else
                    SaveContact();
#endif
                    return;
                }
            }
            _contactViewModel.TabIndex = -1;
#if OTHER_APP_VERSION // IApp.HandleSaveEvent exists nowhere in the tree; SaveContact in View/Contacts/ContactCreateEdit.CountrySaveAndDelete.cs is built in its place
            await (App.Current as IApp).HandleSaveEvent(ContactCancel, ContactDeleted);
#else
            SaveContact();
#endif
        }

        private static IEnumerable<Entry> GetEntryList(Layout<Xamarin.Forms.View> layout)
        {
            foreach (var child in layout.Children)
            {
                if (child is Entry)
                {
                    yield return (Entry)child;
                }
                else if (child is Layout<Xamarin.Forms.View>)
                {
                    foreach (var entry in GetEntryList((Layout<Xamarin.Forms.View>)child))
                    {
                        yield return entry;
                    }
                }
            }
        }

        #endregion
    }

    internal class VatNumberEntryWithParent
    {
        public StackLayout Parent { get; set; }

        public Entry Entry { get; set; }
    }
}
