/*
 * All is 1, so Product and Service take 2 and 3.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum ProductAndServiceEnum
    {
        All = 1,
        Product,
        Service,
    }
}
