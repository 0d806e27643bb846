/*
 * Values are explicit and have gaps (1, 3, 4, 6), so casting an int such as 2 yields an unnamed
 * value.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum TaxLocationEnum : int
    {
        BritishColumbia = 1,
        Saskatchewan = 3,
        Manitoba = 4,
        Quebec = 6,
    }
}
