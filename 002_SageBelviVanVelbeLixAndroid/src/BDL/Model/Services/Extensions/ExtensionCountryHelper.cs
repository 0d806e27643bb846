namespace Sage.BelviVan.VelbeLix.BDL.Model.Services.Extensions
{
    public class ExtensionCountryHelper : ICountryExtensionHelper<Service.Service>
    {
        public ExtensionCountryHelper()
        {
        }

        public CountryExtension<Service.Service> USExtension
        {
            get
            {
                return new US();
            }
        }

        public CountryExtension<Service.Service> CAExtension
        {
            get
            {
                return new CA();
            }
        }

        public CountryExtension<Service.Service> FRExtension
        {
            get
            {
                return new FR();
            }
        }

        public CountryExtension<Service.Service> DEExtension
        {
            get
            {
                return new DE();
            }
        }

        public CountryExtension<Service.Service> ESExtension
        {
            get
            {
                return new ES();
            }
        }

        public CountryExtension<Service.Service> GBExtension
        {
            get
            {
                return new GB();
            }
        }
    }
}
