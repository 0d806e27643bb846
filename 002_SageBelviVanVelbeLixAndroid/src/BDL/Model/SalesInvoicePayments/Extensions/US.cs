/*
 * Builds the US post body for a sales invoice payment under the sales_invoice_payment prefix:
 * amount, bank account id, date, ledger account id, payment method id and reference, in that
 * order. Each referenced object that is null is replaced by a new empty instance, so its id pair
 * is still built without a null dereference.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments.Extensions
{
    public class US : Extension
    {
        public override string GetPostString()
        {
            var postStringBuilder = new PostStringBuilder<SalesInvoicePayment>("sales_invoice_payment", Model);
            var postStringBuilderBankAccount = new PostStringBuilder<BankAccounts>("sales_invoice_payment", Model.BankAccount ?? new BankAccounts());
            var postStringBuilderLedgerAccount = new PostStringBuilder<LedgerAccount>("sales_invoice_payment", Model.LedgerAccount ?? new LedgerAccount());
            var postStringBuilderPaymentMethod = new PostStringBuilder<PaymentMethods>("sales_invoice_payment", Model.PaymentMethod ?? new PaymentMethods());

            // The three ids are added under explicit key names passed to AddValue, not under the
            // name of their Id property.
            var formattedString = postStringBuilder
                .AddValue(x => x.Amount)
                .AddPairs(postStringBuilderBankAccount.AddValue(y => y.Id, "bank_account_id"))
                .Add(x => x.Date)
                .AddPairs(postStringBuilderLedgerAccount.AddValue(y => y.Id, "ledger_account_id"))
                .AddPairs(postStringBuilderPaymentMethod.AddValue(y => y.Id, "payment_method_id"))
                .Add(x => x.Reference)
                .ToString();

            return formattedString;
        }
    }
}
