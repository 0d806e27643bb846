/*
 * Represents one payment against a sales invoice as an API object that syncs through the payments
 * endpoint nested under its invoice. The constructor asks the country extension factory for an
 * extension, and the payment date, ledger account, post body and sync filtering all go through it.
 * Bank and ledger accounts each have a generic JSON field and a UK field, "destination" and
 * "source"; BankAccount picks between them by the current country. Synced payments are filtered by
 * the extension, given this instance's invoice id, then saved.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments.Extensions;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments
{
    public class SalesInvoicePayment : APIObject
    {
        /// <summary>
        /// SalesInvoiceId is set before the extension is resolved with this instance; the
        /// parameterless constructor passes 0.
        /// </summary>
        public SalesInvoicePayment(int salesInvoiceId)
        {
            SalesInvoiceId = salesInvoiceId;
			
            var extensionCountryHelper = new ExtensionCountryHelper();
            Extension = (Extension)CountryExtensionFactory<SalesInvoicePayment, ExtensionCountryHelper>.GetExtension(this, extensionCountryHelper);
        }

        public SalesInvoicePayment() : this(0)
        {
        }

        [JsonProperty("id")]
        public int Id { get; set; }

        public int SalesInvoiceId { get; set; }

        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        public string AmountString
        {
            get
            {
                // Zero or negative amounts show as an empty string instead of a formatted currency
                // value.
                return Amount > 0 ? CultureUtilities.FormatCurrencyCulture(Amount) : string.Empty;
            }

            set
            {
                // Empty or unparsable input leaves itemValue at 0, so Amount becomes 0; parsing
                // accepts currency-style text in the app's culture.
                decimal itemValue = 0;
                if (!string.IsNullOrEmpty(value))
                {
                    decimal.TryParse(value, System.Globalization.NumberStyles.Currency, Sage.BelviVan.VelbeLix.Support.Helpers.CultureHelper.CultureInfo, out itemValue);
                }

                Amount = itemValue;

                if (itemValue <= 0)
                {
                    value = string.Empty;
                }
            }
        }

        [JsonProperty("date")]
        public string Date { get; set; }

        public DateTime PaymentDate
        {
            get
            {
                return Extension.PaymentDate;
            }
            set
            {
                // Setting stores a formatted string in Date; reading goes through the extension,
                // which parses Date back into a DateTime.
                Date = CultureUtilities.FormatCurrentDate(value);
            }
        }

        [JsonProperty("payment_method")]
        public PaymentMethods PaymentMethod { get; set; }

        [JsonProperty("bank_account")]
        public BankAccounts BankAccounts { get; set; }

        [JsonProperty("destination")]
        public BankAccounts BankAccountUk { get; set; }

        public BankAccounts BankAccount
        {
            get
            {
                // GB reads and writes the "destination" field; every other country uses the
                // "bank_account" field.
                return CountryHelper.CurrentCountry == Support.Common.CountryEnum.GB ? BankAccountUk : BankAccounts;
            }
            set
            {
                if (CountryHelper.CurrentCountry == Support.Common.CountryEnum.GB)
                {
                    BankAccountUk = value;
                }
                else
                {
                    BankAccounts = value;
                }
            }
        }

        [JsonProperty("ledger_account")]
        public LedgerAccount LedgerAccounts { get; set; }

        [JsonProperty("source")]
        public LedgerAccount LedgerAccountUk { get; set; }

        public LedgerAccount LedgerAccount
        {
            get
            {
                return Extension.LedgerAccount;
            }
            set
            {
                Extension.LedgerAccount = value;
            }
        }

        [JsonProperty("reference")]
        public string Reference { get; set; }

        [JsonProperty("voided")]
        public bool Voided { get; set; }

        public bool IsReadOnlyView { get; set; }

        [JsonProperty("cheque")]
        public bool IsCheque { get; set; }

        /// <summary>
        /// The "cheque" and "is_cheque" JSON keys both map onto the same IsCheque flag.
        /// </summary>
        [JsonProperty("is_cheque")]
        public bool IsChequeFR { get { return IsCheque; } set { IsCheque = value; } }

        protected Extension Extension { get; private set; }

        protected override bool SupportsDiffSync()
        {
            return true;
        }

        protected override string EntityAPIURL()
        {
            // For SalesInvoiceId 42 this yields "sales_invoices/42/payments".
            return string.Format("sales_invoices/{0}/payments", SalesInvoiceId);
        }

        protected override string SingleAPIURL()
        {
            return "payments";
        }

        protected override string PrimaryKey()
        {
            // Invariant culture keeps the key free of culture-specific number formatting.
            return Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            // syncList is cast to a list of SalesInvoicePayment, so it must be that list type or
            // the cast throws.
            var filteredSyncList = Extension.FilterSalesInvoicePaymentsList((IReadOnlyList<SalesInvoicePayment>)syncList);

            foreach (var salesInvoicePayment in filteredSyncList)
            {
                // Each kept payment is given this instance's SalesInvoiceId, the same id the
                // endpoint URL is built from, before the list is saved.
                salesInvoicePayment.SalesInvoiceId = SalesInvoiceId;
            }
            
            SalesInvoicePaymentDataAccess.SaveSalesInvoicePaymentDiffSync(filteredSyncList, serverLastResponseTime);

            return true;
        }

        public override int GetEntityId()
        {
            return 26;
        }

        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<SalesInvoicePayment>(this); }
        }

        protected override bool SaveToDatabase(APIObject apiObject)
        {
            SalesInvoicePaymentDataAccess.SaveSalesInvoicePayment((SalesInvoicePayment)apiObject);

            return true;
        }

        protected override string GetPostString()
        {
            return Extension.GetPostString();
        }
    }
}
