/*
 * Line item tax rules for DE: the shared Helper computes tax from TaxCode, and the tax code id
 * comes from TaxCode before the stored TaxCodeId.
 */
using System;
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.BDL.Model.LineItems.Extensions
{
	public class DE : Extension
	{
		public DE()
		{
		}

		public override void CalculateTax()
		{
			Helper.CalculateTax(Model);
		}

		public override void CalculateTax(IReadOnlyList<TaxRate> taxRates)
		{
			throw new NotImplementedException("Does not support calculating tax for this country");
		}

		public override int? GetTaxCodeId()
		{
			int? taxCodeId = null;

			// A TaxCode with an Id of 0 or less counts as absent, so the stored TaxCodeId is used
			// instead.
			if (Model.TaxCode != null && Model.TaxCode.Id > 0)
				taxCodeId = Model.TaxCode.Id;

			taxCodeId = taxCodeId ?? Model.TaxCodeId;
			return taxCodeId;
		}
	}
}
