/*
 * Builds the URL-encoded body used to post a sales invoice under GB rules, and recalculates the
 * invoice totals. The body holds invoice-level fields, including carriage and its tax code,
 * followed by one group of line_items_attributes fields for each line item. GetLineItemString
 * builds each group and is passed as a callback to the inherited LineItemPostString. The model's
 * IsDirty flag decides whether sales_invoice[id] is sent. Each line item's IsDirty, IsNew and
 * IsDeleted flags decide whether its id and a _destroy flag are sent. VAT line fields are zeroed
 * or blanked when AccountSettingsHelper.ShouldShowVatFields() returns false. Recalculate runs the
 * base calculation first, then Helper.RecalculateHelperWithoutDiscount sets carriage tax and adds
 * the totals of the non-deleted lines.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using System;
using System.Globalization;

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions
{
    /// <summary>
    /// Class that acts as an extension for the SalesInvoice model, enforcing GB specific rules
    /// tax rate = TaxType
    /// </summary>
    public class GB : Extension
    {
        /// <summary>
        /// Overriden method that converts a Sales Invoice to a evented string used when posting to the service
        /// Please see the Mobile API Spec for further explanation around the patterns used
        /// </summary>
        public override string GetPostString()
        {
            string result;
            // A model that is not dirty is posted without sales_invoice[id]. A dirty model carries
            // its Id in the {8} slot, which moves every later placeholder up by one, so each
            // template and its argument list must be edited together.
            if (!this.Model.IsDirty)
            {
                // {8} follows due_date with no separator because each line item fragment from
                // GetLineItemString starts with its own '&'. The terms_and_conditions pair is
                // added only when the terms text is non-empty. The twelfth argument is still
                // passed below, and string.Format ignores arguments that no placeholder uses.
                result = "sales_invoice[carriage]={0}&sales_invoice[carriage_tax_code_id]={1}&sales_invoice[carriage_tax_rate_percentage]={2}&sales_invoice[contact_id]={3}&sales_invoice[contact_name]={4}&sales_invoice[date]={5}&sales_invoice[delivery_address]={6}&sales_invoice[due_date]={7}{8}&sales_invoice[main_address]={9}&sales_invoice[notes]={10}" +
                (string.IsNullOrEmpty(this.Model.TermsAndConditions) ? string.Empty : "&sales_invoice[terms_and_conditions]={11}");
                // Numbers are formatted with the invariant culture, so decimals always use '.' as
                // the separator. When TaxRate or its Id is missing, the code sends the literal 5
                // as the carriage tax code and 0 as the percentage. contact_id uses the loaded
                // Contact's Id when it is positive and ContactId otherwise; for example, with
                // Contact null and ContactId 42 the body has contact_id=42 and an empty
                // contact_name. Null addresses and notes are sent as empty values.
                result = string.Format(
                    result,
                    Convert.ToString(this.Model.Carriage, CultureInfo.InvariantCulture),
                    this.Model.TaxRate != null && this.Model.TaxRate.Id.HasValue ? (object)this.Model.TaxRate.Id : "5",
                    (this.Model.TaxRate != null && !string.IsNullOrEmpty(this.Model.TaxRate.Percentage.ToString(CultureInfo.InvariantCulture))) ? Convert.ToString(this.Model.TaxRate.Percentage, CultureInfo.InvariantCulture) : "0",
                    (this.Model.Contact != null && this.Model.Contact.Id > 0) ? this.Model.Contact.Id : this.Model.ContactId,
                    this.Model.Contact != null ? Uri.EscapeDataString(this.Model.Contact.NameAndCompanyName) : string.Empty,
                    Uri.EscapeDataString(this.Model.InvoiceDate),
                    Uri.EscapeDataString(this.Model.DeliveryAddress ?? string.Empty),
                    Uri.EscapeDataString(this.Model.DueDate),
                    LineItemPostString(this.Model.LineItems, GetLineItemString) ?? string.Empty,
                    Uri.EscapeDataString(this.Model.MainAddress ?? string.Empty),
                    Uri.EscapeDataString(this.Model.Notes ?? string.Empty),
                    Uri.EscapeDataString(this.Model.TermsAndConditions ?? string.Empty));
            }
            else
            {
                // Same template as the clean branch, with sales_invoice[id] inserted as {8}, so
                // line items, main address, notes and terms move to {9} through {12}.
                result = "sales_invoice[carriage]={0}&sales_invoice[carriage_tax_code_id]={1}&sales_invoice[carriage_tax_rate_percentage]={2}&sales_invoice[contact_id]={3}&sales_invoice[contact_name]={4}&sales_invoice[date]={5}&sales_invoice[delivery_address]={6}&sales_invoice[due_date]={7}&sales_invoice[id]={8}{9}&sales_invoice[main_address]={10}&sales_invoice[notes]={11}" +
                (string.IsNullOrEmpty(this.Model.TermsAndConditions) ? string.Empty : "&sales_invoice[terms_and_conditions]={12}");
                // Arguments match the clean branch, except that Model.Id is added in position 8 to
                // line up with the template.
                result = string.Format(
                    result,
                    Convert.ToString(this.Model.Carriage, CultureInfo.InvariantCulture),
                    this.Model.TaxRate != null && this.Model.TaxRate.Id.HasValue ? (object)this.Model.TaxRate.Id : "5",
                    this.Model.TaxRate != null ? Convert.ToString(this.Model.TaxRate.Percentage, CultureInfo.InvariantCulture) : "0",
                    (this.Model.Contact != null && this.Model.Contact.Id > 0) ? this.Model.Contact.Id : this.Model.ContactId,
                    this.Model.Contact != null ? Uri.EscapeDataString(this.Model.Contact.NameAndCompanyName) : string.Empty,
                    Uri.EscapeDataString(this.Model.InvoiceDate),
                    Uri.EscapeDataString(this.Model.DeliveryAddress ?? string.Empty),
                    Uri.EscapeDataString(this.Model.DueDate),
                    this.Model.Id,
                    LineItemPostString(this.Model.LineItems, GetLineItemString) ?? string.Empty,
                    Uri.EscapeDataString(this.Model.MainAddress ?? string.Empty),
                    Uri.EscapeDataString(this.Model.Notes ?? string.Empty),
                    Uri.EscapeDataString(this.Model.TermsAndConditions ?? string.Empty));
            }

            return result;
        }

        /// <summary>
        /// For GB the stored invoice number is returned unchanged, with no extra formatting.
        /// </summary>
        public override string FormatedSalesInvoiceNumber
        {
            get { return Model.InvoiceNumber; }
        }

        /// <summary>
        /// Recalculates the carriage for GB
        /// </summary>
        public override void Recalculate()
        {
            // calls the default calculation
            base.Recalculate();

            // calls the GB specific implementation of recalculate
            Helper.RecalculateHelperWithoutDiscount(this.Model);
        }

        /// <summary>
        /// Appends one line item's fields to the accumulated lineItemString and returns the result.
        /// indices[i] is used as the bracketed position, so all fields of one item share an index.
        /// Clean items and new dirty items are sent in the same shape, without an id. A dirty item
        /// that already exists also sends its id, plus a _destroy flag when it is deleted.
        /// </summary>
        private static string GetLineItemString(LineItem itemDetail, string lineItemString, int[] indices, int i)
        {
            // When this is false, tax_amount is sent as 0.0, tax_code_id as empty and
            // tax_rate_percentage as 0, whatever values the item holds.
            bool shouldShowVatFields = AccountSettingsHelper.ShouldShowVatFields();
            if (!itemDetail.IsDirty)
            {
                // unit_price_includes_tax is always sent as 0. A missing LedgerAccount or TaxCode,
                // or a TaxCode without an Id, gives an empty id value rather than an error.
                lineItemString += string.Format(
                    "&sales_invoice[line_items_attributes][{0}][description]={1}&sales_invoice[line_items_attributes][{0}][ledger_account_id]={2}&sales_invoice[line_items_attributes][{0}][net_amount]={3}&sales_invoice[line_items_attributes][{0}][quantity]={4}&sales_invoice[line_items_attributes][{0}][tax_amount]={5}&sales_invoice[line_items_attributes][{0}][tax_code_id]={6}&sales_invoice[line_items_attributes][{0}][tax_rate_percentage]={7}&sales_invoice[line_items_attributes][{0}][unit_price]={8}&sales_invoice[line_items_attributes][{0}][unit_price_includes_tax]={9}",
                    indices[i],
                    Uri.EscapeDataString(itemDetail.Description ?? string.Empty),
                    itemDetail.LedgerAccount != null ? (object)itemDetail.LedgerAccount.Id : string.Empty,
                    Convert.ToString(itemDetail.NetAmount, CultureInfo.InvariantCulture),
                    itemDetail.Quantity,
                    shouldShowVatFields ? Uri.EscapeDataString(Convert.ToString(itemDetail.TaxAmount, CultureInfo.InvariantCulture)) : "0.0",
                    shouldShowVatFields ? (itemDetail.TaxCode != null && itemDetail.TaxCode.Id.HasValue ? (object)itemDetail.TaxCode.Id : string.Empty) : string.Empty,
                    shouldShowVatFields ? (itemDetail.TaxCode != null ? Convert.ToString(itemDetail.TaxCode.Percentage, CultureInfo.InvariantCulture) : "0") : "0",
                    Convert.ToString(itemDetail.UnitPrice, CultureInfo.InvariantCulture),
                    0);
            }
            else if (!itemDetail.IsNew)
            {
                // The _destroy pair is put in front only for deleted items and takes the constant
                // 1 from {1}; for other items that argument is ignored. For example, a deleted
                // item at index 3 starts with
                // &sales_invoice[line_items_attributes][3][_destroy]=1, followed by its id and its
                // other fields.
                lineItemString += string.Format(
                    string.Empty + (itemDetail.IsDeleted ? "&sales_invoice[line_items_attributes][{0}][_destroy]={1}" : string.Empty) +
                    "&sales_invoice[line_items_attributes][{0}][description]={2}&sales_invoice[line_items_attributes][{0}][id]={3}&sales_invoice[line_items_attributes][{0}][ledger_account_id]={4}&sales_invoice[line_items_attributes][{0}][net_amount]={5}&sales_invoice[line_items_attributes][{0}][quantity]={6}&sales_invoice[line_items_attributes][{0}][tax_amount]={7}&sales_invoice[line_items_attributes][{0}][tax_code_id]={8}&sales_invoice[line_items_attributes][{0}][tax_rate_percentage]={9}&sales_invoice[line_items_attributes][{0}][unit_price]={10}&sales_invoice[line_items_attributes][{0}][unit_price_includes_tax]={11}",
                    indices[i],
                    1,
                    Uri.EscapeDataString(itemDetail.Description ?? string.Empty),
                    itemDetail.Id,
                    itemDetail.LedgerAccount != null ? (object)itemDetail.LedgerAccount.Id : string.Empty,
                    Convert.ToString(itemDetail.NetAmount, CultureInfo.InvariantCulture),
                    itemDetail.Quantity,
                    shouldShowVatFields ? Uri.EscapeDataString(Convert.ToString(itemDetail.TaxAmount, CultureInfo.InvariantCulture)) : "0.0",
                    shouldShowVatFields ? (itemDetail.TaxCode != null && itemDetail.TaxCode.Id.HasValue ? (object)itemDetail.TaxCode.Id : string.Empty) : string.Empty,
                    shouldShowVatFields ? (itemDetail.TaxCode != null ? Convert.ToString(itemDetail.TaxCode.Percentage, CultureInfo.InvariantCulture) : "0") : "0",
                    Convert.ToString(itemDetail.UnitPrice, CultureInfo.InvariantCulture),
                    0);
            }
            else
            {
                // New dirty items are sent in the same shape as clean ones, with no id or _destroy
                // pair.
                lineItemString += string.Format(
                    "&sales_invoice[line_items_attributes][{0}][description]={1}&sales_invoice[line_items_attributes][{0}][ledger_account_id]={2}&sales_invoice[line_items_attributes][{0}][net_amount]={3}&sales_invoice[line_items_attributes][{0}][quantity]={4}&sales_invoice[line_items_attributes][{0}][tax_amount]={5}&sales_invoice[line_items_attributes][{0}][tax_code_id]={6}&sales_invoice[line_items_attributes][{0}][tax_rate_percentage]={7}&sales_invoice[line_items_attributes][{0}][unit_price]={8}&sales_invoice[line_items_attributes][{0}][unit_price_includes_tax]={9}",
                    indices[i],
                    Uri.EscapeDataString(itemDetail.Description ?? string.Empty),
                    itemDetail.LedgerAccount != null ? (object)itemDetail.LedgerAccount.Id : string.Empty,
                    Convert.ToString(itemDetail.NetAmount, CultureInfo.InvariantCulture),
                    itemDetail.Quantity,
                    shouldShowVatFields ? Uri.EscapeDataString(Convert.ToString(itemDetail.TaxAmount, CultureInfo.InvariantCulture)) : "0.0",
                    shouldShowVatFields ? (itemDetail.TaxCode != null && itemDetail.TaxCode.Id.HasValue ? (object)itemDetail.TaxCode.Id : string.Empty) : string.Empty,
                    shouldShowVatFields ? (itemDetail.TaxCode != null ? Convert.ToString(itemDetail.TaxCode.Percentage, CultureInfo.InvariantCulture) : "0") : "0",
                    Convert.ToString(itemDetail.UnitPrice, CultureInfo.InvariantCulture),
                    0);
            }

            return lineItemString;
        }
    }
}
