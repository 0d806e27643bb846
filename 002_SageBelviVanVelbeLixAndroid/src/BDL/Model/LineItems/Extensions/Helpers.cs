/*
 * Tax calculation shared by the DE and GB line item extensions.
 */
using System;

namespace Sage.BelviVan.VelbeLix.BDL.Model.LineItems.Extensions
{
	public static class Helper
	{
		public static void CalculateTax(LineItem model)
		{
			// Resetting first means a missing TaxCode or a percentage of 0 or less leaves no old
			// amount behind. The discount is ignored, and NetAmount excludes tax.
			model.TaxAmount = 0;
			var taxPercentage = model.TaxCode?.Percentage ?? 0;

			if (taxPercentage > 0) 
			{
				var totalPrice = model.Total();
				model.TaxAmount = Math.Round(totalPrice * taxPercentage / 100, 2, MidpointRounding.AwayFromZero);
			}

			model.NetAmount = model.Total();
		}
	}
}
