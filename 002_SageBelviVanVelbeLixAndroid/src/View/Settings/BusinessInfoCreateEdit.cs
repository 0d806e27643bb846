/*
 * Builds and runs a modal form for editing the business's details, laying out different fields per
 * country and saving them through SettingsViewModel. The constructor loads the business record and
 * via types into the view model, makes it the binding context, loads any country-specific lookup
 * lists and then starts SyncData, which fetches fresh data and either keeps a snapshot for later
 * comparison or closes the page when the fetch fails. BuildView picks a country branch whose
 * helpers create entries bound by path to BusinessSettings, each wrapped in a shared padded row
 * with an optional grey separator. Most entries and pickers call IsFormValid on change, which
 * recomputes one validity flag under that country's rules. The Save toolbar item recomputes it
 * again under a tap lock and saves only when it is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Settings
{
    /// <summary>
    /// Implements ITapLock so the Save toolbar handler can hold a lock while the asynchronous save
    /// runs and ignore taps made in the meantime.
    /// </summary>
    public class BusinessInfoCreateEdit : CreateEditPage, ITapLock
    {
        #region FIELDS / CONSTRUCTOR

        /// <summary>
        /// Screen width read once at construction; every proportional WidthRequest below multiplies
        /// it, e.g. on a 400-wide screen 0.25 * _width gives a 100-wide label and 0.6 * _width a
        /// 240-wide entry.
        /// </summary>
        private readonly double _width;
        /// <summary>
        /// Country captured when the page is built. Some helpers read this snapshot and others read
        /// App.Country live, so both must agree for the layout and the validation to pick matching
        /// branches.
        /// </summary>
        private readonly CountryEnum _currentLocale;
        private readonly SettingsViewModel _viewModel;
        private readonly IDeviceDetails _deviceDetails;
        /// <summary>
        /// Result of the last IsFormValid run. OnSaveClick recomputes it just before reading it, so
        /// a stale value left by a TextChanged event is never what decides the save.
        /// </summary>
        private bool _isFormValid;
        /// <summary>
        /// Kept as fields so the SelectedIndexChanged handlers can read the picker's Items when
        /// mapping the chosen name back to a model object.
        /// </summary>
        private Picker _viaTypePicker;
        private Picker _taxationPicker;
        /// <summary>
        /// Loaded only for Spain by InitializeMasterData; AddTaxationES enumerates it, so it has to
        /// be filled before that method runs.
        /// </summary>
        private IReadOnlyList<IdentifierType> _identifierTypeList;

        public BusinessInfoCreateEdit()
        {
            // The view model is created, bound and filled with the stored business info and via
            // types before InitializeMasterData and InitalizeView, so the controls built
            // afterwards bind to populated objects.
            _currentLocale = App.Country;
            Title = Catalog.GetString("Settings_BusinessInfo_label");
            _width = App.Instance.DeviceDetails.ScreenWidth();
            _deviceDetails = DependencyService.Get<IDeviceDetails>();
            _viewModel = new SettingsViewModel();
            BindingContext = _viewModel;
            _viewModel.GetBusinessInfo();
            _viewModel.GetViaType();
            // Points the shared API object at the same BusinessSettings instance the bindings
            // write to; SyncData repeats this after the refresh.
            _apiObject = _viewModel.BusinessSettings;

            InitializeMasterData();
            InitalizeView();
            // SyncData is async void and is not awaited here, so the constructor returns while the
            // remote fetch is still running.
            SyncData();
        }

        #endregion

        #region INTERFACE IMPLEMENTATION

        /// <summary>
        /// Lock state used by the AcquireTapLock and ReleaseTapLock calls in the Save handler.
        /// </summary>
        public TapLock TapLock { get; set; }

        #endregion

        #region CALLBACKS

        /// <summary>
        /// Lays out the form by country. GB, US, CA and FR share one generic layout, and FR also
        /// gets a read-only tax profile row. DE adds web address and email entries and uses a
        /// simpler address block. ES adds a taxation type picker and tax ID and uses a structured
        /// Spanish address. Any other country gets only the toolbar and the white background.
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            layout.BackgroundColor = BrandingManager.White();
            // Toolbar items are added on every BuildView call, whatever the country.
            AddToolBarItems();

            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.CA:
                case CountryEnum.FR:
                {
                    AddHeader(layout, Catalog.GetString("CompanyName"));
                    AddNameSection(layout);
                    if (App.Country == CountryEnum.FR)
                    {
                        AddTaxSchemeInfo(layout);
                    }
                    AddContactInfo(layout);
                    layout.Children.Add(WhiteSeperator());
                    AddHeader(layout, Catalog.GetString("Settings_BusinessInfo_BusinessAddress_label"));
                    AddMainAddressDetails(layout);
                    break;
                }
                case CountryEnum.DE:
                {
                    AddNameSection(layout);
                    AddEmailAndWebAddress(layout);
                    AddContactInfoDEAndES(layout);
                    layout.Children.Add(WhiteSeperator());
                    AddHeader(layout, Catalog.GetString("Settings_BusinessInfo_BusinessAddress_label"));
                    AddMainAddressDetailsDE(layout);
                    break;
                }
                case CountryEnum.ES:
                {
                    AddNameSection(layout);
                    AddContactInfoDEAndES(layout);
                    AddTaxationES(layout);
                    AddTaxID(layout);
                    // Spain uses the two-label header so a required-field note sits on the right
                    // of the address heading.
                    AddHeaderRequired(layout, Catalog.GetString("Settings_BusinessInfo_BusinessAddress_label"),
                        Catalog.GetString("Settings_StarRequiredPlaceHolder_Label"));
                    AddMainAddressDetailsES(layout);
                    break;
                }
            }
        }

        /// <summary>
        /// Refreshes the business data from the server. On success with settings present, it
        /// prefixes the via-type list with a blank entry, stores a clone as OldBusinessSettings so
        /// later edits can be compared against the loaded state, re-points _apiObject, clears
        /// IsDirty and reloads lookup data. On failure it closes the modal. HideLoading runs only
        /// on the success path.
        /// </summary>
        async void SyncData()
        {
            bool result = await _viewModel.GetCreateEditInternetData();
            if (result)
            {
                if (_viewModel.BusinessSettings != null)
                {
                    _viewModel.ViaTypeList = _viewModel.AddBlankItemToViaTypeList();
                    // Cloned rather than assigned, so edits made through the bindings change
                    // BusinessSettings but leave the snapshot as fetched.
                    _viewModel.OldBusinessSettings = (BDL.Model.Businesses.Business)_viewModel.BusinessSettings.Clone();
                    _apiObject = _viewModel.BusinessSettings;
                    // Cleared after the snapshot, so the freshly loaded record starts out
                    // unmodified; OnSaveClick sets it back to true before saving.
                    _viewModel.BusinessSettings.IsDirty = false;
                    InitializeMasterData();
                }
                HideLoading();
            }
            else
            {
                // Not awaited; a failed fetch simply dismisses the page without an error message
                // here.
                Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Save flow: stop with a no-connection dialog when offline, mark the record dirty, show
        /// the progress dialog, revalidate, then either save or replace the progress dialog with a
        /// required-fields message.
        /// </summary>
        async Task OnSaveClick()
        {
            if (!HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                return;
            }

            // Set before validation, so the record is flagged dirty even when validation then
            // blocks the save.
            _viewModel.BusinessSettings.IsDirty = true;

            DependencyService.Get<IDeviceDetails>().showDialog();

            // Called directly rather than trusting the flag from the last keystroke, because some
            // fields, such as the phone entries, never trigger validation.
            IsFormValid();

            if (_isFormValid)
            {
                await SaveBusinessInfo();
            }
            else
            {
                HideDialog();
            }
        }

        /// <summary>
        /// Save returns null on failure. In that case the page stays open with the user's edits so
        /// the save can be retried; on success the modal is popped. The progress dialog is hidden
        /// on both paths before navigation or the alert.
        /// </summary>
        async Task SaveBusinessInfo()
        {
            APIObject apiObj = await _viewModel.BusinessSettings.Save();

            if (apiObj != null)
            {
                DependencyService.Get<IDeviceDetails>().HideDialog();
                await Navigation.PopModalAsync();
            }
            else
            {
                DependencyService.Get<IDeviceDetails>().HideDialog();
                await DisplayAlert(Catalog.GetString("Settings_BusinessInfo_label"),
                    Catalog.GetString("BusinessInfo_CreateFailure_Msg"),
                    Catalog.GetString("OKButton"));
            }
        }

        /// <summary>
        /// Used when validation fails. Besides hiding the progress dialog, it shows the generic
        /// multiple-required-fields message with an empty title.
        /// </summary>
        void HideDialog()
        {
            DependencyService.Get<IDeviceDetails>().HideDialog();
            GenericDialog(string.Empty, Catalog.GetString("Required_Multiple_Field_Error_Title"));
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Save and Cancel are both placed in the primary toolbar area, with the shared priorities
        /// setting their order. Device.OnPlatform picks the iOS, Android or Windows Phone label in
        /// that argument order.
        /// </summary>
        void AddToolBarItems()
        {
            string toolBarSaveText = Device.OnPlatform(Catalog.GetString("SaveLabel_IOS"), Catalog.GetString("SaveLabel_Andr"), Catalog.GetString("SaveLabel_Win"));
            ToolbarItems.Add(new ToolbarItem(toolBarSaveText, null, async () =>
            {
                // When the lock cannot be taken, the tap is dropped instead of starting a second
                // save alongside one that is still in progress.
                if (!this.AcquireTapLock()) return;
                await OnSaveClick();
                // Released only after OnSaveClick has completed, including the save and navigation
                // it awaits.
                this.ReleaseTapLock();
            }, ToolbarItemOrder.Primary, _toolBarSavePriority));
            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("Cancel"), null, async () =>
            {
                // The keyboard is hidden before the modal is popped; Cancel discards edits without
                // validating.
                _deviceDetails.HideKeyboard();
                await Navigation.PopModalAsync();
            }, ToolbarItemOrder.Primary, _toolBarCancelPriority));
        }

        /// <summary>
        /// Loads lookup tables needed by country-specific controls. Only Spain has one, the
        /// identifier types list used by the taxation picker; for other countries
        /// _identifierTypeList stays null.
        /// </summary>
        void InitializeMasterData()
        {
            switch (App.Country)
            {
                case CountryEnum.ES:
                    {
                        _identifierTypeList = IdentifierTypeDataAccess.GetIdentifierType();
                        break;
                    }
            }
        }

        /// <summary>
        /// Company name entry. It is read-only for GB, US, CA and FR and editable only for DE and
        /// ES; Spain also gets a placeholder marking the field as required.
        /// </summary>
        void AddNameSection(StackLayout layout)
        {
            var businessNameEntry = new AutoCapsEntry
            {
                Placeholder = (App.Country == CountryEnum.ES) ? Catalog.GetString("Settings_BusinessInfo_Required_CompanyName_Placeholder") : Catalog.GetString("CompanyName"),
                IsEnabled = false
            };
            // Uses the locale captured at construction, whereas the placeholder above reads
            // App.Country.
            if (_currentLocale == CountryEnum.DE || _currentLocale == CountryEnum.ES)
            {
                businessNameEntry.IsEnabled = true;
            }
            businessNameEntry.SetBinding(Entry.TextProperty, "BusinessSettings.Name");
            layout.Children.Add(GetDefaultStackLayout(businessNameEntry));
            businessNameEntry.TextChanged += (sender, args) => IsFormValid();
        }

        /// <summary>
        /// Spanish taxation type row: a picker filled with identifier type names, preselected from
        /// the stored VAT identifier type or, when none is stored, from the type whose Id is 1.
        /// </summary>
        void AddTaxationES(StackLayout layout)
        {
            #region Taxation Type
            var taxationLabel = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, YAlign = TextAlignment.Center, FontSize = Font.SystemFontOfSize(16).FontSize, Text = Catalog.GetString("Taxation_Type"), WidthRequest = Device.OnPlatform(0.45 * _width, 0.37 * _width, 0.37 * _width) };

            // An empty identifier type list produces a disabled picker, because InitializePicker
            // enables it only when the list has items.
            _taxationPicker = InitializePicker(Catalog.GetString("RequiredPlaceholder"), Device.OnPlatform(0.45 * _width, 0.47 * _width, 0.47 * _width), _identifierTypeList.Select(x => x.Name).ToList());

            // A stored type with Id 0 or below counts as unset and falls through to the Id 1
            // default.
            if (_viewModel.BusinessSettings.VatNumber.IdentifierType != null && _viewModel.BusinessSettings.VatNumber.IdentifierType.Id > 0)
            {
                var identifierType = _identifierTypeList.FirstOrDefault(s => s.Id == _viewModel.BusinessSettings.VatNumber.IdentifierType.Id);
                // Matching is by Id, but the picker index is then found by name; when two types
                // share a name, IndexOf selects the first.
                if (identifierType != null) _taxationPicker.SelectedIndex = _taxationPicker.Items.IndexOf(identifierType.Name);
            }
            else
            {
                var identifierType = _identifierTypeList.FirstOrDefault(s => s.Id == 1);
                if (identifierType != null) _taxationPicker.SelectedIndex =
                    _taxationPicker.Items.IndexOf(identifierType.Name);
            }
            // Subscribed after the initial selection is set, so preselecting the stored or default
            // type neither writes back to the model nor runs validation.
            _taxationPicker.SelectedIndexChanged += (sender, e) =>
            {
                // Maps the chosen display name back to the IdentifierType object and writes it
                // into the VAT number, which IsValidIdentifierType then checks.
                _viewModel.BusinessSettings.VatNumber.IdentifierType = _identifierTypeList.FirstOrDefault(s => s.Name == _taxationPicker.Items[_taxationPicker.SelectedIndex]);
                IsFormValid();
            };

            // Built with a tap recognizer that focuses the taxation picker, but only pickerRow is
            // placed in the layout.
            var img = new Image { Source = (FileImageSource)Device.OnPlatform(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("AllInvoiceIcon_Andr"), Catalog.GetString("AllInvoiceIcon_Win")), HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 30 };
            var pickerStackLayout = new StackLayout
            {
                Children = { img },
                Padding = new Thickness(0, 4, 0, 4),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (sender, e) => _taxationPicker.Focus();
            pickerStackLayout.GestureRecognizers.Add(tapGesture);
            var pickerRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0,
                Children = { _taxationPicker }
            };
            layout.Children.Add(GetDefaultStackLayout(taxationLabel, pickerRow));
            #endregion
        }

        /// <summary>
        /// Spanish tax ID row bound to the VAT identifier, limited to 20 characters.
        /// </summary>
        void AddTaxID(StackLayout layout)
        {
            var taxIdLabel = new Label
            {
                Text = Catalog.GetString("Tax_ID"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = Device.OnPlatform(_width * 0.46, _width * 0.31, _width * 0.31),
                XAlign = TextAlignment.Start
            };

            var taxIdEntry = new AlignEntry
            {
                WidthRequest = Device.OnPlatform(_width * 0.45, _width * 0.52, _width * 0.52),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            taxIdEntry.SetBinding(Entry.TextProperty, "BusinessSettings.VatNumber.Identifier");
            taxIdEntry.TextChanged += (sender, e) =>
            {
                // E.g. a pasted 25-character ID is cut to its first 20 characters. Assigning Text
                // raises TextChanged again, and that nested call finds length 20, skips truncation
                // and validates; the null-conditional makes a null Text skip this step.
                if (taxIdEntry.Text?.Length > 20)
                {
                    taxIdEntry.Text = taxIdEntry.Text.Substring(0, 20);
                }
                IsFormValid();
            };
            layout.Children.Add(GetDefaultStackLayout(taxIdLabel, taxIdEntry, false));
        }

        /// <summary>
        /// Phone and mobile rows for the generic layout, both bound to BusinessSettings with a
        /// telephone keyboard. Only the mobile entry revalidates on change.
        /// </summary>
        void AddContactInfo(StackLayout layout)
        {
            #region Phone
            var phoneLabel = new Label { Text = Catalog.GetString("Phone"), TextColor = BrandingManager.Grey(), VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = Font.SystemFontOfSize(16).FontSize, XAlign = TextAlignment.Start, HorizontalOptions = LayoutOptions.StartAndExpand, WidthRequest = 0.25 * _width };
            var phoneEntry = new BorderlessEntry { WidthRequest = 0.6 * _width, HorizontalOptions = LayoutOptions.EndAndExpand, Keyboard = Keyboard.Telephone };
            phoneEntry.SetBinding(Entry.TextProperty, "BusinessSettings.Telephone");
            layout.Children.Add(GetDefaultStackLayout(phoneLabel, phoneEntry));
            #endregion

            #region Mobile
            var mobileLabel = new Label { Text = Catalog.GetString("Mobile"), TextColor = BrandingManager.Grey(), VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = Font.SystemFontOfSize(16).FontSize, XAlign = TextAlignment.Start, HorizontalOptions = LayoutOptions.StartAndExpand, WidthRequest = 0.25 * _width };
            var mobileEntry = new BorderlessEntry { WidthRequest = 0.6 * _width, HorizontalOptions = LayoutOptions.EndAndExpand, Keyboard = Keyboard.Telephone };
            mobileEntry.SetBinding(Entry.TextProperty, "BusinessSettings.Mobile");
            // No separator is drawn under the mobile row, because the white separator added by
            // BuildView follows it.
            layout.Children.Add(GetDefaultStackLayout(mobileLabel, mobileEntry, false));
            mobileEntry.TextChanged += (sender, args) => IsFormValid();
            #endregion
        }

        /// <summary>
        /// French read-only tax profile row. It loads FinancialSettings into the view model here,
        /// then binds one way to the tax scheme name, so the user can see it but not change it.
        /// </summary>
        void AddTaxSchemeInfo(StackLayout layout)
        {
            var taxProfileLabel = new Label { Text = Catalog.GetString("Settings_TaxProfile_label"), TextColor = BrandingManager.Grey(), VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = Font.SystemFontOfSize(16).FontSize, XAlign = TextAlignment.Start, HorizontalOptions = LayoutOptions.StartAndExpand, WidthRequest = 0.25 * _width };
            var taxProfileEntry = new BorderlessEntry { WidthRequest = 0.6 * _width, HorizontalOptions = LayoutOptions.EndAndExpand, IsEnabled = false };
            _viewModel.FinancialSettings = FinancialSettingsDataAccess.GetFinancialSettings();
            taxProfileEntry.SetBinding(Entry.TextProperty, "FinancialSettings.TaxScheme.Name", BindingMode.OneWay);
            layout.Children.Add(GetDefaultStackLayout(taxProfileLabel, taxProfileEntry));
        }

        /// <summary>
        /// Single phone row shared by Germany and Spain. Unlike AddContactInfo it has no mobile
        /// field, does not revalidate on change and uses platform-specific widths.
        /// </summary>
        void AddContactInfoDEAndES(StackLayout layout)
        {
            #region Phone
            var phoneLabel = new Label { Text = Catalog.GetString("Phone"), TextColor = BrandingManager.Grey(), VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = Font.SystemFontOfSize(16).FontSize, XAlign = TextAlignment.Start, HorizontalOptions = LayoutOptions.StartAndExpand, WidthRequest = Device.OnPlatform(_width * 0.3, _width * 0.30, _width * 0.30) };
            var phoneEntry = new BorderlessEntry { WidthRequest = Device.OnPlatform(0.6 * _width, 0.53 * _width, 0.53 * _width), HorizontalOptions = LayoutOptions.EndAndExpand, Keyboard = Keyboard.Telephone };
            phoneEntry.SetBinding(Entry.TextProperty, "BusinessSettings.Telephone");
            layout.Children.Add(GetDefaultStackLayout(phoneLabel, phoneEntry));
            #endregion
        }

        /// <summary>
        /// German web address and contact email entries. Both revalidate on change, since
        /// IsValidEmail checks the email against the global regex.
        /// </summary>
        void AddEmailAndWebAddress(StackLayout layout)
        {
            #region Web Address
            var webAddressEntry = new BorderlessEntry { Keyboard = Keyboard.Url, Placeholder = Catalog.GetString("Web_Address") };
            webAddressEntry.SetBinding(Entry.TextProperty, "BusinessSettings.Website");
            webAddressEntry.TextChanged += (sender, args) => IsFormValid();
            layout.Children.Add(GetDefaultStackLayout(webAddressEntry));
            #endregion
            #region Contact Email
            var emailEntry = new BorderlessEntry { Keyboard = Keyboard.Email, Placeholder = Catalog.GetString("Contact_Email") };
            emailEntry.SetBinding(Entry.TextProperty, "BusinessSettings.SettingsContactEmail");
            emailEntry.TextChanged += (sender, args) => IsFormValid();
            layout.Children.Add(GetDefaultStackLayout(emailEntry));
            #endregion
        }

        /// <summary>
        /// Grey section header with a bold label; the left padding is 10 on iOS, 20 on Android and
        /// 0 on Windows Phone.
        /// </summary>
        void AddHeader(StackLayout layout, string text)
        {
            var label = new Label { Text = text, FontSize = Font.SystemFontOfSize(16).FontSize, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };
            var header = new StackLayout
            {
                HeightRequest = 32,
                BackgroundColor = BrandingManager.LightGrey(),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { label },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0,0,0)
            };
            layout.Children.Add(header);
        }

        /// <summary>
        /// Header with a second bold, right-aligned label 0.4 of the screen wide. A null rightText
        /// shows as empty text.
        /// </summary>
        void AddHeaderRequired(StackLayout layout, string leftText, string rightText = null)
        {
            var leftLabel = new Label { Text = leftText, FontSize = Font.SystemFontOfSize(16).FontSize, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center, XAlign = TextAlignment.Start };
            var rightLabel = new Label { Text = rightText ?? string.Empty, FontSize = Font.SystemFontOfSize(16).FontSize, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End, WidthRequest = 0.4 * _width, XAlign = TextAlignment.End };
            var header = new StackLayout
            {
                HeightRequest = 32,
                BackgroundColor = BrandingManager.LightGrey(),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { leftLabel, rightLabel },
                Padding = new Thickness(Device.OnPlatform(10, 25, 0), 0,0,0)
            };
            layout.Children.Add(header);
        }

        void AddMainAddressDetails(StackLayout layout)
        {
            #region AddressLine1
            var addressLine1 = new AutoCapsEntry
            {
                Placeholder = (_currentLocale == CountryEnum.CA) ? Catalog.GetString("BusinessInfo_AddressLine1_Required") : Catalog.GetString("Contact_CreateEdit_Street1_Required"),
                HeightRequest = 35
            };
            addressLine1.SetBinding(Entry.TextProperty, "BusinessSettings.Street1");
            layout.Children.Add(GetDefaultStackLayout(addressLine1));
            addressLine1.TextChanged += (sender, args) => IsFormValid();
            #endregion
            #region AddressLine2
            var addressLine2 = new AutoCapsEntry
            {
                Placeholder = (_currentLocale == CountryEnum.CA) ? Catalog.GetString("BusinessInfo_AddressLine2_Label") : Catalog.GetString("street2"),
                HeightRequest = 35
            };
            addressLine2.SetBinding(Entry.TextProperty, "BusinessSettings.Street2");
            addressLine2.TextChanged += (sender, args) => IsFormValid();
            layout.Children.Add(GetDefaultStackLayout(addressLine2));
            #endregion
            #region Postcode
            var postCode = new AllCapsEntry
            {
                Placeholder = (int)_currentLocale == (int)CountryEnum.FR ? Catalog.GetString("Contact_CreateEdit_Postcode_Required") : Catalog.GetString("BusinessInfo_Postcode_Required"),
                WidthRequest = 0.5 * _width - 25,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            postCode.SetBinding(Entry.TextProperty, "BusinessSettings.PostCode");
            postCode.TextChanged += (sender, args) => IsFormValid();
            if (App.Country == CountryEnum.FR)
            {
                layout.Children.Add(GetDefaultStackLayout(postCode));
            }
            #endregion
            #region City
            var city = new AutoCapsEntry
            {
                Placeholder = (int)_currentLocale == (int)CountryEnum.FR ? Catalog.GetString("Contact_CreateEdit_Towncity_Required") : Catalog.GetString("BusinessInfo_City_Required"),
                HeightRequest = 35
            };
            city.SetBinding(Entry.TextProperty, "BusinessSettings.City");
            layout.Children.Add(GetDefaultStackLayout(city));
            city.TextChanged += (sender, args) => IsFormValid();
            #endregion
            #region State
            // France has no state or county field, so for FR the postcode was already added above
            // and this whole block is skipped.
            if (App.Country != CountryEnum.FR)
            {
                var state = new AutoCapsEntry
                {
                    Placeholder = (_currentLocale == CountryEnum.CA) ? Catalog.GetString("BusinessInfo_Province_Required") : Catalog.GetString("county"),
                    WidthRequest = 0.5 * _width - 25,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                // Bound to County, which IsFormValid requires for Canada only.
                state.SetBinding(Entry.TextProperty, "BusinessSettings.County");
                state.TextChanged += (sender, args) => IsFormValid();
                layout.Children.Add(GetDefaultStackLayout(state));
                layout.Children.Add(GetDefaultStackLayout(postCode));
            }
            #endregion
            AddCountryLayout(layout);
        }

        /// <summary>
        /// Read-only country row showing BusinessSettings.Country.Name. Label and value each take
        /// half the screen width, and the row is skipped when the captured locale is DE.
        /// </summary>
        void AddCountryLayout(StackLayout layout)
        {
            #region Country
            var countryLabel = new Label { XAlign = TextAlignment.Start, Text = Catalog.GetString("Country"), TextColor = BrandingManager.Grey(), FontSize = Font.SystemFontOfSize(16).FontSize, VerticalOptions = LayoutOptions.Center, YAlign = TextAlignment.Center, WidthRequest = 0.5 * _width };
            var countryValue = new Label { HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = Font.SystemFontOfSize(16).FontSize, VerticalOptions = LayoutOptions.Center, YAlign = TextAlignment.Center, XAlign = TextAlignment.End, IsEnabled = false, WidthRequest = 0.5 * _width };
            countryValue.SetBinding(Label.TextProperty, "BusinessSettings.Country.Name");

            var countryRow = new StackLayout
            {
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal,
                Children = { countryLabel, countryValue },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0, Device.OnPlatform(10, 20, 0), Device.OnPlatform(0, 10, 0))
            };

            if (_currentLocale != CountryEnum.DE)
            {
                layout.Children.Add(countryRow);
            }

            #endregion
        }

        /// <summary>
        /// Spanish structured address, bound to BusinessSettings.Address rather than the flat
        /// Street1 and City fields used for the other countries. The calls run top to bottom in
        /// display order.
        /// </summary>
        void AddMainAddressDetailsES(StackLayout layout)
        {
            #region Business Address
            ViaTypeStackLayout(layout);
            StreetNameStackLayout(layout);
            StreetNumberAndFloorStackLayout(layout);
            StaircaseAndDoorStackLayout(layout);
            CityStackLayout(layout);
            ProvinceStackLayout(layout);
            PostCodeStackLayout(layout);
            #endregion
        }

        /// <summary>
        /// Via type row: a picker over the view model's ViaTypeList names, preselected by the
        /// stored via type Id.
        /// </summary>
        void ViaTypeStackLayout(StackLayout layout)
        {
            #region Via Type
            var viaTypeLabel = new Label { XAlign = TextAlignment.Start, Text = Catalog.GetString("Setting_Address_Via_Type", "ES - Via Type*"), TextColor = BrandingManager.Black(), FontSize = Font.SystemFontOfSize(16).FontSize, VerticalOptions = LayoutOptions.Center, YAlign = TextAlignment.Center, WidthRequest = Device.OnPlatform(0.45*_width, 0.35*_width, 0.35*_width) };

            // Built from ViaTypeList as it is at layout time, so the blank item SyncData adds
            // later only appears if the view is rebuilt afterwards.
            _viaTypePicker = InitializePicker(Catalog.GetString("RequiredPlaceholder"), Device.OnPlatform(0.5 * _width, 0.47 * _width, 0.47 * _width), _viewModel.ViaTypeList.Select(s => s.Name));
            //Use Id instead of Name string value in ES
            if (_viewModel.BusinessSettings.Address.ViaType.Id > 0)
            {
                // When the stored Id is missing from the list, or its name is empty, the picker is
                // left at -1 (nothing selected); IndexOf also returns -1 when the name is not
                // among the items.
                string viaType = string.Empty;
                ViaType selected = _viewModel.ViaTypeList.FirstOrDefault(s => s.Id == _viewModel.BusinessSettings.Address.ViaType.Id);
                if (selected != null)
                    viaType = selected.Name;
                _viaTypePicker.SelectedIndex = !string.IsNullOrEmpty(viaType) ? _viaTypePicker.Items.IndexOf(viaType) : -1;
            }
            // Subscribed after preselection, so restoring the stored value does not trigger a
            // write-back or validation.
            _viaTypePicker.SelectedIndexChanged += (sender, e) =>
            {
                // Maps the chosen name back to a ViaType object by name;
                // IsValidAddressAndPostCodeForES later checks that object's Name.
                _viewModel.BusinessSettings.Address.ViaType = _viewModel.ViaTypeList.FirstOrDefault(s => s.Name == _viaTypePicker.Items[_viaTypePicker.SelectedIndex]);
                IsFormValid();
            };

            var img = new Image { Source = (FileImageSource)Device.OnPlatform(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("AllInvoiceIcon_Andr"), Catalog.GetString("AllInvoiceIcon_Win")), HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 30 };
            var pickerStackLayout = new StackLayout
            {
                Children = { img },
                Padding = new Thickness(0, 4, 0, 4),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (sender, e) => _taxationPicker.Focus();
            pickerStackLayout.GestureRecognizers.Add(tapGesture);
            var pickerRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0,
                Children = { _viaTypePicker }
            };
            layout.Children.Add(GetDefaultStackLayout(viaTypeLabel, pickerRow));
            #endregion
        }

        /// <summary>
        /// Street name entry, bound to Address.ViaName and required when the Spanish address is
        /// filled.
        /// </summary>
        void StreetNameStackLayout(StackLayout layout)
        {
            #region Street Name
            var addressLine1 = new AutoCapsEntry { Placeholder = Catalog.GetString("Setting_StreetName_Placeholder", "Setting business information street name placeholder text") };
            addressLine1.SetBinding(Entry.TextProperty, "BusinessSettings.Address.ViaName");
            layout.Children.Add(GetDefaultStackLayout(addressLine1));
            addressLine1.TextChanged += (sender, args) => IsFormValid();
            #endregion
        }

        /// <summary>
        /// Street number and floor share one row, each 0.45 of the screen wide. Street number is
        /// required; floor is optional but still revalidates.
        /// </summary>
        void StreetNumberAndFloorStackLayout(StackLayout layout)
        {
            #region Street Number and Floor
            var streetNumber = new AutoCapsEntry { Placeholder = Catalog.GetString("Setting_Street_Number_Placeholder", "Setting business information street number placeholder text"), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand, WidthRequest = 0.45 * _width };
            streetNumber.SetBinding(Entry.TextProperty, "BusinessSettings.Address.ViaNumber");
            streetNumber.TextChanged += (sender, args) => IsFormValid();

            var floor = new AutoCapsEntry { Placeholder = Catalog.GetString("Setting_Floor_Placeholder", "Setting business information floor placeholder text"), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand, WidthRequest = 0.45 * _width };
            floor.SetBinding(Entry.TextProperty, "BusinessSettings.Address.Floor");
            floor.TextChanged += (sender, args) => IsFormValid();

            layout.Children.Add(GetDefaultStackLayout(streetNumber, floor));
            #endregion
        }

        /// <summary>
        /// Staircase and door share one row. Both are optional, but filling either one makes the
        /// rest of the Spanish address required.
        /// </summary>
        void StaircaseAndDoorStackLayout(StackLayout layout)
        {
            #region Staircase and Door
            var staircase = new AutoCapsEntry { Placeholder = Catalog.GetString("Setting_Staircase_Placeholder", "Setting business information staircase placeholder text"), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand, WidthRequest = 0.45 * _width };
            staircase.SetBinding(Entry.TextProperty, "BusinessSettings.Address.Staircase");
            staircase.TextChanged += (sender, args) => IsFormValid();

            var door = new AutoCapsEntry { Placeholder = Catalog.GetString("Setting_Door_Placeholder", "Setting business information door placeholder text"), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand, WidthRequest = 0.45 * _width };
            door.SetBinding(Entry.TextProperty, "BusinessSettings.Address.Door");
            door.TextChanged += (sender, args) => IsFormValid();
            layout.Children.Add(GetDefaultStackLayout(staircase, door));
            #endregion
        }

        /// <summary>
        /// City entry bound to Address.City; the required-field placeholder is shown for Spain.
        /// </summary>
        void CityStackLayout(StackLayout layout)
        {
            #region City
            var city = new AutoCapsEntry { Placeholder = (App.Country == CountryEnum.ES) ? Catalog.GetString("Settings_BusinessInfo_Required_TownCity_Placeholder") : Catalog.GetString("towncity") };
            city.SetBinding(Entry.TextProperty, "BusinessSettings.Address.City");
            layout.Children.Add(GetDefaultStackLayout(city));
            city.TextChanged += (sender, args) => IsFormValid();
            #endregion
        }

        /// <summary>
        /// Province entry bound to Address.Province; required when any Spanish address field is
        /// filled.
        /// </summary>
        void ProvinceStackLayout(StackLayout layout)
        {
            #region Province
            var state = new AutoCapsEntry { Placeholder = (App.Country == CountryEnum.ES) ? Catalog.GetString("Settings_BusinessInfo_Required_Province_Placeholder") : Catalog.GetString("BusinessInfo_Province_Required") };
            state.SetBinding(Entry.TextProperty, "BusinessSettings.Address.Province");
            layout.Children.Add(GetDefaultStackLayout(state));
            state.TextChanged += (sender, args) => IsFormValid();
            #endregion
        }

        /// <summary>
        /// Spanish postcode with a numeric keyboard, bound to Address.Postcode and checked against
        /// a regex in IsValidAddressAndPostCodeForES.
        /// </summary>
        void PostCodeStackLayout(StackLayout layout)
        {
            #region Postcode
            var postCode = new AllCapsEntry
            {
                Placeholder = (App.Country == CountryEnum.ES) ? Catalog.GetString("Settings_BusinessInfo_Required_PostCode_Placeholder") : Catalog.GetString("postcode"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            postCode.Keyboard = Keyboard.Numeric;
            postCode.SetBinding(Entry.TextProperty, "BusinessSettings.Address.Postcode");
            layout.Children.Add(GetDefaultStackLayout(postCode));
            postCode.TextChanged += (sender, args) => IsFormValid();
            #endregion
        }

        void AddMainAddressDetailsDE(StackLayout layout)
        {
            #region Address Line1
            var streetEntry = new AutoCapsEntry { Placeholder = Catalog.GetString("street1") };
            streetEntry.SetBinding(Entry.TextProperty, "BusinessSettings.Street1");
            layout.Children.Add(GetDefaultStackLayout(streetEntry));
            streetEntry.TextChanged += (sender, args) => IsFormValid();
            #endregion
            #region Address Line2
            var street2Entry = new AutoCapsEntry { Placeholder = Catalog.GetString("Street2_Optional", "Business Setting street2 optional field for germany") };
            street2Entry.SetBinding(Entry.TextProperty, "BusinessSettings.Street2");
            layout.Children.Add(GetDefaultStackLayout(street2Entry));
            street2Entry.TextChanged += (sender, args) => IsFormValid();
            #endregion
            #region Postcode
            AllCapsEntry postCode = new AllCapsEntry
            {
                Placeholder = Catalog.GetString("postcode"),
                WidthRequest = 0.5 * _width - 25,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            postCode.Keyboard = Keyboard.Numeric;
            postCode.SetBinding(Entry.TextProperty, "BusinessSettings.PostCode");
            layout.Children.Add(GetDefaultStackLayout(postCode));
            postCode.TextChanged += (sender, args) => IsFormValid();
            #endregion
            #region City
            var city = new AutoCapsEntry { Placeholder = Catalog.GetString("towncity") };
            city.SetBinding(Entry.TextProperty, "BusinessSettings.City");
            layout.Children.Add(GetDefaultStackLayout(city, false));
            city.TextChanged += (sender, args) => IsFormValid();
            #endregion
        }

        /// <summary>
        /// Wraps one control in an inner padded stack, then an outer stack with 10 left padding. A
        /// grey line is appended unless separator is false. Thickness arguments run left, top,
        /// right, bottom, each chosen per platform in iOS, Android, Windows Phone order.
        /// </summary>
        StackLayout GetDefaultStackLayout(Xamarin.Forms.View item, bool separator = true)
        {
            var inFieldLayout = new StackLayout
            {
                Children = { item },
                Padding = new Thickness(Device.OnPlatform(0, 5, 0), Device.OnPlatform(8, 0, 0), Device.OnPlatform(5, 10, 0), Device.OnPlatform(8, 3, 0)),
                Spacing = 0
            };

            var fieldLayout = new StackLayout
            {
                Children = { inFieldLayout },
                Padding = new Thickness(10, 0, Device.OnPlatform(0, 10, 0), 0),
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            if (separator)
                fieldLayout.Children.Add(GreyLine());

            return fieldLayout;
        }

        /// <summary>
        /// Two-control variant placed horizontally, used for a label beside its entry or two
        /// half-width entries. The separator works as in the single-control overload.
        /// </summary>
        StackLayout GetDefaultStackLayout(Xamarin.Forms.View children1, Xamarin.Forms.View children2, bool separator = true)
        {
            var inFieldLayout = new StackLayout
            {
                Children = { children1, children2 },
                Padding = new Thickness(Device.OnPlatform(0, 5, 0), Device.OnPlatform(8, 0, 0), Device.OnPlatform(5, 10, 0), Device.OnPlatform(8, 3, 0)),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = Device.OnPlatform(LayoutOptions.StartAndExpand, LayoutOptions.CenterAndExpand, LayoutOptions.CenterAndExpand)
            };

            var fieldLayout = new StackLayout
            {
                Children = { inFieldLayout },
                Padding = new Thickness(10, 0, Device.OnPlatform(0, 10, 0), 0),
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            if (separator)
                fieldLayout.Children.Add(GreyLine());

            return fieldLayout;
        }

        /// <summary>
        /// Three-control horizontal variant with different inner padding; it always appends the
        /// grey line.
        /// </summary>
        StackLayout GetDefaultStackLayout(Xamarin.Forms.View children1, Xamarin.Forms.View children2, Xamarin.Forms.View children3)
        {
            var inFieldLayout = new StackLayout
            {
                Children = { children1, children2, children3 },
                Padding = new Thickness(Device.OnPlatform(0, 5, 0), Device.OnPlatform(0, 10, 0), Device.OnPlatform(5, 20, 0), 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var fieldLayout = new StackLayout
            {
                Children = { inFieldLayout, GreyLine() },
                Padding = new Thickness(10, 0, Device.OnPlatform(0, 10, 0), 0),
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            return fieldLayout;
        }

        /// <summary>
        /// Plain 10-high white gap used between sections.
        /// </summary>
        static BoxView WhiteSeperator()
        {
            return new BoxView { Color = BrandingManager.White(), HeightRequest = 10 };
        }

        /// <summary>
        /// One-pixel very light grey rule, padded per platform, placed below fields as a separator.
        /// </summary>
        StackLayout GreyLine()
        {
            var box = new BoxView { Color = BrandingManager.VeryLightGrey(), HeightRequest = 1 };
            var line = new StackLayout
            {
                Children = { box },
                Padding = new Thickness(Device.OnPlatform(0, 10, 0), Device.OnPlatform(0, 5, 0), Device.OnPlatform(0, 10, 0), 0)
            };
            return line;
        }

        BoxView VerticalSpacerLine()
        {
            return new BoxView { Color = BrandingManager.VeryLightGrey(), HeightRequest = 35, WidthRequest = 1, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
        }

        /// <summary>
        /// Recomputes _isFormValid from the current BusinessSettings under the rules of
        /// App.Country. GB, US and FR need name, street 1, city and postcode; CA also needs county.
        /// DE needs a name, a well-formed email if one is given and an all-or-nothing address. ES
        /// needs name, a full structured address, an identifier type and a tax ID. Any other
        /// country leaves the flag at its previous value.
        /// </summary>
        void IsFormValid()
        {
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.FR:
                {
                    _isFormValid = (!string.IsNullOrEmpty(_viewModel.BusinessSettings.Name) && 
                        !string.IsNullOrEmpty(_viewModel.BusinessSettings.Street1) && 
                        !string.IsNullOrEmpty(_viewModel.BusinessSettings.City) && 
                        !string.IsNullOrEmpty(_viewModel.BusinessSettings.PostCode));
                    break;
                }
                case CountryEnum.CA:
                {
                    _isFormValid = (!string.IsNullOrEmpty(_viewModel.BusinessSettings.Name) && 
                        !string.IsNullOrEmpty(_viewModel.BusinessSettings.Street1) &&
                        !string.IsNullOrEmpty(_viewModel.BusinessSettings.City) && 
                        !string.IsNullOrEmpty(_viewModel.BusinessSettings.PostCode) && 
                        !string.IsNullOrEmpty(_viewModel.BusinessSettings.County));
                    break;
                }
                case CountryEnum.DE:
                {
                    // Evaluation stops at the first failing check, e.g. an invalid email means the
                    // address checks never run.
                    _isFormValid = IsValidEmail() && IsValidAddressAndPostCode() && IsValidBusinessName(); break;
                }
                case CountryEnum.ES:
                {
                    _isFormValid = IsValidBusinessName() && IsValidAddressAndPostCodeForES() && IsValidIdentifierType() && IsValidTaxID();
                    break;
                }
            }
        }

        bool IsValidBusinessName()
        {
            return !string.IsNullOrEmpty(_viewModel.BusinessSettings.Name);
        }

        bool IsValidIdentifierType()
        {
            // Null-safe: a missing identifier type makes the comparison false, so an unset type is
            // invalid.
            return _viewModel.BusinessSettings.VatNumber.IdentifierType?.Id > 0;
        }

        bool IsValidTaxID()
        {
            return !string.IsNullOrEmpty(_viewModel.BusinessSettings.VatNumber.Identifier);
        }

        bool IsValidEmail()
        {
            // Email is optional: an empty value is valid, and any other value must match the
            // global contact email regex.
            if (!string.IsNullOrEmpty(_viewModel.BusinessSettings.SettingsContactEmail))
            {
                var regex = new Regex(App.Instance.GlobalSettings.ContactEmailRegEx);
                var match = regex.Match(_viewModel.BusinessSettings.SettingsContactEmail);
                return match.Success;
            }
            return true;
        }

        //Validate Postcode And Address 1 for Germany
        bool IsValidAddressAndPostCode()
        {
            // German all-or-nothing address rule. With every one of street 1, street 2, postcode
            // and city empty, the result is true. Once any of them is filled, street 1, postcode
            // and city are all required and the postcode must match the German regex. E.g. only
            // street 2 filled gives false; street 1, postcode and city filled with a postcode
            // matching the regex gives true.
            var isValid = false;
            //check if any of address line1, address line2, postcode or city is filled in
            if (!string.IsNullOrEmpty(_viewModel.BusinessSettings.Street1) ||
                !string.IsNullOrEmpty(_viewModel.BusinessSettings.Street2) ||
                !string.IsNullOrEmpty(_viewModel.BusinessSettings.PostCode) ||
                !string.IsNullOrEmpty(_viewModel.BusinessSettings.City))
            {
                // Street 2 counts toward "something entered" but is never required.
                if (!string.IsNullOrEmpty(_viewModel.BusinessSettings.Street1) &&
                    !string.IsNullOrEmpty(_viewModel.BusinessSettings.PostCode) &&
                    !string.IsNullOrEmpty(_viewModel.BusinessSettings.City))
                {
                    var regex = new Regex(App.Instance.GlobalSettings.ContactPostCode_DERegEx);
                    var match = regex.Match(_viewModel.BusinessSettings.PostCode);
                    isValid = match.Success;
                }
            }
            else
            {
                isValid = true;
            }
            return isValid;
        }

        bool IsValidAddressAndPostCodeForES()
        {
            var isValid = false;
            // Spanish all-or-nothing rule. If any address part, including floor, staircase, door
            // or the country name, is non-empty, then via type, street name, number, city,
            // province, postcode and country name must all be filled and the postcode must match
            // the regex. Country.Name has no entry on this page, so a loaded address that already
            // carries a country name always takes this branch, and the full address becomes
            // required.
            if (!string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.ViaType.Name) ||
                !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.ViaName) ||
                !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.ViaNumber) ||
                !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.Floor) ||
                !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.Staircase) ||
                !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.Door) ||
                !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.City) ||
                !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.Province) ||
                !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.Postcode) ||
                !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.Country.Name))
            {
                // Floor, staircase and door are left out of the required set, so they can stay
                // empty in a complete address.
                if (!string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.ViaType.Name) &&
                    !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.ViaName) &&
                    !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.ViaNumber) &&
                    !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.City) &&
                    !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.Province) &&
                    !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.Postcode) &&
                    !string.IsNullOrEmpty(_viewModel.BusinessSettings.Address.Country.Name))
                {
                    // The postcode must match GlobalSettings.ContactPostCode_DERegEx; with every
                    // required field filled, a non-matching postcode still leaves the result
                    // false.
                    var regex = new Regex(App.Instance.GlobalSettings.ContactPostCode_DERegEx);
                    var match = regex.Match(_viewModel.BusinessSettings.Address.Postcode);
                    isValid = match.Success;
                }
            }
            else
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// Builds a CustomPicker with the given title and width and copies every string into its
        /// Items in order. It is disabled when the list is empty. The sequence is enumerated twice,
        /// once to count and once to fill.
        /// </summary>
        static Picker InitializePicker(string title, double width, IEnumerable<string> list)
        {
            var picker = new CustomPicker
            {
                Title = title,
                WidthRequest = width,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsEnabled = list.Count() > 0
            };
            foreach (string item in list)
            {
                picker.Items.Add(item);
            }
            return picker;
        }

        #endregion
    }
}
