/*
 * Hosts the Xamarin.Forms application as a lazily created singleton that decides which page is
 * shown at startup, after login, at the PIN screen and after logout. SetMainPage first checks
 * region support and loads culture settings, then either shows an error StartPage or an update
 * prompt that falls back to GetStartPage. After login the user passes the PIN screen (LoginPin),
 * and OnPasscodeSuccess either runs a full master-data sync for a new PIN or shows the cached
 * RootPage. Culture, country and language are read from device preferences or the device locale
 * and written back by UpdateCultureInfo. Sync events raised by APIObject drive the network
 * activity indicator and MessagingCenter notifications.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Helpers;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.View.Login;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Xamarin.Auth;
using Vernacular;
using Sage.BelviVan.VelbeLix.Support.Config;
using System.Globalization;
using Sage.BelviVan.VelbeLix.View;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Sage.BelviVan.VelbeLix.BDL.Model.Services;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.BDL.Helpers;

namespace Sage.BelviVan.VelbeLix
{
    public class App : Application, IApp
    {
        #region fields
        /// <summary>
        /// Cached home page; while it is non-null, a successful PIN entry pops the PIN modal off it
        /// instead of building a new RootPage, and logout clears it.
        /// </summary>
        RootPage _rootPage = null;

        private static App _app=null;

        /// <summary>
        /// Set whenever a LoginPin page is shown and cleared in OnPasscodeSuccess, so ShowPassCode
        /// does not stack a second PIN screen.
        /// </summary>
        private bool _isOnPinScreen = false;

        private IDeviceDetails _device;

        public EventHandler<EventArgs> ImportContactEventHandler;

        public EventHandler<EventArgs> HideKeyBoardEventHandler;

        public EventHandler<EventArgs> NetworkStatusChanged;


        #endregion

        #region constructor

        /// <summary>
        /// Hooks the static APIObject sync events and routes Logger's server reports to Xamarin
        /// Insights as errors; these handlers are added each time an App is constructed.
        /// </summary>
        protected App()
        {
            //Subscriptions
            Sage.BelviVan.VelbeLix.BDL.Model.APIObject.StartSync += OnStartSync;
            Sage.BelviVan.VelbeLix.BDL.Model.APIObject.FinishSync += OnFinishSync;
            //Report to Insights
            Logger.ReportToServer = (ex) =>
            {
                Xamarin.Insights.Report(ex, Xamarin.Insights.Severity.Error);
            };
        }
        #endregion

        /// <summary>
        /// Created on first access; OnAppTerminate sets the backing field back to null, so the next
        /// access builds a fresh App.
        /// </summary>
        public static App Instance
        {
            get
            {
                return _app = _app ?? new App();
            }
        }

        public static Sage.BelviVan.VelbeLix.Support.Common.CountryEnum Country
        {
            get
            {
                return CountryHelper.CurrentCountry;
            }
        }

        public static CultureInfo Culture
        {
            get
            {
                return CultureHelper.CultureInfo;
            }
            // Reads App.Instance.CultureSettings when the value is non-null, so CultureSettings
            // must already be loaded before a culture is assigned, as UpdateCultureInfo does by
            // loading it first.
            private set
            {
                if(value!=null)
                {
                    value.NumberFormat.CurrencyNegativePattern = App.Instance.CultureSettings.CurrencyNegativePattern;
                }
                CultureHelper.CultureInfo = value;
            }
        }

        public GlobalSettings GlobalSettings
        {
            get
            {
               return Sage.BelviVan.VelbeLix.Support.Config.GlobalSettings.instance;
            }
        }

        public CultureSettings CultureSettings { get; set; }

        public bool IsItemTapped { get; set; }

        public bool IsContactClicked { get; set; }

        public DateTime? PreviousSalesInvoiceFilterStateDateFrom { get; set; }

        public DateTime? PreviousSalesInvoiceFilterStateDateTo { get; set; }
        public Filter PreviousExpenseFilterState { get; set; }

        public LanguageEnum LanguageCode { get; set; }

        public bool HasInternet
        {
            get
            {
                return !ConnectionHelper.IsNotConnected;
            }
        }

        public IDeviceDetails DeviceDetails
        {
            get
            {
                // Resolved from the DependencyService once and then reused.
                return _device = _device ?? Xamarin.Forms.DependencyService.Get<IDeviceDetails>();
            }
        }

        /// <summary>
        /// Raised by APIObject when a sync starts; the indicator call is marshalled onto the UI
        /// thread because sync may run on a background thread.
        /// </summary>
        private void OnStartSync(object sender, APIObject entity)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                App.Instance.DeviceDetails.showNetworkActivityIndicator(true);
            });
        }

        /// <summary>
        /// Sends a MessagingCenter message keyed by the entity's SyncCompletionKey, so subscribers
        /// listening for that key learn the entity finished syncing, then hides the activity
        /// indicator.
        /// </summary>
        private void OnFinishSync(object sender, APIObject entity)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                MessagingCenter.Send<APIObject>(entity, entity.SyncCompletionKey());
                App.Instance.DeviceDetails.showNetworkActivityIndicator(false);
            });
        }

        /// <summary>
        /// Replaces the main page with an empty page and drops the singleton so state is not
        /// carried into the next launch.
        /// </summary>
        public void OnAppTerminate()
        {
            MainPage = new Page();
            _app = null;
        }


        /// <summary>
        /// Decides the first page: an error page for an unsupported region or a compromised device,
        /// otherwise the invoice update dialog, which leads to GetStartPage if declined.
        /// </summary>
        public void SetMainPage()
        {
            string errorMessage = string.Empty;
            // Cleared so that a null Culture later signals that the region check failed or culture
            // setup threw before assigning a culture.
            Culture = null;
            // Any exception here is caught and ignored; if it happens before UpdateCultureInfo
            // assigns Culture, the region error page is shown.
            try
            {
                if (IsAppSupportedForTheRegion())
                {
                    UpdateCultureInfo();
                    Sage.BelviVan.VelbeLix.Support.Helpers.TokenHelper.TokenDetails = SageAuthenticatorUtils.GetToken(null);
                   
                }
                else
                {
                    // For an unsupported region the stored account is removed and Culture stays
                    // null.
                    SageAuthenticatorUtils.DeleteAccount();
                }
            }
            catch (Exception ex)
            {
            }

            // A compromised device takes precedence over the region result: the local database and
            // device data are wiped and the localized detection message is shown.
            bool isJailBreak = Xamarin.Forms.DependencyService.Get<IDeviceDetails>().IsDeviceCompromised();
            if (!isJailBreak)
            {
                if (Culture != null)
                {
                    var versionManager = new VersionManager();
                    ShowUpdateToInvoiceDialog(versionManager);
                }
                else
                {
                    errorMessage = "This app is not supported for the region currently selected on your device.";
                    MainPage = new StartPage(errorMessage);
                }
            }
            else
            {
                VelbeLixDatabase.ResetDatabase();
                Xamarin.Forms.DependencyService.Get<IDeviceDetails>().ResetDeviceData();
                errorMessage = Catalog.GetString("Jailbreak_Detection_Message");
                MainPage = new StartPage(errorMessage);
            }
            // Ensures a page is always set even if no branch assigned one.
            if (MainPage == null)
            {
                MainPage = new StartPage(errorMessage);
            }
        } 


        /// <summary>
        /// Resolves the culture from saved preferences, falling back to the device locale when
        /// neither language nor country was saved, then normalises it against the supported list
        /// for that country.
        /// </summary>
        public void UpdateCultureInfo()
        {
            var preferences = Xamarin.Forms.DependencyService.Get<IPreferences>();
            var countryCode = preferences.GetStringValue(App.Instance.GlobalSettings.CountryCodeLiteral);
            var language = preferences.GetStringValue(App.Instance.GlobalSettings.LanguageCodeLiteral);
            if (string.IsNullOrEmpty(language) && string.IsNullOrEmpty(countryCode))
            {
                // Neither value was saved, so device data is reset before the locale values are
                // used.
                Xamarin.Forms.DependencyService.Get<IDeviceDetails>().ResetDeviceData();
                language = Xamarin.Forms.DependencyService.Get<ILocale>().GetLanguageCode();
                countryCode = Xamarin.Forms.DependencyService.Get<ILocale>().GetCountryCode();
            }
            // For example language "fr" and country "CA" give "fr-CA"; if the country's list does
            // not contain it, the list's first entry is used and split back into language and
            // country.
            var culture = language + "-" + countryCode;
            var cultureList = GlobalSettings.SupportedLanguages[countryCode];
            if (!cultureList.Contains(culture))
            {
                culture = cultureList[0]; //get default one for the country.
                var cultureSplit = culture.Split('-');
                language = cultureSplit[0];
                countryCode = cultureSplit[1];
            }
            // Must run before Culture is assigned because the Culture setter reads
            // CultureSettings.CurrencyNegativePattern.
            CultureSettings = JsonConfigLoader.LoadObj<CultureSettings>(culture);
            // The normalised codes are written back, so the next call reads the adjusted values
            // from preferences.
            preferences.SetValue(App.Instance.GlobalSettings.CountryCodeLiteral, countryCode);
            preferences.SetValue(App.Instance.GlobalSettings.LanguageCodeLiteral, language);
            Culture = new CultureInfo(culture);
            // Both parses ignore case, so a lowercase code such as "gb" still matches the enum
            // member.
            CountryHelper.CurrentCountry = (CountryEnum)Enum.Parse(typeof(CountryEnum), countryCode, true);
            LanguageCode= (LanguageEnum)Enum.Parse(typeof(LanguageEnum), language, true);
            //Set Server API endpoint
            GlobalSettings.GetServiceType();
            Xamarin.Forms.DependencyService.Get<ILocale>().SetCulture();
        }

        public async void LoadUpdateAppPage()
        {
            await MainPage.Navigation.PushModalAsync(new UpdateAppNotifyPage());
        }

        /// <summary>
        /// Accounts without a supported service are removed and logged out after an alert;
        /// otherwise the PIN screen is pushed modally over the current page.
        /// </summary>
        public async void SuccessfulLoginAction()
        {
            bool HasSupportedService = await AccountSettingsHelper.HasSupportedService();
            if (HasSupportedService)
            {
                Page startPage = null;
                _isOnPinScreen = true;
                startPage = new LoginPin();
				await MainPage.Navigation.PushModalAsync(startPage);
            }
            else
            {
                SageAuthenticatorUtils.DeleteAccount();
                await MainPage.DisplayAlert("", Catalog.GetString("AlertUnsupportedService"), Catalog.GetString("OKButton"));
                OnLogOut();
            }
        }

        /// <summary>
        /// A new PIN means a fresh login: a blank StartPage is shown while the full master data
        /// sync runs; an existing PIN only syncs pending master entities before showing the home
        /// page.
        /// </summary>
        public async void OnPasscodeSuccess(bool newPin)
        {
            _isOnPinScreen = false;
            if (newPin)
            {
                MainPage = new View.Login.StartPage(string.Empty);
                await SyncMaterData();
            }
            else
            {
                if (EntitiesSyncHelper.GetUnSyncedMasterEntity().Any())
                    await EntitiesSyncHelper.SyncUnSyncedMasterData();

                // With no cached RootPage one is created as the main page; otherwise the PIN modal
                // pushed over the existing RootPage is popped without animation.
                if (_rootPage == null)
                {
                    _rootPage = new RootPage();
                    this.MainPage = this._rootPage;
                }
                else
                {
                    await MainPage.Navigation.PopModalAsync(false);  
                }
                
            }

        }

        public bool isForceUpdate { get; set; }

        public Helpers.Hud Hud { get; } = new Helpers.Hud();

        /// <summary>
        /// Loads the stored token only if none is held yet.
        /// </summary>
        public void CheckDetails()
        {
            if (Sage.BelviVan.VelbeLix.Support.Helpers.TokenHelper.TokenDetails == null)
                Sage.BelviVan.VelbeLix.Support.Helpers.TokenHelper.TokenDetails = SageAuthenticatorUtils.GetToken(null);
        }

        public async Task<bool> VersionCheck()
        {
            var versionManager = new VersionManager();
            // The && short-circuits, so the store is only queried when isForceUpdate is set, and
            // that query runs on a thread pool thread.
            var isUpdateAvailable = isForceUpdate && await Task.Run(() => versionManager.IsUpdateAvailableInStore());
            if (isUpdateAvailable)
                ShowVersionUpdateDialog(versionManager);
            return isUpdateAvailable;
        }

        /// <summary>
        /// Clears the cached home page and web authenticator cookies, then restarts at the web
        /// login page wrapped in a NavigationPage.
        /// </summary>
        public void OnLogOut()
        {
            _rootPage = null;
            Xamarin.Auth.WebAuthenticator.ClearCookies();
            this.MainPage = new NavigationPage(new LoginWeb());
        }

        /// <summary>
        /// Shows the PIN screen only when a PIN is stored and none is already visible; keyboards
        /// and open dialogs are hidden first so they do not sit over it.
        /// </summary>
        public void ShowPassCode()
        {
            if (_isOnPinScreen)
                return;
            HideKeyBoardEventHandler?.Invoke(null, null);
            var passcode = Xamarin.Forms.DependencyService.Get<ISecureStorage>().GetPassword(Instance.GlobalSettings.PinKey);
            if (!string.IsNullOrEmpty(passcode) && !_isOnPinScreen)
            {
                Xamarin.Forms.DependencyService.Get<IDeviceDetails>().HideDialog();
                Page passcodeScreen = null;
                _isOnPinScreen = true;
                passcodeScreen = new LoginPin();
                // When a main page with navigation exists, the PIN screen is pushed modally
                // without awaiting; otherwise it becomes the main page.
                if (this.MainPage != null && this.MainPage.Navigation != null)
                {
                    this.MainPage.Navigation.PushModalAsync(passcodeScreen);
                    return;
                }
                this.MainPage = passcodeScreen;
            }
        }

        /// <summary>
        /// Shows a blank StartPage and waits for its Appearing event to display the alert, so the
        /// dialog has a visible page to attach to; declining moves on to GetStartPage.
        /// </summary>
        private void ShowVersionUpdateDialog(VersionManager vm)
        {
            var appName = Xamarin.Forms.DependencyService.Get<IDeviceDetails>().AppName();
            MainPage = new View.Login.StartPage(string.Empty);
            MainPage.Appearing += async delegate
            {
                bool showUpdate = await MainPage.DisplayAlert(Catalog.GetString("Update_Available"),
                           string.Format(Catalog.GetString("Version_Update_Message"), appName, vm.AppStoreVersionString),
                           Catalog.GetString("Alert_Button_Update_APP"),
                           Catalog.GetString("Alert_Button_Next_Time"));
                if (showUpdate)
                {
                    Xamarin.Forms.DependencyService.Get<IUserDialogServices>().OpenUrl(vm.AppStoreUrl);
                }
                else {
                    this.MainPage = GetStartPage();
                }
            };
        }

        /// <summary>
        /// Same pattern as the version dialog, but points to the invoice app store URL and has no
        /// version text.
        /// </summary>
        private void ShowUpdateToInvoiceDialog(VersionManager vm)
        {
            MainPage = new View.Login.StartPage(string.Empty);
            MainPage.Appearing += async delegate
            {
                bool showUpdate = await MainPage.DisplayAlert(Catalog.GetString("Update_Available"),
                           Catalog.GetString("Invoice_Update_Message"),
                           Catalog.GetString("Download"),
                           Catalog.GetString("Cancel"));
                if (showUpdate)
                    Xamarin.Forms.DependencyService.Get<IUserDialogServices>().OpenUrl(vm.AppStoreInvoiceUrl);
                else {
                    this.MainPage = GetStartPage();
                }
            };
        }

        /// <summary>
        /// Uses the saved country code, falling back to the device locale's country when none is
        /// saved, and checks it against the supported country list.
        /// </summary>
        private bool IsAppSupportedForTheRegion()
        {
            var preferences = Xamarin.Forms.DependencyService.Get<IPreferences>();
            var countryCode = preferences.GetStringValue(App.Instance.GlobalSettings.CountryCodeLiteral);
            if (string.IsNullOrEmpty(countryCode))
                countryCode = Xamarin.Forms.DependencyService.Get<ILocale>().GetCountryCode();
            var SupportedCountries = App.Instance.GlobalSettings.SupportedCountryCodes;
            return SupportedCountries.Contains(countryCode);
        }

        /// <summary>
        /// A stored PIN leads to LoginPin only when the saved app version equals the running
        /// version; a missing or different saved version, or no PIN, deletes the account and
        /// returns the web login page.
        /// </summary>
        private Page GetStartPage()
        {
            Page startPage = null;
            var passcode = Xamarin.Forms.DependencyService.Get<ISecureStorage>().GetPassword(Instance.GlobalSettings.PinKey);
            if (!string.IsNullOrEmpty(passcode))
            {
                var prefs = Xamarin.Forms.DependencyService.Get<IPreferences>();
                var savedVersion = prefs.GetStringValue(Instance.GlobalSettings.AppVersion);
                var appVersion = Xamarin.Forms.DependencyService.Get<IDeviceDetails>().AppVersionNumber();
                if (string.IsNullOrEmpty(savedVersion) || !savedVersion.Equals(appVersion))
                {
                    //user logged in with existing version. Upgraded to new version. Delete information like bearer token etc.. and log the user off
                    SageAuthenticatorUtils.DeleteAccount();
                    startPage = new NavigationPage(new LoginWeb());
                }
                else{
                    _isOnPinScreen = true;
                    startPage = new LoginPin();
                }
            }
            else
            {
                startPage = new NavigationPage(new LoginWeb());
                 SageAuthenticatorUtils.DeleteAccount();
            }
            return startPage;
        }

        /// <summary>
        /// Rebuilds the local database from scratch: reset, create tables, seed the master entity
        /// list, then sync those entities while a progress dialog is shown.
        /// </summary>
        private async Task SyncMaterData()
        {
            Xamarin.Forms.DependencyService.Get<IDeviceDetails>().showDialog();
            VelbeLixDatabase.ResetDatabase();
            VelbeLixDatabase.InitializeTables();
            EntitiesSyncHelper.InitialMasterEnity();
            // Records the current app version so GetStartPage can later detect an upgrade and
            // force a fresh login.
            Xamarin.Forms.DependencyService.Get<IPreferences>().SetValue(App.Instance.GlobalSettings.AppVersion, Xamarin.Forms.DependencyService.Get<IDeviceDetails>().AppVersionNumber());
            var entities = MasterEntityDataAccess.GetMasterEntity();
            await EntitiesSyncHelper.SyncMasterEntity(entities);
            Xamarin.Forms.DependencyService.Get<IDeviceDetails>().HideDialog();

            // The home page is shown before contacts, products and services are synced, so those
            // three syncs run one after another in the background while the user already sees the
            // home page.
            ShowHomePage();

            await Task.Run(async () =>
            {
                await EntitiesSyncHelper.DataSync(new Contact(), true, true);
                await EntitiesSyncHelper.DataSync(new Product(), true, true);
                await EntitiesSyncHelper.DataSync(new Service(), true, true);
            });
        }

        /// <summary>
        /// Reuses the cached RootPage if present, otherwise builds and caches one.
        /// </summary>
        private void ShowHomePage()
        {
            if (_rootPage == null)
            {
                _rootPage = new RootPage();
            }
            this.MainPage = this._rootPage;
  
        }

        /// <summary>
        /// Splits a culture name such as "fr-CA" into language "fr" and country "CA" and passes
        /// them on.
        /// </summary>
        public static void UpdateCulture(string culture)
        {
            var parts = culture.Split('-');
            UpdateLocale(parts[0], parts[1]);

        }
        /// <summary>
        /// Saves the language and country only when the locale utilities report the pair as
        /// supported, then reloads the culture; returns whether it was supported.
        /// </summary>
        public static bool UpdateLocale(string language, string countryName = null)
        {
            var locale = DeviceDependentClassFactory.GetDeviceLocaleUtilities();
            var success = locale.IsCultureSupported(language, countryName);
            if (success)
            {
                locale.SetPrefIfNotNull(locale.CurrentSettings.LanguageCodeLiteral, language);
                locale.SetPrefIfNotNull(locale.CurrentSettings.CountryCodeLiteral, countryName);
                Instance.UpdateCultureInfo();
            }
            return success;
        }

        /// <summary>
        /// Acts on the top modal page, or the main page if no modal is open, unwrapping a
        /// NavigationPage to its current page; a CreateEditPage handles back itself, any other page
        /// pops the top modal.
        /// </summary>
        public async Task HandleBackButtonPressed()
        {
            var page = MainPage.Navigation.ModalStack.LastOrDefault() ?? MainPage;
            var current = (page as NavigationPage)?.CurrentPage ?? page;
            if (current is CreateEditPage)
            {
                ((CreateEditPage)current).HandleBackButton();
            }
            else
            {
                await current.Navigation.PopModalAsync();
            }
        }
    }
}
