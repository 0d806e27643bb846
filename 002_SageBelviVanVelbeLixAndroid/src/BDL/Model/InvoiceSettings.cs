/*
 * Carries the company's invoice settings read from "invoice_settings": terms, default tax
 * percentage, invoice and corrective invoice numbering, the invoice creation allowance, customer
 * credit days and a default payment method. It is master data with diff sync off. The same path
 * serves list and single requests, and it uses the shared NonblockSyncStrategy instance.
 */
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using System;
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class InvoiceSettings : APIObject
    {
        [JsonProperty("$key")]
        public int Id { get; set; }

        [JsonProperty("terms_and_conditions")]
        public string TermsAndConditions { get; set; }

        [JsonProperty("default_w_tax_percentage")]
        public Decimal DefaultTaxPercentage { get; set; }

        [JsonProperty("sales_invoice_prefix")]
        public string SalesInvoicePrefix { get; set; }

        /// <summary>
        /// Next numbers are strings, so they are kept exactly as sent, and any arithmetic needs a
        /// parse first. The corrective invoice number below works the same way.
        /// </summary>
        [JsonProperty("sales_invoice_next_number")]
        public string SalesInvoiceNextNumber { get; set; }

        [JsonProperty("corrective_sales_invoice_prefix")]
        public string CorrectiveInvoicePrefix { get; set; }

        [JsonProperty("corrective_sales_invoice_next_number")]
        public string CorrectiveInvoiceNextNumber { get; set; }

        /// <summary>
        /// Nullable, so a missing or null value in the JSON stays null instead of becoming false.
        /// CustomerCreditDays behaves the same way, while InvoicesLeftToCreate becomes 0 when the
        /// key is absent.
        /// </summary>
        [JsonProperty("can_create_invoices")]
        public bool? CanCreateInvoices { get; set; }

        [JsonProperty("invoices_left_to_create")]
        public int InvoicesLeftToCreate { get; set; }

        [JsonProperty("customer_credit_days")]
        public int? CustomerCreditDays { get; set; }

        /// <summary>
        /// The default payment method is bound as a full nested PaymentMethods object.
        /// </summary>
        [JsonProperty("payment_method")]
        public PaymentMethods PaymentMethod { get; set; }

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return "invoice_settings";
        }

        protected override string SingleAPIURL()
        {
            return "invoice_settings";
        }

        public override int GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.InvoiceSettings;
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime lastSyncTime)
        {
            throw new NotImplementedException();
        }

        protected override ISyncStrategy SyncStrategy
        {
            get { return NonblockSyncStrategy.Instance; }
        }

        public override bool IsMasterData()
        {
            return true;
        }
    }
}
