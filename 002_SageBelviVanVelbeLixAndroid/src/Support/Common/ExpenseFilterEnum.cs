/*
 * All (10) and DateRange (100) share their values with BelviVanEnum's members of the same names.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum ExpenseFilterEnum
    {
        All = 10,
        DateRange = 100,
    }
}
