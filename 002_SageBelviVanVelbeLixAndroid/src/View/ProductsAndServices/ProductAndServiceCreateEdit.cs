/*
 * Builds and runs a Xamarin.Forms page for creating or editing a sales item that is either a
 * product or a service. A constructor loads the item and its country-specific lookup lists.
 * BuildView and AddContent then assemble rows for description, sales type, price or rate,
 * frequency, VAT and notes, and Entry and Picker handlers write edits back into the shared view
 * model while IsFormValid recomputes the validity flags. OnAppearing starts one master-data sync,
 * and its completion reloads the lists and rebuilds the view. Save, delete and cancel run from
 * toolbar items or a delete row, report through the caller's delegates, and close the modal page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Sage.BelviVan.VelbeLix.BDL.Model.ProductServices;
using Sage.BelviVan.VelbeLix.BDL.Model.Services;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.Support.Services;
using Sage.BelviVan.VelbeLix.Support.Services.Analytics;
using AdEvents = Sage.BelviVan.VelbeLix.Support.Services.Analytics.AdEvents;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;
using TextAlignment = Xamarin.Forms.TextAlignment;


namespace Sage.BelviVan.VelbeLix.View.ProductsAndServices
{

    /// <summary>
    /// Nearly every layout and validation choice branches on App.Country. ShouldShowSalesType and
    /// CreateVatPicker throw NotImplementedException for countries they do not list, so supporting
    /// another country means extending those switches as well as the row builders.
    /// </summary>
    public class ProductAndServiceCreateEdit : CreateEditPage
    {

        /// <summary>
        /// Callbacks the opening page registers through the Set…Delegate methods. Each one is
        /// invoked after the matching delete, save or cancel has done its data work and before the
        /// modal page is popped.
        /// </summary>
        public delegate void ProductAndServiceDeleted();
        public delegate void ProductAndServiceSaved(ProductService productService);
        public delegate void ProductAndServiceCancel();

        /// <summary>
        /// Both pickers are recreated each time AddContent rebuilds the rows; IsFormValid and the
        /// save path always read whichever instance is current.
        /// </summary>
        Picker _salesPicker;
        Picker _freqPicker;
        Entry _rateEntry;
        bool _isService;
        bool _isToolbarItemsAdded;
        /// <summary>
        /// Blocks a second save while one is in flight. It is set before the save task starts and
        /// cleared only when the save fails or the user switches tabs.
        /// </summary>
        bool _isSaving;
        /// <summary>
        /// Per-field validity flags that IsFormValid combines into _isFormValid.
        /// </summary>
        bool _descValid;
        bool _typeValid;
        bool _freqValid;
        /// <summary>
        /// Snapshots from GetRestoreData, taken in the edit constructor after the item is reloaded.
        /// Cancel puts them back into the view model so unsaved edits are dropped. The create
        /// constructor leaves both null.
        /// </summary>
        readonly Product _tempProduct;
        readonly Service _tempService;
        ProductAndServiceDeleted _deleteDelegate;
        ProductAndServiceSaved _saveDelegate;
        double _deviceWidth;
        string _notes;
        string _description;
        bool _isFormValid;
        /// <summary>
        /// Fixed at construction. The create constructor sets it true; the edit constructor sets it
        /// true only when IsDeletedFromWeb holds, so such an item goes through the create rules and
        /// is saved anew.
        /// </summary>
        readonly bool _isCreate;
        StackLayout _mainLayout;
        StackLayout _bagLayout;
        /// <summary>
        /// Sales-type index carried across a product/service tab switch; -1 means there is nothing
        /// to restore.
        /// </summary>
        int _selectedIndex = -1;

        /// <summary>
        /// Outside DE, _ledgerAccounts feeds the sales-type picker; in DE, _ledgerAccountsDE does.
        /// In ES, _tempLedgerAccounts and _ledgerAccountsServiceES hold the product and service
        /// lists that the tab handlers swap into _ledgerAccounts.
        /// </summary>
        IReadOnlyList<LedgerAccount> _ledgerAccounts;
        IReadOnlyList<IncomeTypes> _ledgerAccountsDE;
        IReadOnlyList<LedgerAccount> _ledgerAccountsServiceES;
        IReadOnlyList<LedgerAccount> _tempLedgerAccounts;
        IReadOnlyList<PeriodType> _periodTypes;
        IReadOnlyList<TaxRate> _taxRates;
        readonly ProductsServiceViewModel _viewModel;
        IDeviceDetails _deviceDetails;
        Entry _descEntry;
        ProductServiceTabButton _productButton;
        ServiceButton _serviceButton;
        ProductAndServiceCancel _productAndServicecancelDelegate;
        /// <summary>
        /// Lets OnAppearing subscribe to the sync event and start the sync only on the first
        /// appearance.
        /// </summary>
        private bool _isInitialLoad;
        /// <summary>
        /// Description limit enforced by IsFormValid in DE only: a 5001-character description fails
        /// there but passes in other countries.
        /// </summary>
        private const int MaxDescriptionLength = 5000;
        /// <summary>
        /// Country helper from GetCompanion. It is null outside the US, so every call to it goes
        /// through the ?. operator.
        /// </summary>
        private readonly IProductAndServiceCreateEditCompanion _companion;
        /// <summary>
        /// Opens an existing item for editing. The item kind comes from the view model, the record
        /// is reloaded from the local database, and a restore snapshot is kept for Cancel. A null
        /// argument is replaced with a fresh view model.
        /// </summary>
        public ProductAndServiceCreateEdit(ProductsServiceViewModel viewModel)
        {
            // To show dialog on UI thread
            DependencyService.Get<IDeviceDetails>().showDialog();
           
            _isInitialLoad = true;
            viewModel = viewModel ?? new ProductsServiceViewModel();
            // Edit mode switches to create behaviour when the item was deleted on the web; the
            // save path then deletes the local row and saves the item as new.
            _isCreate = viewModel.IsDeletedFromWeb;
            _viewModel = viewModel;
			// The kind is chosen by comparing ProductServiceType with the localized "Product"
			// string, so both must come from the same catalog. Any other value takes the service
			// branch.
			if (_viewModel.ProductService.ProductServiceType == Catalog.GetString ("Product"))
            {
                // Replaces the caller's product with the stored record, looked up by Id converted
                // to int, so editing starts from the stored values.
                _viewModel.Product = ProductDataAccess.GetProduct(Convert.ToInt32(_viewModel.Product.Id));
                // Dirty unless deleted on the web. The save path checks IsDirty to decide whether
                // to log the first-item ad event.
                _viewModel.Product.IsDirty = !_viewModel.IsDeletedFromWeb;
                _isService = false;
                _deviceDetails = DependencyService.Get<IDeviceDetails>();
				Title = Device.OnPlatform (Catalog.GetString ("EditLabel"), Catalog.GetString ("EditProduct_Andr"), Catalog.GetString ("EditProduct_Win"));
                // The snapshot is taken after the reload, so Cancel returns to the stored values
                // rather than to the caller's instance.
                _tempProduct = _viewModel.Product.GetRestoreData();
            }
            else
            {
                // Same reload as the product branch, for services.
                _viewModel.Service = ServiceDataAccess.GetService(Convert.ToInt32(_viewModel.Service.Id));
                _viewModel.Service.IsDirty = !_viewModel.IsDeletedFromWeb;
                _isService = true;
                _deviceDetails = DependencyService.Get<IDeviceDetails>(); 
				Title = Device.OnPlatform (Catalog.GetString ("EditLabel"), Catalog.GetString ("EditService_Andr"), Catalog.GetString ("EditService_Win"));
                _tempService = _viewModel.Service.GetRestoreData();
            }

            // Lookup lists must be loaded before the view is built, because AddContent and the
            // picker builders read them directly.
            InitializeMasterData();
            
            BindingContext = _viewModel;
            // Assigned before InitalizeView. AddSalesType, AddRateForService and CreateVatPicker
            // all call into _companion and skip its hooks only when it is null.
            _companion = GetCompanion(_isCreate, viewModel);
            InitalizeView();
        }

        /// <summary>
        /// Opens a blank item for creation, optionally prefilled with a description. Both a Product
        /// and a Service are created so the tab buttons can switch kinds without allocating either
        /// first.
        /// </summary>
        public ProductAndServiceCreateEdit(string description)
        {

            // To show dialog on UI thread
            DependencyService.Get<IDeviceDetails>().showDialog();
           
            _isInitialLoad = true;
            _isCreate = true;
            _isService = false;
			Title = Catalog.GetString ("AddItemTitle");
            _deviceDetails = DependencyService.Get<IDeviceDetails>();
            _viewModel = new ProductsServiceViewModel { Product = new Product(), Service = new Service() };
            // ProductService is the object that bindings, validation and save work on; it starts
            // as the product.
            _viewModel.ProductService = _viewModel.Product;
            if (!String.IsNullOrEmpty(description))
            {
                _viewModel.ProductService.Description = description;
            }

            // _isCreate was just set, so this block always runs here. It zeroes both prices and
            // clears every tax-inclusive flag, so the entries start at zero and the VAT switch
            // starts off.
            if (_isCreate)
            {

                _viewModel.Product.SalesPrice = 0;
                _viewModel.Product.SalesPriceIncludesTax = false;
                _viewModel.Service.PeriodRateIncludesTax = false;
                _viewModel.ProductService.SalesPriceIncludesTax = false;
                _viewModel.Service.PeriodRatePrice = 0;
            }

            InitializeMasterData();
            
            BindingContext = _viewModel;
            // Set before InitalizeView for the same reason as in the edit constructor.
            _companion = GetCompanion(_isCreate, _viewModel);
            InitalizeView();
        }

        /// <summary>
        /// Only the US has a companion; every other country gets null, and callers guard their
        /// calls with ?.
        /// </summary>
        private IProductAndServiceCreateEditCompanion GetCompanion(bool isCreate, ProductsServiceViewModel viewModel)
        {
            switch (App.Country)
            {
                case CountryEnum.US:
                    return new ProductAndServiceCreateEditUSCompanion(isCreate, viewModel);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Refreshes validity on every appearance. On the first appearance only, it also subscribes
        /// to sync completion and starts a master-data sync.
        /// </summary>
        protected override async void OnAppearing()
        {
            // Runs before the first-load guard, so the flags are recomputed each time the page
            // comes back into view.
            IsFormValid();
            if (!_isInitialLoad)
            {
                return;
            }
            _isInitialLoad = false;

            // Subscribes only when no handler is attached, so SyncCompletedEvent is never stacked
            // twice.
            if (_viewModel.SyncCompletedModelEvent == null)
                _viewModel.SyncCompletedModelEvent += SyncCompletedEvent;

            // Completion arrives through SyncCompletedEvent, which reloads the lookup lists and
            // rebuilds the view on the main thread.
            await _viewModel.SyncMasterData(true);
        }
        /// <summary>
        /// Assembles the page: optional tab buttons, the field container, an optional delete row,
        /// and the Cancel and Save toolbar items. Fields live in _bagLayout so SwitchTab can refill
        /// them without touching the rest.
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            _mainLayout = layout;
            _mainLayout.BackgroundColor = BrandingManager.LightGrey();
            _deviceWidth = App.Instance.DeviceDetails.ScreenWidth();
            // The product/service tabs appear only for a new item, not for edits or for items
            // recreated after a web delete. AddContent styles them under the same condition.
            if (_isCreate && !_viewModel.IsDeletedFromWeb)
                _mainLayout.Children.Add(ButtonLayout());

            // Container for every field row. SwitchTab clears and refills it without rebuilding
            // the tabs or the delete row.
            _bagLayout = new StackLayout { Orientation = StackOrientation.Vertical, BackgroundColor = BrandingManager.White() };
            AddContent();
            _mainLayout.Children.Add(_bagLayout);

            if (!_isCreate)
            {
                // Device.OnPlatform with a single action treats it as the iOS action, so this
                // tappable delete row is added on iOS only, and only when editing.
                Device.OnPlatform(() =>
                {
                    var helpSection = new StackLayout();
                    helpSection.Children.Add(new Label
                    {
                        Text = Catalog.GetString("DeleteConfirmation_Alert_Message"),
                        TextColor = BrandingManager.Red(),
                        FontSize = Font.SystemFontOfSize(17).FontSize,
                        FontAttributes = FontAttributes.Bold
                    });
                    helpSection.HorizontalOptions = LayoutOptions.FillAndExpand;
                    helpSection.Padding = 10;
                    helpSection.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // Dispatches on the current kind to the matching GetDeleteConfirmation
                            // overload.
                            if (_isService)
                                GetDeleteConfirmation(_viewModel.Service);
                            else
                            {
                                GetDeleteConfirmation(_viewModel.Product);
                            }
                        })
                    });
                    _mainLayout.Children.Add(helpSection);
                });
            }

            // BuildView can run again after a sync; this flag stops the toolbar from gaining a
            // duplicate Cancel or Save item.
            if (_isToolbarItemsAdded)
                return;
            _isToolbarItemsAdded = true;

            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("Cancel"), null, async () =>
            {
                // Hides the keyboard and any progress dialog before leaving.
                _deviceDetails.HideKeyboard();
                _deviceDetails.HideDialog();
                // Restores the edit snapshot. The edit constructor sets only one of the two, and
                // the create constructor sets neither, so nothing is restored in create mode.
                if (_tempProduct != null)
                {
                    _viewModel.ProductService = _tempProduct;
                    _viewModel.Product = _tempProduct;
                }
                if (_tempService != null)
                {
                    _viewModel.ProductService = _tempService;
                    _viewModel.Service = _tempService;
                }
                if (_productAndServicecancelDelegate != null)
                    _productAndServicecancelDelegate();

                // The cancel delegate runs before the modal page is popped.
                await Navigation.PopModalAsync();
            }, ToolbarItemOrder.Primary, _toolBarCancelPriority));

            //Device Specific ActionBar Buttons
			var saveText = Device.OnPlatform (Catalog.GetString("SaveLabel_IOS"), Catalog.GetString("SaveLabel_Andr"), Catalog.GetString("SaveLabel_Win"));
            // Save is attached as the handler; SaveProductService validates the form before doing
            // any network work.
            var savePrimaryButton = new ToolbarItem(saveText, null, SaveProductService, ToolbarItemOrder.Primary, _toolBarSavePriority);
            ToolbarItems.Add(savePrimaryButton);
        }

        /// <summary>
        /// Detaches the sync handler so a sync that finishes after the page is gone does not
        /// rebuild it, and clears the app-level and view-model tap flags.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (_viewModel.SyncCompletedModelEvent != null)
                _viewModel.SyncCompletedModelEvent -= SyncCompletedEvent;

            App.Instance.IsItemTapped = false;
            _viewModel.IsClicked = false;
        }

        /// <summary>
        /// Fills _bagLayout with rows in a country-specific order. It runs on the first build and
        /// again from SwitchTab, reading _isService each time. Example: a GB product gets
        /// description, spacer, sales type, separator, price, separator, then (if VAT fields are
        /// shown) a separator, the includes-VAT switch and the VAT-rate picker, then notes and a
        /// final spacer.
        /// </summary>
        void AddContent()
        {
            // The tab buttons exist only in this case, matching the condition in BuildView. The
            // active tab is made bold at size 16 and the other plain.
            if (_isCreate && !_viewModel.IsDeletedFromWeb && _isCreate)
            {
                if (_isService)
                {
                    _serviceButton.FontSize = Font.SystemFontOfSize(16).FontSize;
                    _serviceButton.FontAttributes = FontAttributes.Bold;
                    _productButton.FontSize = Font.SystemFontOfSize(16).FontSize;
                    _productButton.FontAttributes = FontAttributes.None;
                }
                else
                {
                    _productButton.FontSize = Font.SystemFontOfSize(16).FontSize;
                    _productButton.FontAttributes = FontAttributes.Bold;
                    _serviceButton.FontSize = Font.SystemFontOfSize(16).FontSize;
                    _serviceButton.FontAttributes = FontAttributes.None;
                }

            }
            // Canada: description, an optional sales type, then after price and VAT an item-number
            // row for both kinds.
            if (App.Country == CountryEnum.CA)
            {
                AddDescription(_bagLayout);
                // Canada shows, and so requires, the sales type only for the BelviVanStandard
                // account type.
                if (ShouldShowSalesType())
                {
                    _bagLayout.Children.Add(SingleSeperator());
                    AddSalesType(_bagLayout);
                }
                _bagLayout.Children.Add(SpacedSeperator());
            }

            else if (App.Country == CountryEnum.DE)
            {
                // DE always shows the sales type, filled from income types, shows an item number
                // only for products, and adds no notes row further down.
                AddDescription(_bagLayout);
                if (!_isService)
                {
                    _bagLayout.Children.Add(SingleSeperator());
                    AddItemNumber(_bagLayout);
                }
                _bagLayout.Children.Add(SpacedSeperator());
                AddSalesType(_bagLayout);
                _bagLayout.Children.Add(SingleSeperator());
            }
            else
            {
                // Remaining countries. France alone adds an item number for products here.
                AddDescription(_bagLayout);
                if (!_isService)
                {
                    if (App.Country == CountryEnum.FR)
                    {
                        AddItemNumber(_bagLayout);
                    }
                }
                _bagLayout.Children.Add(SpacedSeperator());

                if (ShouldShowSalesType())
                {
                    AddSalesType(_bagLayout);
                    _bagLayout.Children.Add(SingleSeperator());
                }
                else
                {
                    // Reached only for FR, the one listed country without a sales type. The ledger
                    // account defaults to the first account whose Name contains the
                    // ProfessionalFees setting; if none matches, LedgerAccountId keeps its current
                    // value.
                    var ledgerAccount = (_ledgerAccounts.FirstOrDefault(x => x.Name.Contains(App.Instance.GlobalSettings.ProfessionalFees)));
                    if(null != ledgerAccount)
                        _viewModel.ProductService.LedgerAccountId = ledgerAccount.Id;
                }
            }
            // Services get a rate (plus frequency in some countries); products get a price,
            // preceded by a cost price in France.
            if (_isService)
            {
                AddRateForService(_bagLayout);
            }
            else
            {
                if (App.Country == CountryEnum.FR)
                {
                    AddCostPriceForProduct(_bagLayout);
                }
                AddPriceForProduct(_bagLayout);
            }
            _bagLayout.Children.Add(SingleSeperator());

            // VAT rows depend on account settings, not on country alone; AddVatFields then picks
            // the layout per country.
            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                AddVatFields(_bagLayout);
            }
            //ProEx 321 - Support Item Number for Canada
            if (App.Country == CountryEnum.CA)
                AddItemNumber(_bagLayout);

            // Every country except DE gets the notes editor.
            if (App.Country != CountryEnum.DE)
                AddNoteEntry(_bagLayout);


            _bagLayout.Children.Add(SpacedSeperator());
        }
        /// <summary>
        /// Decides whether the sales-type picker is shown and required. IsFormValid also calls it,
        /// so an unlisted country throws there as well as in AddContent.
        /// </summary>
        bool ShouldShowSalesType()
        {
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.DE:
                case CountryEnum.ES:
                    return true;
                case CountryEnum.CA:
                    // In Canada the choice depends on the current account type.
                    return AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.BelviVanStandard;
                case CountryEnum.FR:
                    return false;
                default:
                    throw new NotImplementedException("Country not supported");
            }
        }
        /// <summary>
        /// One-shot handler for sync completion. It reports offline state, warns DE users without
        /// financial settings, reloads the lookup lists and rebuilds the view, then unsubscribes
        /// itself.
        /// </summary>
        void SyncCompletedEvent(Object sender, EventArgs eventArgs)
        {
            // The sender carries the sync argument as a boxed boolean whose text is passed to
            // bool.Parse. A value of true with no connection shows the offline dialog; text other
            // than a boolean would make bool.Parse throw.
            if (bool.Parse(sender.ToString()) && !HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"),
                                            Catalog.GetString("NoConnectionMessage"));
            }

            // DE only: without financial settings set up locally, the progress dialog is hidden
            // and an alert is shown. The rebuild below still runs.
            if(App.Country == CountryEnum.DE && !FinancialSettingsDataAccess.HasFinancialSettingSetup())
            {
                _deviceDetails.HideDialog();
                DisplayAlert(string.Empty,Catalog.GetString("ProductService_CreateEdit_SetUpFinancialInfoAlertMessage", "Set up Financial Information (Chart of Account, Type of Sales Tax)/You must set up your Financial and Tax information in the web application to create product/service. Sign in to BelviVan on your laptop or desktop and provide this information."), Catalog.GetString("OKButton"));
            }
            // Lookup lists are reloaded on the event's thread, while rebuilding the controls is
            // marshalled to the main thread, where the progress dialog is also hidden.
            InitializeMasterData();
            Device.BeginInvokeOnMainThread(() =>
            {
                InitalizeView();
                _deviceDetails.HideDialog();
            });

            // Removing the handler here makes the event fire at most once per subscription.
            if (_viewModel.SyncCompletedModelEvent != null)
                _viewModel.SyncCompletedModelEvent -= SyncCompletedEvent;
        }

        /// <summary>
        /// Recomputes the three validity flags from the model and the current pickers, then sets
        /// _isFormValid. It is called from appearance, entry, picker and note handlers, and again
        /// before saving.
        /// </summary>
        void IsFormValid()
        {
            // Trim white spaces for inputs.
            if (!string.IsNullOrEmpty(_viewModel.ProductService.Description))
            {
                // Trimming writes back into the model, so "  Widget " is stored and validated as
                // "Widget", and an all-space description counts as empty.
                _viewModel.ProductService.Description = _viewModel.ProductService.Description.Trim();
            }
            
            // The description must be non-empty; in DE it must also be at most
            // MaxDescriptionLength characters.
            _descValid = !string.IsNullOrEmpty(_viewModel.ProductService.Description) && (App.Country != CountryEnum.DE || !(_viewModel.ProductService.Description.Length > MaxDescriptionLength));

            if (ShouldShowSalesType())
            {
                // Where a sales type is required, a picker that has not been built or has no
                // selection (index -1) fails the check.
                _typeValid = _salesPicker != null && _salesPicker.SelectedIndex > -1;
            }
            else
            {
                _typeValid = true;
            }

            if (_isService)
            {
                // GB is the only country where a service must have a frequency selected; elsewhere
                // frequency never blocks the form.
                switch (App.Country)
                {
                    case CountryEnum.GB:
                        _freqValid = _freqPicker.SelectedIndex >= 0;
                        break;
                    default:
                        _freqValid = true;
                        break;
                }

            }
            else
            {
                _freqValid = true;
            }


            // The three flags choose one of two settings strings, and the form counts as valid
            // only when the chosen string equals IsFormValidated.
            string validateString = _descValid && _typeValid && _freqValid ? App.Instance.GlobalSettings.IsFormValidated : App.Instance.GlobalSettings.IsFormNotValidated;

            _isFormValid = validateString == App.Instance.GlobalSettings.IsFormValidated;
        }

        /// <summary>
        /// Parses a culture-formatted currency amount and accepts it only when it is above zero:
        /// "0" or unparseable text gives false.
        /// </summary>
        bool GetRateValid(string formattedDecimal)
        {
            decimal result;
            var isValidRate = Decimal.TryParse(formattedDecimal, NumberStyles.Currency, App.Culture, out result);
            if (isValidRate)
            {
                return result > 0M;
            }
            return false;
        }

        /// <summary>
        /// Switches the form to a product in create mode while keeping the description, notes and
        /// sales-type selection typed so far, then rebuilds the rows.
        /// </summary>
        void OnPrdButtonClicked(object sender, EventArgs e)
        {
            _productButton.Pressed = true;
            _serviceButton.Pressed = false;
            // The pressed state follows the tap even when nothing switches. A real switch happens
            // only in create mode while the service tab is active.
            if (!_isService || !_isCreate)
                return;
            _isService = false;
            _isSaving = false;
            // ES uses a separate ledger list for services, so the product list saved by
            // InitializeMasterData is restored here.
            if (App.Country == CountryEnum.ES)
                _ledgerAccounts = _tempLedgerAccounts;
            _notes = _viewModel.ProductService.ExtraInfo;
            _description = _viewModel.ProductService.Description;
            // Remembers the sales selection so AddSalesType can reapply it on the rebuilt picker.
            if (_salesPicker != null) _selectedIndex = _salesPicker.SelectedIndex;
            if (_viewModel.Product == null)
            {
                // A product created here starts with zero price, empty sale type and tax code, and
                // the tax-inclusive flag off.
                _viewModel.Product = new Product
                {
                    SalesPrice = 0,
                    SaleType = new LedgerAccount(),
                    TaxCode = new TaxRate(),
                    SalesPriceIncludesTax = false
                };
            }
            else
            {
                // An existing product has its price reset to 0, and a null tax-inclusive flag
                // becomes false; a true or false value is kept.
                _viewModel.Product.SalesPrice = 0;
                _viewModel.Product.SalesPriceIncludesTax = _viewModel.Product.SalesPriceIncludesTax ?? false;
            }
            // Repoints ProductService at the product and copies the carried text onto it, since
            // bindings and save work through ProductService.
            _viewModel.ProductService = _viewModel.Product;
            _viewModel.ProductService.ExtraInfo = _notes;
            _viewModel.ProductService.Description = _description;
            SwitchTab();
        }
        /// <summary>
        /// Mirror of OnPrdButtonClicked for services: it swaps in the ES service ledger list,
        /// carries the text and selection across, and prepares a Service before rebuilding.
        /// </summary>
        void OnServicsButtonClicked(object sender, EventArgs e)
        {
            _productButton.Pressed = false;
            _serviceButton.Pressed = true;
            if (_isService || !_isCreate)
                return;
            _isService = true;
            _isSaving = false;
            if (App.Country == CountryEnum.ES)
                _ledgerAccounts = _ledgerAccountsServiceES;
            _notes = _viewModel.ProductService.ExtraInfo;
            _description = _viewModel.ProductService.Description;
            if (_salesPicker != null) _selectedIndex = _salesPicker.SelectedIndex;
            // Gives _freqPicker a value before the rebuild. AddRateForService replaces it for GB,
            // US, ES and FR, so IsFormValid's GB check never reads a null picker.
            _freqPicker = new CustomPicker();
            if (_viewModel.Service == null)
            {
                _viewModel.Service = new Service
                {
                    PeriodRatePrice = 0,
                    SaleType = new LedgerAccount(),
                    TaxCode = new TaxRate(),
                    PeriodType = new PeriodType(),
                    PeriodRateIncludesTax = false,
                    SalesPriceIncludesTax = false
                };
            }
            else
            {
                // Existing service: the rate resets to 0 and a null tax-inclusive flag becomes
                // false.
                _viewModel.Service.PeriodRatePrice = 0;
                _viewModel.Service.SalesPriceIncludesTax = _viewModel.Service.SalesPriceIncludesTax ?? false;
            }
            _viewModel.ProductService = _viewModel.Service;
            _viewModel.ProductService.ExtraInfo = _notes;
            _viewModel.ProductService.Description = _description;
            SwitchTab();
        }
        /// <summary>
        /// Clears the field rows, then removes and re-adds _bagLayout so it sits last in the main
        /// layout, and rebuilds the rows for the current kind.
        /// </summary>
        void SwitchTab()
        {
            _bagLayout.Children.Clear();
            _mainLayout.Children.Remove(_bagLayout);
            _mainLayout.Children.Add(_bagLayout);
            AddContent();
        }
        /// <summary>
        /// IsFormValid recomputes _descValid with trimming and the DE length rule, so the value set
        /// on the first line is overwritten straight away.
        /// </summary>
        void descEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            _descValid = !String.IsNullOrEmpty(_viewModel.ProductService.Description);
            IsFormValid();
        }
        /// <summary>
        /// On focus, shows the raw number instead of the formatted currency so it can be edited; a
        /// zero rate clears the box so typing starts fresh.
        /// </summary>
        void rateEntry_Focused(object sender, FocusEventArgs e)
        {
            _deviceDetails.ShowKeyboard();
            decimal decimalResult;
            var original = ((Entry)sender).Text;
            // Drops anything from the first "/" on, so "12.50 / x" is parsed as "12.50". Text
            // without "/" passes through unchanged.
            var trimmed = !String.IsNullOrEmpty(original) && original.Contains("/") ? original.Split('/')[0].Trim() : original;
            var displayed = trimmed;
            var isValid = Decimal.TryParse(displayed, NumberStyles.Currency, App.Culture, out decimalResult);
            if (isValid)
            {
                _viewModel.Service.PeriodRatePrice = decimalResult;
                ((Entry)sender).Text = decimalResult != 0 ? Convert.ToString(decimalResult, App.Culture) : string.Empty;
            }
        }
        /// <summary>
        /// On blur, turns the text back into a stored rate and redisplays it as currency. Empty
        /// text becomes 0, and text that fails to parse also leaves parseNumber at 0 because
        /// TryParse zeroes its out value.
        /// </summary>
        void rateEntry_Unfocused(object sender, FocusEventArgs e)
        {
            decimal parseNumber;
            if (string.IsNullOrEmpty(((Entry)sender).Text))
                parseNumber = 0;
            else
                Decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out parseNumber);
            // The parsed value goes through FormatCustomDecimals with 2 places before it is
            // stored; the entry then shows the stored value formatted for the app culture.
            _viewModel.Service.PeriodRatePrice = CultureUtilities.FormatCustomDecimals(parseNumber, 2);
            ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(_viewModel.Service.PeriodRatePrice);
        }

        /// <summary>
        /// Same focus behaviour as the rate entry, without the "/" split. Unparseable text leaves
        /// both the entry and SalesPrice unchanged.
        /// </summary>
        void priceEntry_Focused(object sender, FocusEventArgs e)
        {
            _deviceDetails.ShowKeyboard();
            decimal decimalResult;
            var isValid = decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out decimalResult);
            if (!isValid)
                return;
            _viewModel.Product.SalesPrice = decimalResult;
            ((Entry)sender).Text = decimalResult != 0 ? Convert.ToString(decimalResult, App.Culture) : string.Empty;
        }

        /// <summary>
        /// On blur, reformats the price for display.
        /// </summary>
        void priceEntry_Unfocused(object sender, FocusEventArgs e)
        {
            decimal parseNumber;
            if (string.IsNullOrEmpty(((Entry)sender).Text))
                parseNumber = 0;
            else
                decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out parseNumber);
            // Uses the stored SalesPrice, which the TextChanged handler keeps current, as the
            // value to round to 2 places and redisplay.
            _viewModel.Product.SalesPrice = CultureUtilities.FormatCustomDecimals(_viewModel.Product.SalesPrice, 2);
            ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(_viewModel.Product.SalesPrice);
        }

        /// <summary>
        /// Cost-price counterpart of priceEntry_Focused, writing to CostPrice.
        /// </summary>
        void costPriceEntry_Focused(object sender, FocusEventArgs e)
        {
            _deviceDetails.ShowKeyboard();
            decimal decimalResult;
            var isValid = decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out decimalResult);
            if (!isValid)
                return;
            _viewModel.Product.CostPrice = decimalResult;
            ((Entry)sender).Text = decimalResult != 0 ? Convert.ToString(decimalResult, App.Culture) : string.Empty;
        }

        /// <summary>
        /// Cost-price counterpart of rateEntry_Unfocused: empty or unparseable text stores 0,
        /// otherwise the parsed value is rounded to 2 places and shown as currency.
        /// </summary>
        void costPriceEntry_Unfocused(object sender, FocusEventArgs e)
        {
            decimal parseNumber;
            if (string.IsNullOrEmpty(((Entry)sender).Text))
                parseNumber = 0;
            else
                decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out parseNumber);
            _viewModel.Product.CostPrice = CultureUtilities.FormatCustomDecimals(parseNumber, 2);
            ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(_viewModel.Product.CostPrice);
        }

        /// <summary>
        /// Builds the segmented product/service switch shown at the top in create mode, and wires
        /// both buttons to the tab handlers.
        /// </summary>
        StackLayout ButtonLayout()
        {
            // Widths are fractions of the screen width: on a 400-unit screen the product button
            // asks for 196, the divider 1 and the service button 200.
            _productButton = new ProductServiceTabButton
            {
				Text = Catalog.GetString("ProductAndService_Product_title"),
                FontSize = Font.SystemFontOfSize(Device.OnPlatform(14, 16, 16)).FontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = (0.49) * _deviceWidth,
                TextColor = BrandingManager.Black()
            };
            _productButton.Clicked += OnPrdButtonClicked;

            _serviceButton = new ServiceButton
            {
				Text = Catalog.GetString("ProductAndService_Service_title"),
                FontSize = Font.SystemFontOfSize(Device.OnPlatform(14, 16, 16)).FontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = (0.5) * _deviceWidth,
                TextColor = BrandingManager.Black()
            };
            _serviceButton.Clicked += OnServicsButtonClicked;

            // The initial pressed state follows _isService, which is false for a newly created
            // item.
            if (_isService)
            {
                _serviceButton.Pressed = true;
                _productButton.Pressed = false;
                _serviceButton.FontSize = Font.SystemFontOfSize(16).FontSize;
                _serviceButton.FontAttributes = FontAttributes.Bold;
                _productButton.FontSize = Font.SystemFontOfSize(16).FontSize;
            }
            else
            {
                _serviceButton.Pressed = false;
                _productButton.Pressed = true;
                _productButton.FontSize = Font.SystemFontOfSize(16).FontSize;
                _serviceButton.FontSize = Font.SystemFontOfSize(16).FontSize;
                _serviceButton.FontAttributes = FontAttributes.Bold;
            }
            var layout = new SegRoundLayout
            {
                HeightRequest = Device.OnPlatform(30, 48, 48),
                BackgroundColor = BrandingManager.LightGrey(),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0,
            };
            BoxView bx;
            layout.Children.Add(_productButton);
            // One-unit vertical divider between the two buttons.
            layout.Children.Add(bx=new BoxView
            {
                Color = BrandingManager.VeryLightGrey(),
                HeightRequest = 30,
                WidthRequest = 1,
                VerticalOptions = LayoutOptions.Center
            });
            layout.Children.Add(_serviceButton);
            return layout;
        }

        /// <summary>
        /// Left-aligned text entry used for the description and item-number rows.
        /// </summary>
        Entry InitializeEntryControl(string placeHolder, double width)
        {
            return new AutoCapsEntry
            {
                Placeholder = placeHolder,
                WidthRequest = width
            };
        }

        /// <summary>
        /// Entry used for the numeric price, cost and rate rows.
        /// </summary>
        Entry InitializeRightAlignEntryControl(string placeHolder, double width)
        {
            return new AlignEntry
            {
                Placeholder = placeHolder,
                WidthRequest =
                    width
            };
        }

        /// <summary>
        /// Deletes a product after an online check and a confirmation. An item already deleted on
        /// the web is removed only locally; otherwise the server delete runs first and the local
        /// row is removed after it. Both paths call the delete delegate, hide the dialog and pop
        /// the page.
        /// </summary>
        async void GetDeleteConfirmation(Product product)
        {
            if (!HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"),
                                            Catalog.GetString("NoConnectionMessage"));
                return;
            }

            bool isDelete = await DisplayAlert(Catalog.GetString("DeleteConfirmation_Alert_Message"),
                string.Format("{0} {1}?", Catalog.GetString("DeleteConfirmation_Alert_Message"), product.Description),
                                           Catalog.GetString("DeleteItemButton"),
                                           Catalog.GetString("Cancel"));

            // Declining the confirmation leaves everything unchanged.
            if (!isDelete)
                return;

            try
            {
                DependencyService.Get<IDeviceDetails>().showDialog();
                if (_viewModel.IsDeletedFromWeb)
                {
                    // Delete product from DB only
                    await Task.Run(() => ProductDataAccess.DeleteProduct(Convert.ToInt32(product.Id)));
                    if (_deleteDelegate != null)
                        _deleteDelegate();
                    DependencyService.Get<IDeviceDetails>().HideDialog();
                    // Go back to previous page
                    await Navigation.PopModalAsync();
                    return;
                }

                // Delete on the server, then remove the product from the local database
                await Task.Run(() => product.Delete());
                await Task.Run(() => ProductDataAccess.DeleteProduct(Convert.ToInt32(product.Id)));

                if (_deleteDelegate != null)
                    _deleteDelegate();

                DependencyService.Get<IDeviceDetails>().HideDialog();
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                // Any exception from the server or local delete lands here: the dialog is hidden,
                // a per-platform failure message is shown and the page stays open. If the server
                // delete threw, the local row is still present.
                DependencyService.Get<IDeviceDetails>().HideDialog();
                await
                    DisplayAlert(Catalog.GetString("Product_DeleteFailureTitle_Alert_Message"),
                                 Device.OnPlatform(Catalog.GetString("ProductServiceDeleteFailure_IOS"),
                                                   Catalog.GetString("ProductServiceDeleteFailure_Andr"),
                                                   Catalog.GetString("ProductServiceDeleteFailure_Win")),
                                 Catalog.GetString("OKButton"));
            }
        }

        /// <summary>
        /// Same flow as the product overload, using ServiceDataAccess and a service-specific
        /// failure title.
        /// </summary>
        async void GetDeleteConfirmation(Service service)
        {
            if (!HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"),
                                            Catalog.GetString("NoConnectionMessage"));
                return;
            }

            bool isDelete = await DisplayAlert(Catalog.GetString("DeleteConfirmation_Alert_Message"),
                string.Format("{0} {1}?", Catalog.GetString("DeleteConfirmation_Alert_Message"), service.Description),
                                           Catalog.GetString("DeleteItemButton"),
                                           Catalog.GetString("Cancel"));

            if (!isDelete)
                return;

            try
            {
                DependencyService.Get<IDeviceDetails>().showDialog();
                if (_viewModel.IsDeletedFromWeb)
                {
                    // Delete service from DB only
                    await Task.Run(() => ServiceDataAccess.DeleteService(Convert.ToInt32(service.Id)));
                    if (_deleteDelegate != null)
                        _deleteDelegate();
                    DependencyService.Get<IDeviceDetails>().HideDialog();
                    // Go back to previous page
                    await Navigation.PopModalAsync();
                    return;
                }

                // Delete on the server, then remove the service from the local database
                await Task.Run(() => service.Delete());
                await Task.Run(() => ServiceDataAccess.DeleteService(Convert.ToInt32(service.Id)));

                if (_deleteDelegate != null)
                    _deleteDelegate();

                DependencyService.Get<IDeviceDetails>().HideDialog();
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                DependencyService.Get<IDeviceDetails>().HideDialog();
                await
                    DisplayAlert(Catalog.GetString("Service_DeleteFailureTitle_Alert_Message"),
                                 Device.OnPlatform(Catalog.GetString("ProductServiceDeleteFailure_IOS"),
                                                   Catalog.GetString("ProductServiceDeleteFailure_Andr"),
                                                   Catalog.GetString("ProductServiceDeleteFailure_Win")),
                                 Catalog.GetString("OKButton"));
            }
        }

        /// <summary>
        /// Per-platform icon source for the picker rows.
        /// </summary>
        string GetAllInvoiceIconString()
        {
            string str = Device.OnPlatform(Catalog.GetString("AllInvoiceIcon_IOS"),
                                            Catalog.GetString("AllInvoiceIcon_Andr"),
                                            Catalog.GetString("AllInvoiceIcon_Win"));

            return str;
        }

        /// <summary>
        /// Adds the rate row and, for GB, US, ES and FR, a frequency picker. Focus, blur and text
        /// handlers keep Service.PeriodRatePrice in step with the entry.
        /// </summary>
        void AddRateForService(StackLayout layout)
        {
            _rateEntry = InitializeRightAlignEntryControl(string.Empty, 0.42 * _deviceWidth);
            _rateEntry.HorizontalOptions = LayoutOptions.EndAndExpand;
            _rateEntry.Keyboard = Keyboard.Numeric;
            var rateValue = _viewModel.Service.PeriodRatePrice;
            _viewModel.Service.PeriodRatePrice = rateValue;
            _rateEntry.Text = CultureUtilities.FormatCurrencyCulture(rateValue);

            // Focus shows the raw number for editing; blur stores a 2-place value and shows
            // currency.
            _rateEntry.Focused += rateEntry_Focused;
            _rateEntry.Unfocused += rateEntry_Unfocused;

            // Validates each keystroke: empty text stores 0, text with at most two decimals is
            // normalised and stored if under the numeric limit, and anything else reverts to the
            // previous text. Example: typing "12.345" after "12.34" restores "12.34".
            _rateEntry.TextChanged += (sender, e) =>
            {
                // TOM 1326 I have to check for blank because null is not a valid price although the validation will catch it
                if (string.IsNullOrEmpty(_rateEntry.Text))
                {
                    _viewModel.Service.PeriodRatePrice = 0;
                }
                //If the number typed is a number like 12546.567, don't allow that number to be entered
                else if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(_rateEntry.Text))
                {
                    // The text is normalised before parsing. Assigning Text inside this handler
                    // raises TextChanged again with the new value, which then takes the same
                    // checks.
                    _rateEntry.Text = CultureUtilities.GetFormattedCurrencyAmount(_rateEntry.Text);
                    decimal result;
                    var valid = Decimal.TryParse(_rateEntry.Text, NumberStyles.Currency, App.Culture,
                                                    out result);
                    if (!valid)
                        return;
                    double res = 0;
                    // The value is converted to double to compare with MaxValForNumericEntry;
                    // amounts at or above it are rejected.
                    res = Convert.ToDouble(result);

                    //Check if the value is beyond the max limit
                    if (res < App.Instance.GlobalSettings.MaxValForNumericEntry)
                    {
                        _viewModel.Service.PeriodRatePrice = result;
                    }
                    else
                    {
                        // Over-limit input is undone by restoring the previous text.
                        _rateEntry.Text = e.OldTextValue;
                    }
                }
                else
                {
                    _rateEntry.Text = e.OldTextValue;
                }

                // Revalidates after every change, whether the input was accepted or reverted.
                IsFormValid();
            };
            var labelText = new Label
            {
                Text = Catalog.GetString("RateLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };

            var rightMargin = Device.OnPlatform(20, 10, 10);
            var rate = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                        labelText,
                        _rateEntry,
                    },
                Padding =
                    new Thickness(10, 10, rightMargin, 10),
                BackgroundColor = Color.White
            };
            
            layout.Children.Add(rate);
            // The frequency row exists only for these four countries; CA and DE services get a
            // rate only.
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.ES:
                case CountryEnum.FR:
                    layout.Children.Add(SingleSeperator());
                    labelText = new Label
                    {
                        Text = Catalog.GetString("FrequencyTitle"),
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        YAlign = TextAlignment.Center,
                        FontSize = Font.SystemFontOfSize(18).FontSize
                    };

                    var itemText = Catalog.GetString("RequiredPlaceholder");
                    // ES and FR use a different placeholder text on the frequency picker.
                    if (App.Country == CountryEnum.ES || App.Country == CountryEnum.FR)
                        itemText = Catalog.GetString("PleaseSelectPlaceholder");
                    
                    // Items are the period type names in stored order, so a picker index maps back
                    // to a period only by name.
                    _freqPicker = ProductAndServiceUIUtils.CreatePicker(itemText, Device.OnPlatform(150, 200, 200),
                                _periodTypes.Select(s => s.Name).ToList());

                    // The US companion may preselect a default period here.
                    _companion?.SetDefaultPeriodType(_freqPicker, _periodTypes);

                    // When editing, or recreating an item deleted on the web, the stored
                    // PeriodTypeId is shown by finding its name in the picker. An id of 0 or an
                    // unknown id leaves the picker unselected.
                    if (!_isCreate || _viewModel.IsDeletedFromWeb)
                    {
                        if (_viewModel.Service.PeriodTypeId > 0)
                        {
                            var existingPeriodTypeId = _viewModel.Service.PeriodTypeId;
                            var period = _periodTypes.SingleOrDefault(x => x.PeriodId == existingPeriodTypeId);
                            if(null != period)
                                _freqPicker.SelectedIndex = _freqPicker.Items.IndexOf(period.Name);
                        }
                    }
                    // Any selection marks frequency valid and stores that period's id on the
                    // service.
                    _freqPicker.SelectedIndexChanged += (sender, e) =>
                    {
                        _freqValid = true;
                        // Maps the selected name back to a period type; with duplicate names the
                        // first match wins.
                        var period = _periodTypes.FirstOrDefault(s => s.Name == _freqPicker.Items[_freqPicker.SelectedIndex]);
                        if(null != period)
                            _viewModel.Service.PeriodTypeId = period.PeriodId;
                        IsFormValid();
                    };
                    var stackLayoutHeight = new StackLayout
                    {
                        Children =
                            {
                                new Image
                                {
                                    Source = GetAllInvoiceIconString(),
                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    WidthRequest = 30
                                }
                            },
                        Padding = new Thickness(0, 4, 0, 4),
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                    };

                    stackLayoutHeight.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Tapped = (sender, e) =>
                        {
                            _freqPicker.Focus();
                        }
                    });


                    var pickerTextWithImageStackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        Spacing = 0,
                        Children =
                            {
                                _freqPicker,
                            }
                    };
                    var statusHeader = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                            {
                                labelText,pickerTextWithImageStackLayout
                            },
                        Padding = new Thickness(10, 10, 10, 10),
                        BackgroundColor = Color.White
                    };

                    layout.Children.Add(statusHeader);
                    break;
            }
        }

        /// <summary>
        /// Adds the product price row with the same focus, blur and keystroke rules as the rate
        /// row, writing to Product.SalesPrice.
        /// </summary>
        void AddPriceForProduct(StackLayout layout)
        {
            //** Price ** //
            var priceEntry = InitializeRightAlignEntryControl(string.Empty, 0.42 * _deviceWidth);
            priceEntry.HorizontalOptions = LayoutOptions.EndAndExpand;
            priceEntry.Keyboard = Keyboard.Numeric;
            // Starts from the model's formatted sales price.
            priceEntry.Text = _viewModel.ProductService.FormattedSalesPriceProp;
            priceEntry.Focused += priceEntry_Focused;
            priceEntry.Unfocused += priceEntry_Unfocused;

            // Same keystroke rules as the rate entry: empty gives 0, at most two decimals under
            // the limit is stored, and anything else reverts.
            priceEntry.TextChanged += (sender, e) =>
            {
                // TOM 1326 I have to check for blank because null is not a valid price although the validation will catch it
                if (string.IsNullOrEmpty(priceEntry.Text))
                {
                    _viewModel.Product.SalesPrice = 0;
                }
                //If the number typed is a number like 12546.567, don't allow that number to be entered
                else if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(priceEntry.Text))
                {
                    priceEntry.Text = CultureUtilities.GetFormattedCurrencyAmount(priceEntry.Text);

                    decimal result;
                    var valid = Decimal.TryParse(priceEntry.Text, NumberStyles.Currency, App.Culture,
                                                    out result);

                    if (!valid)
                        return;
                    double res = 0;
                    res = Convert.ToDouble(result);
                    //Check if the value is beyond the max limit
                    if (res < App.Instance.GlobalSettings.MaxValForNumericEntry)
                    {
                        _viewModel.Product.SalesPrice = result;
                    }
                    else
                    {
                        priceEntry.Text = e.OldTextValue;
                    }
                }
                else
                {
                    priceEntry.Text = e.OldTextValue;
                }

                IsFormValid();
            };
            var labelText = new Label
            {
                Text = Catalog.GetString("PriceLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };

            var rightMargin = Device.OnPlatform(20, 10, 10);

            var price = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                        labelText,
                        priceEntry,
                    },
                Padding =
                    new Thickness(10, 10, rightMargin, 10),
                BackgroundColor = Color.White
            };
            layout.Children.Add(price);
        }
        /// <summary>
        /// France-only cost-price row, writing to Product.CostPrice with the same input rules as
        /// the price row.
        /// </summary>
        void AddCostPriceForProduct(StackLayout layout)
        {
            //** CostPrice ** //
            var costPriceEntry = InitializeRightAlignEntryControl(string.Empty, 0.42 * _deviceWidth);
            costPriceEntry.HorizontalOptions = LayoutOptions.EndAndExpand;
            costPriceEntry.Keyboard = Keyboard.Numeric;
            costPriceEntry.Text = _viewModel.Product.FormattedCostPrice;
            // Removing each handler before adding it keeps at most one subscription per handler on
            // this entry.
            costPriceEntry.Focused -= costPriceEntry_Focused;
            costPriceEntry.Focused += costPriceEntry_Focused;

            costPriceEntry.Unfocused -= costPriceEntry_Unfocused;
            costPriceEntry.Unfocused += costPriceEntry_Unfocused;

            // Same keystroke rules as the price entry, applied to CostPrice.
            costPriceEntry.TextChanged += (sender, e) =>
            {
                // TOM 1326 I have to check for blank because null is not a valid price although the validation will catch it
                if (string.IsNullOrEmpty(costPriceEntry.Text))
                {
                    _viewModel.Product.CostPrice = 0;
                }
                //If the number typed is a number like 12546.567, don't allow that number to be entered
                else if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(costPriceEntry.Text))
                {
                    costPriceEntry.Text = CultureUtilities.GetFormattedCurrencyAmount(costPriceEntry.Text);

                    decimal result;
                    var valid = Decimal.TryParse(costPriceEntry.Text, NumberStyles.Currency, App.Culture,
                                                    out result);

                    if (!valid)
                        return;
                    double res = 0;
                    res = Convert.ToDouble(result);
                    //Check if the value is beyond the max limit
                    if (res < App.Instance.GlobalSettings.MaxValForNumericEntry)
                    {
                        _viewModel.Product.CostPrice = result;
                    }
                    else
                    {
                        costPriceEntry.Text = e.OldTextValue;
                    }
                }
                else
                {
                    costPriceEntry.Text = e.OldTextValue;
                }

                IsFormValid();
            };
            var costpriceText = new Label
            {
                Text = Catalog.GetString("CostPriceLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };

            var rightMargin = Device.OnPlatform(20, 10, 10);

            var costprice = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                        costpriceText,
                        costPriceEntry,
                    },
                Padding =
                    new Thickness(10, 10, rightMargin, 10),
                BackgroundColor = Color.White
            };
            layout.Children.Add(costprice);
        }

        /// <summary>
        /// Adds the required description entry. It is bound two-way to ProductService.Description,
        /// so a tab switch, which repoints ProductService, keeps it consistent.
        /// </summary>
        void AddDescription(StackLayout layout)
        {
            _descEntry = InitializeEntryControl(Catalog.GetString("ItemDescriptionRequired"), _deviceWidth - 30);

            // The binding path goes through ProductService, so it follows whichever product or
            // service that property currently holds.
            _descEntry.SetBinding(Entry.TextProperty, "ProductService.Description", BindingMode.TwoWay);
            _descEntry.TextChanged += descEntry_TextChanged;

            var descStackLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40, 48, 48),
                Orientation = StackOrientation.Vertical,
                Children =
                    {
                        _descEntry
                    },
                Padding = new Thickness(10, 0, 10, 0),
                BackgroundColor = Color.White
            };
            layout.Children.Add(descStackLayout);
        }

        /// <summary>
        /// Registers the callback run after a successful delete.
        /// </summary>
        public void SetDeleteProductServiceDelegate(ProductAndServiceDeleted productDeleteDelegate)
        {
            _deleteDelegate = productDeleteDelegate;
        }

        /// <summary>
        /// Registers the callback that receives the saved item, reloaded from the local database.
        /// </summary>
        public void SetSaveProductServiceDelegate(ProductAndServiceSaved productServiceSaveDelegate)
        {
            _saveDelegate = productServiceSaveDelegate;
        }

        /// <summary>
        /// Registers the callback run when the user cancels.
        /// </summary>
        public void SetProductAndServiceCancelDelegate(ProductAndServiceCancel productAndServiceCancelDelegate)
        {
            _productAndServicecancelDelegate = productAndServiceCancelDelegate;
        }

        /// <summary>
        /// Ignores a cleared selection (index -1); otherwise stores the matching ledger id and
        /// revalidates.
        /// </summary>
        void OnSalesPickerIndexChanged(object sender, object e)
        {
            if (_salesPicker.SelectedIndex > -1)
            {
                UpdateLedgerAccountId();
                IsFormValid();
            }
        }

        /// <summary>
        /// Adds the sales-type picker row, fills it from income types in DE or from ledger accounts
        /// elsewhere, preselects the current or carried value, and lets the US companion adjust it.
        /// </summary>
        void AddSalesType(StackLayout layout)
        {
            var labelText = new Label
            {
                Text = Catalog.GetString("TypeOfSaleLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };

            // The picker holds names only; ids are recovered by name in UpdateLedgerAccountId.
            _salesPicker = ProductAndServiceUIUtils.CreatePicker(Catalog.GetString("RequiredPlaceholder"), Device.OnPlatform(150, 250, 200), App.Country == CountryEnum.DE
                    ? _ledgerAccountsDE.Select(s => s.Name).ToList()
                    : _ledgerAccounts.Select(s => s.Name).ToList());

            // For edits, the stored LedgerAccountId is turned into a name and then into a picker
            // index. An unknown id leaves the picker unselected.
            if (!_isCreate || _viewModel.IsDeletedFromWeb)
            {
                if (_viewModel.ProductService.LedgerAccountId > 0)
                {
                    var selectedItemIndex = string.Empty;

                    if (App.Country != CountryEnum.DE)
                    {
                        var ledgerAccount = _ledgerAccounts.FirstOrDefault(s => s.Id == _viewModel.ProductService.LedgerAccountId);
                        if(null != ledgerAccount)
                            selectedItemIndex = ledgerAccount.Name;
                    }
                    else
                    {
                        var incomeTypes = _ledgerAccountsDE.FirstOrDefault(s => s.Id == _viewModel.ProductService.LedgerAccountId);
                        if(null != incomeTypes)
                            selectedItemIndex = incomeTypes.Name;
                    }
                    _salesPicker.SelectedIndex = !string.IsNullOrEmpty(selectedItemIndex)
                                                     ? _salesPicker.Items.IndexOf(selectedItemIndex)
                                                     : -1;
                }
            }
            else if (_selectedIndex >= 0)
            {
                // In create mode, the index carried over by a tab switch is reapplied and written
                // to LedgerAccountId at once. The change handler is attached only afterwards, so
                // it would not do this.
                _salesPicker.SelectedIndex = _selectedIndex;
                UpdateLedgerAccountId();
                IsFormValid();
            }
            
            // Removing before adding keeps at most one subscription of this handler.
            _salesPicker.SelectedIndexChanged -= OnSalesPickerIndexChanged;
            _salesPicker.SelectedIndexChanged += OnSalesPickerIndexChanged;
            // Runs after the selection logic, so the US companion sees, and may change, the chosen
            // index.
            _companion?.UpdateLedgerAccountPicker(_salesPicker, _ledgerAccounts, _isService);

            var stackLayoutHeight = new StackLayout
            {
                Children =
                    {
                        new Image
                        {
                            Source = GetAllInvoiceIconString(),
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            WidthRequest = 30
                        }
                    },
                Padding = new Thickness(0, 4, 0, 4),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            stackLayoutHeight.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Tapped = (sender, e) =>
                {
                    _salesPicker.Focus();
                }
            });


            var pickerTextWithImageStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0,
                Children =
                    {
                        _salesPicker,
                    }
            };
            var statusHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                        labelText,pickerTextWithImageStackLayout
                    },
                Padding = new Thickness(10, 10, 10, 10),
                BackgroundColor = Color.White
            };

            layout.Children.Add(statusHeader);
        }

        /// <summary>
        /// Maps the selected picker name back to an id, using income types in DE and ledger
        /// accounts elsewhere. With duplicate names the first match wins, and no match leaves the
        /// id unchanged.
        /// </summary>
        void UpdateLedgerAccountId()
        {
            if (App.Country != CountryEnum.DE)
            {
                var ledgerAccount = _ledgerAccounts.FirstOrDefault(s => s.Name == _salesPicker.Items[_salesPicker.SelectedIndex]);
                if(null != ledgerAccount)
                    _viewModel.ProductService.LedgerAccountId = ledgerAccount.Id;
            }
            else
            {
                var incomeTypes = _ledgerAccountsDE.FirstOrDefault(s => s.Name == _salesPicker.Items[_salesPicker.SelectedIndex]);
                if(null != incomeTypes)
                    _viewModel.ProductService.LedgerAccountId = incomeTypes.Id;
            }
        }

	    /// <summary>
	    /// Selects the localized "NoVat" item and stores the tax rate whose FormatVatScheme matches
	    /// it.
	    /// </summary>
	    private void AssignNoVatAsDefaultForVatPicker( Picker vatPicker )
		{
			vatPicker.SelectedIndex = vatPicker.Items.IndexOf(Catalog.GetString("NoVat"));
			var taxRate = _taxRates.FirstOrDefault(s => s.FormatVatScheme == vatPicker.Items[vatPicker.SelectedIndex]);
			if (taxRate != null)
				_viewModel.ProductService.TaxId = taxRate.Id;
		}

	    /// <summary>
	    /// Selects the first VAT item and stores its tax rate id.
	    /// </summary>
	    private void AssignFirstItemAsDefaultForVatPicker( Picker vatPicker )
		{
			vatPicker.SelectedIndex = 0;
			var taxRate = _taxRates.FirstOrDefault(s => s.FormatVatScheme == vatPicker.Items[vatPicker.SelectedIndex]);
			if (taxRate != null)
				_viewModel.ProductService.TaxId = taxRate.Id;
		}

		// Assign the tax rate with the given id if it exists; otherwise default to 'No VAT'.
		private void AssignTaxIdOrNoVatAsDefaultForVatPicker( Picker vatPicker, int taxId )
		{
			// Looks the id up in the loaded tax rates, selects that rate's FormatVatScheme, and
			// stores the id.
			var taxRate = _taxRates.FirstOrDefault(s => s.Id == taxId);
			if ( taxRate != null )
			{
				vatPicker.SelectedIndex = vatPicker.Items.IndexOf(taxRate.FormatVatScheme);
				_viewModel.ProductService.TaxId = taxRate.Id;
			}
			else
			{
				AssignNoVatAsDefaultForVatPicker( vatPicker );
			}
		}

		/// <summary>
		/// True only when editing an item that already has a positive TaxId; a null or zero id
		/// falls through to the country defaults.
		/// </summary>
		private bool IsExistingProductServiceAndHasTaxSelected()
		{
			return !_isCreate && _viewModel.ProductService.TaxId.HasValue && _viewModel.ProductService.TaxId > 0;
		}

	    /// <summary>
	    /// Builds the VAT-rate picker from the tax rates' FormatVatScheme strings, preselects the
	    /// stored or default rate, and keeps TaxId in step with the selection.
	    /// </summary>
	    private Picker CreateVatPicker()
	    {
			// prep our list
			var vatPicker = ProductAndServiceUIUtils.CreatePicker( Catalog.GetString( "RequiredPlaceholder" ), Device.OnPlatform( 150, 200, 200 ), _taxRates.Select( s => s.FormatVatScheme ).ToList() );

			// Assign Default value
			if ( IsExistingProductServiceAndHasTaxSelected() )
			{
				// For an existing item, the stored TaxId is shown by locating its scheme text in
				// the picker items.
				vatPicker.SelectedIndex = vatPicker.Items.IndexOf( _taxRates.First( s => s.Id == _viewModel.ProductService.TaxId ).FormatVatScheme );
			}
			else
			{
				// Defaults per country: DE prefers the rate with Id 1, France the first item, GB,
				// CA and ES "NoVat", and the US leaves the choice to its companion.
				switch ( App.Country )
				{
					case CountryEnum.DE:
						{
							AssignTaxIdOrNoVatAsDefaultForVatPicker( vatPicker, 1 );
							break;
						}
					case CountryEnum.FR:
						{
							AssignFirstItemAsDefaultForVatPicker( vatPicker );
							break;
						}
					case CountryEnum.GB:
					case CountryEnum.CA:
					case CountryEnum.ES:
						{
							AssignNoVatAsDefaultForVatPicker( vatPicker );
							break;
						}
                    case CountryEnum.US:
                        break;
                    default:
                        throw new NotImplementedException( "Country not supported" );
				}
			}

            // The US companion may adjust the default here.
            _companion?.UpdateTaxRatePicker( vatPicker, _taxRates );

	        vatPicker.SelectedIndexChanged += (sender, e) =>
	        {
		        var idx = vatPicker.SelectedIndex;
		        var tax = _taxRates.FirstOrDefault(s => s.FormatVatScheme == vatPicker.Items[idx]);
		        // A selection with no matching rate clears TaxId to null.
		        _viewModel.ProductService.TaxId = tax?.Id;
		        IsFormValid();
	        };
	        return vatPicker;
		}

        /// <summary>
        /// Adds the includes-VAT switch and, for GB, US, ES and FR, a VAT-rate picker. France
        /// places the switch below the picker; the other countries place it above.
        /// </summary>
        void AddVatFields(StackLayout layout)
        {
            var labelText = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };

            labelText.Text = _isService
                                 ? Catalog.GetString("RateIncludesVat")
                                 : Catalog.GetString("PriceIncludesVat");

            Switch onOff = new Switch
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            // The switch is bound two-way to SalesPriceIncludesTax for both kinds; only the label
            // changes between "rate" and "price".
            onOff.SetBinding(Switch.IsToggledProperty, "ProductService.SalesPriceIncludesTax", BindingMode.TwoWay);

            var toggleStackLayout = new StackLayout
            {
                Children =
                    {
                        onOff
                    },
                Padding = new Thickness(0, Device.OnPlatform(4,0,0), Device.OnPlatform(10,0,0), Device.OnPlatform(4,0,0)),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            var vatFieldsHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                        labelText, toggleStackLayout
                    },
                Padding = new Thickness(10, 10, 10, 10),
                BackgroundColor = Color.White
            };

            StackLayout itemsHeader = null;
            // CA and DE fall through with itemsHeader left null, so they get the switch only.
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.ES:
                case CountryEnum.FR:
                    Picker vatPicker = CreateVatPicker();

                    layout.Children.Add(SingleSeperator());
                    labelText = new Label
                    {
                        Text = Catalog.GetString("vatrateLabel"),
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        YAlign = TextAlignment.Center,
                        FontSize = Font.SystemFontOfSize(18).FontSize
                    };

                    var itemStackLayout = new StackLayout
                    {
                        Children =
                            {
                                new Image
                                {
                                    Source = GetAllInvoiceIconString(),
                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    WidthRequest = 30
                                }
                            },
                        Padding = new Thickness(0, 4, 0, 4),
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                    };

                    itemStackLayout.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Tapped = (sender, e) =>
                        {
                            vatPicker.Focus();
                        }
                    });


                    var pickerTextWithImageStackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        Spacing = 0,
                        Children =
                            {
                                vatPicker
                            }
                    };

                    itemsHeader = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                            {
                                labelText,pickerTextWithImageStackLayout
                            },
                        Padding = new Thickness(10, 10, 10, 10),
                        BackgroundColor = Color.White
                    };
                    break;
            }
            // These three checks set the row order: the switch before the picker everywhere except
            // France, where it comes after.
            if (App.Country != CountryEnum.FR)
                layout.Children.Add(vatFieldsHeader);

            if (itemsHeader != null)
                layout.Children.Add(itemsHeader);

            if (App.Country == CountryEnum.FR)
                layout.Children.Add(vatFieldsHeader);
        }

        /// <summary>
        /// Adds the optional product or service number entry. The callers add it for DE and FR
        /// products and for both kinds in Canada.
        /// </summary>
        void AddItemNumber(StackLayout layout)
        {
            var descEntry = InitializeEntryControl(Catalog.GetString(_isService? "ProductService_ServiceNumber_Label": "ProductService_ProductNumber_Label"), _deviceWidth - 30);

            // Binds to Service.ServiceCode or Product.ProductCode directly rather than through
            // ProductService; the save path copies ProductCode onto the saved product.
            descEntry.SetBinding(Entry.TextProperty, _isService? "Service.ServiceCode": "Product.ProductCode", BindingMode.TwoWay);

            var descStackLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40, 48, 48),
                Orientation = StackOrientation.Vertical,
                Children =
                    {
                        descEntry
                    },
                Padding = new Thickness(10, 0, 10, 0),
                BackgroundColor = Color.White
            };
            layout.Children.Add(descStackLayout);
        }
        /// <summary>
        /// Adds the notes header and a multi-line editor bound two-way to ProductService.ExtraInfo.
        /// </summary>
        void AddNoteEntry(StackLayout layout)
        {
            var entry = new CustomEditor
            {
                HeightRequest = 85,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            entry.SetBinding(Editor.TextProperty, "ProductService.ExtraInfo", BindingMode.TwoWay);
            // Notes are never required; each change only refreshes the validity flags.
            entry.TextChanged += noteEditor_TextChanged;
            // The label reads NotesLabel on Android and NotesOptionalLabel on iOS and Windows.
            var text = Device.OnPlatform(Catalog.GetString("NotesOptionalLabel"), Catalog.GetString("NotesLabel"),
                                     Catalog.GetString("NotesOptionalLabel"));
			var labelText = new Label { Text = text, FontSize = Font.SystemFontOfSize(14).FontSize, FontAttributes = FontAttributes.Bold };
            var header = new StackLayout
            {
                HeightRequest = 30,
                BackgroundColor = BrandingManager.LightGrey(),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                        {
                            labelText
                        },
                Padding = new Thickness(10, 10, 0, 0)
            };

            layout.Children.Add(header);
            layout.Children.Add(GetDefaultLastStackLayout(entry));
        }

        void noteEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            IsFormValid();
        }

        /// <summary>
        /// Wraps the last control in two padded stacks whose padding differs by platform.
        /// </summary>
        StackLayout GetDefaultLastStackLayout(Xamarin.Forms.View item)
        {
            var itemStackLayout = new StackLayout
            {
                Children =
				{
					item
				},
                Padding = new Thickness(0, Device.OnPlatform(0, 10, 0), 5, Device.OnPlatform(0, 3, 0))
            };
            var parent = new StackLayout
            {
                Children =
				{
					itemStackLayout
				},
                Padding = new Thickness(10, 0, Device.OnPlatform(0, 10, 0), 0),
                Orientation = StackOrientation.Vertical
            };

            return parent;
        }

        /// <summary>
        /// Loads the lookup lists for the current country. In DE only income types are loaded and
        /// the other lists keep whatever they held before; the DE code paths use only
        /// _ledgerAccountsDE.
        /// </summary>
        void InitializeMasterData()
        {
            switch (App.Country)
            {

                case CountryEnum.DE:
                    _ledgerAccountsDE = IncomeTypeDataAccess.GetIncomeTypes(); //Only for DE
                    break;
                default:
                    _ledgerAccounts = LedgerAccountDataAccess.GetAllLedgerAccounts();
                    if (App.Country == CountryEnum.US)
                    {
                        // US accounts are shown sorted by NominalCode.
                        _ledgerAccounts = _ledgerAccounts.OrderBy(x => x.NominalCode).ToList();
                    }
                    if (App.Country == CountryEnum.ES)
                    {
                        // ES loads a second, service-specific list through
                        // GetAllLedgerAccounts(true), keeps the product list in
                        // _tempLedgerAccounts, and starts with the list matching the current kind.
                        _ledgerAccountsServiceES = LedgerAccountDataAccess.GetAllLedgerAccounts(true);
                        _tempLedgerAccounts = _ledgerAccounts;
                        if (_isService)
                            _ledgerAccounts = _ledgerAccountsServiceES;
                    }
                    // Period types and tax rates back the frequency and VAT pickers.
                    _periodTypes = PeriodTypeDataAccess.GetPeriodType();
                    _taxRates = TaxRateDataAccess.GetTaxRates();
                    break;
            }
        }

	    /// <summary>
	    /// One-unit line between rows in the same group.
	    /// </summary>
	    protected BoxView SingleSeperator()
		{
			return new BoxView
			{
				Color = BrandingManager.VeryLightGrey(),
				HeightRequest = 1
			};
		}

		/// <summary>
		/// Tall grey gap between groups of rows.
		/// </summary>
		protected BoxView SpacedSeperator()
		{
			return new BoxView
			{
				Color = BrandingManager.LightGrey(),
				HeightRequest = 30
			};
		}
        /// <summary>
        /// Validates, checks connectivity, then saves the current product or service through its
        /// Save call. On success it disables the pickers, hands the reloaded record to the save
        /// delegate and pops the page; on failure it shows a create or update message and allows
        /// another attempt.
        /// </summary>
        async void SaveProductService()
        {
            _deviceDetails.HideKeyboard();
            // Recomputes the flags so a tap on Save sees the latest edits.
            IsFormValid();
            //Alert displayed on tap of save without entering values
            if (_isFormValid)
            {
                if (!HasInternet)
                {
                    GenericDialog(Catalog.GetString("NoConnectionTitle"),
                                                Catalog.GetString("NoConnectionMessage"));
                    return;
                }
                DependencyService.Get<IDeviceDetails>().showDialog();

                if (_isService)
                {
                    // A save already in flight makes further taps return here.
                    if (_isSaving)
                        return;
                    _isSaving = true;
                    // A web-deleted item's local row is removed first, so the Save below writes it
                    // back as new.
                    if (_viewModel.IsDeletedFromWeb) //This will occur If purshcase is deleted from Web
                        await Task.Run(() => ServiceDataAccess.DeleteService(Convert.ToInt32(_viewModel.Service.Id)));
                    // ProductService is the object the bindings edited. The rate and period id are
                    // copied onto it from Service, which the rate and frequency handlers update.
                    Service newService = (Service)_viewModel.ProductService;
                    if (!_isCreate)//Make it dirty, item is created by the user/modified.
                        newService.IsDirty = !(_viewModel.IsDeletedFromWeb);
                    newService.PeriodRatePrice = _viewModel.Service.PeriodRatePrice;
                    newService.PeriodTypeId = _viewModel.Service.PeriodTypeId;
                    // Save runs off the UI thread; a null result means it failed.
                    APIObject serviceResult = await Task.Run(() => newService.Save());
                    if (serviceResult != null)
                    {
                        // The first-item ad event is logged only when the view model's Service is
                        // not marked dirty.
                        if (!_viewModel.Service.IsDirty)
                        {
                            AdEventLogger.LogAdEvent(UniqueAdEvent<AdEvents.FirstProductOrServiceEvent>.Instance);
                        }
                        // Disables the pickers so they cannot change while the page closes.
                        if (_salesPicker != null)
                            _salesPicker.IsEnabled = false;
                        if (_freqPicker != null)
                            _freqPicker.IsEnabled = false;
                        var updateService = (Service)serviceResult;
                        updateService.ProductServiceType = Catalog.GetString("Service");
                        DependencyService.Get<IDeviceDetails>().HideDialog();
                        // The delegate receives a fresh copy loaded from the local database by the
                        // returned Id, not the object that Save returned.
                        if (_saveDelegate != null)
                            _saveDelegate(ServiceDataAccess.GetService(Convert.ToInt32(updateService.Id)));
                        await Navigation.PopModalAsync();
                    }
                    else
                    {
                        DependencyService.Get<IDeviceDetails>().HideDialog();
                        // Clearing the flag lets the user fix the input and save again.
                        _isSaving = false;
                        if (_isCreate)
                        {
                            var errorMessage = Device.OnPlatform(Catalog.GetString("ProductServiceCreateFailure_IOS"),
                                                          Catalog.GetString("ProductServiceCreateFailure_Andr"),
                                                          Catalog.GetString("ProductServiceCreateFailure_Win"));

                            await DisplayAlert(string.Empty, _viewModel.Service.GetAlertMessage(errorMessage), Catalog.GetString("OKButton"));
                        }
                        else
                        {
                            var updateErrorMessage = Device.OnPlatform(Catalog.GetString("ProductServiceUpdateFailure_IOS"),
                                                          Catalog.GetString("ProductServiceUpdateFailure_Andr"),
                                                          Catalog.GetString("ProductServiceUpdateFailure_Win"));

                            await DisplayAlert(string.Empty, _viewModel.Service.GetAlertMessage(updateErrorMessage), Catalog.GetString("OKButton"));
                        }
                    }
                }
                else
                {

                    // Same flow as the service branch, for products.
                    if (_isSaving)
                        return;
                    _isSaving = true;
                    if (_viewModel.IsDeletedFromWeb) //This will occur If purshcase is deleted from Web
                        await Task.Run(() => ProductDataAccess.DeleteProduct(Convert.ToInt32(_viewModel.Product.Id)));
                    Product newProduct = (Product)_viewModel.ProductService;
                    if (!_isCreate)//Make it dirty, item is created by the user/modified.
                        newProduct.IsDirty = !(_viewModel.IsDeletedFromWeb);
                    // Copies price, cost and product code from Product, which the entry handlers
                    // and item-number binding update, onto the object being saved.
                    newProduct.SalesPrice = _viewModel.Product.SalesPrice;
                    newProduct.CostPrice = _viewModel.Product.CostPrice;
                    newProduct.ProductCode = _viewModel.Product.ProductCode;
                    APIObject productResult = await Task.Run(() => newProduct.Save());
                    if (productResult != null)
                    {
                        if (!_viewModel.Product.IsDirty)
                        {
                            AdEventLogger.LogAdEvent(UniqueAdEvent<AdEvents.FirstProductOrServiceEvent>.Instance);
                        }
                        if (_salesPicker != null)
                            _salesPicker.IsEnabled = false;
                        if (_freqPicker != null)
                            _freqPicker.IsEnabled = false;
                        var updateProduct = (Product)productResult;
                        updateProduct.ProductServiceType = Catalog.GetString("Product");
                        DependencyService.Get<IDeviceDetails>().HideDialog();
                        if (_saveDelegate != null)
                            _saveDelegate(
                                ProductDataAccess.GetProduct(Convert.ToInt32(updateProduct.Id)));
                        await Navigation.PopModalAsync();
                    }
                    else
                    {
                        DependencyService.Get<IDeviceDetails>().HideDialog();
                        _isSaving = false;
                        if (_isCreate)
                        {
                            var errorMessage = Device.OnPlatform(Catalog.GetString("ProductServiceCreateFailure_IOS"),
                                                          Catalog.GetString("ProductServiceCreateFailure_Andr"),
                                                          Catalog.GetString("ProductServiceCreateFailure_Win"));

                            await DisplayAlert(string.Empty, _viewModel.Product.GetAlertMessage(errorMessage), Catalog.GetString("OKButton"));
                        }
                        else
                        {
                            var updateErrorMessage = Device.OnPlatform(Catalog.GetString("ProductServiceUpdateFailure_IOS"),
                                                          Catalog.GetString("ProductServiceUpdateFailure_Andr"),
                                                          Catalog.GetString("ProductServiceUpdateFailure_Win"));

                            await DisplayAlert(string.Empty, _viewModel.Product.GetAlertMessage(updateErrorMessage), Catalog.GetString("OKButton"));
                        }
                    }
                }
            }
            else
            {
                // An invalid form shows the required-fields message and does not save.
                GenericDialog(string.Empty,Catalog.GetString("Required_Multiple_Field_Error_Title"));
            }
        }
    }
}
