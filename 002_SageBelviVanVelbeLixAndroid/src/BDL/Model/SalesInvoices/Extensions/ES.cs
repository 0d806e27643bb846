/*
 * Computes sales invoice totals and builds the form-encoded post body for the ES country variant.
 * Its total adds EquivalenceSurchargeAmount to the base net-plus-tax total and subtracts
 * IRPFAmount. Recalculate lets the base class reset the totals, then sums every non-deleted line
 * item into them and derives IRPFAmount from the net. Total and CurrencyTotal only read those
 * fields, so they are current only after Recalculate has run. GetPostString picks a layout without
 * or with the invoice id according to Model.IsDirty. It builds the line item part through the base
 * LineItemPostString, which passes the sorted index array and the growing string into
 * GetLineItemString once per item, in list order.
 */
using System;
using System.Globalization;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions
{
	/// <summary>
	///     ES extension
	/// </summary>
	public class ES : Extension
	{
		#region Properties

        // Total == Net + Tax + E/S - WH
        /// <summary>
        /// Gets the total of the sales invoice.
        /// 
        /// TotalNet + TotalTax + EquivalenceSurchargeAmount - IRPFAmount;
        /// 
        /// <seealso cref="IRPFAmount" />
        /// </summary>
        public override decimal Total
        {
            // Worked example: TotalNet 100, TotalTax 21, EquivalenceSurchargeAmount 5.2 and
            // IRPFAmount 15 give 100 + 21 + 5.2 - 15 = 111.2.
            get { return Model.TotalNet + Model.TotalTax + Model.EquivalenceSurchargeAmount - Model.IRPFAmount; }
        } // end property Total

        /// <summary>
        /// Gets the formated total of the sales invoice.
        /// 
        /// CultureUtilities.FormatCurrencyCulture(Model.TotalNet + Model.TotalTax + Model.EquivalenceSurchargeAmount - Model.IRPFAmount);
        /// 
        /// <see cref="Total"/>
        /// </summary>
        public override string CurrencyTotal
        {
            // The formula is repeated here rather than read from Total, so a change to Total's
            // formula must be copied here too; Trim strips leading and trailing whitespace from
            // the formatted currency text.
            get { return Support.Managers.CultureUtilities.FormatCurrencyCulture(Model.TotalNet + Model.TotalTax + Model.EquivalenceSurchargeAmount - Model.IRPFAmount).Trim(); }
        } // end property CurrencyTotal

        #endregion Properties

        #region Methods

		#region Public Methods

		public override string GetPostString()
		{
			string postString;

			// A model that is not dirty sends artefact_number_prefix and no id; the dirty branch
			// below drops the prefix and adds sales_invoice[id], which shifts its placeholder
			// numbers.
			if (Model.IsDirty == false)
			{
				// Optional segments drop their placeholder ({2}, {7} or {11}) but the argument is
				// still passed, and string.Format ignores unused arguments, so argument positions
				// must stay fixed. {8} takes the line item fragment, which already starts with "&"
				// for each item and is empty when there are no items.
				postString = "sales_invoice[artefact_number_prefix]={0}" +
				             "&sales_invoice[contact_id]={1}" +
				             (Model.IsCorrectiveInvoice 
								  ? "&sales_invoice[corrective_reason_id]={2}"
								  : string.Empty) +
							 "&sales_invoice[date]={3}" +
				             "&sales_invoice[delivery_address]={4}" +
				             "&sales_invoice[due_date]={5}" +
							 "&sales_invoice[e_s_invoice]={6}" +
				             (Model.IsCorrectiveInvoice
								  ? "&sales_invoice[is_corrective]={7}"
								  : string.Empty) +
				             "{8}" +
				             "&sales_invoice[main_address]={9}" +
				             "&sales_invoice[notes]={10}" +
				             (string.IsNullOrEmpty(Model.TermsAndConditions) 
								  ? string.Empty 
								  : "&sales_invoice[terms_and_conditions]={11}") + // sales_invoice[terms_and_conditions]
				             "&sales_invoice[w_tax_percentage]={12}";

				// The prefix is sent empty for corrective invoices. Contact.Id is used when
				// positive, otherwise ContactId, and a null ContactId formats as an empty value.
				// e_s_invoice is 1 only when the contact exists and IsEquivalenceBilledSurcharge
				// is true; a null contact or null flag gives 0. InvoiceDate has no null fallback,
				// so Uri.EscapeDataString throws if it is null. Invariant culture keeps a dot
				// separator, so 15.5 is sent as "15.5" and not as "15,5".
				postString = string.Format(postString,
				                           Uri.EscapeDataString(Model.IsCorrectiveInvoice ? String.Empty : Model.ArtefactNumberPrefix),
										   Model.Contact != null && Model.Contact.Id > 0 ? (Int32?)Model.Contact.Id : Model.ContactId,
				                           Model.CorrectionReason != null
                                                   ? Model.CorrectionReason.Id.ToString(CultureInfo.InvariantCulture)
                                                   : String.Empty,
				                           Uri.EscapeDataString(Model.InvoiceDate),
				                           Uri.EscapeDataString(Model.DeliveryAddress ?? String.Empty),
				                           Uri.EscapeDataString(Model.DueDate ?? String.Empty),
				                           Model.Contact != null && Model.Contact.IsEquivalenceBilledSurcharge.HasValue && Model.Contact.IsEquivalenceBilledSurcharge.Value
				                               ? 1
				                               : 0,
				                           Model.IsCorrectiveInvoice
				                               ? 1
				                               : 0,
				                           LineItemPostString(Model.LineItems, GetLineItemString) ?? String.Empty,
										   Uri.EscapeDataString(Model.MainAddress ?? String.Empty),
				                           Uri.EscapeDataString(Model.Notes ?? String.Empty),
				                           Uri.EscapeDataString(Model.TermsAndConditions ?? String.Empty),
				                           Model.IRPFPercentage.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				// Same keys in the same alphabetical order as the other branch, without the prefix
				// and with sales_invoice[id] at {6}.
				postString = "sales_invoice[contact_id]={0}" +
				             (Model.IsCorrectiveInvoice
								  ? "&sales_invoice[corrective_reason_id]={1}"
								  : string.Empty) +
				             "&sales_invoice[date]={2}" +
				             "&sales_invoice[delivery_address]={3}" +
				             "&sales_invoice[due_date]={4}" +
				             "&sales_invoice[e_s_invoice]={5}" +
				             "&sales_invoice[id]={6}" +
				             (Model.IsCorrectiveInvoice ? "&sales_invoice[is_corrective]={7}" : string.Empty) +
				             "{8}" +
				             "&sales_invoice[main_address]={9}" +
				             "&sales_invoice[notes]={10}" +
							 (string.IsNullOrEmpty(Model.TermsAndConditions)
								  ? string.Empty
								  : "&sales_invoice[terms_and_conditions]={11}") +
				             "&sales_invoice[w_tax_percentage]={12}";

			
				// Arguments match the other branch one for one, except that the prefix is gone and
				// Model.Id is inserted at position 6; the two lists must be edited together.
				postString = string.Format(postString,
										   Model.Contact != null && Model.Contact.Id > 0 ? (Int32?)Model.Contact.Id : Model.ContactId,
				                           Model.CorrectionReason != null
                                                   ? Model.CorrectionReason.Id.ToString(CultureInfo.InvariantCulture)
                                                   : String.Empty,
				                           Uri.EscapeDataString(Model.InvoiceDate),
				                           Uri.EscapeDataString(Model.DeliveryAddress ?? String.Empty),
				                           Uri.EscapeDataString(Model.DueDate ?? String.Empty),
				                           Model.Contact != null && Model.Contact.IsEquivalenceBilledSurcharge.HasValue && Model.Contact.IsEquivalenceBilledSurcharge.Value ? 1 : 0,
				                           Model.Id,
				                           Model.IsCorrectiveInvoice
				                               ? 1
				                               : 0,
				                           LineItemPostString(Model.LineItems, GetLineItemString) ?? String.Empty,
				                           Uri.EscapeDataString(Model.MainAddress ?? String.Empty),
				                           Uri.EscapeDataString(Model.Notes ?? String.Empty),
				                           Uri.EscapeDataString(Model.TermsAndConditions ?? String.Empty),
				                           Model.IRPFPercentage.ToString(CultureInfo.InvariantCulture));
			}

			return postString;
		} // end method GetPostString

        /// <summary>
        /// Recalculates the total values of the sales invoice.
        /// </summary>
        /// <seealso cref="Total" />
        /// <seealso cref="CurrencyTotal" />
        /// 
        /// <seealso cref="Model.TotalNet" />
        /// <seealso cref="Model.TotalTax" />
        /// <seealso cref="Model.EquivalenceSurchargeAmount" />
        /// <seealso cref="Model.TotalDiscount" />
        /// <seealso cref="Model.IRPFAmount" />
        public override void Recalculate()
        {
            // The base call sets TotalNet to Carriage and zeroes TotalTax,
            // EquivalenceSurchargeAmount and TotalDiscount; without it, each call would add the
            // line amounts on top of the previous totals. TotalDiscount is left at that zero here.
            base.Recalculate();

            // Deleted lines are excluded from the totals, but GetLineItemString still posts them,
            // with _destroy when they are dirty and not new.
            foreach (LineItem lineItem in Model.LineItems.Where(x => x.IsDeleted == false))
            {
                // Net per line is the line's Total() minus its Discount; for example, Total() 50
                // and Discount 5 add 45 to TotalNet.
                decimal net = lineItem.Total() - lineItem.Discount;
                Model.TotalNet += net;
                Model.TotalTax += lineItem.TaxAmount;
                Model.EquivalenceSurchargeAmount += lineItem.SurchargeAmount;
            }

            // IRPFAmount is taken on the whole TotalNet, carriage included, and is not rounded;
            // for example, TotalNet 200 at 15 percent gives 30.
            Model.IRPFAmount = Model.TotalNet * Model.IRPFPercentage / 100;
        } // end method Recalculate

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Appends one line item's fields to lineItemString, keyed by indices[i], and returns the
		/// longer string. A line that is not dirty and a line that is dirty and new get the same
		/// ten fields. A dirty line that is not new also gets its id, and _destroy when it is
		/// deleted.
		/// </summary>
		private static string GetLineItemString(LineItem itemDetail, string lineItemString, int[] indices, int i)
		{
			if (itemDetail.IsDirty == false)
			{
				// A null TaxCode sends empty e_s_percentage, tax_rate_id and tax_rate_percentage.
				// TaxCode.Id is boxed so that it and the empty string fit one conditional.
				lineItemString += string.Format(
					"&sales_invoice[line_items_attributes][{0}][description]={1}" +
					"&sales_invoice[line_items_attributes][{0}][discount_percentage]={2}" +
					"&sales_invoice[line_items_attributes][{0}][e_s_amount]={3}" +
					"&sales_invoice[line_items_attributes][{0}][e_s_percentage]={4}" +
					"&sales_invoice[line_items_attributes][{0}][product_code]={5}" +
					"&sales_invoice[line_items_attributes][{0}][quantity]={6}" +
					"&sales_invoice[line_items_attributes][{0}][tax_amount]={7}" +
					"&sales_invoice[line_items_attributes][{0}][tax_rate_id]={8}" +
					"&sales_invoice[line_items_attributes][{0}][tax_rate_percentage]={9}" +
					"&sales_invoice[line_items_attributes][{0}][unit_price]={10}",
					indices[i],
					Uri.EscapeDataString(itemDetail.Description ?? String.Empty),
					itemDetail.DiscountPercentage.ToString(CultureInfo.InvariantCulture),
					itemDetail.SurchargeAmount.ToString(CultureInfo.InvariantCulture),
					itemDetail.TaxCode != null
						? itemDetail.TaxCode.ESPercentage.ToString(CultureInfo.InvariantCulture)
						: String.Empty,
					Uri.EscapeDataString(itemDetail.ProductCode ?? String.Empty),
					itemDetail.Quantity.ToString(CultureInfo.InvariantCulture),
					itemDetail.TaxAmount.ToString(CultureInfo.InvariantCulture),
					itemDetail.TaxCode != null && itemDetail.TaxCode.Id.HasValue ? (object)itemDetail.TaxCode.Id : string.Empty,
					itemDetail.TaxCode != null
						? itemDetail.TaxCode.Percentage.ToString(CultureInfo.InvariantCulture)
						: String.Empty,
					itemDetail.UnitPrice.ToString(CultureInfo.InvariantCulture));
			}
			else if (itemDetail.IsNew == false)
			{
				// When the line is not deleted, the _destroy segment is omitted and the fixed
				// argument 1 at {1} goes unused; the id at {6} is what ties the post to the
				// existing line.
				lineItemString += string.Format(string.Empty +
				                  (itemDetail.IsDeleted
					                  ? "&sales_invoice[line_items_attributes][{0}][_destroy]={1}"
					                  : string.Empty) +
				                  "&sales_invoice[line_items_attributes][{0}][description]={2}" +
				                  "&sales_invoice[line_items_attributes][{0}][discount_percentage]={3}" +
				                  "&sales_invoice[line_items_attributes][{0}][e_s_amount]={4}" +
				                  "&sales_invoice[line_items_attributes][{0}][e_s_percentage]={5}" +
				                  "&sales_invoice[line_items_attributes][{0}][id]={6}" +
				                  "&sales_invoice[line_items_attributes][{0}][product_code]={7}" +
				                  "&sales_invoice[line_items_attributes][{0}][quantity]={8}" +
				                  "&sales_invoice[line_items_attributes][{0}][tax_amount]={9}" +
				                  "&sales_invoice[line_items_attributes][{0}][tax_rate_id]={10}" +
				                  "&sales_invoice[line_items_attributes][{0}][tax_rate_percentage]={11}" +
				                  "&sales_invoice[line_items_attributes][{0}][unit_price]={12}",
				                               indices[i],
				                               1,
				                               Uri.EscapeDataString(itemDetail.Description ?? String.Empty),
				                               itemDetail.DiscountPercentage.ToString(CultureInfo.InvariantCulture),
				                               itemDetail.SurchargeAmount.ToString(CultureInfo.InvariantCulture),
				                               itemDetail.TaxCode != null
				                                   ? itemDetail.TaxCode.ESPercentage.ToString(CultureInfo.InvariantCulture)
				                                   : String.Empty,
				                               itemDetail.Id,
				                               Uri.EscapeDataString(itemDetail.ProductCode ?? String.Empty),
				                               itemDetail.Quantity.ToString(CultureInfo.InvariantCulture),
				                               itemDetail.TaxAmount.ToString(CultureInfo.InvariantCulture),
				                               itemDetail.TaxCode != null && itemDetail.TaxCode.Id.HasValue
				                                   ? (object)itemDetail.TaxCode.Id
				                                   : string.Empty,
				                               itemDetail.TaxCode != null
				                                   ? itemDetail.TaxCode.Percentage.ToString(CultureInfo.InvariantCulture)
				                                   : String.Empty,
				                               itemDetail.UnitPrice.ToString(CultureInfo.InvariantCulture));
			} // end if
			else
			{
				// New dirty lines have no id yet, so they use the same fields as the clean case
				// and are posted as additions.
				lineItemString += string.Format("&sales_invoice[line_items_attributes][{0}][description]={1}" +
								  "&sales_invoice[line_items_attributes][{0}][discount_percentage]={2}" +
								  "&sales_invoice[line_items_attributes][{0}][e_s_amount]={3}" +
								  "&sales_invoice[line_items_attributes][{0}][e_s_percentage]={4}" +
								  "&sales_invoice[line_items_attributes][{0}][product_code]={5}" +
								  "&sales_invoice[line_items_attributes][{0}][quantity]={6}" +
								  "&sales_invoice[line_items_attributes][{0}][tax_amount]={7}" +
								  "&sales_invoice[line_items_attributes][{0}][tax_rate_id]={8}" +
								  "&sales_invoice[line_items_attributes][{0}][tax_rate_percentage]={9}" +
								  "&sales_invoice[line_items_attributes][{0}][unit_price]={10}",
											   indices[i],
											   Uri.EscapeDataString(itemDetail.Description ?? String.Empty),
											   itemDetail.DiscountPercentage.ToString(CultureInfo.InvariantCulture),
											   itemDetail.SurchargeAmount.ToString(CultureInfo.InvariantCulture),
											   itemDetail.TaxCode != null
												   ? itemDetail.TaxCode.ESPercentage.ToString(CultureInfo.InvariantCulture)
												   : String.Empty,
											   Uri.EscapeDataString(itemDetail.ProductCode ?? String.Empty),
											   itemDetail.Quantity.ToString(CultureInfo.InvariantCulture),
											   itemDetail.TaxAmount.ToString(CultureInfo.InvariantCulture),
											   itemDetail.TaxCode != null && itemDetail.TaxCode.Id.HasValue
												   ? (object)itemDetail.TaxCode.Id
												   : string.Empty,
											   itemDetail.TaxCode != null
												   ? itemDetail.TaxCode.Percentage.ToString(CultureInfo.InvariantCulture)
												   : String.Empty,
											   itemDetail.UnitPrice.ToString(CultureInfo.InvariantCulture));
			} // end if

			// The returned string is fed back in as lineItemString for the next item, so each call
			// must append and not replace.
			return lineItemString;
		} // end method GetLineItemString

		#endregion Private Methods

		#endregion Methods
	} // end class ES
} // end namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions
