/*
 * Provides the default way to turn a Business into a form-encoded body, and the helper that maps
 * each supported country to its Business extension. Country subclasses inherit GetPostString or
 * override it, as US does.
 */
using System;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.Support.Managers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Businesses.Extensions
{
    public abstract class Extension : CountryExtension<Business>
    {
        protected Extension()
        {
        }

        /// <summary>
        /// Returns the same "business" path that Business.EntityAPIURL uses.
        /// </summary>
        public override string EntityAPIURL
        {
            get { return "business"; }
        }

        /// <summary>
        /// Ten fields go out in a fixed alphabetical order; a null field becomes an empty value and
        /// every value is percent-escaped, so a City of "St Ives" is sent as
        /// business[city]=St%20Ives.
        /// </summary>
        public override string GetPostString()
        {
            var format = "business[city]={0}";
            format += "&business[contact_mail]={1}";
            format += "&business[county]={2}";
            format += "&business[mobile]={3}";
            format += "&business[name]={4}";
            format += "&business[postcode]={5}";
            format += "&business[street_1]={6}";
            format += "&business[street_2]={7}";
            format += "&business[telephone]={8}";
            format += "&business[website]={9}";
            // The placeholder numbers must stay in step with the argument order below, or values
            // land under the wrong keys.
            format = string.Format(format,
                                    Uri.EscapeDataString(Model.City ?? string.Empty),
                                    Uri.EscapeDataString(Model.SettingsContactEmail ?? string.Empty),
                                    Uri.EscapeDataString(Model.County ?? string.Empty),
                                    Uri.EscapeDataString(Model.Mobile ?? string.Empty),
                                    Uri.EscapeDataString(Model.Name ?? string.Empty),
                                    Uri.EscapeDataString(Model.PostCode ?? string.Empty),
                                    Uri.EscapeDataString(Model.Street1 ?? string.Empty),
                                    Uri.EscapeDataString(Model.Street2 ?? string.Empty),
                                    Uri.EscapeDataString(Model.Telephone ?? string.Empty),
                                    Uri.EscapeDataString(Model.Website ?? string.Empty));
            return format;
        }
    }

    public class ExtensionCountryHelper : ICountryExtensionHelper<Business>
    {
        public ExtensionCountryHelper()
        {
        }

        #region ICountryExtensionHelper Members

        /// <summary>
        /// Each getter builds a new instance, so two reads give two separate extension objects.
        /// </summary>
        public CountryExtension<Business> USExtension
        {
            get { return new US(); }
        }

		public CountryExtension<Business> CAExtension
		{
			get { return new CA (); }
		}


		public CountryExtension<Business> FRExtension
		{
			get { return new FR(); }
		}

		public CountryExtension<Business> DEExtension
		{
			get { return new DE (); }
		}

		public CountryExtension<Business> ESExtension
		{
			get { return new ES (); }
		}

		public CountryExtension<Business> GBExtension
		{
			get { return new GB (); }
		}

        #endregion

    }
}
