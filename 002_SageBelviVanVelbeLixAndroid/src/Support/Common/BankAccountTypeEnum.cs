/*
 * Values are explicit, 0 to 3, so reordering the members does not renumber them.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum BankAccountTypeEnum
    {
        BankAccount = 0,
        CashPayment = 1,
        CreditCardPayment = 2,
        BankPayment =3,
    }
}
