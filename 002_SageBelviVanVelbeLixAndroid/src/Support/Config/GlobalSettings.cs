/*
 * Holds application-wide configuration in one static instance. The static constructor fills that
 * instance from the GlobalSettings JSON resource through JsonConfigLoader on first use of the
 * type. Other code reads values from GlobalSettings.instance, such as the preference keys for
 * country and language, the supported languages and the BelviVanStandard service id.
 * GetServiceType builds localized labels for billing periods into ServiceTypes.
 */
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.Support.Common;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.Support.Config
{
    public class GlobalSettings
    {
        const string GLOBAL_SETTINGS_FILE = "GlobalSettings";

        public static GlobalSettings instance;

        #region Constructor

        static GlobalSettings()
        {
            instance = JsonConfigLoader.LoadObj<GlobalSettings>(GLOBAL_SETTINGS_FILE);
        }

        /// <summary>
        /// Private, so instances come only from inside the class, such as through the static
        /// constructor's loader; it sets starting values for five properties.
        /// </summary>
        private GlobalSettings()
        {
            ContactEmailRegEx = "^([a-zA-Z0-9])+([\\.a-zA-Z0-9_-])*@([a-zA-Z0-9_-])+(\\.[a-zA-Z0-9_-]+)+$";
            GoogleTrackingID = "UA-XXXXXXXX-X";
            // Not anchored, so it matches any text that contains five consecutive digits, such as
            // "12345" or "D-12345".
            ContactPostCode_DERegEx = "[0-9]{5}";
            AppVersion = "AppVersion";
            // Accepts any number of leading minus signs, at least one digit, and an optional dot
            // or comma followed by digits; "-12,50" and "7." match, and "1.2.3" does not.
            NumberValidationRegEx = "^[-]*[0-9]\\d*([,.][0-9]*)?$";
        }
        #endregion

        #region Properties

        public string ContactEmailRegEx { get; private set; }

        public string GoogleTrackingID { get; private set; }

        public string FacebookAppID { get; private set; }

        public string FacebookDisplayName { get; private set; }

        public string MatAdvertiserId { get; private set; }

        public string MatConversionKey { get; private set; }

        public string XamarinInsightId { get; private set; }

        public string ContactPostCode_DERegEx { get; private set; }

        public string NumberValidationRegEx { get; set; }

        public string CountryCodeLiteral { get; private set; }

        public string LanguageCodeLiteral { get; private set; }

        public string PinKey { get; private set; }

        public string ObjectDelete { get; private set; }

        public string ProfessionalFees { get; private set; }

        public double MaxValForNumericEntry { get; private set; }

        public double IdealTimeMinute { get; private set; }

        public string SageBaseUrlCore { get; private set; }

        public string SageBaseUrlAccount { get; private set; }

        public string ObjectUsed { get; private set; }

        public string ResponseBlankMessage { get; private set; }

        public string AppVersion { get; private set; }

        public string BelviVanStandard { get; private set; }

        public string DefaultLanguage { get; private set; }

        public string[] SupportedCountryCodes { get; private set; }

        /// <summary>
        /// DeviceLocaleUtilities flattens all the arrays into one list and looks up
        /// language-country strings built from the stored preferences.
        /// </summary>
        public Dictionary<string, string[]> SupportedLanguages { get; private set; }

        public string SageScope { get; private set; }

        public Dictionary<string, string> ServiceTypes { get; set; }

        public string ContactCreateEditExtensionData { get; private set; }

        public string ContactCreateEditCompareId { get; private set; }

        public string IsFormValidated { get; private set; }

        public string IsFormNotValidated { get; private set; }

        public string InitialTaxRateValue { get; private set; }

        public string SalesTaxPayable { get; private set; }

        public int MaxTaxProfileNameLength { get; private set; }

        public int MinDateTimeyear { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Replaces ServiceTypes with a new dictionary on each call, so the labels follow the
        /// Vernacular catalog in effect at that moment. "fixed rate" and "fixed_rate" share the
        /// FixedRate label, so either key spelling resolves.
        /// </summary>
        public void GetServiceType()
        {
            ServiceTypes = new Dictionary<string, string>
            {
                {
                    "annually",
                    Catalog.GetString("ServiceType_Annually")
                },
                {
                    "quarterly",
                    Catalog.GetString("ServiceType_Quarterly")
                },
                {
                    "daily",
                    Catalog.GetString("ServiceType_Daily")
                },
                {
                    "hourly",
                    Catalog.GetString("ServiceType_Hourly")
                },
                {
                    "weekly",
                    Catalog.GetString("ServiceType_Weekly")
                },
                {
                    "monthly",
                    Catalog.GetString("ServiceType_Monthly")
                },
                {
                    "fixed rate",
                    Catalog.GetString("ServiceType_FixedRate")
                },
                {
                    "fixed_rate",
                    Catalog.GetString("ServiceType_FixedRate")
                }
            };
        }
        #endregion Methods
    }
}
