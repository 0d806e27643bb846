/*
 * Builds the form-encoded sales invoice post body and the totals for the FR country variant. It
 * sends a payment method and no surcharge or withholding fields. GetPostString chooses a layout
 * without or with the invoice id according to Model.IsDirty. It fills the line item part through
 * the base LineItemPostString, which calls GetLineItemString once per item with the sorted
 * indices. Recalculate resets the totals in the base class first, then passes the model to
 * Helper.RecalculateHelperWithDiscount.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Convert = System.Convert;

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions
{
	/// <summary>
	///     FR extension
	/// </summary>
	public class FR : Extension
	{
		#region Methods

		#region Public Methods

		public override string GetPostString()
		{
			string postString;

			// A model that is not dirty posts no sales_invoice[id]; the dirty branch inserts it at
			// {4}, so every later placeholder moves up by one.
			if (Model.IsDirty == false)
			{
				postString = "sales_invoice[contact_id]={0}" +
				             "&sales_invoice[date]={1}" +
				             "&sales_invoice[delivery_address]={2}" +
				             "&sales_invoice[due_date]={3}" +
				             "{4}" +
				             "&sales_invoice[main_address]={5}" +
				             "&sales_invoice[notes]={6}" +
				             "&sales_invoice[payment_method_id]={7}" +
				             (string.IsNullOrEmpty(Model.TermsAndConditions)
					             ? string.Empty
					             : "&sales_invoice[terms_and_conditions]={8}");

				// payment_method_id is sent as an empty value when PaymentMethodId is null; the
				// terms argument is always passed but is used only when TermsAndConditions is
				// non-empty.
				postString = string.Format(postString,
					Model.Contact != null && Model.Contact.Id > 0 ? (Int32?)Model.Contact.Id : Model.ContactId,
										   Uri.EscapeDataString(Model.InvoiceDate),
										   Uri.EscapeDataString(Model.DeliveryAddress ?? String.Empty),
										   Uri.EscapeDataString(Model.DueDate ?? String.Empty),
										   LineItemPostString(Model.LineItems, GetLineItemString) ?? String.Empty,
										   Uri.EscapeDataString(Model.MainAddress ?? String.Empty),
										   Uri.EscapeDataString(Model.Notes ?? String.Empty),
										   !Model.PaymentMethodId.HasValue
											   ? string.Empty
											   : Convert.ToString(Model.PaymentMethodId),
										   Uri.EscapeDataString(Model.TermsAndConditions ?? String.Empty));
			}
			else
			{
				postString = "sales_invoice[contact_id]={0}" +
				             "&sales_invoice[date]={1}" +
				             "&sales_invoice[delivery_address]={2}" +
				             "&sales_invoice[due_date]={3}" +
				             "&sales_invoice[id]={4}" +
				             "{5}" +
				             "&sales_invoice[main_address]={6}" +
				             "&sales_invoice[notes]={7}" +
				             "&sales_invoice[payment_method_id]={8}" +
				             (string.IsNullOrEmpty(Model.TermsAndConditions)
					             ? string.Empty
					             : "&sales_invoice[terms_and_conditions]={9}");

				// This argument list must match the dirty layout, with Model.Id in fifth place
				// before the line item fragment.
				postString = string.Format(postString,
					Model.Contact != null && Model.Contact.Id > 0 ? (Int32?)Model.Contact.Id : Model.ContactId,
										   Uri.EscapeDataString(Model.InvoiceDate),
										   Uri.EscapeDataString(Model.DeliveryAddress ?? String.Empty),
										   Uri.EscapeDataString(Model.DueDate ?? String.Empty),
										   Model.Id,
										   LineItemPostString(Model.LineItems, GetLineItemString) ?? String.Empty,
										   Uri.EscapeDataString(Model.MainAddress ?? String.Empty),
										   Uri.EscapeDataString(Model.Notes ?? String.Empty),
										   !Model.PaymentMethodId.HasValue
											   ? string.Empty
											   : Convert.ToString(Model.PaymentMethodId),
										   Uri.EscapeDataString(Model.TermsAndConditions ?? String.Empty));
			}

			return postString;
		} // end method GetPostString

		#region Generic

		/// <summary>
		///     set the totals
		/// </summary>
		public override void Recalculate()
		{
			// The base call runs first, so the helper starts from TotalNet equal to Carriage and
			// from zero tax, surcharge and discount.
			base.Recalculate();

			Helper.RecalculateHelperWithDiscount(Model);
		} // end method Recalculate

		#endregion Generic

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Collects the line's fields as ordered key/value pairs, then formats them all with one
		/// shared index. Optional fields are simply left out of the list.
		/// </summary>
		private static string GetLineItemString(LineItem itemDetail, string lineItemString, int[] indices, int i)
		{
			var pairArray = new List<KeyValuePair<string, string>>();

			// _destroy is sent only for a line that is dirty, already exists and is deleted; a
			// deleted line that is new or not dirty gets no _destroy.
			if (itemDetail.IsDirty && !itemDetail.IsNew)
			{
				if (itemDetail.IsDeleted)
				{
					pairArray.Add(new KeyValuePair<string, string>("_destroy", "1"));
				}
			}

			pairArray.Add(new KeyValuePair<string, string>("currency_discount",
				itemDetail.Discount.ToString(CultureInfo.InvariantCulture)));

			pairArray.Add(new KeyValuePair<string, string>("description", itemDetail.Description));

			pairArray.Add(new KeyValuePair<string, string>("discount_percentage",
				itemDetail.DiscountPercentage.ToString(CultureInfo.InvariantCulture)));

			// Only dirty lines that already exist carry their id; a line that is not dirty is
			// posted without one.
			if (itemDetail.IsDirty && !itemDetail.IsNew)
			{
				pairArray.Add(new KeyValuePair<string, string>("id", itemDetail.Id.ToString()));
			}

			pairArray.Add(new KeyValuePair<string, string>("ledger_account_id",
				itemDetail.LedgerAccountId.ToString()));

			// product_id and service_id are added independently, so a line with both flags set
			// sends both and a line with neither sends neither.
			if (itemDetail.IsProduct)
			{
				pairArray.Add(new KeyValuePair<string, string>("product_id", itemDetail.ProductId.ToString()));
			}

			pairArray.Add(new KeyValuePair<string, string>("quantity", itemDetail.Quantity.ToString(CultureInfo.InvariantCulture)));

			if (itemDetail.IsService)
			{
				pairArray.Add(new KeyValuePair<string, string>("service_id", itemDetail.ServiceId.ToString()));
			}

			pairArray.Add(new KeyValuePair<string, string>("tax_amount",
				itemDetail.TaxAmount.ToString(CultureInfo.InvariantCulture)));

			// The null-conditional operators give null when there is no tax code or its Id is
			// null; the join below turns that into an empty value.
			pairArray.Add(new KeyValuePair<string, string>("tax_rate_id", itemDetail.TaxCode?.Id?.ToString()));

			pairArray.Add(new KeyValuePair<string, string>("unit_price",
				itemDetail.UnitPrice.ToString(CultureInfo.InvariantCulture)));

			// Every value is escaped and null becomes empty. For example, index 0 and quantity 2
			// give "&sales_invoice[line_items_attributes][0][quantity]=2". The leading "&" joins
			// this line's fields onto the previous ones.
			lineItemString = lineItemString + "&" + string.Join("&", pairArray.Select(x => string.Format("sales_invoice[line_items_attributes][{0}][{1}]={2}", indices[i], x.Key, Uri.EscapeDataString(x.Value ?? string.Empty))));


			return lineItemString;
		} // end method GetLineItemString

		#endregion Private Methods

		#endregion Methods
	} // end class FR
} // end namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions
