/*
 * Status is 1, so DateRange and ItemType follow implicitly as 2 and 3.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum FilterGroupEnum
    {
        // FORMAT:      RangeStart[01-99]
        Status = 01,
        DateRange,
        ItemType,
    }
}
