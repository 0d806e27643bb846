/*
 * Line item tax rules for CA, where two tax amounts are computed side by side from the same net
 * amount.
 */
using System;
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.BDL.Model.LineItems.Extensions
{
	public class CA : Extension
	{
		public CA()
		{
		}

		public override void CalculateTax()
		{
			// Both taxes use the undiscounted total. For example, quantity 3 at 10.00 gives 30.00,
			// and federal 5 percent and provincial 7 percent give TaxAmount1 1.50 and TaxAmount2
			// 2.10.
			Model.NetAmount = Model.Total();
			Model.TaxAmount1 = Math.Round(Model.NetAmount * Model.FederalTaxPercentage/ 100, 2, MidpointRounding.AwayFromZero);
			Model.TaxAmount2 = Math.Round(Model.NetAmount * Model.ProvincialTaxPercentage/100,2, MidpointRounding.AwayFromZero);
		}

		public override void CalculateTax(IReadOnlyList<TaxRate> taxRates)
		{
			throw new NotImplementedException("Does not support calculating tax for this country");
		}

		public override int? GetTaxCodeId()
		{
			int? taxCodeId = null;

			// A TaxCode with a positive Id wins. Otherwise the stored TaxCodeId is used, and it
			// may itself be null.
			if (Model.TaxCode != null && Model.TaxCode.Id > 0)
				taxCodeId = Model.TaxCode.Id;

			taxCodeId = taxCodeId ?? Model.TaxCodeId;
			return taxCodeId;
		}
	}
}
