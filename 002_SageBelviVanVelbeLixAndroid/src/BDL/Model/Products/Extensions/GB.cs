/*
 * Britain product extension that builds the post body for a product.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;


namespace Sage.BelviVan.VelbeLix.BDL.Model.Products.Extensions
{
	public class GB : Extension
	{
		public GB()
		{
		}

		public override string GetPostString()
		{
			var dataBuilder = new PostStringBuilder<Product>(WebAPIConstants.ProductSingular, Model);

			// Extra info is added without the "notes" name other countries give it, and the tax id
			// without "tax_rate_id"; no product code or cost price is sent.
			var dataString =
				   dataBuilder.Add(x => x.Description)
					   .Add(x => x.ExtraInfo)
					   .AddValue(x => x.LedgerAccountId, null)
					   .AddValue(x => x.SalesPrice, null)
					   .AddNullable(x => x.SalesPriceIncludesTax, null, defaultIsEmpty: false)
                       .AddNullable(x => x.TaxId, null, defaultIsEmpty: false)
                       .ToString();

			return dataString;
		}
	}
}
