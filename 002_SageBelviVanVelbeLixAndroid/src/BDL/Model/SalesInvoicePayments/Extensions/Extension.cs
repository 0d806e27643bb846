/*
 * Base for sales invoice payment country extensions: an empty post string, the "services" entity
 * URL, bank and ledger account properties that read and write the model, a sync filter that
 * returns its input, and a PaymentDate parsed from the model's date text.
 */
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Sage.BelviVan.VelbeLix.Support.Managers;
using System;
using System.Collections.Generic;


namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments.Extensions
{
    public abstract class Extension : CountryExtension<SalesInvoicePayment>
    {
        protected Extension()
        {
        }

        public override string EntityAPIURL
        {
            get { return "services"; }
        }

        public override string GetPostString()
        {
            return string.Empty;
        }

        public virtual DateTime PaymentDate
        {
            get
            {
                // A date followed by a time after a space keeps only the text before the first
                // space, which is then parsed by the current locale.
                if (!string.IsNullOrEmpty(Model.Date))
                {
                    var date = Model.Date.Trim().Contains(" ")
                        ? Model.Date.Split(' ')[0]
                        : Model.Date;
                    return CultureUtilities.GetDateTimeByLocale(date);
                }

                // With no date set, today's date is formatted as yyyy-MM-dd with CultureHelper's
                // culture and parsed back through the same locale helper.
                return CultureUtilities.GetDateTimeByLocale(
                    (DateTime.Now.Date).ToString("yyyy-MM-dd", CultureHelper.CultureInfo));
            }
        }

        public virtual BankAccounts BankAccount
        {
            get { return Model.BankAccounts; }
            set { Model.BankAccounts = value; }
        }

        public virtual LedgerAccount LedgerAccount
        {
            get { return Model.LedgerAccounts; }
            set { Model.LedgerAccounts = value; }
        }

        public virtual IReadOnlyList<SalesInvoicePayment> FilterSalesInvoicePaymentsList(IReadOnlyList<SalesInvoicePayment> syncList)
        {
            // Returns the list unchanged; overrides may drop entries.
            return syncList;
        }
    }
}
