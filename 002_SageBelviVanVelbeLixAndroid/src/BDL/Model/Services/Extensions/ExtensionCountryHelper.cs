/*
 * Supplies ICountryExtensionHelper<Service> with one CountryExtension<Service> per property, each
 * constructed anew on every read, so two reads never return the same object.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model.Services.Extensions
{
    public class ExtensionCountryHelper : ICountryExtensionHelper<Service>
    {
        public ExtensionCountryHelper()
        {
        }

        /// <summary>
        /// Each getter constructs a new object rather than caching one; caching here would let
        /// state set on one returned extension show up in later reads.
        /// </summary>
        public CountryExtension<Service> USExtension
        {
            get
            {
                return new US();
            }
        }

        public CountryExtension<Service> CAExtension
        {
            get
            {
                return new CA();
            }
        }

        public CountryExtension<Service> FRExtension
        {
            get
            {
                return new FR();
            }
        }

        public CountryExtension<Service> DEExtension
        {
            get
            {
                return new DE();
            }
        }

        public CountryExtension<Service> ESExtension
        {
            get
            {
                return new ES();
            }
        }

        public CountryExtension<Service> GBExtension
        {
            get
            {
                return new GB();
            }
        }
    }
}
