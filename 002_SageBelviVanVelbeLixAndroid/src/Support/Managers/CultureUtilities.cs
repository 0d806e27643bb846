using System;
using System.Globalization;
using System.Linq;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.Support.Managers
{
    public static class CultureUtilities
    {
        public const int DIGITS_AFTER_DECIMAL_TAXRATE = 4;
        public const string UNIVERSAL_STANDARD_DATE_FORMAT = "yyyy-MM-dd";
        public const string SHORT_DATE_FORMAT = "d";

        #region Properties

        static string ShortYearShortDatePattern
        {
            get
            {
                // Shortens a four-digit year to two, e.g. "dd/MM/yyyy" becomes "dd/MM/yy".
                // Patterns without "yyyy" are unchanged.
                return CultureHelper.CultureInfo.DateTimeFormat.ShortDatePattern.Replace("yyyy", "yy");
            }
        }

        static string DateFormatForApi
        {
            get
            {
                // GB gets day-first dates; every other country, Unknown included, gets year-first
                // ISO dates.
                return CountryHelper.CurrentCountry == CountryEnum.GB ? "dd/MM/yyyy" : UNIVERSAL_STANDARD_DATE_FORMAT;
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Converts any no into its Currency format 
        /// </summary>
        /// <param name="amount">The Amount value which is to be converted.</param>
        /// <returns>Returns the current culture format of the amount. </returns>
        public static string FormatCurrencyCulture(this decimal amount)
        {
            // Uses the thread's current culture for the symbol and layout, not
            // CultureHelper.CultureInfo.
            return amount.ToString("c");
        }

        /// <summary>
        /// Formats the date in the format expected by the API
        /// </summary>
        public static string FormatCurrentDate(System.DateTime dateTime)
        {
            // The invariant culture keeps "/" literal. Under a culture with another date
            // separator, "/" in the pattern would be replaced.
            return dateTime.ToString(DateFormatForApi, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Function to get DateTime String into respective Local Culture
        /// </summary>
        /// <param name="dateTime">The DateTime value</param>
        /// <returns>DateTime into respective Local Culture</returns>
        public static DateTime GetDateTimeByLocale(this string dateTime)
        {
            return GetDateTime(dateTime);
        }

        /// <summary>
        /// Function to get DateTime String, to insert into the database after converting to respective LocalCulture
        /// </summary>
        /// <param name="dateTime">The DateTime value</param>
        /// <returns>DateTime String into database understandable format</returns>
        public static string GetDateTimeToInsertDB(string dateTime)
        {
            // Parses with the current culture and writes year-first, e.g. "31/12/2020" under en-GB
            // gives "2020-12-31".
            return GetDateTimeByLocale(dateTime).ToString(UNIVERSAL_STANDARD_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This function returns the date in FROM and TO format
        /// </summary>
        /// <param name="dateTime">The DateTime value</param>
        /// <returns>Date Time string</returns>
        public static string GetFormatedDateForFilter(DateTime dateTime)
        {
            return dateTime.ToString(ShortYearShortDatePattern);
        }

        public static string FormatCurrentDateForDisplay(this System.DateTime dateTime)
        {
            return dateTime.ToString(SHORT_DATE_FORMAT);
        }

        public static decimal FormatCustomDecimals(decimal decimalValue, int noOfDigits)
        {
            // Halves round away from zero, e.g. 2.345 to 2 digits gives 2.35 and -2.345 gives
            // -2.35. The default banker's rounding would give 2.34.
            return Math.Round(decimalValue, noOfDigits, MidpointRounding.AwayFromZero);
        }

        public static string GetFormattedCurrencyAmount(string inputText)
        {
            return string.Format("{0:C2}", GetFormattedQuantity(inputText));
        }

        public static string GetFormattedQuantity(this string inputText)
        {
            // Replaces every '.' with the culture's decimal separator, e.g. "1.5" becomes "1,5"
            // under a comma culture.
            return inputText.Replace(".", CultureHelper.CultureInfo.NumberFormat.NumberDecimalSeparator);
        }

        public static int NumberOfDigitsAfterDecimal(string value)
        {
            // remove the currency from the text and also the dot
            var currentCulture = CultureHelper.CultureInfo;
            var currencySymbol = currentCulture.NumberFormat.CurrencySymbol;
            var decimalSeparator = currentCulture.NumberFormat.NumberDecimalSeparator;

            // With the currency symbol removed, "£12.345" splits into "12" and "345".
            var decimalIndicator = value.Replace(currencySymbol, string.Empty).Split(new[] { decimalSeparator }, StringSplitOptions.None);

            // Exactly one separator is needed: "£12.345" gives 3, while text with no separator or
            // with several gives 0.
            return decimalIndicator.Length == 2 ? decimalIndicator[1].Trim().Length : 0;
        }

        public static bool IsLessThanOrEqualToTwoDigitAfterDecimal(this string value)
        {
            // Whole amounts have zero digits after the separator and pass.
            return NumberOfDigitsAfterDecimal(value) <= 2;
        }

        public static DateTime GetDateTime(string dateTimeSt)
        {
            DateTime dt;

            // Text that fails to parse becomes DateTime.Now rather than an error. Parsing uses the
            // current culture.
            return DateTime.TryParse(dateTimeSt, out dt) ? dt : DateTime.Now;
        }

        public static string GetDateTimeString(DateTime dateTime)
        {
            // "G" gives the culture's short date followed by its long time.
            return dateTime.ToString("G");
        }

        public static string GetCountryCodeFromCultureInfo()
        {
            var cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            // Throws ArgumentException when the current culture is neutral, since a neutral
            // culture names no region.
            RegionInfo regionInfo = new RegionInfo(cultureInfo.LCID);

            return regionInfo.TwoLetterISORegionName;
        }

        #endregion Methods
    }
}
