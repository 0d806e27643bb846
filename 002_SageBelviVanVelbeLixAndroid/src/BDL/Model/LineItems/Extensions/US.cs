/*
 * Line item extension for US. Its shown work is resolving the tax code id: a positive TaxRate.Id
 * is preferred, and otherwise the stored TaxCodeId is used, which can be null.
 */
using System;

namespace Sage.BelviVan.VelbeLix.BDL.Model.LineItems.Extensions
{
	public class US : Extension
	{
		public US()
		{
		}

		public override void CalculateTax()
		{
			throw new NotImplementedException("Does not support calculating tax for this country");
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
