/*
 * Supplies the DE behaviour for sales invoices. A single post body template always sends the
 * invoice number as artefact_number and the contact name, and recalculation is delegated to a
 * helper that leaves out discounts. GetLineItemString writes each line with net amount, tax
 * amount, tax code, tax rate and unit price. When the account settings say VAT fields are hidden,
 * the VAT-related values are replaced by fixed values.
 */
using System;
using System.Globalization;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions
{
    public class DE : Extension
    {
        public override string GetPostString()
        {
            var postString = "sales_invoice[artefact_number]={0}"
                            + "&sales_invoice[contact_id]={1}"
                            + "&sales_invoice[contact_name]={2}"
                            + "&sales_invoice[date]={3}"
                            + "&sales_invoice[delivery_address]={4}"
                            + "&sales_invoice[due_date]={5}"
                            + "{6}"
                            + "&sales_invoice[main_address]={7}"
                            + "&sales_invoice[reference]={8}"
                            + "&sales_invoice[terms_and_conditions]={9}"; 
                       
            postString = string.Format(
                    postString,
                    Uri.EscapeDataString(Model.InvoiceNumber ?? string.Empty),
                    Model.Contact != null && Model.Contact.Id > 0 ? (int?)Model.Contact.Id : Model.ContactId,
                    Uri.EscapeDataString(Model.Contact != null ? Model.Contact.Name : string.Empty),
                    Uri.EscapeDataString(Model.InvoiceDate),
                    Uri.EscapeDataString(Model.DeliveryAddress ?? string.Empty),
                    Uri.EscapeDataString(Model.DueDate),
                    LineItemPostString(Model.LineItems, GetLineItemString) ?? string.Empty,
                    Uri.EscapeDataString(Model.MainAddress ?? string.Empty),
                    Uri.EscapeDataString(Model.Reference ?? string.Empty),
                    Uri.EscapeDataString(Model.TermsAndConditions ?? string.Empty));

            return postString;
        }

        public override void Recalculate()
        {
            base.Recalculate();

            // The base recalculation runs before the discount-free helper recalculates the model's
            // totals.
            Helper.RecalculateHelperWithoutDiscount(Model);
        }

        private static string GetLineItemString(LineItem itemDetail, string lineItemString, int[] indices, int i)
        {

            // The VAT setting is read again on each line item call, not once per invoice.
            var hasVatFields = AccountSettingsHelper.ShouldShowVatFields();
            var lineItemFormat =
                "&sales_invoice[line_items_attributes][{0}][description]={1}" +
                "&sales_invoice[line_items_attributes][{0}][ledger_account_id]={2}" +
                "&sales_invoice[line_items_attributes][{0}][net_amount]={3}" +
                "&sales_invoice[line_items_attributes][{0}][product_code]={4}" +
                "&sales_invoice[line_items_attributes][{0}][quantity]={5}" +
                "&sales_invoice[line_items_attributes][{0}][tax_amount]={6}" +
                "&sales_invoice[line_items_attributes][{0}][tax_code_id]={7}" +
                "&sales_invoice[line_items_attributes][{0}][tax_rate_percentage]={8}" +
                "&sales_invoice[line_items_attributes][{0}][unit_price]={9}" +
                "&sales_invoice[line_items_attributes][{0}][unit_price_includes_tax]={10}";

            lineItemString += string.Format(
                lineItemFormat,
                    (object)indices[i],
                    Uri.EscapeDataString(itemDetail.Description ?? string.Empty),
                    itemDetail.LedgerAccountId,
                    Uri.EscapeDataString(itemDetail.NetAmount.ToString(CultureInfo.InvariantCulture)),
                    Uri.EscapeDataString(itemDetail.ProductCode ?? string.Empty),
                    Uri.EscapeDataString(itemDetail.Quantity.ToString(CultureInfo.InvariantCulture)),
                    hasVatFields ? Uri.EscapeDataString(itemDetail.TaxAmount.ToString(CultureInfo.InvariantCulture)) : "0.0",
                    hasVatFields ? itemDetail.TaxCode != null && itemDetail.TaxCode.Id.HasValue ? itemDetail.TaxCode.Id : (object)string.Empty : (object)string.Empty,
                    hasVatFields ? itemDetail.TaxCode != null ? itemDetail.TaxCode.Percentage : 0 : 0,
                    Uri.EscapeDataString(itemDetail.UnitPrice.ToString(CultureInfo.InvariantCulture)),
                    0);

            return lineItemString;
        }
    }
}
