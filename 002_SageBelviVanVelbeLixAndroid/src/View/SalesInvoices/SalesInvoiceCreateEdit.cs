using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.View.Controls.TableCells;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    public partial class SalesInvoiceCreateEdit : CreateEditPage, ITapLock
    {
        #region Fields

        private Label _entrySubTotal;
        private Label _taxAmount1Label;
        private Label _taxAmount2Label;
        private Label _entryTotalDiscount;
        private Label _entryVat;
        private Label _entryTaxAmount1;
        private Label _entryTaxAmount2;
        private Label _entryTotal;
        private Label _irpfValue;
        private Label _surchargeValue;

        private bool _customerIsValid;
        private bool _linesIsValid;
        private readonly SalesInvoiceViewModel _viewModel;
        private double _width;
        private readonly bool _isEdit;
        private Entry _contactName;
        private bool _isContactCreated;
        private ListView _contactListView;
        private readonly SalesInvoice _tempSalesInvoice;
        private IDeviceDetails _deviceDetails;
        private SalesInvoiceCancel _salesInvoiceCancelDelegate;
        private bool _isSaveClicked;
        private StackLayout _addEditInvoiceFormLayout;
        private bool _isInitialLoad;
        private CountryEnum _countryCode;
        private StackLayout _subTotalAndTaxesLayout;
        private IReadOnlyList<TaxProfiles> _taxProfiles;
        private Label _taxLocationValueLabel;
        private Label _correctionReasonLabel;
        private Contact _contact;
        private ContactViewModel _contactViewModel;
        private const string _numericFormatString = "F";
        private bool _canUserCreateInvoice;
        private IReadOnlyList<PaymentMethods> _paymentMethods;
        private SalesInvoiceSaved _salesInvoiceSaved;
        #endregion

        #region Properties

        public TapLock TapLock { get; set; }
        #endregion

        #region Contructors

        public SalesInvoiceCreateEdit(object dataContext)
        {
            _isEdit = true;
            SetDefaultValues();

            _viewModel = dataContext != null ? dataContext as SalesInvoiceViewModel : new SalesInvoiceViewModel();

            Title = Catalog.GetString("EditLabel") + " " + _viewModel.SalesInvoice.FormatedSalesInvoiceNumber;

            if (_viewModel.TotalContacts == null)
            {
                _viewModel.TotalContacts = new List<Contact>();
            }

            _tempSalesInvoice = _viewModel.SalesInvoice.GetRestoreData();

            LoadPage();
        }

        public SalesInvoiceCreateEdit(InvoiceSettings invoiceSettings)
        {
            _isEdit = false;
            SetDefaultValues();

            _viewModel = new SalesInvoiceViewModel
            {
                SalesInvoice = new SalesInvoice
                {
                    Contact = new Contact(),
                    LineItems = new List<LineItem>(),
                    InvoiceSettings = invoiceSettings
                },
                TotalContacts = new List<Contact>()
            };

			switch (_countryCode)
			{
				case CountryEnum.GB:
                    _viewModel.SalesInvoice.TaxRate = new TaxRate();
                    _viewModel.Carriage = new Carriage();
                    break;
                case CountryEnum.CA:
                    _viewModel.SalesInvoice.TaxProfile = TaxProfileDataAccess.GetDefaultTaxProfiles();
                    break;
            }

			Title = Catalog.GetString("NewInvoiceLabel");

            LoadPage();
        }

        public SalesInvoiceCreateEdit() : this(null)
        {
            // no extra code required
        }
        #endregion
        #region Lifecycle
#if OTHER_APP_VERSION // OnAppearing is built from its other copy, in View/SalesInvoices/SalesInvoiceCreateEdit.PageOverrides.cs
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            _viewModel.ContactListEvent += ContactUpdated;

            Helpers.TapLock.Instance.LockAll();

            if (HasInternet)
            {
                await _viewModel.SyncData();
            }

            if (_createEditMode == CreateEditMode.CanSaveAndSend)
            {
                ToolbarItems.Add(
                    new ToolbarItem(
                        Catalog.GetString("SaveAndSendLabel"),
                        null,
                        () =>
                        {
                            App.Instance.SetDefaultOrEditedInvoice(_apiObject);
                        },
                        order: ToolbarItemOrder.Primary,
                        priority: 0));
            }

            Helpers.TapLock.Instance.UnlockAll();
        }
#endif

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            //clean up subscriptions
            MessagingCenter.Unsubscribe<ContactCellWithGrouping, string>(this, "ContactId");
            if (ContactDataAccess.ContactListEvent != null)
            {
                ContactDataAccess.ContactListEvent -= ContactUpdated;
            }

            if (_viewModel.SyncCompletedModelEvent != null)
            {
                _viewModel.SyncCompletedModelEvent -= SyncCompletedEvent;
            }

            App.Instance.IsItemTapped = false;
            _viewModel.IsClicked = false;
        }
        #endregion

        #region UI Build Methods

        protected override void   BuildView(StackLayout layout)
        {
            layout.Children.Clear();
            layout.BackgroundColor = Color.White;
            AddContactName(layout);
            _contactListView = GetList();
            _contactListView.IsVisible = false;
            layout.Children.Add(_contactListView);
            _addEditInvoiceFormLayout = new StackLayout {IsVisible = true};
            BuildInvoiceForm(_addEditInvoiceFormLayout);

            layout.Children.Add(_addEditInvoiceFormLayout);

            CalculateTotals();
            IsValid();
        }

        protected BoxView SpacedSeperator()
        {
            return new BoxView { Color = BrandingManager.LightGrey(), HeightRequest = Device.OnPlatform(25, 30, 30) };
        }

        private void SetDefaultValues()
        {
            _isInitialLoad = true;
            _countryCode = App.Country;
                
            if(_countryCode == CountryEnum.FR)
            {
                _paymentMethods = PaymentMethodDataAccess.GetPaymentMethodsForSalesInvoicePayment();
            }

            _deviceDetails = App.Instance.DeviceDetails;
            _deviceDetails.showDialog();
        }
        #endregion

        #region Private Methods

        private void LoadPage()
        {
            NavigationPage.SetBackButtonTitle(this, Catalog.GetString("BackButton_Title"));
            SyncData();
            AddToolBarButtons();
            
            InitializePage();
        }

        private void SyncCompletedEvent(object sender, EventArgs e)
        {
            if (bool.Parse(sender.ToString()) && !HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
            }

            switch (_countryCode)
            {
                case CountryEnum.GB:
					_viewModel.IsVatFieldVisible = AccountSettingsHelper.ShouldShowVatFields();
					_canUserCreateInvoice = CanUserCreateInvoice();

                    if (!_canUserCreateInvoice)
                    {
                        _deviceDetails.HideDialog();
                        DisplayAlert(string.Empty, Catalog.GetString("SalesInvoice_CreateEdit_BusinessVATAlertMessage"),
                            Catalog.GetString("OKButton"));
                    }

					break;
				case CountryEnum.DE:
					if (!FinancialSettingsDataAccess.HasFinancialSettingSetup())
					{
						_deviceDetails.HideDialog();
						DisplayAlert(string.Empty, Catalog.GetString("SalesInvoice_CreateEdit_SetUpFinancialInfoAlertMessage",
							"Set up Financial Information (Chart of Account, Type of Sales Tax)/You must set up your Financial and Tax information in the web application to create invoice. Sign in to Ledgerly on your laptop or desktop and provide this information."),
							Catalog.GetString("OKButton"));
					}
					break;
                case CountryEnum.ES:
                    _canUserCreateInvoice = CanUserCreateInvoice();

                    if (!_canUserCreateInvoice)
                    {
                        _deviceDetails.HideDialog();
                        DisplayAlert(string.Empty, Catalog.GetString("SalesInvoice_CreateEdit_BusinessVATAlertMessage"),
                            Catalog.GetString("OKButton"));
                    }

                    if (!_isEdit)
                    {
                        _viewModel.SalesInvoice.IRPFPercentage = _viewModel.SalesInvoice.InvoiceSettings.DefaultTaxPercentage;
                        _viewModel.SalesInvoice.TermsAndConditions = _viewModel.SalesInvoice.InvoiceSettings.TermsAndConditions;
                        _viewModel.SalesInvoice.ArtefactNumberPrefix =
                            _viewModel.SalesInvoice.InvoiceSettings.SalesInvoicePrefix;
                        _viewModel.SalesInvoice.ArtefactNumber =
                            _viewModel.SalesInvoice.InvoiceSettings.SalesInvoiceNextNumber;
                    }
                    break;
            }

            InitializePage();

            IsValid();

            _deviceDetails.HideDialog();
            //clean up subscriptions
            if (_viewModel.SyncCompletedModelEvent != null)
            {
                _viewModel.SyncCompletedModelEvent -= SyncCompletedEvent;
            }
        }

        private void SetTaxLocationForCanada()
        {
            if (App.Country != CountryEnum.CA)
            {
                return;
            }

            if (_viewModel.SalesInvoice.TaxProfile == null || _viewModel.SalesInvoice.TaxProfile.Id <= 0)
            {
                return;
            }

            if (_viewModel.SalesInvoice.TaxProfile.Primary && !_viewModel.SalesInvoice.TaxProfile.TaxLocation.Name.Contains(Catalog.GetString("TaxProfile_List_Default_label")))
            {
                _viewModel.SalesInvoice.TaxProfile.TaxLocation.Name = _viewModel.SalesInvoice.TaxProfile.TaxLocation.Name + Catalog.GetString("TaxProfile_List_Default_label");
            }

            var taxCodes = TaxCodeDataAccess.GetTaxCodesByTaxProfileId(_viewModel.SalesInvoice.TaxProfile.Id);

            foreach (var LineItem in from x in _viewModel.SalesInvoice.LineItems where !x.IsDeleted select x)
            {
                LineItem.SalesTax = taxCodes;
                LineItem.SelectedTaxCode = taxCodes.ProfileTaxCodes.FirstOrDefault(x => x.TaxCodeId == LineItem.TaxCodeId);
                LineItem.TaxCodeId = LineItem.SelectedTaxCode != null ? LineItem.SelectedTaxCode.TaxCodeId : LineItem.TaxCodeId;
            }
        }

        private void BuildInvoiceForm(StackLayout layout)
        {
            if(_countryCode == CountryEnum.DE)
            {
                AddInvoiceNumber(layout);
            }
            layout.Children.Add(SpacedSeperator());

            AddInvoiceDate(layout);
            AddDueDate(layout);


        if(_countryCode == CountryEnum.FR)
		{
			AddPaymentMethod(layout);
		}

            switch (_countryCode)
            {
                case CountryEnum.CA:
                    layout.Children.Add(GetBoxView);
                    AddTaxLocation(layout);
                
                    break;
				case CountryEnum.DE:
					layout.Children.Add(GetBoxView);
					AddReference(layout);
						
						break;
            }
            layout.Children.Add(SpacedSeperator());

            AddItem(layout);

            switch (_countryCode)
            {
                case CountryEnum.US:
                    layout.Children.Add(SpacedSeperator());
                    layout.Children.Add(AddTotalLayoutWithDiscount());
                    layout.Children.Add(AddNotes());
                    layout.Children.Add(AddTermsAndConditions());
                    break;
        	case CountryEnum.GB:
					layout.Children.Add(SpacedSeperator());
					AddCarriage(layout);
                    layout.Children.Add(AddTotalLayout());
                    layout.Children.Add(AddNotes());
                    layout.Children.Add(AddTermsAndConditions());
                    break;
                case CountryEnum.CA:
                    layout.Children.Add(new StackLayout { Orientation = StackOrientation.Vertical,

                        Children = { BuildSubTotalAndTaxes(), BuildTotalLayout() , AddNotes()}, Spacing = 0});

                    layout.Children.Add(AddTermsAndConditions());
                    break;
				case CountryEnum.DE:
					layout.Children.Add(new StackLayout
					{
						Orientation = StackOrientation.Vertical,
						Children = { AddTotalLayout(), AddTermsAndConditions() },
						Spacing = 0
					});
					break;
                case CountryEnum.ES:
                    layout.Children.Add(SpacedSeperator());
                    AddPercentIRPF(layout);

                    layout.Children.Add(new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            GetInvoiceNumberES(),
                            GetTotalLayoutForES(),
                            GetCorrectiveInvoiceReason(),
                            GetCorrectiveInvoice(),
                            GetCorrectionReason(),
                            AddNotes()
                        },
                        Spacing = 0
                    });

                    layout.Children.Add(AddTermsAndConditions());
                    break;
				case CountryEnum.FR:
                    layout.Children.Add(SpacedSeperator());
					layout.Children.Add(AddTotalLayoutWithDiscount());
                    layout.Children.Add(AddNotes());
                    layout.Children.Add(AddTermsAndConditions());
                    break;
            }
        }

        private void RefreshLineItemsOnCancel()
        {
            if (_isEdit && _viewModel.SalesInvoice != null && _viewModel.SalesInvoice.LineItems != null && _viewModel.SalesInvoice.LineItems.Count > 0)
            {
                foreach (var lineItem in _viewModel.SalesInvoice.LineItems)
                {
                    lineItem.IsDeleted = false;
                }
                _viewModel.SalesInvoice.LineItems.RemoveAll(x => x.IsNew == true);
            }
        }
        
        private void InitializePage()
        {
            _width = App.Instance.DeviceDetails.ScreenWidth();

            _apiObject = _viewModel.SalesInvoice;

            _viewModel.IsVatFieldVisible = AccountSettingsHelper.ShouldShowVatFields();
            
            if (_isEdit)
            {
                _linesIsValid = true;
                _customerIsValid = true;
                
                if (_countryCode == CountryEnum.GB)
                {
                    _viewModel.Carriage = new Carriage
                    {
                        Amount = _viewModel.SalesInvoice.Carriage.ToString(CultureInfo.InvariantCulture),
                        TaxRate = new TaxRate
                        {
                            Id = _viewModel.SalesInvoice.CarriageTaxId,
                            Percentage = _viewModel.SalesInvoice.CarriageTaxRatePercentage ?? 0
                        }
                    };
                    _viewModel.SalesInvoice.TaxRate = _viewModel.SalesInvoice.TaxRate ?? _viewModel.Carriage.TaxRate;
                }

                if(_countryCode == CountryEnum.CA)
                {
                    SetTaxLocationForCanada();
                }
				

                if(_countryCode == CountryEnum.ES)
                {
                    _viewModel.IsCorrectiveInvoice = _viewModel.SalesInvoice.IsCorrectiveInvoice;
                }
                
                _viewModel.InvoiceCreateDateTime = _viewModel.SalesInvoice.CreationDate;
                _viewModel.InvoiceDueDateTime = DateTime.Parse(_viewModel.SalesInvoice.DueDate);
            }

            BindingContext = _viewModel;
            InitalizeView();
        }

        private void AddToolBarButtons()
        {
            string saveLabel = Device.OnPlatform(
                Catalog.GetString("SaveLabel_IOS"),
                Catalog.GetString("SaveLabel_Andr"),
                Catalog.GetString("SaveLabel_Win"));

            ToolbarItems.Add(
                new ToolbarItem(
                    saveLabel,
             null,
                async () =>
                {
#if OTHER_APP_VERSION // Save toolbar item: this handler calls a member that exists nowhere in the tree (App.SetDefaultOrEditedInvoice); Save in View/SalesInvoices/SalesInvoiceCreateEdit.SaveAndValidation.cs is built in its place
                    _deviceDetails.showDialog();

                    _isSaveClicked = true;
                    _apiObject.TermsAndConditions = _viewModel.SalesInvoice.TermsAndConditions;
                    await App.Instance.SetDefaultOrEditedInvoice(_apiObject, true);
#else
                    await Save();
#endif
                },
                order: ToolbarItemOrder.Primary,
                priority: _toolBarSavePriority));

            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("Cancel"), null, async () =>
            {
#if OTHER_APP_VERSION // Cancel toolbar item: this handler calls classes that exist nowhere in the tree (HttpClientExtensions, GenericHelper, FireAndForget); CancelClicked in View/SalesInvoices/SalesInvoiceCreateEdit.PageOverrides.cs is built in its place
                if (App.Instance.LocalAppContent.IsOnPopupPage || TapLock.IsNavLocked)
                {
                    return;
                }


                if (_isEdit && !_tempSalesInvoice.Equals(_viewModel.SalesInvoice))
                {
                    CancelDialog(this, () =>
                    {
                        RefreshLineItemsOnCancel();
                        HttpClientExtensions.CancelPost();

                        App.Instance.GoToListPageAfterBackButtonPress = false;

                        GetParentPage(GetType().ToString()).Invoke();
                    });

                    return;
                }

                
                if (_tempSalesInvoice != null && _tempSalesInvoice.Contact != null &&
                    (_tempSalesInvoice.ArtefactNumber.HasValue ||
                     !string.IsNullOrWhiteSpace(_tempSalesInvoice.ArtefactNumberPrefix) ||
                     _tempSalesInvoice.LineItems.Count > 0 ||
                     !GenericHelper.CompareObjects(_tempSalesInvoice.Contact, new Contact())) &&
                    !_tempSalesInvoice.Equals(_viewModel.SalesInvoice))
                {
                    CancelDialog(this, () =>
                    {
                        RefreshLineItemsOnCancel();
                        HttpClientExtensions.CancelPost();
                        App.Instance.GoToListPageAfterBackButtonPress = false;
                        GetParentPage(GetType().ToString()).Invoke();
                    });
                    return;
                }

                if (_salesInvoiceCancelDelegate == null)
                {
                    _salesInvoiceCancelDelegate = new SalesInvoiceCancel(() =>
                    {
                        if (Navigation.ModalStack.Count == 2)
                        {
                            return;
                        }

                        GetParentPage(GetType().ToString()).Invoke();
                    }, () =>
                    {
                        /*Do nothing*/
                    });
                }

                try
                {
                    _iOSNavigation.NavigationBarBackButtonPressCancelled(this, _salesInvoiceCancelDelegate);
                }
                catch (Exception)
                {
                    FireAndForget.Deliver(new Exception("Error : While firing SalesInvoiceCreateEdit"));
                }
#else
                await CancelClicked(this, EventArgs.Empty);
#endif
            }, order: ToolbarItemOrder.Primary, priority: _toolBarCancelPriority));
        }       
        #endregion
    }
}
