/*
 * Builds the URL-encoded body used to post a sales invoice under US rules. After the base
 * calculation, Recalculate adds line totals, tax and discounts through
 * Helper.RecalculateHelperWithDiscount. Invoice-level fields are contact, dates, addresses, notes
 * and optional terms, with no carriage or tax rate fields. Line items are added by the inherited
 * LineItemPostString, which uses GetLineItemString as its callback. The IsDirty, IsNew and
 * IsDeleted flags on the invoice and its lines decide whether ids and _destroy flags are sent.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions
{
    /// <summary>
    /// Class that acts as an extension for the SalesInvoice model, enforcing US specific rules
    /// </summary>
    public class US : Extension
    {
        public override string GetPostString()
        {
            string result;
            // Only a dirty invoice sends sales_invoice[id], which takes slot {4], so later
            // placeholders differ by one between the two branches.
            if (!this.Model.IsDirty)
            {
                // {4} follows due_date directly because each line fragment begins with '&'. The
                // terms pair is included only when the terms are non-empty; when it is left out,
                // string.Format ignores the unused last argument.
                result = "sales_invoice[contact_id]={0}&sales_invoice[date]={1}&sales_invoice[delivery_address]={2}&sales_invoice[due_date]={3}{4}&sales_invoice[main_address]={5}&sales_invoice[notes]={6}" +
                    (string.IsNullOrEmpty(this.Model.TermsAndConditions) ? string.Empty : "&sales_invoice[terms_and_conditions]={7}");
                // contact_id uses the loaded Contact's Id when it is positive, otherwise
                // ContactId. DueDate is set to empty when null, like the addresses and notes.
                result = string.Format(
                    result,
                    (this.Model.Contact != null && this.Model.Contact.Id > 0) ? this.Model.Contact.Id : this.Model.ContactId,
                    Uri.EscapeDataString(this.Model.InvoiceDate),
                    Uri.EscapeDataString(this.Model.DeliveryAddress ?? string.Empty),
                    Uri.EscapeDataString(this.Model.DueDate ?? string.Empty),
                    LineItemPostString(this.Model.LineItems, GetLineItemString) ?? string.Empty,
                    Uri.EscapeDataString(this.Model.MainAddress ?? string.Empty),
                    Uri.EscapeDataString(this.Model.Notes ?? string.Empty),
                    Uri.EscapeDataString(this.Model.TermsAndConditions ?? string.Empty));
            }
            else
            {
                result = "sales_invoice[contact_id]={0}&sales_invoice[date]={1}&sales_invoice[delivery_address]={2}&sales_invoice[due_date]={3}&sales_invoice[id]={4}{5}&sales_invoice[main_address]={6}&sales_invoice[notes]={7}" +
                    (string.IsNullOrEmpty(this.Model.TermsAndConditions) ? string.Empty : "&sales_invoice[terms_and_conditions]={8}");
                result = string.Format(
                    result,
                    (this.Model.Contact != null && this.Model.Contact.Id > 0) ? this.Model.Contact.Id : this.Model.ContactId,
                    Uri.EscapeDataString(this.Model.InvoiceDate),
                    Uri.EscapeDataString(this.Model.DeliveryAddress ?? string.Empty),
                    Uri.EscapeDataString(this.Model.DueDate ?? string.Empty),
                    this.Model.Id,
                    LineItemPostString(this.Model.LineItems, GetLineItemString) ?? string.Empty,
                    Uri.EscapeDataString(this.Model.MainAddress ?? string.Empty),
                    Uri.EscapeDataString(this.Model.Notes ?? string.Empty),
                    Uri.EscapeDataString(this.Model.TermsAndConditions ?? string.Empty));
            }

            return result;
        }

        /// <summary>
        /// Recalculates the the US specific total net and tax values for US
        /// </summary>
        public override void Recalculate()
        {
            // calls the default calculation
            base.Recalculate();

            // calls the US specific implementation of recalculate
            Helper.RecalculateHelperWithDiscount(this.Model);
        }

        /// <summary>
        /// Collects key/value pairs in a fixed order and then renders all of them with the same
        /// indices[i] position, so adding a field needs only one more Add call.
        /// </summary>
        private static string GetLineItemString(LineItem itemDetail, string lineItemString, int[] indices, int i)
        {
            List<KeyValuePair<string, string>> LineItems = new List<KeyValuePair<string, string>>();

            // _destroy=1 is sent only for an existing item that was changed and then deleted; a
            // new item that is deleted gets no _destroy pair.
            if (itemDetail.IsDirty && !itemDetail.IsNew && itemDetail.IsDeleted)
            {
                LineItems.Add(new KeyValuePair<string, string>("_destroy", "1"));
            }

            LineItems.Add(new KeyValuePair<string, string>("currency_discount", itemDetail.Discount.ToString(CultureInfo.InvariantCulture)));
            LineItems.Add(new KeyValuePair<string, string>("currency_tax_amount", itemDetail.TaxAmount.ToString(CultureInfo.InvariantCulture)));
            LineItems.Add(new KeyValuePair<string, string>("description", itemDetail.Description));
            LineItems.Add(new KeyValuePair<string, string>("discount_percentage", itemDetail.DiscountPercentage.ToString(CultureInfo.InvariantCulture)));

            // Existing items that changed send their id; clean items and new items are sent
            // without one.
            if (itemDetail.IsDirty && !itemDetail.IsNew)
            {
                LineItems.Add(new KeyValuePair<string, string>("id", itemDetail.Id.ToString()));
            }

            LineItems.Add(new KeyValuePair<string, string>("ledger_account_id", itemDetail.LedgerAccountId.ToString()));
            LineItems.Add(new KeyValuePair<string, string>("quantity", itemDetail.Quantity.ToString(CultureInfo.InvariantCulture)));
            // Uses the TaxCode's Id when a TaxCode with an Id is set, and falls back to
            // GetTaxCodeId() otherwise.
            LineItems.Add(new KeyValuePair<string, string>("tax_rate_id", (itemDetail.TaxCode?.Id ?? itemDetail.GetTaxCodeId()).ToString()));
            LineItems.Add(new KeyValuePair<string, string>("unit_price", itemDetail.UnitPrice.ToString(CultureInfo.InvariantCulture)));


            // Each value is percent-escaped, and null values become empty. For example, at index 0
            // a description of A&B becomes
            // &sales_invoice[line_items_attributes][0][description]=A%26B.
            lineItemString += "&" + string.Join("&", LineItems.Select(x => string.Format("sales_invoice[line_items_attributes][{0}][{1}]={2}", indices[i], x.Key, Uri.EscapeDataString(x.Value ?? string.Empty))));

            return lineItemString;
        }
    }
}
