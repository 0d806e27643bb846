/*
 * Line item tax rules for FR: tax is charged on the discounted total, NetAmount stays the
 * undiscounted total without tax, and the tax code id comes from TaxRate.
 */
using System;

namespace Sage.BelviVan.VelbeLix.BDL.Model.LineItems.Extensions
{
	public class FR : Extension
	{
		public FR ()
		{
		}

		public override void CalculateTax()
		{
			Model.TaxAmount = 0;
			var taxPercentage = Model.TaxCode?.Percentage ?? 0;

			// A missing TaxCode or a percentage of 0 or less leaves TaxAmount at 0. For example,
			// 200.00 less a 20.00 discount, at 20 percent, gives 36.00.
			if (taxPercentage > 0)
			{
				var totalPrice = Model.Total() - Model.Discount;
				Model.TaxAmount = Math.Round((totalPrice * taxPercentage / 100), 2, MidpointRounding.AwayFromZero);
			}

			Model.NetAmount = Model.Total();
		}

		public override int? GetTaxCodeId()
		{
			int? taxCodeId = null;

			if (Model.TaxRate != null && Model.TaxRate.Id > 0)
				taxCodeId = Model.TaxRate.Id;

			taxCodeId = taxCodeId ?? Model.TaxCodeId;
			return taxCodeId;
		}
	}
}
