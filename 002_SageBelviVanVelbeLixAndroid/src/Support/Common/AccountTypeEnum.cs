/*
 * Four account kinds with implicit values 0 to 3 in declaration order.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum AccountTypeEnum
    {
        AccountsUser,
        AccountsExtraUser,
        BelviVanInvoicing,
        BelviVanStandard,
    }
}
