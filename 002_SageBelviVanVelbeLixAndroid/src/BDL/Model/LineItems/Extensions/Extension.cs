/*
 * Abstract base for per-country line item behaviour, bound to its LineItem through the Model
 * property of CountryExtension. The country classes override its defaults: CalculateTax() does
 * nothing, CalculateTax(list) looks the rate up in a list, and GetTaxCodeId returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model.Products;

namespace Sage.BelviVan.VelbeLix.BDL.Model.LineItems.Extensions
{
	public abstract class Extension : CountryExtension<LineItem>
	{
		protected Extension ()
		{
		}

		#region implemented abstract members of CountryExtension

		public override string EntityAPIURL
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		#endregion

		public override string GetPostString()
		{
			return string.Empty;
		}

		public virtual void CalculateTax()
		{
		}

		/// <summary>
		/// The rate is found by TaxCode.Id in the given list. A missing or zero id, or an id not in
		/// the list, gives 0 percent, and two entries with the same id make SingleOrDefault throw.
		/// Tax is charged on the discounted total, and NetAmount includes it.
		/// </summary>
		public virtual void CalculateTax(IReadOnlyList<TaxRate> taxRates)
		{
			var total = Model.Total();
			var taxRate = 0.00m;

			if (Model.TaxCode?.Id != null && Model.TaxCode.Id != 0)
				taxRate = taxRates.SingleOrDefault(x => x.Id == Model.TaxCode.Id)?.Percentage ?? 0.00m;

			Model.TaxAmount = Math.Round((total - Model.Discount) * taxRate / 100, 2, MidpointRounding.AwayFromZero);
			Model.NetAmount = total - Model.Discount + Model.TaxAmount;
		}

		public virtual int? GetTaxCodeId()
		{
			return 0;
		}
	}
}
