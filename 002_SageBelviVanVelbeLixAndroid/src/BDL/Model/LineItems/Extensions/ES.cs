/*
 * Line item tax rules for ES. Tax and an optional surcharge are both charged on the discounted
 * total, and the tax code id comes from TaxRate rather than TaxCode.
 */
using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.LineItems.Extensions
{
	public class ES : Extension
	{
		public ES()
		{
		}

		public override void CalculateTax()
		{
			decimal total = Model.Total();

			decimal taxRate = Model.TaxCode != null ? Model.TaxCode.Percentage : 0;
			// Example: a total of 100.00 with a 10 percent discount gives a 90.00 base. At 21
			// percent, TaxAmount is 18.90 and NetAmount is 108.90, so NetAmount here includes tax.
			Model.TaxAmount = Math.Round((total - Model.Discount) * taxRate / 100, 2, MidpointRounding.AwayFromZero);
			Model.NetAmount = total - Model.Discount + Model.TaxAmount;
			// The surcharge uses TaxCode.ESPercentage on the same discounted base. It is zero when
			// IsSurchargeBilled is false or there is no TaxCode, and it is not added to NetAmount.
			Model.SurchargeAmount = Model.IsSurchargeBilled ? Math.Round((total - Model.Discount) * (Model.TaxCode != null ? Model.TaxCode.ESPercentage : 0) / 100,2, MidpointRounding.AwayFromZero): 0;
		}

		public override void CalculateTax(IReadOnlyList<TaxRate> taxRates)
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
