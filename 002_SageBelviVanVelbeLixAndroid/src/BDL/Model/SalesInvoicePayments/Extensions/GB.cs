/*
 * Supplies the GB behaviour for sales invoice payments. It builds the form-encoded post body and
 * maps the generic ledger and bank account properties onto the UK-named fields. It also parses the
 * stored date string and drops voided payments before sync. The post body takes its destination id
 * from the ledger account of the payment's bank account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.Support.Managers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments.Extensions
{
    public class GB : Extension
    {
        public override string GetPostString()
        {
            var postStringBuilder = new PostStringBuilder<SalesInvoicePayment>("sales_invoice_payment", Model);
            // A missing bank account or ledger account is replaced by a new empty LedgerAccount,
            // so the chain below has an object to read an id from.
            var bankAccountpostStringBuilder = new PostStringBuilder<LedgerAccount>("sales_invoice_payment", Model.BankAccount?.LedgerAccount ?? new LedgerAccount());

            var formattedString = postStringBuilder
                .AddValue(x => x.Amount)
                .Add(x => x.Date)
                .AddPairs(bankAccountpostStringBuilder.AddValue(y => y.Id, "destination_id"))
                .Add(x => x.Reference)
                .ToString();

            return formattedString;
        }

        public override LedgerAccount LedgerAccount
        {
            get { return Model.LedgerAccountUk; }
            set { Model.LedgerAccountUk = value; }
        }

        public override BankAccounts BankAccount
        {
            get { return Model.BankAccountUk; }
            set { Model.BankAccountUk = value; }
        }

        public override DateTime PaymentDate
        {
            get
            {
                // With no stored date, today's date is formatted day/month/year and then parsed
                // back through the locale helper.
                if (string.IsNullOrEmpty(Model.Date))
                {
                    return CultureUtilities.GetDateTimeByLocale(DateTime.Now.Date.ToString("dd/MM/yyyy", Support.Helpers.CultureHelper.CultureInfo));
                }

                // A stored value with a date, a space and a time is cut to the part before the
                // first space, so only the date part is parsed.
                var dateString = Model.Date.Trim().Contains(" ") ? Model.Date.Split(' ')[0] : Model.Date;
                return CultureUtilities.GetDateTimeByLocale(dateString);
            }
        }

        public override IReadOnlyList<SalesInvoicePayment> FilterSalesInvoicePaymentsList(IReadOnlyList<SalesInvoicePayment> syncList)
        {
            // Voided payments are left out of the list that gets saved locally.
            return syncList.Where(p => !p.Voided).ToList();
        }
    }
}
