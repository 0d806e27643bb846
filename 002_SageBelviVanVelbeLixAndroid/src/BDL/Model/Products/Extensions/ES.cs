/*
 * Spain product extension that builds the post body for a product.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;


namespace Sage.BelviVan.VelbeLix.BDL.Model.Products.Extensions
{
	public class ES : Extension
	{
		public ES()
		{
		}

		public override string GetPostString()
		{
			var dataBuilder = new PostStringBuilder<Product>(WebAPIConstants.ProductSingular, Model);

			// Sends extra info as "notes" and the tax id as "tax_rate_id", but no product code and
			// no cost price.
			var dataString =
				  dataBuilder.Add(x => x.Description)
					  .AddValue(x => x.LedgerAccountId, null)
					  .Add(x => x.ExtraInfo, "notes")
					  .AddValue(x => x.SalesPrice, null)
					  .AddNullable(x => x.SalesPriceIncludesTax, null, defaultIsEmpty: false)
					  .AddNullable(x => x.TaxId, "tax_rate_id", defaultIsEmpty: false)
					  .ToString();

			return dataString;
		}
	}
}
