/*
 * Canada payment extension that builds the post body for a sales invoice payment.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;


namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments.Extensions
{
    public class CA : Extension
    {
        public CA()
        {
        }

        public override string GetPostString()
        {
            var dataBuilder = new PostStringBuilder<SalesInvoicePayment>(WebAPIConstants.SalesInvoicePayment, Model);

            // A missing bank account or payment method is replaced by a new empty object, so each
            // builder still has a model to read the Id from.
            var bankDataBuillder = new PostStringBuilder<BankAccounts>(WebAPIConstants.SalesInvoicePayment,
                Model.BankAccount ?? new BankAccounts());

            var paymemtMethodsBuilder = new PostStringBuilder<PaymentMethods>(WebAPIConstants.SalesInvoicePayment,
                Model.PaymentMethod ?? new PaymentMethods());

            // Order is amount, bank account id, date, payment method id, reference; the two ids
            // come from the secondary builders through AddPairs.
            var dataString =
                dataBuilder.AddValue(x => x.Amount, null)
                    .AddPairs(bankDataBuillder.AddValue(y => y.Id, WebAPIConstants.BankAccountId))
                    .Add(x => x.Date)
                    .AddPairs(paymemtMethodsBuilder.AddValue(y => y.Id, WebAPIConstants.PaymentMethodId))
                    .Add(x => x.Reference)
                    .ToString();

            return dataString;
        }
    }
}
