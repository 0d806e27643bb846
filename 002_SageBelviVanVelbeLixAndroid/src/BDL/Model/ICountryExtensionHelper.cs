/*
 * Gives one CountryExtension per country (US, GB, CA, ES, FR, DE) for an APIObject type T.
 * CountryEnum's ZA and Unknown have no property here.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public interface ICountryExtensionHelper<T> where T: APIObject
    {
        CountryExtension<T> USExtension { get; }
        CountryExtension<T> GBExtension { get; }
        CountryExtension<T> CAExtension { get; }
        CountryExtension<T> ESExtension { get; }
        CountryExtension<T> FRExtension { get; }
        CountryExtension<T> DEExtension { get; }
    }
}
