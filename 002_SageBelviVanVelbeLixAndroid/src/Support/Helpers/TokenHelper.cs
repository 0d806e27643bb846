/*
 * Static holders for app-wide state: the current country, a connectivity flag, the token details
 * and the culture. Only IsNotConnected is stored, and HasInternet is its negation. The CultureInfo
 * setter ignores a value equal to the current one. Otherwise it makes the new culture the default
 * culture and default UI culture for threads and copies CurrencyNegativePattern into it, so set
 * that pattern first. Setting null clears the field and leaves the thread defaults unchanged.
 */
using System;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.Support.Helpers
{
	public static class CountryHelper
    {
		public static CountryEnum CurrentCountry { get; set; }
    }

    public static class ConnectionHelper
    {
        public static bool HasInternet => !IsNotConnected;
        public static bool IsNotConnected { get; set; }
    }

    public static class TokenHelper
    {
		public static TokenDetails TokenDetails { get; set; }
    }

    public class CultureHelper
    {
        static System.Globalization.CultureInfo _culture;

        private CultureHelper() 
        {
        }

        public static int CurrencyNegativePattern { get; set; }

        public static System.Globalization.CultureInfo CultureInfo
        {
            get { return _culture; }

            set
            {
                if (_culture != null && _culture.Equals(value)) return;
                _culture = value;
                if (_culture != null)
                {
                    System.Globalization.CultureInfo.DefaultThreadCurrentCulture = _culture;
                    System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = _culture;
                    _culture.NumberFormat.CurrencyNegativePattern = CurrencyNegativePattern;
                }
            }
        }
    }
}
