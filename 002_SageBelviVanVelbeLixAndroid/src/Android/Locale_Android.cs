/*
 * Applies a saved language and country pair to the Android default locale and to the app's
 * resource configuration, and reads the current default locale back. SetCulture reads both codes
 * from Preferences_Android, using keys from App.Instance.GlobalSettings, and writes any exception
 * to the console rather than throwing it. GetCountryCode and GetLanguageCode report
 * Java.Util.Locale.Default, so they show a saved pair only after SetCulture has applied it.
 */
using System;
using Sage.BelviVan.VelbeLix.Android.DependencyService;
using Sage.BelviVan.VelbeLix.Support.DependencyService;

[assembly: Xamarin.Forms.Dependency(typeof(Sage.BelviVan.VelbeLix.Android.Locale_Android))]
namespace Sage.BelviVan.VelbeLix.Android
{
	public class Locale_Android : ILocale
    {
		public Locale_Android()
		{
		}

		public void SetCulture()
        { 
			try
			{
				IPreferences prefs = new Preferences_Android();
                string countryCode = prefs.GetStringValue(App.Instance.GlobalSettings.CountryCodeLiteral);
                string languageCode = prefs.GetStringValue(App.Instance.GlobalSettings.LanguageCodeLiteral);

				// The locale needs both codes, so if either one is missing the current locale is
				// left unchanged.
				if(string.IsNullOrEmpty(countryCode) || string.IsNullOrEmpty(languageCode))
                    return;
				
				Java.Util.Locale locale = new Java.Util.Locale(languageCode, countryCode);
                Java.Util.Locale.Default = locale;
				var config = new global::Android.Content.Res.Configuration();
				config.Locale = locale;
				global::Android.Content.Res.Resources res = Xamarin.Forms.Forms.Context.Resources;
				var resources = res.DisplayMetrics;
				res.UpdateConfiguration(config, resources);
			}
            catch (Exception ex)
			{
                Console.WriteLine(ex.Message);
			}
		}

        public string GetCountryCode()
        {
            Java.Util.Locale locale = Java.Util.Locale.Default;
            return locale.Country;
        }

        public string GetLanguageCode()
        {
            Java.Util.Locale locale = Java.Util.Locale.Default;
            return locale.Language;
        }
    }
}
