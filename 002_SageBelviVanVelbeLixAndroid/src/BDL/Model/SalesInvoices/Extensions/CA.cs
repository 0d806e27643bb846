/*
 * Supplies the CA behaviour for sales invoices. It builds the form-encoded post body with nested
 * line item attributes and recalculates totals with two separate tax amounts. GetPostString picks
 * one of two header templates by the invoice's IsDirty flag, and only the dirty one carries the
 * invoice id. Each line item goes to GetLineItemString through LineItemPostString, which supplies
 * the index used in the line item keys. Text is escaped with Uri.EscapeDataString, and amounts are
 * written in invariant culture so the decimal separator is always a dot.
 */
using System;
using System.Globalization;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions
{
    public class CA : Extension
    {
        public override string GetPostString()
        {
            var postString = string.Empty;
            // When IsDirty is false the invoice id is not sent; when it is true, the id is sent as
            // sales_invoice[id].
            if (!Model.IsDirty)
            {
                // The terms pair is appended only when TermsAndConditions is non-empty. The terms
                // argument is still passed, and string.Format ignores arguments that no
                // placeholder uses.
                postString = "sales_invoice[contact_id]={0}&sales_invoice[date]={1}&sales_invoice[delivery_address]={2}&sales_invoice[due_date]={3}{4}&sales_invoice[main_address]={5}&sales_invoice[notes]={6}&sales_invoice[reference]={7}&sales_invoice[tax_profile_id]={8}"
                            + (string.IsNullOrEmpty(Model.TermsAndConditions) ? string.Empty : "&sales_invoice[terms_and_conditions]={9}");
                postString = string.Format(
                        postString,
                        Model.Contact != null && Model.Contact.Id > 0 ? (int?)Model.Contact.Id : Model.ContactId,
                        Uri.EscapeDataString(Model.InvoiceDate),
                        Uri.EscapeDataString(Model.DeliveryAddress ?? string.Empty),
                        Uri.EscapeDataString(Model.DueDate ?? string.Empty),
                        LineItemPostString(Model.LineItems, GetLineItemString) ?? string.Empty,
                        Uri.EscapeDataString(Model.MainAddress ?? string.Empty),
                        Uri.EscapeDataString(Model.Notes ?? string.Empty),
                        Uri.EscapeDataString(Model.Reference ?? string.Empty),
                        Model.TaxProfile != null && Model.TaxProfile.Id != 0 ? (object)Model.TaxProfile.Id : string.Empty,
                        Uri.EscapeDataString(Model.TermsAndConditions ?? string.Empty));
            }
            else
            {
                // Same fields as the other branch, with sales_invoice[id] inserted as {4}. This
                // shifts every later placeholder up by one, so the argument order below must match
                // it exactly.
                postString = "sales_invoice[contact_id]={0}&sales_invoice[date]={1}&sales_invoice[delivery_address]={2}&sales_invoice[due_date]={3}&sales_invoice[id]={4}{5}&sales_invoice[main_address]={6}&sales_invoice[notes]={7}&sales_invoice[reference]={8}&sales_invoice[tax_profile_id]={9}"
                            + (string.IsNullOrEmpty(Model.TermsAndConditions) ? string.Empty : "&sales_invoice[terms_and_conditions]={10}");
                postString = string.Format(
                        postString,
                        Model.Contact != null && Model.Contact.Id > 0 ? (int?)Model.Contact.Id : Model.ContactId,
                        Uri.EscapeDataString(Model.InvoiceDate),
                        Uri.EscapeDataString(Model.DeliveryAddress ?? string.Empty),
                        Uri.EscapeDataString(Model.DueDate ?? string.Empty),
                        Model.Id,
                        LineItemPostString(Model.LineItems, GetLineItemString) ?? string.Empty,
                        Uri.EscapeDataString(Model.MainAddress ?? string.Empty),
                        Uri.EscapeDataString(Model.Notes ?? string.Empty),
                        Uri.EscapeDataString(Model.Reference ?? string.Empty),
                        Model.TaxProfile != null && Model.TaxProfile.Id != 0 ? (object)Model.TaxProfile.Id : string.Empty,
                        Uri.EscapeDataString(Model.TermsAndConditions ?? string.Empty));
            }

            return postString;
        }

        public override void Recalculate()
        {
            // The base recalculation runs first. The loop then adds each non-deleted line's total
            // onto TotalNet and rebuilds both tax amounts from zero.
            base.Recalculate();

            Model.TaxAmount1 = 0;
            Model.TaxAmount2 = 0;
            foreach (var itemDetail in Model.LineItems.Where(x => !x.IsDeleted))
            {
                Model.TotalNet += itemDetail.Total();
                Model.TaxAmount1 = Model.TaxAmount1.Value + itemDetail.TaxAmount1;
                Model.TaxAmount2 = Model.TaxAmount2.Value + itemDetail.TaxAmount2;
                // TotalTax is reassigned on each pass, so after the loop it is the sum of both tax
                // amounts. For example, lines with tax amounts 2 and 1, then 3 and 0, give
                // TaxAmount1 5, TaxAmount2 1 and TotalTax 6. With no non-deleted lines, TotalTax
                // keeps its earlier value.
                Model.TotalTax = Model.TaxAmount1.Value + Model.TaxAmount2.Value;
            }
        }

        /// <summary>
        /// Appends one line item's key-value pairs to lineItemString and returns the result;
        /// indices[i] is the number used in the line_items_attributes keys. A dirty item that is
        /// not new also sends its id, and when deleted it sends _destroy=1. Items that are not
        /// dirty and dirty new items use the same field list without an id.
        /// </summary>
        private static string GetLineItemString(LineItem itemDetail, string lineItemString, int[] indices, int i)
        {
            if (!itemDetail.IsDirty)
            {
                var lineItemFormat =
                    "&sales_invoice[line_items_attributes][{0}][description]={1}" +
                    "&sales_invoice[line_items_attributes][{0}][discount_percentage]={2}" +
                    "&sales_invoice[line_items_attributes][{0}][ledger_account_id]={3}" +
                    "&sales_invoice[line_items_attributes][{0}][product_code]={4}" +
                    "&sales_invoice[line_items_attributes][{0}][quantity]={5}" +
                    "&sales_invoice[line_items_attributes][{0}][tax_amount1]={6}" +
                    "&sales_invoice[line_items_attributes][{0}][tax_amount2]={7}" +
                    "&sales_invoice[line_items_attributes][{0}][tax_code_id]={8}" +
                    "&sales_invoice[line_items_attributes][{0}][unit_price]={9}";

                lineItemString += string.Format(
                    lineItemFormat,
                        (object)indices[i],
                        Uri.EscapeDataString(itemDetail.Description ?? string.Empty),
                        itemDetail.DiscountPercentage, //discount_percentage
                        itemDetail.LedgerAccountId, //ledger_account_id
                        Uri.EscapeDataString(itemDetail.ProductCode ?? string.Empty), //product_code
                        Uri.EscapeDataString(Convert.ToString(itemDetail.Quantity, CultureInfo.InvariantCulture)), //quantity
                        Uri.EscapeDataString(Convert.ToString(itemDetail.TaxAmount1, CultureInfo.InvariantCulture)), //tax_amount1
                        Uri.EscapeDataString(Convert.ToString(itemDetail.TaxAmount2, CultureInfo.InvariantCulture)), //tax_amount2
                        itemDetail.TaxCodeId.HasValue && itemDetail.TaxCodeId != 0 ? itemDetail.TaxCodeId : (object)string.Empty, //tax_code_id
                        Uri.EscapeDataString(Convert.ToString(itemDetail.UnitPrice, CultureInfo.InvariantCulture))); //unit_price
            }
            else if (!itemDetail.IsNew)
            {
                // The _destroy pair with placeholder {1} is present only for deleted items. The
                // constant 1 is always passed and is simply unused when that pair is absent.
                var lineItemFormat =
                    string.Empty +
                    (itemDetail.IsDeleted ? "&sales_invoice[line_items_attributes][{0}][_destroy]={1}" : string.Empty) +
                    "&sales_invoice[line_items_attributes][{0}][description]={2}" +
                    "&sales_invoice[line_items_attributes][{0}][discount_percentage]={3}" +
                    "&sales_invoice[line_items_attributes][{0}][id]={4}" +
                    "&sales_invoice[line_items_attributes][{0}][ledger_account_id]={5}" +
                    "&sales_invoice[line_items_attributes][{0}][product_code]={6}" +
                    "&sales_invoice[line_items_attributes][{0}][quantity]={7}" +
                    "&sales_invoice[line_items_attributes][{0}][tax_amount1]={8}" +
                    "&sales_invoice[line_items_attributes][{0}][tax_amount2]={9}" +
                    "&sales_invoice[line_items_attributes][{0}][tax_code_id]={10}" +
                    "&sales_invoice[line_items_attributes][{0}][unit_price]={11}";

                lineItemString += string.Format(
                    lineItemFormat,
                    (object)indices[i],
                    1,
                    Uri.EscapeDataString(itemDetail.Description ?? string.Empty),
                    itemDetail.DiscountPercentage, //discount_percentage
                    itemDetail.Id,
                    itemDetail.LedgerAccountId, //ledger_account_id
                    Uri.EscapeDataString(itemDetail.ProductCode ?? string.Empty), //product_code
                    Uri.EscapeDataString(Convert.ToString(itemDetail.Quantity, CultureInfo.InvariantCulture)), //quantity
                    Uri.EscapeDataString(Convert.ToString(itemDetail.TaxAmount1, CultureInfo.InvariantCulture)), //tax_amount1
                    Uri.EscapeDataString(Convert.ToString(itemDetail.TaxAmount2, CultureInfo.InvariantCulture)), //tax_amount2
                    itemDetail.TaxCodeId.HasValue && itemDetail.TaxCodeId != 0 ? itemDetail.TaxCodeId : (object)string.Empty, //tax_code_id
                    Uri.EscapeDataString(Convert.ToString(itemDetail.UnitPrice, CultureInfo.InvariantCulture))); //unit_price
            }
            else
            {
                var lineItemFormat =
                    "&sales_invoice[line_items_attributes][{0}][description]={1}" +
                    "&sales_invoice[line_items_attributes][{0}][discount_percentage]={2}" +
                    "&sales_invoice[line_items_attributes][{0}][ledger_account_id]={3}" +
                    "&sales_invoice[line_items_attributes][{0}][product_code]={4}" +
                    "&sales_invoice[line_items_attributes][{0}][quantity]={5}" +
                    "&sales_invoice[line_items_attributes][{0}][tax_amount1]={6}" +
                    "&sales_invoice[line_items_attributes][{0}][tax_amount2]={7}" +
                    "&sales_invoice[line_items_attributes][{0}][tax_code_id]={8}" +
                    "&sales_invoice[line_items_attributes][{0}][unit_price]={9}";

                lineItemString += string.Format(
                    lineItemFormat,
                        (object)indices[i],
                        Uri.EscapeDataString(itemDetail.Description ?? string.Empty),
                        itemDetail.DiscountPercentage, //discount_percentage
                        itemDetail.LedgerAccountId, //ledger_account_id
                        Uri.EscapeDataString(itemDetail.ProductCode ?? string.Empty), //product_code
                        Uri.EscapeDataString(Convert.ToString(itemDetail.Quantity, CultureInfo.InvariantCulture)), //quantity
                        Uri.EscapeDataString(Convert.ToString(itemDetail.TaxAmount1, CultureInfo.InvariantCulture)), //tax_amount1
                        Uri.EscapeDataString(Convert.ToString(itemDetail.TaxAmount2, CultureInfo.InvariantCulture)), //tax_amount2
                        itemDetail.TaxCodeId.HasValue && itemDetail.TaxCodeId != 0 ? itemDetail.TaxCodeId : (object)string.Empty, //tax_code_id
                        Uri.EscapeDataString(Convert.ToString(itemDetail.UnitPrice, CultureInfo.InvariantCulture))); //unit_price
            }

            return lineItemString;
        }
    }
}
