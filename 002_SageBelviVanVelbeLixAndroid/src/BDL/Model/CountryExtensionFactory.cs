/*
 * Chooses a country-specific extension for a model from the helper, using the app's current
 * country, then binds it to the model and returns it. Expenditures calls this from its
 * constructor, so the extension is in place before any of its URL, posting or amount members run.
 */
using Vernacular;
using System.Linq.Expressions;
using System;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    /// <summary>
    /// Factory class to assist with getting country entension objects
    /// </summary>
    /// <typeparam name="T">The model type the extension is attached to</typeparam>
    /// <typeparam name="H">The helper that supplies the extension for each country</typeparam>
    public static class CountryExtensionFactory<T, H> 
        where T : APIObject
        where H : ICountryExtensionHelper<T>
    {
        public static CountryExtension<T> GetExtension(T model,  
            H countryHelper)
        {
            CountryExtension<T> retval = null;
            // Only the six countries listed have a branch. Any other value throws
            // NotImplementedException before Attach runs, so the caller gets no extension. The
            // helper must supply a non-null extension for the current country, because Attach is
            // called on whatever it returns.
            switch (Support.Helpers.CountryHelper.CurrentCountry)
            {
                case CountryEnum.US:
                    retval = countryHelper.USExtension;
                    break;
                case CountryEnum.CA:
                    retval = countryHelper.CAExtension;
                    break;
                case CountryEnum.FR:
                    retval = countryHelper.FRExtension;
                    break;
                case CountryEnum.ES:
                    retval = countryHelper.ESExtension;
                    break;
                case CountryEnum.DE:
                    retval = countryHelper.DEExtension;
                    break;
                case CountryEnum.GB:
                    retval = countryHelper.GBExtension;
                    break;
                default:
                    throw new NotImplementedException();
            }
            retval.Attach(model);
            return retval;
        }
    }
}
