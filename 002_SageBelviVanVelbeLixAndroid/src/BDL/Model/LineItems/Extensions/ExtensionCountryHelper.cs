/*
 * Gives CountryExtensionFactory, which LineItem's constructor calls, the line item extension for
 * each country. Every property read creates a new instance.
 */
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.LineItems.Extensions
{
	public class ExtensionCountryHelper : ICountryExtensionHelper<LineItem>
	{
		public ExtensionCountryHelper() {}

		public CountryExtension<LineItem> USExtension { get { return new US(); } }
		public CountryExtension<LineItem> CAExtension { get { return new CA(); } }
		public CountryExtension<LineItem> FRExtension { get { return new FR(); } }
		public CountryExtension<LineItem> DEExtension { get { return new DE(); } }
		public CountryExtension<LineItem> ESExtension { get { return new ES(); } }
		public CountryExtension<LineItem> GBExtension { get { return new GB(); } }
	}
}
