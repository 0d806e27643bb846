/*
 * Works out the app's country and whether a language-country pair is supported. It reads stored
 * preferences through IPreferences, the device country through ILocale, and the preference keys
 * and supported languages from GlobalSettings.instance.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.Support.Config;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using static System.FormattableString;

namespace Sage.BelviVan.VelbeLix.Support.Managers
{
    public class DeviceLocaleUtilities
    {
        IPreferences _pref;
        ILocale _deviceLocale;

        public DeviceLocaleUtilities(IPreferences pref, ILocale deviceLocale)
        {
            _pref = pref;
            _deviceLocale = deviceLocale;
        }

        string DeviceCountry
        {
            get
            {
                return _deviceLocale.GetCountryCode();
            }
        }

        public GlobalSettings CurrentSettings
        {
            get
            {
               return GlobalSettings.instance;
            }
        }

        string CountryCodeKey
        {
            get
            {
                return CurrentSettings.CountryCodeLiteral;
            }
        }

        string LanguageCodeKey
        {
            get
            {
                return CurrentSettings.LanguageCodeLiteral;
            }
        }

        public IEnumerable<string> SupportedCultures
        {
            get
            {
                return CurrentSettings.SupportedLanguages.SelectMany(v => v.Value);
            }
        }

        public string CurrentCountryCode
        {
            get
            {
                // A stored country preference wins; the device country is used only when reading
                // the preference returns null.
                return _pref.GetStringValue(CountryCodeKey) ?? DeviceCountry;
            }
        }

        public void SetPrefIfNotNull(string key, string value)
        {
            // A null value leaves any earlier stored value in place.
            if (value != null)
            {
                _pref.SetValue(key, value);
            }
        }

        /*************The parameters here are to be used only for test cases, we will use the persisted values. Advisable to not pass these in real environment**********************/
        public bool IsCultureSupported(string language, string country)
        {
            // Null arguments fall back to the stored language and country preferences. With "de"
            // and "DE" the lookup string is "de-DE"; if a part is null on both sides, that part is
            // empty, as in "de-".
            string confiningLanguage = language ?? _pref.GetStringValue(LanguageCodeKey);
            string confiningCountry = country ?? _pref.GetStringValue(CountryCodeKey);

            return SupportedCultures.Contains(Invariant($"{confiningLanguage}-{confiningCountry}"));
        }

    }
}
