using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Sage.BelviVan.VelbeLix.BDL.Model.ProductServices;
using Sage.BelviVan.VelbeLix.BDL.Model.Services;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.View.Controls.TableCells;
using Sage.BelviVan.VelbeLix.View.ProductsAndServices;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;
using FontAttributes = Xamarin.Forms.FontAttributes;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    public class ItemAdd : CreateEditPage
    {
        #region Private Variables
        private decimal _currentPriceRate;
        private decimal _currentQuantity = 1;
        private LineItem _lineItem;
        private readonly double _width;
        private Label _leAmount;
        private Label _taxAmount;
        private Label _discountAmount;
        private Label _subtotalAmount;
        private Entry _leQuantity;
        private Entry _entryOff;
        private ProductService _selectedItem;
        private bool _isTaxIncluded;
        private bool _isEdit;
        private Picker _vatPicker;
        private IReadOnlyList<TaxRate> _taxRates;
        private readonly SalesInvoiceViewModel _viewModel;
        private ListView _itemListView;
        private const string _numericFormatString = "F";
        private Entry _itemEntry;
        private Switch _switcherIncludesVat;
        private IReadOnlyList<LedgerAccount> _ledgerAccounts;
        private readonly IDeviceDetails _deviceDetails;
        private bool _pricerateValid;
        private AlignEntry _priceRateEntry;
        private bool _isService;
        private Picker _categoryPicker;
        public delegate void ItemAddedHander(object sender, ItemAddedEventArgs args);

        public event ItemAddedHander ItemAdded;

        private List<ProfileTaxCode> _lstSalesTax;
        private bool _isInitialLoad;
        #if __ANDROID__
        private readonly LineItem _tempLineItem;
        private bool _isLedgerSyncRequired;
        #endif
        private BorderlessEntry _itemNumber;
        private TaxRate _defaultCustomerTaxRate;
        private DateTime? _invoiceCreationDate;

        #endregion

        #region Constructor

        public ItemAdd(LineItem item, TaxRate defaultCustomerTaxRate, DateTime? invoiceCreationDate)
        {
            _lineItem = item;
		    _defaultCustomerTaxRate = defaultCustomerTaxRate;
            _width = App.Instance.DeviceDetails.ScreenWidth();
            Title = Catalog.GetString("AddItemTitle");
            _deviceDetails = DependencyService.Get<IDeviceDetails>();
            _invoiceCreationDate = invoiceCreationDate;
            _viewModel = new SalesInvoiceViewModel{TotalProductServices = new List<ProductService>()};

            if (App.Country == CountryEnum.CA && _lineItem.SalesTax == null && _lineItem.ProfileId > 0)
            {
                _lineItem.SalesTax = TaxCodeDataAccess.GetTaxCodesByTaxProfileId(_lineItem.ProfileId);
            }

            _isInitialLoad = true;
            InitializeMasterData();  
            BindingContext = _viewModel;
            InitalizeView();
            ShowToolbar();
#if __ANDROID__
            _tempLineItem = item.GetRestoreData();
#endif
        }

        #endregion
        #region base methods

        protected override void BuildView(StackLayout layout)
        {
            layout.BackgroundColor = BrandingManager.LightGrey();

            AddItem(layout);
            _itemListView = GetItemList();

            var layoutItemList = new StackLayout();

            layoutItemList.Children.Add(_itemListView);
            layout.Children.Add(layoutItemList);

            switch (App.Country)
            {
                case CountryEnum.CA:
                    if (AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.BelviVanStandard){
                        layout.Children.Add(SingleSeperator());
                        AddCategory(layout);
                    }
                    layout.Children.Add(SpacedSeperator());
                    break;

                case CountryEnum.US:
                    layout.Children.Add(SingleSeperator());
                    AddCategory(layout);
                    layout.Children.Add(SpacedSeperator());
                    break;
                
                case CountryEnum.DE:
                    layout.Children.Add(SpacedSeperator());
                    AddCategory(layout);
                    layout.Children.Add(SingleSeperator());
                    AddItemNumber(layout);
                    break;

                default:
                    layout.Children.Add(SpacedSeperator());
                    break;

            }
            layout.Children.Add(SingleSeperator());

            _itemListView.IsVisible = false;

            AddQuantityControl(layout);
            layout.Children.Add(SingleSeperator());
            AddPriceControl(layout);

            AddControlsSpecificToLocale(layout);

            IsFormValid();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
		
            //Attach the delegate on entering
            //Note: In IOS the delegates will be removed when view push occurs (Ompresent sales invoice to choose item), So it needs to be attached in Onappearing
            if (Sage.BelviVan.VelbeLix.BDL.Data.Tables.ServiceDataAccess.ProductServiceEventHandler == null)
                Sage.BelviVan.VelbeLix.BDL.Data.Tables.ServiceDataAccess.ProductServiceEventHandler += ProductAndServiceUpdated;

            if (Sage.BelviVan.VelbeLix.BDL.Data.Tables.ProductDataAccess.ProductServiceEventHandler == null)
                Sage.BelviVan.VelbeLix.BDL.Data.Tables.ProductDataAccess.ProductServiceEventHandler += ProductAndServiceUpdated;

            if (_viewModel.SyncCompletedModelEvent == null)
                _viewModel.SyncCompletedModelEvent += SyncCompletedEvent;

            if (_isInitialLoad)
            {
                _deviceDetails.showDialog();
                _isInitialLoad = false;
                await _viewModel.SyncItemAddMasterData();
            }
            
            ShowHideDoneButton();
            _viewModel.IsClicked = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            //Detach the Delegates while the page is disappearing
            if (Sage.BelviVan.VelbeLix.BDL.Data.Tables.ServiceDataAccess.ProductServiceEventHandler != null)
                Sage.BelviVan.VelbeLix.BDL.Data.Tables.ServiceDataAccess.ProductServiceEventHandler -= ProductAndServiceUpdated;

            if (Sage.BelviVan.VelbeLix.BDL.Data.Tables.ProductDataAccess.ProductServiceEventHandler != null)
                Sage.BelviVan.VelbeLix.BDL.Data.Tables.ProductDataAccess.ProductServiceEventHandler -= ProductAndServiceUpdated;

            if (_viewModel.SyncCompletedModelEvent != null)
                _viewModel.SyncCompletedModelEvent -= SyncCompletedEvent;
        }

        #endregion

        #region View Methods

        /// <summary>
        /// Create a single boxview which would be used to act as a seperator
        /// </summary>
        /// <returns></returns>
        protected BoxView SingleSeperator()
        {
            return new BoxView { Color = BrandingManager.VeryLightGrey(), HeightRequest = 1 };
        }

        /// <summary>
        /// Create a boxview which would be used to act as a seperator
        /// </summary>
        /// <returns></returns>
        protected BoxView SpacedSeperator()
        {
            return new BoxView { Color = BrandingManager.LightGrey(), HeightRequest = Device.OnPlatform(25, 30, 30) };
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the required master data from the local storage for initializaing the pickers i.e. TaxRates, LedgerAccounts or Service and followed by syncing it
        /// </summary>
        private async void InitializeMasterData()
        {
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.ES: //Tax Rates, Ledger Accounts and Services for UK
                    _ledgerAccounts = LedgerAccountDataAccess.GetAllLedgerAccounts();                    
                    _taxRates = TaxRateDataAccess.GetTaxRates(); 
                    break;

                case CountryEnum.FR: //TaxRates and Services for FR

                    _taxRates = TaxRateDataAccess.GetTaxRates();

                    break;

                case CountryEnum.DE: //Income Types/Tax Codes and Services for DE

                    var incomeTypes = IncomeTypeDataAccess.GetIncomeTypes();

                    if (incomeTypes.Count == 0)
                    {
#if __ANDROID__
                        _isLedgerSyncRequired = true;
#endif
                        _ledgerAccounts = LedgerAccountDataAccess.GetAllLedgerAccounts();
                    }
                    else
                    {
                        var ledgerAccounts = LedgerAccountDataAccess.GetAllLedgerAccounts();
                        if (ledgerAccounts.Count == 0)
                        {
#if __ANDROID__
                            _isLedgerSyncRequired = true;
#endif
                        }
              
                        _ledgerAccounts = incomeTypes.Join(ledgerAccounts, incomeType => incomeType.Id, ledgerAccount => ledgerAccount.Id, (incomeType, ledgerAccount) => ledgerAccount).Distinct().ToList();
                    }                                     

                    _taxRates = TaxRateDataAccess.GetTaxRates();
                    break;

                case CountryEnum.CA:
                    _ledgerAccounts = LedgerAccountDataAccess.GetAllLedgerAccounts();
                    _lstSalesTax = _lineItem.SalesTax != null ? _lineItem.SalesTax.ProfileTaxCodes : new List<ProfileTaxCode>();
                    break;

                case CountryEnum.US: //Tax Rates and Services for US
                   _ledgerAccounts =  LedgerAccountDataAccess.GetAllLedgerAccounts().OrderBy(s => s.NominalCode).ToList();
                    _taxRates = (_taxRates?.Count > 0 ? _taxRates : null) ?? TaxRateApiUtilies.GetTaxRates(_invoiceCreationDate) ?? new List<TaxRate>();
                    if (_taxRates == null || _taxRates.Count == 0)
                    {
                        await DisplayAlert(Catalog.GetString("DataError"), Catalog.GetString("MissingTaxRate"), Catalog.GetString("OKButton"));
                    }
                    break;

            }

            await _viewModel.GetProductService();
        }

        /// <summary>
        /// Adds the controls to layout specific to locale
        /// </summary>
        /// <param name="layout"></param>
        private void AddControlsSpecificToLocale(StackLayout layout)
        {
            switch (App.Country)
            {
                case CountryEnum.US:
                    layout.Children.Add(SingleSeperator());
                    AddPercentOff(layout);
                    layout.Children.Add(SingleSeperator());
                    AddVatPicker(layout);

                    AddSummaryItemLayout(layout, Catalog.GetString("SalesInvoice_AddItem_DiscountAmount_Label", "Discount Amount Label"), ref _discountAmount);
                    AddSummaryItemLayout(layout, Catalog.GetString("SubTotal_Label"), ref _subtotalAmount);
                    AddSummaryItemLayout(layout, Catalog.GetString("SalesInvoice_AddItem_TaxAmount_Label", "Tax Amount Label"), ref _taxAmount);
                    AddSummaryItemLayout(layout, Catalog.GetString("AmountLabel"), ref _leAmount, true);
                    break;

                case CountryEnum.GB:                  
                    AddSummaryItemLayout(layout, Catalog.GetString("AmountLabel"), ref _leAmount, true);

                    if (AccountSettingsHelper.ShouldShowVatFields())
                    {
                        AddVatPicker(layout);
                    }
                    break;

                case CountryEnum.FR:


                    layout.Children.Add(SingleSeperator());
                    AddPercentOff(layout);
                    var shouldShowVatFields = AccountSettingsHelper.ShouldShowVatFields();
                    if (shouldShowVatFields)
                    {
                        AddVatPicker(layout);
                    }
                    layout.Children.Add(SingleSeperator());
                    AddSummaryItemLayout(layout, Catalog.GetString("SalesInvoice_AddItem_DiscountAmount_Label", "Discount Amount Label"), ref _discountAmount);
                    AddSummaryItemLayout(layout, Catalog.GetString("SubTotal_Label"), ref _subtotalAmount);

                    if (shouldShowVatFields)
                    {
                        AddSummaryItemLayout(layout, Catalog.GetString("SalesInvoice_AddItem_TaxAmount_Label", "Tax Amount Label"), ref _taxAmount);
                    }

                    AddSummaryItemLayout(layout, Catalog.GetString("AmountLabel"), ref _leAmount, true);
                    break;

                case CountryEnum.CA:
                    AddSummaryItemLayout(layout, Catalog.GetString("InvoiceDetails_Total_Label"), ref _leAmount, true);
                    AddVatPicker(layout);
                    break;

                case CountryEnum.DE:
                    layout.Children.Add(SingleSeperator());
                    if (AccountSettingsHelper.ShouldShowVatFields())
                    {
                        AddVatPicker(layout);
                    }
                    AddSummaryItemLayout(layout, Catalog.GetString("AmountLabel"), ref _leAmount, true);
                    break;

                case CountryEnum.ES:
                    layout.Children.Add(SingleSeperator());
                    AddPercentOff(layout);
                    layout.Children.Add(SingleSeperator());
                    AddVatPicker(layout);

                    AddSummaryItemLayout(layout, Catalog.GetString("SalesInvoice_AddItem_DiscountAmount_Label", "Discount Amount Label"), ref _discountAmount);

                    AddSummaryItemLayout(layout, Catalog.GetString("SalesInvoice_AddItem_TaxAmount_Label", "Tax Amount Label"), ref _taxAmount);

                    AddSummaryItemLayout(layout, Catalog.GetString("AmountLabel"), ref _leAmount, true);
                    break;
            }
        }

		private async void SyncCompletedEvent(object sender, EventArgs e)
		{
			if (Boolean.Parse(sender.ToString()) && !HasInternet)
			{
				GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
			}

#if __ANDROID__
			if (_isLedgerSyncRequired)
			{
				await EntitiesSyncHelper.DataSync(new LedgerAccount(), true, false);
			}
#endif

			InitializeMasterData();
			InitalizeView();
			_deviceDetails.HideDialog();

			if (_viewModel.SyncCompletedModelEvent != null)
				_viewModel.SyncCompletedModelEvent -= SyncCompletedEvent;
		}

		private void ProductAndServiceUpdated(object sender, EventArgs eventArgs)
        {
            _viewModel.GetProductService();
        }

        private void AddQuantityControl(StackLayout layout)
        {
            var label = new Label
            {
                Text = Catalog.GetString("QuanityLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                WidthRequest = 0.4 * _width,
                FontSize = Font.SystemFontOfSize(16).FontSize
            };

            _leQuantity = new AlignEntry
            {
                WidthRequest = 0.6 * _width,
                Keyboard = Keyboard.Numeric,
                Text = _currentQuantity.ToString(App.Culture),
                TextColor = Color.FromHex("#9a9b9c")
            };

            var stackLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40, 40, 48),
                Orientation = StackOrientation.Horizontal,
                Children = { label, _leQuantity },
                Padding = new Thickness(10, 10, 10, 10),
                BackgroundColor = Color.White
            };
            layout.Children.Add(stackLayout);

            _leQuantity.TextChanged += _leQuantity_TextChanged;

            _leQuantity.Unfocused += _leQuantity_Unfocused;
        }

        private void _leQuantity_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(_leQuantity.Text))
            {
                _currentQuantity = 0;
                UpdateAmount();
                return;
            }

            if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(_leQuantity.Text))
            {
                _leQuantity.Text = CultureUtilities.GetFormattedQuantity(_leQuantity.Text);

                decimal value;
                var isValueChanged = decimal.TryParse(_leQuantity.Text, NumberStyles.Currency, App.Culture, out value);

                if (!isValueChanged)
                    return;

                var existingValue = Convert.ToDouble(value);
                var maxValue = App.Instance.GlobalSettings.MaxValForNumericEntry;
                if (existingValue < maxValue)
                {
                    _currentQuantity = value;
                    UpdateAmount();
                }
                else
                {
                    _leQuantity.Text = e.OldTextValue;
                }
            }
            else
            {
                _leQuantity.Text = e.OldTextValue;
            }
        }

        private void _leQuantity_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(((Entry) sender).Text))
            {
                ((Entry) sender).Text = "0";
            }
            decimal value;
            decimal.TryParse(((Entry) sender).Text, NumberStyles.Number, App.Culture, out value);

            _currentQuantity = CultureUtilities.FormatCustomDecimals(value, 2);
            ((Entry) sender).Text = _currentQuantity.ToString(App.Culture);
        }

        private void AddPriceControl(StackLayout layout)
        {
            var label = new Label
            {
                Text = Catalog.GetString("PriceRateLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                WidthRequest = 0.4 * _width,
                FontSize = Font.SystemFontOfSize(16).FontSize
            };

            _priceRateEntry = new AlignEntry
			{
				Placeholder = string.Empty,
				WidthRequest = 0.6 * _width,
				Keyboard = Keyboard.Numeric,
				Text = string.Format(App.Culture, "{0:C2}", _currentPriceRate),
				TextColor = Color.FromHex("#9a9b9c"),
                IsNegativeDecimal = App.Instance.CultureSettings.UseNegativeDecimalKeyboard,
			};

            _priceRateEntry.TextChanged += _priceRateEntry_TextChanged;

            _priceRateEntry.Focused += priceRateEntry_Focused;

            _priceRateEntry.Unfocused += priceRateEntry_Unfocused;

            var stackLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40, 40, 48),
                BackgroundColor = BrandingManager.White(),
                Orientation = StackOrientation.Horizontal,
                Children = { label, _priceRateEntry },
                Padding = new Thickness(10, 10, 10, 10)
            };

            layout.Children.Add(stackLayout);
        }

        /// <summary>
        /// A dynamic way of updating the currency amount based upon the input
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _priceRateEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(_priceRateEntry.Text))
            {
                _currentPriceRate = 0;
                _pricerateValid = false;
                return;
            }

            if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(_priceRateEntry.Text))
            {
                if (!IsMatch(e)) return;

                _priceRateEntry.Text = CultureUtilities.GetFormattedCurrencyAmount(_priceRateEntry.Text);

                decimal value;
                var isValueChanged = decimal.TryParse(_priceRateEntry.Text, NumberStyles.Currency, App.Culture, out value);

                if (!isValueChanged)
                    return;

                var existingValue = Convert.ToDouble(value);

                var maxValue = App.Instance.GlobalSettings.MaxValForNumericEntry;

                if (existingValue < maxValue)
                {
                    _pricerateValid = App.Country == CountryEnum.ES ? true : value > 0; //If the country is Spain, then pendingcash amount can be 0 and free of charge
                    _currentPriceRate = value;
                    UpdateAmount();
                }
                else
                {
                    _priceRateEntry.Text = e.OldTextValue;
                }
            }
            else
            {
                _priceRateEntry.Text = e.OldTextValue;
            }
        }

        private bool IsMatch(TextChangedEventArgs e)
        {
            if (App.Country != CountryEnum.ES) return true;

            if (_priceRateEntry.Text.Contains(App.Culture.NumberFormat.CurrencySymbol))
                return false;
                
            var validateRegEx = new Regex(App.Instance.GlobalSettings.NumberValidationRegEx);
            if (_priceRateEntry.Text != "-" && !validateRegEx.IsMatch(_priceRateEntry.Text))
            {
                _priceRateEntry.Text = e.OldTextValue;
                return false;
            }
            return true;
        }

        private void priceRateEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (_pricerateValid)
            {
                decimal value;
                                
                if (string.IsNullOrEmpty(((Entry)sender).Text))
                {
                    value = 0;
                }
                else
                {
                    decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out value);
                }

                _currentPriceRate = CultureUtilities.FormatCustomDecimals(value, 2);
                ((Entry)sender).Text = string.Format(App.Culture, "{0:C2}", CultureUtilities.FormatCustomDecimals(_currentPriceRate, 2));
            }
            else
            {
                ((Entry) sender).Text = string.Format(App.Culture, "{0:C2}", 0);
            }
        }

        private void priceRateEntry_Focused(object sender, FocusEventArgs e)
        {
            decimal value;
            var isParsed = decimal.TryParse(((Entry) sender).Text, NumberStyles.Currency, App.Culture, out value);
            if (isParsed)
            {
                _pricerateValid = value != 0;
                _currentPriceRate = value;
                ((Entry) sender).Text = _pricerateValid ? value.ToString(App.Culture) : string.Empty;
            }

            _deviceDetails.ShowKeyboard();
        }

        private void AddItem(StackLayout layout)
        {
            _itemEntry = new BorderlessEntry
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.FromHex("#9a9b9c"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 0.8 * _width,
                HeightRequest = 35,
                Placeholder = Catalog.GetString("SalesInvoice_CreateEdit_ItemName"),
                Text = _lineItem != null && !string.IsNullOrEmpty(_lineItem.Description) ? _lineItem.Description : string.Empty
            };

            _itemEntry.TextChanged += itemEntry_TextChanged;
            _itemEntry.Unfocused += _itemEntry_Unfocused;

            if (_lineItem != null && !string.IsNullOrEmpty(_lineItem.Description))
            {
                _itemEntry.Text = _lineItem.Description;
            }

            var plusImage = new Image
            {                
                Source = Device.OnPlatform(Catalog.GetString("SalesInvoiceAddNewContactIcon_IOS"), Catalog.GetString("AddIcon_Andr"), Catalog.GetString("AddIcon_Win")),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 0.1 * _width
            };

            var imageClickGesture = new TapGestureRecognizer();
            imageClickGesture.Tapped += async (sender, e) =>
            {
                await NavigateToProductServiceList();

            };
            plusImage.GestureRecognizers.Add(imageClickGesture);

            var entryStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Padding = new Thickness(10, 10, 10, 10),
                Children = { _itemEntry, plusImage }
            };

            layout.Children.Add(entryStack);
        }

        /// <summary>
        /// Navigates to the product and service list selection
        /// </summary>
        /// <returns></returns>
        private async Task NavigateToProductServiceList()
        {
            if (!_viewModel.IsClicked)
            {
                _viewModel.IsClicked = true;
                var productAndServicesList = new ProductsAndServicesList();
                productAndServicesList.ProductSelected += (senders, args) =>
                {
                    _selectedItem = (ProductService)args.Item;

                    SetLineItem();
                };
                await Navigation.PushAsync(productAndServicesList);
            }
        }

        private void AddItemNumber(StackLayout layout)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                TextColor = Color.FromHex("#222222"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 0.5 * _width,
                LineBreakMode = LineBreakMode.WordWrap,
                Text = Catalog.GetString("SalesInvoice_ItemNumber_Label")
            };


            _itemNumber = new BorderlessEntry
            {
                WidthRequest = 0.5 * _width,
                HeightRequest = 35,
                TextColor = Color.FromHex("#9a9b9c"),
                Text = _lineItem.ProductCode,
                Placeholder = Catalog.GetString("OptionalPlaceHolder")
            };

            _itemNumber.TextChanged += itemNumber_TextChanged;

            var stackLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40, 40, 48),
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children = { label, _itemNumber },
                Padding = new Thickness(10, 10, 10, 10),
                BackgroundColor = Color.White
            };
            layout.Children.Add(stackLayout);
        }

        private void itemNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            _lineItem.ProductCode = e.NewTextValue;
        }

        private void _itemEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(_itemEntry.Text))
                return;

            _itemListView.IsVisible = false;
        }

        private void AddPercentOff(StackLayout layout)
        {
            var label = new Label
            {
                Text = Catalog.GetString("SalesInvoice_AddItem_PercentOff_Label", "Percent Off Label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                WidthRequest = 0.5 * _width,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                TextColor = Color.FromHex("#222222")
            };

            _entryOff = new AlignEntry
            {
                WidthRequest = 0.3 * _width,
                Keyboard = Keyboard.Numeric,
                Text = CultureUtilities.GetFormattedQuantity(_lineItem.DiscountPercentage.ToString("F", App.Culture)) + "%",
                TextColor = Color.FromHex("#9a9b9c"),
            };

            var stackLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40, 40, 48),
                Orientation = StackOrientation.Horizontal,
                Children = { label, _entryOff },
                Padding = new Thickness(10, 10, 10, 10),
                BackgroundColor = Color.White
            };
            layout.Children.Add(stackLayout);

            _entryOff.TextChanged += entryOff_TextChanged;

            _entryOff.Focused += entryOff_Focused;

            _entryOff.Unfocused += entryOff_Unfocused;
        }

        private void entryOff_Focused(object sender, FocusEventArgs e)
        {
            decimal value;
            var isParsed = decimal.TryParse(((Entry)sender).Text.Replace("%", string.Empty), NumberStyles.Currency, App.Culture, out value);
            if (isParsed)
            {
                ((Entry)sender).Text = value > 0 ? value.ToString(App.Culture) : string.Empty;
            }

            _deviceDetails.ShowKeyboard();
        }

        private void entryOff_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(((Entry) sender).Text))
            {
                ((Entry) sender).Text = CultureUtilities.GetFormattedQuantity("0.00");
            }

            decimal value;
            decimal.TryParse(((Entry) sender).Text, NumberStyles.Number, App.Culture, out value);
            ((Entry) sender).Text = value.ToString(_numericFormatString, App.Culture) + "%";
        }

        private void entryOff_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(((Entry)sender).Text))
            {
                UpdateAmount();
                return;
            }

            var enteredValueWithoutPercent = ((Entry)sender).Text.Replace("%", string.Empty);

            if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(enteredValueWithoutPercent))
            {
                decimal value;
                var isValueChanged = decimal.TryParse(enteredValueWithoutPercent, NumberStyles.Number, App.Culture, out value);

                if (!isValueChanged)
                    return;

                var existingValue = Convert.ToDouble(value);

                if (existingValue <= 100)
                {
                    UpdateAmount();
                }

                else
                {
                    ((Entry)sender).Text = e.OldTextValue;
                }
            }
            else
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }

		/// <summary>
		/// Addes the summary item layout which has the caption and displays the value defaulted to 0.00
		/// </summary>
		/// <param name="layout">Layout.</param>
		/// <param name="caption">Caption.</param>
		/// <param name="valueLabel">Value label.</param>
		/// <param name="isBold">If set to <c>true</c> is bold.</param>
		private void AddSummaryItemLayout(StackLayout layout, string caption, ref Label valueLabel, bool isBold = false)
        {
            var invoiceSubtotalCaptionLabel = new Label
            {
                Text = caption,
                XAlign = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                YAlign = TextAlignment.Center,
                WidthRequest = WidthRequest = 0.5 * _width,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                FontAttributes = isBold ? FontAttributes.Bold : FontAttributes.None
            };

            valueLabel = new Label
            {
                WidthRequest = WidthRequest = 0.5 * _width,
                Text = String.Format(App.Culture, "{0:C2}", 0),
                IsEnabled = false,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                TextColor = BrandingManager.Black(),
                XAlign = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontAttributes = isBold ? FontAttributes.Bold : FontAttributes.None
            };

            var stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { invoiceSubtotalCaptionLabel, valueLabel },
                Padding = new Thickness(10, 10, 15, 10),
            };
            layout.Children.Add(stackLayout);
        }

		private void SetLineItem()
		{
			_isService = _selectedItem.ProductServiceType == Vernacular.Catalog.GetString("Service");
			_itemEntry.Text = _selectedItem.Description;
			_lineItem.Description = _selectedItem.Description;

			if (_isService)
			{
				_currentPriceRate = ((Service)_selectedItem).PeriodRatePrice;
                _isTaxIncluded = ((Service)_selectedItem).RateIncludesTax;
				_lineItem.ServiceId = Convert.ToInt32(_selectedItem.Id);
				_lineItem.ProductCode = !string.IsNullOrEmpty(((Service)_selectedItem).ServiceCode) ? ((Service)_selectedItem).ServiceCode : string.Empty;
			}
			else
			{
				_currentPriceRate = ((Product)_selectedItem).SalesPrice;
				_isTaxIncluded = ((Product)_selectedItem).SalesPriceIncludesTax.Value;
				_lineItem.ProductId = Convert.ToInt32(_selectedItem.Id);
				_lineItem.ProductCode = !string.IsNullOrEmpty(((Product)_selectedItem).ProductCode) ? ((Product)_selectedItem).ProductCode : string.Empty;
			}

			switch (App.Country)
			{
				case CountryEnum.US:                    
					if (_selectedItem.SaleType != null && _categoryPicker != null)
                    {
                        SetLedgerAccountForItem();
                    }
					SetTaxRateForItem();
					break;

				case CountryEnum.GB:
				case CountryEnum.ES:
					SetTaxRateForItem();
					break;

				case CountryEnum.FR:

					_lineItem.LedgerAccountId = Convert.ToInt32(_selectedItem.SaleType?.Id);                    
					SetTaxRateForItem();
					break;

				case CountryEnum.CA:
                    if (_selectedItem.SaleType != null && _categoryPicker != null)
                    {
                        SetLedgerAccountForItem();
                    }
					break;

				case CountryEnum.DE:
					_itemNumber.Text = _lineItem.ProductCode;
					if (_selectedItem.SaleType != null)
                    {
                        SetLedgerAccountForItem();
                    }
					SetTaxRateForItem();
					break;
			}

			_priceRateEntry.Text = CultureUtilities.FormatCurrencyCulture(_currentPriceRate);
			UpdateAmount();
			_itemListView.IsVisible = false;
			ShowHideDoneButton();
		}

        private void SetLedgerAccountForItem()
        {
            var ledgerAccount = _ledgerAccounts.FirstOrDefault(s => s.Id == _selectedItem.SaleType.Id);
            if (ledgerAccount == null)
                return;

            _categoryPicker.SelectedIndex = _categoryPicker.Items.IndexOf(ledgerAccount.Name);
            _lineItem.LedgerAccountId = ledgerAccount.Id;
        }

        private void SetTaxRateForItem()
        {
            switch (App.Country)
            {
                case CountryEnum.ES:
                case CountryEnum.FR:
                case CountryEnum.GB:                   
                if (_selectedItem.TaxCode == null)
                    break;

                if (_isTaxIncluded)
                {
                    _lineItem.TaxCode = _selectedItem.TaxCode;

                    var percent = _selectedItem.TaxCode.Percentage;

                    if (percent > 0)
                    {
                        CalculateActualItemPrice(percent);
                    }
                }

                if (_vatPicker != null)
                {
                    var defaultVatRate = _taxRates.FirstOrDefault(s => s.Id == _selectedItem.TaxCode.Id);
                    if (defaultVatRate != null) 
                    _vatPicker.SelectedIndex = _lineItem.IsSurchargeBilled?_vatPicker.Items.IndexOf(defaultVatRate.FormatVatSchemeES):_vatPicker.Items.IndexOf(defaultVatRate.FormatVatScheme);
                }
                break;

                case CountryEnum.DE:
                if(_selectedItem.LedgerAccountId != 0 && AccountSettingsHelper.ShouldShowVatFields())
                {
                    var defaultVatRate = _ledgerAccounts.FirstOrDefault(x => x.Id == _selectedItem.LedgerAccountId);

                    if (defaultVatRate != null && defaultVatRate.TaxCode != null)
                    {
                        var taxId = defaultVatRate.TaxCode.Id;

                        var taxObj = _taxRates.FirstOrDefault(x => x.Id == taxId);
                        _lineItem.TaxCode = taxObj;

                        if (taxObj != null && _isTaxIncluded)
                        {
                            var percent = taxObj.Percentage;

                            if (percent > 0)
                            {
                                CalculateActualItemPrice(percent);
                            }
                        }
                    }
                }
                break;

                case CountryEnum.US:
                var currentTaxId = GetCurrentTaxId();

                var newTaxCode = _taxRates.SingleOrDefault(s => s.Id == currentTaxId);

                if (_isTaxIncluded)
                {
                    decimal? percentage = newTaxCode?.Percentage;
                    if (percentage.HasValue)
                    {
                        if (percentage != null && percentage > 0)
                            CalculateActualItemPrice((decimal) percentage);
                    }
                }

                if (newTaxCode != null) _vatPicker.SelectedIndex = _vatPicker.Items.IndexOf(newTaxCode.Name);
                break;
            }
        }

        private int? GetCurrentTaxId()
        {
            if (_selectedItem.TaxCode?.Id != null && _selectedItem.TaxCode?.Id > 0)
            {
                return _selectedItem.TaxCode?.Id;
            }
            return _defaultCustomerTaxRate?.Id;
        }

        private void CalculateActualItemPrice(decimal percent)
        {
            _currentPriceRate = Math.Round(_currentPriceRate / (1 + percent/100), 2, MidpointRounding.AwayFromZero);
        }

        private ListView GetItemList()
        {
            var listView = new CustomListView
            {
                BackgroundColor = Color.White
            };
            listView.ItemTapped += (sender, e) => ItemTapped(e);
            listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "LstProductService");
            listView.HasUnevenRows = true;
            var template = new DataTemplate(typeof(ProductServiceCell));
            listView.ItemTemplate = template;
            return listView;
        }

        private async void ItemTapped(ItemTappedEventArgs args)
        {
            var item = (ProductService)args.Item;
            if (item.Description == Catalog.GetString("SalesInvoice_CreateEdit_CreateNewItem"))
            {
                var itemEntry = !string.IsNullOrEmpty(_itemEntry.Text) ? _itemEntry.Text : string.Empty;
                var createProductAndService = new ProductAndServiceCreateEdit(itemEntry);
                createProductAndService.SetSaveProductServiceDelegate(ItemUpdatedDelegate);

				await Navigation.PushModalAsync(new NavigationPage(createProductAndService));
            }
            else
            {
                _selectedItem = (ProductService)args.Item;
                SetLineItem();
            }

            _itemListView.IsVisible = false;
        }

        private void itemEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                _itemListView.IsVisible = false;
            }
            else
            {
                if (_selectedItem == null)
                    _selectedItem = new Product();
                ShowHideItemList(e);
            }
            ShowHideDoneButton();
        }

        private void ShowHideItemList(TextChangedEventArgs e)
        {
            var filteredList = _viewModel.TotalProductServices.Where(x => x.Description.ToLower().Contains(e.NewTextValue.ToLower())).ToList();

            _viewModel.LstProductService = filteredList;
            var newProduct = new Product { IsFromInvoice = true, Description = Catalog.GetString("SalesInvoice_CreateEdit_CreateNewItem") };
            _viewModel.LstProductService.Add(newProduct);
            _itemListView.IsVisible = true;
        }

        private void AddVatPicker(StackLayout layout)
        {
            string vatText;
            switch (App.Country)
            {
                case CountryEnum.CA:
                    vatText = Catalog.GetString("Expenses_Detail_SalesTax_Label");
                    break;
                case CountryEnum.US:
                    vatText = Catalog.GetString("Tax_Rates");
                    break;
                default:
                    vatText = Catalog.GetString("SalesInvoice_Carriage_VatLable");
                    break;
            }

            var stackLabel = new Label
            {
                Text = vatText,
                HorizontalOptions = LayoutOptions.Start,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                WidthRequest = 0.4 * _width
            };
            
            InitializeVatPicker();

            _vatPicker.SelectedIndexChanged += (sender, e) =>
            {
                ShowHideDoneButton();

                CalculateLineItemTax();

                UpdateAmount();
            };

            var arrowImage = new Image
            {
                Source = Device.OnPlatform(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("AllInvoiceIcon_Andr"), Catalog.GetString("AllInvoiceIcon_Win")),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30
            };

            var arrowStackLayout = new StackLayout
            {
                Children = { arrowImage },
                Padding = new Thickness(0, 4.0, 0, 4.0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            arrowStackLayout.GestureRecognizers.Add(new TapGestureRecognizer {Command = new Command(() => _vatPicker.Focus())});

            var pickerStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand, Spacing = 0 };
            pickerStackLayout.Children.Add(_vatPicker);

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { stackLabel, pickerStackLayout },
                BackgroundColor = Color.White,
                Padding = new Thickness(10, 10, Device.OnPlatform(3, 10, 10), 10),
                MinimumHeightRequest = Device.OnPlatform(40,40,48)
            };
            layout.Children.Add(stack);
        }

        private void InitializeVatPicker()
        {
            switch (App.Country)
            {
                case CountryEnum.CA:
                    _vatPicker = _lineItem.SalesTax != null ? InitializePicker(Catalog.GetString("RequiredPlaceholder"), _lstSalesTax.Select(s => s.TaxCodeName)) : InitializePicker(Catalog.GetString("Contact_NoTax"), _lstSalesTax.Select(s => s.TaxCodeName));

                    if (_lineItem.SalesTax == null) _vatPicker.IsEnabled = false;

                    if (_lineItem != null && _lineItem.SelectedTaxCode != null)
                    {
                        var selectedVatRate = _lstSalesTax.FirstOrDefault(s => s.TaxCodeId == _lineItem.SelectedTaxCode.TaxCodeId);
                        if (selectedVatRate != null && _vatPicker != null) _vatPicker.SelectedIndex = _vatPicker.Items.IndexOf(selectedVatRate.TaxCodeName);
                    }

                    break;

                case CountryEnum.US:
                    _vatPicker = InitializePicker(Catalog.GetString("RequiredPlaceholder"), _taxRates.Select(s => s.Name));
                    int? taxId = _lineItem?.TaxCode?.Id ?? _defaultCustomerTaxRate?.Id;

                    if (taxId != null)
                    {
                        var selectedVatRate = _taxRates.FirstOrDefault(s => s.Id == taxId);
                        if (selectedVatRate != null && _vatPicker != null)
                                _vatPicker.SelectedIndex = _vatPicker.Items.IndexOf(selectedVatRate.Name);
                    }

                    if (!_isEdit)
                    {
	                    if (_defaultCustomerTaxRate?.Id != null && _defaultCustomerTaxRate?.Id > 0)
                        {
                            CalculateLineItemTax();
                        }
                    }
                    break;

                case CountryEnum.GB:
                case CountryEnum.ES:
                case CountryEnum.FR:
                    _vatPicker = InitializePicker(Catalog.GetString("ItemAdd_SelectVATRate_Placeholder"), _lineItem.IsSurchargeBilled? _taxRates.Select(s => s.FormatVatSchemeES): _taxRates.Select(s => s.FormatVatScheme));
                    if (_lineItem != null)
                        if (_lineItem.TaxCodeId != null)
                        {
                            var selectedVatRate = _taxRates.FirstOrDefault(s => s.Id == _lineItem.TaxCodeId);
                            if (selectedVatRate != null && _vatPicker != null)
                                _vatPicker.SelectedIndex = _lineItem.IsSurchargeBilled ? _vatPicker.Items.IndexOf(selectedVatRate.FormatVatSchemeES) : _vatPicker.Items.IndexOf(selectedVatRate.FormatVatScheme);
                        }

                    break;

                case CountryEnum.DE:
                    _vatPicker = InitializePicker(Catalog.GetString("ItemAdd_SelectVATRate_Placeholder"), _taxRates.Select(s => s.FormatPercentage));
                    if (_lineItem != null)
                        if (_lineItem.TaxCodeId != null)
                        {
                            var selectedVatRate = _taxRates.FirstOrDefault(s => s.Id == _lineItem.TaxCodeId);
                            if (selectedVatRate != null && _vatPicker != null)
                                _vatPicker.SelectedIndex = _vatPicker.Items.IndexOf(selectedVatRate.FormatPercentage);
                        }
                    break;
            }

        }

        /// <summary>
        /// Initializes the picker with the provided title and the list to be rendered
        /// </summary>
        /// <returns>The picker.</returns>
        /// <param name="title">Title.</param>
        /// <param name="list">List.</param>
        private Picker InitializePicker(string title, IEnumerable<string> list)
        {
            var picker = new CustomPicker
            {
                Title = title,
                WidthRequest = Device.OnPlatform(0.45 * _width, 0.5 * _width, 0.5 * _width),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsEnabled = list.Any()
            };

            foreach (var item in list)
            {
                picker.Items.Add(item);
            }

            return picker;
        }

        private void AddTaxableSwitch(StackLayout layout)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Start,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                Text = Catalog.GetString("SalesInvoice_CreateEdit_Taxable")
            };

            _switcherIncludesVat = new Switch
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { label, _switcherIncludesVat },
                Padding = new Thickness(10, 10, 10, 0),
            };

            if (_lineItem != null)
            {
                _switcherIncludesVat.IsToggled = _lineItem.UsTaxable > 0 || _lineItem.UnitPriceIncludesTax;
            }

            layout.Children.Add(stackLayout);
        }

        private void AddCategory(StackLayout layout)
        {
            var label = new Label
            {
                Text = App.Country == CountryEnum.DE ? Catalog.GetString("SalesInvoice_BookingAccount_Label"):Catalog.GetString("TypeOfSaleLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                WidthRequest = Device.OnPlatform(0.55 * _width, 0.5 * _width, 0.5 * _width)
            };

            _categoryPicker = InitializePicker(Catalog.GetString("RequiredPlaceholder"), _ledgerAccounts.Select(s => s.Name));
            if (_lineItem != null && _lineItem.LedgerAccountId != 0)
            {
                _categoryPicker.SelectedIndex = _categoryPicker.Items.IndexOf(_ledgerAccounts.FirstOrDefault(s => s.Id == _lineItem.LedgerAccountId)?.Name);
            }

            _categoryPicker.SelectedIndexChanged += _categoryPicker_SelectedIndexChanged;

            var arrowImage = new Image
            {
                Source = Device.OnPlatform(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("AllInvoiceIcon_Andr"), Catalog.GetString("AllInvoiceIcon_Win")),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30
            };

            var arrowStackLayout = new StackLayout
            {
                Children = { arrowImage },
                Padding = new Thickness(0, 4.0, 0, 4.0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            arrowStackLayout.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => _categoryPicker.Focus()) });

            var pickerStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand, Spacing = 0 };
            pickerStackLayout.Children.Add(_categoryPicker);

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { label, pickerStackLayout },
                Padding = new Thickness(10, 10, Device.OnPlatform(3, 10, 10), 10),
                BackgroundColor = Color.White
            };
            layout.Children.Add(stack);
        }

        private void _categoryPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var ledgerAccount = _ledgerAccounts.FirstOrDefault(s => s.Name == _categoryPicker.Items[_categoryPicker.SelectedIndex]);

            if (ledgerAccount != null)
            {
                _lineItem.LedgerAccountId = ledgerAccount.Id;
            }

            if ((App.Country == CountryEnum.DE) && _vatPicker != null)
            {
                var taxRate = _taxRates.FirstOrDefault(x => ledgerAccount?.TaxCode != null && x.Id == ledgerAccount.TaxCode.Id); 

                _vatPicker.IsEnabled = ledgerAccount == null || ledgerAccount.IsVatChangeable;

                if (taxRate != null && taxRate.Id != 0)
                {
                    _vatPicker.SelectedIndex = _vatPicker.Items.IndexOf(taxRate.FormatPercentage);
                }
            }
 
          ShowHideDoneButton();
        }

        private void IsFormValid()
        {
            if (_lineItem == null || string.IsNullOrEmpty(_lineItem.Description))
                return;
            
            _isEdit = true;
            _currentQuantity = _lineItem.Quantity;
            _currentPriceRate = _lineItem.UnitPrice;
            _leQuantity.Text = _currentQuantity.ToString(App.Culture);
            _priceRateEntry.Text = string.Format(App.Culture, "{0:C2}", _currentPriceRate);
            _leAmount.Text = CultureUtilities.FormatCurrencyCulture(_lineItem.NetAmount);
            UpdateAmount();
        }

        private void ShowHideDoneButton()
        {
        }

        private void ShowToolbar()
        {
            var saveLabel = Device.OnPlatform(Catalog.GetString("SaveLabel_IOS"), Catalog.GetString("SaveLabel_Andr"), Catalog.GetString("SaveLabel_Win"));

            ToolbarItems.Add(new ToolbarItem(saveLabel, null, async () => await OnSaveClick(), ToolbarItemOrder.Primary, _toolBarSavePriority));

            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("Cancel"), null, CancelClick, ToolbarItemOrder.Primary, _toolBarCancelPriority));
        }

        private void CancelClick()
		{
			if (App.Country != CountryEnum.US && _isEdit)
			{
#if __ANDROID__
				if (_tempLineItem != null)
				{
					_lineItem = _tempLineItem;
				}
#endif

				//Don't clear the data as it is edit
				if (ItemAdded != null)
                {
                    ItemAdded(null, new ItemAddedEventArgs { ItemAdded = _lineItem});
                }
            }
			_deviceDetails.HideKeyboard();
			Navigation.PopModalAsync();
        }

        private async Task OnSaveClick()
        {
            DependencyService.Get<IDeviceDetails>().showDialog();

            if (IsRequiredFieldsAdded())
            {
                if (!_isEdit && App.Country == CountryEnum.US)
                {
                    _lineItem.LedgerAccount = _selectedItem.SaleType ?? _ledgerAccounts.FirstOrDefault(x => x.Name.ToLower().Contains(App.Instance.CultureSettings.SalesInvoiceDefaultLedgerAccount));
                    
                    if(_lineItem.LedgerAccount != null)
                        _lineItem.LedgerAccountId = _lineItem.LedgerAccount.Id;
                    
                    _lineItem.TaxCode = _selectedItem.TaxCode ?? _taxRates.FirstOrDefault(x => x.Name.ToLower().Contains(App.Instance.CultureSettings.SalesInvoiceNovat));
                    _lineItem.UnitPriceIncludesTax = _isTaxIncluded;
                }

                _lineItem.Description = _itemEntry.Text;
                _lineItem.Quantity = !string.IsNullOrEmpty(_leQuantity.Text) ? decimal.Parse(_leQuantity.Text, NumberStyles.Number, App.Culture) : 0;
				_lineItem.UnitPrice = !string.IsNullOrEmpty(_priceRateEntry.Text) ? decimal.Parse(_priceRateEntry.Text, NumberStyles.Currency, App.Culture) : 0;

                CalculateLineItemTax();

                if (ItemAdded != null)
                {
                    ItemAdded(null, new ItemAddedEventArgs { ItemAdded = _lineItem });
                }

                DependencyService.Get<IDeviceDetails>().HideDialog();
                _deviceDetails.HideKeyboard();
                await Navigation.PopModalAsync();
            }
        }

        private bool IsRequiredFieldsAdded()
        {
            switch (App.Country)
            {
                case CountryEnum.GB:
                    if (string.IsNullOrEmpty(_itemEntry.Text))
                    {
                        ShowRequiredFieldMessage();
                        return false;
                    }
					if (AccountSettingsHelper.ShouldShowVatFields())
					{
						if (_vatPicker == null || _vatPicker.SelectedIndex <= -1)
						{
							ShowRequiredFieldMessage();
							return false;
						}
					}
                    break;

                case CountryEnum.CA:
                    if (string.IsNullOrEmpty(_itemEntry.Text) || (_categoryPicker !=null && _categoryPicker.SelectedIndex <= -1))
                    {
                        ShowRequiredFieldMessage();
                        return false;
                    }

                    if (_lineItem.SalesTax != null)
                    {
                        if (_vatPicker.SelectedIndex <= -1)
                        {
                            ShowRequiredFieldMessage();
                            return false;
                        }

                    }
                    break;

                case CountryEnum.US:
                    if (!IsUSRequiredFieldsAdded())
                    {
                        ShowRequiredFieldMessage();
                        return false;
                    }
                    break;

                case CountryEnum.DE:
                    if (string.IsNullOrEmpty(_itemEntry.Text) || (_categoryPicker!=null && _categoryPicker.SelectedIndex <= -1))
                    {
                        ShowRequiredFieldMessage();
                        return false;
                    }
                    break;

                case CountryEnum.ES:
                    if (string.IsNullOrEmpty(_itemEntry.Text) || (_vatPicker!=null && _vatPicker.SelectedIndex <= -1))
                    {
                        ShowRequiredFieldMessage();
                        return false;
                    }
                    break;

                case CountryEnum.FR:
                    if (string.IsNullOrEmpty(_itemEntry.Text))
                    {
                        ShowRequiredFieldMessage();
                        return false;
                    }
                    if (AccountSettingsHelper.ShouldShowVatFields())
                    {
                        if (_vatPicker == null || _vatPicker.SelectedIndex <= -1)
                        {
                            ShowRequiredFieldMessage();
                            return false;
                        }
                    }
                    break;

                default:
                    if (string.IsNullOrEmpty(_itemEntry.Text))
                    {
                        ShowRequiredFieldMessage();
                        return false;
                    }
                    break;
            }
            return true;
        }

        private bool IsUSRequiredFieldsAdded()
        {
            return (!string.IsNullOrEmpty(_itemEntry.Text) && _categoryPicker?.SelectedIndex >= 0 && _vatPicker.SelectedIndex >= 0);
        }

        private void ShowRequiredFieldMessage()
        {
            DependencyService.Get<IDeviceDetails>().HideDialog();
            GenericDialog(string.Empty, Catalog.GetString("Required_Multiple_Field_Error_Title"));
        }

        private void CalculateLineItemTax()
        {
            switch (App.Country)
            {
                case CountryEnum.US:
                    var taxRate = _vatPicker.SelectedIndex == -1 ? null : _taxRates.FirstOrDefault(s => s.Name == _vatPicker.Items[_vatPicker.SelectedIndex]);
                    _lineItem.TaxCode = taxRate;
                    _lineItem.TaxCodeId = taxRate?.Id;
                    _lineItem.TaxRatePercentage = taxRate?.Percentage;
                    _lineItem.CalculateTax(_taxRates);
                    break;

                case CountryEnum.GB:
                case CountryEnum.ES:
                case CountryEnum.FR:
                    if (_vatPicker == null || _vatPicker.SelectedIndex == -1)
                    {
                        _lineItem.CalculateTax();
                        break;
                    }

                    var selectedTax = _lineItem.IsSurchargeBilled?_taxRates.FirstOrDefault(s => s.FormatVatSchemeES == _vatPicker.Items[_vatPicker.SelectedIndex]):_taxRates.FirstOrDefault(s => s.FormatVatScheme == _vatPicker.Items[_vatPicker.SelectedIndex]);
                    if (selectedTax != null && selectedTax.Id != null)
                    {
                        _lineItem.TaxCode = selectedTax;
                        _lineItem.TaxCodeId = selectedTax.Id;
                        _lineItem.TaxRatePercentage = selectedTax.Percentage;
                    }
                    _lineItem.CalculateTax();
                    break;

                case CountryEnum.DE:
                    if (_vatPicker == null || _vatPicker.SelectedIndex == -1)
                    {
                        _lineItem.CalculateTax();
                        break;
                    }

                    var selectedTaxItem = _taxRates.FirstOrDefault(s => s.FormatPercentage == _vatPicker.Items[_vatPicker.SelectedIndex]);

                    if (selectedTaxItem != null)
                    {
                        if (selectedTaxItem.Id != null)
                        {
                            _lineItem.TaxCode = selectedTaxItem;
                            _lineItem.TaxCodeId = selectedTaxItem.Id;
                            _lineItem.TaxRatePercentage = selectedTaxItem.Percentage;
                        }
                    }
                    _lineItem.CalculateTax();

                    break;

                case CountryEnum.CA:
                    var ledgerAccount = _ledgerAccounts.FirstOrDefault(x => x.Name.Contains(App.Instance.GlobalSettings.ProfessionalFees));

                    if (ledgerAccount != null)
                    {
                        _lineItem.LedgerAccountId = _categoryPicker == null ? ledgerAccount.Id : _lineItem.LedgerAccountId;
                    }

                    if (_vatPicker == null || _vatPicker.SelectedIndex == -1)
                    {
                        _lineItem.CalculateTax();
                        break;
                    }

                    var selectedProfileTaxCode = _lstSalesTax.FirstOrDefault(s => s.TaxCodeName == _vatPicker.Items[_vatPicker.SelectedIndex]);

                    _lineItem.SelectedTaxCode = selectedProfileTaxCode;
                    if (selectedProfileTaxCode != null)
                    {
                        _lineItem.TaxCodeId = selectedProfileTaxCode.TaxCodeId;
                        _lineItem.FederalTaxPercentage = selectedProfileTaxCode.TaxCodeDetails?.FirstOrDefault(x => x.IsFederal) != null ? selectedProfileTaxCode.TaxCodeDetails.FirstOrDefault(x => x.IsFederal).Percentage : 0;
                        _lineItem.ProvincialTaxPercentage = selectedProfileTaxCode.TaxCodeDetails?.FirstOrDefault(x => x.IsProvincial) != null ? selectedProfileTaxCode.TaxCodeDetails.FirstOrDefault(x => x.IsProvincial).Percentage : 0;
                    }
                    _lineItem.CalculateTax();
                    break;
            }
        }

        private void UpdateAmount()
        {
            switch (App.Country)
            {
                case CountryEnum.ES:
                    _lineItem.Quantity = _currentQuantity;
                    _lineItem.UnitPrice = _currentPriceRate;

                    decimal discountPercentage;
                    decimal.TryParse(_entryOff.Text.Replace("%", string.Empty), NumberStyles.Number, App.Culture, out discountPercentage);

                    _lineItem.DiscountPercentage = discountPercentage;
                    _lineItem.CalculateTax();
                    _discountAmount.Text = CultureUtilities.FormatCurrencyCulture(_lineItem.Discount);
                    _taxAmount.Text = CultureUtilities.FormatCurrencyCulture(_lineItem.TaxAmount + _lineItem.SurchargeAmount);
                    _leAmount.Text = CultureUtilities.FormatCurrencyCulture(_lineItem.NetAmount + _lineItem.SurchargeAmount);
                    break;
                case CountryEnum.US:
                case CountryEnum.FR:
                    _lineItem.Quantity = _currentQuantity;
                    _lineItem.UnitPrice = _currentPriceRate;

                    decimal.TryParse(_entryOff.Text.Replace("%", string.Empty), NumberStyles.Number, App.Culture, out discountPercentage);

                    _lineItem.DiscountPercentage = discountPercentage;
                    _lineItem.CalculateTax(_taxRates);
                    _discountAmount.Text = CultureUtilities.FormatCurrencyCulture(_lineItem.Discount);
                    _subtotalAmount.Text = CultureUtilities.FormatCurrencyCulture(_lineItem.Total() - _lineItem.Discount);

                    if (_taxAmount != null)
                    {
                        _taxAmount.Text = CultureUtilities.FormatCurrencyCulture(_lineItem.TaxAmount);
                    }
                    _leAmount.Text = CultureUtilities.FormatCurrencyCulture(_lineItem.NetAmount);
                    break;
                default:
                    var result = _currentQuantity*_currentPriceRate;
                    _leAmount.Text = CultureUtilities.FormatCurrencyCulture(result);
                    break;
            }
        }

        private void ItemUpdatedDelegate(ProductService productService)
        {
            _selectedItem = productService;
            _viewModel.TotalProductServices.Add(productService);
            SetLineItem();
        }

		#endregion
	}
}
