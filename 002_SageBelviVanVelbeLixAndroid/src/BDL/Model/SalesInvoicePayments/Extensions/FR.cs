/*
 * France payment extension that builds the post body for a sales invoice payment.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;


namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments.Extensions
{
    public class FR : Extension
    {
        public FR()
        {
        }

        public override string GetPostString()
        {
            var dataBuilder = new PostStringBuilder<SalesInvoicePayment>(WebAPIConstants.SalesInvoicePayment, Model);

            var bankDataBuillder = new PostStringBuilder<BankAccounts>(WebAPIConstants.SalesInvoicePayment,
                Model.BankAccount ?? new BankAccounts());

            // Like Germany, but the French cheque flag follows the date and is added with
            // defaultIsEmpty false; no payment method id is sent.
            var dataString =
                dataBuilder.AddValue(x => x.Amount, null)
                    .AddPairs(bankDataBuillder.AddValue(y => y.Id, WebAPIConstants.BankAccountId))
                    .Add(x => x.Date)
                    .AddValue(x => x.IsChequeFR, null, defaultIsEmpty: false)
                    .Add(x => x.Reference)
                    .ToString();

            return dataString;
        }
    }
}
