/*
 * Values are implicit, GB=0 through Unknown=7, so reordering the members renumbers them.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum CountryEnum : int
    {
        GB,
        US,
        CA,
        DE,
        ES,
        FR,
        ZA,
        Unknown,
    }
}
