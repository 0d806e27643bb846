/*
 * Models one document line as read from and written to JSON: price, quantity, discount, tax
 * amounts, and links to a product or service, a ledger account and a tax code. Country-specific
 * work is handed off. The constructor gets an Extension from CountryExtensionFactory, and
 * CalculateTax and GetTaxCodeId forward to it; the extension then writes TaxAmount, NetAmount and
 * the other amounts back onto this item. Total and Discount are worked out on demand from
 * Quantity, UnitPrice and DiscountPercentage. Sync uses the NonblockSyncStrategy instance.
 */
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems.Extensions;
using Sage.BelviVan.VelbeLix.BDL.Model.Services;

namespace Sage.BelviVan.VelbeLix.BDL.Model.LineItems
{
	public class LineItem : APIObject
	{
		public LineItem()
		{
			var countryExtensionHelper = new ExtensionCountryHelper();
			// The cast expects the factory to return one of the Extension subclasses from
			// ExtensionCountryHelper. Extension is set only here, because its setter is private.
			Extension = (Extension)CountryExtensionFactory<LineItem, ExtensionCountryHelper>.GetExtension(this, countryExtensionHelper);
		}
		#region JSON

		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonProperty("quantity")]
		public decimal Quantity { get; set; }

		[JsonProperty("unit_price")]
		public decimal UnitPrice { get; set; }

		[JsonProperty("net_amount")]
		public decimal NetAmount { get; set; }

		[JsonProperty("tax_amount")]
		public decimal TaxAmount { get; set; }

		[JsonProperty("tax_code_id")]
		public int? TaxCodeId { get; set; }

		[JsonProperty("tax_rate_percentage")]
		public decimal? TaxRatePercentage { get; set; }

		[JsonProperty("unit_price_includes_tax")]
		public bool UnitPriceIncludesTax { get; set; }

		[JsonProperty("ledger_account_id")]
		public int LedgerAccountId { get; set; }

		[JsonProperty("ledger_account")]
		public LedgerAccount LedgerAccount { get; set; }

		[JsonProperty("product_code")]
		public string ProductCode { get; set; }

		[JsonProperty("product_id")]
		public int ProductId { get; set; }

		[JsonProperty("service_id")]
		public int ServiceId { get; set; }

		[JsonProperty("product")]
		public Product Product { get; set; }

		[JsonProperty("service")]
		public Service Service { get; set; }

		[JsonProperty("lock_version")]
		public int LockVersion { get; set; }

		[JsonProperty("discount_percentage")]
		public decimal DiscountPercentage { get; set; }

		[JsonProperty("us_taxable")]
		public decimal UsTaxable { get; set; }

		public int SalesInvoiceId { get; set; }

		[JsonProperty("tax_code")]
		public TaxRate TaxCode { get; set; }

		[JsonProperty("tax_amount1")]
		public decimal TaxAmount1 { get; set; }

		[JsonProperty("tax_amount2")]
		public decimal TaxAmount2 { get; set; }

		public TaxCodes SalesTax { get; set; }

		/// <summary>
		/// FederalTaxPercentage and ProvincialTaxPercentage have no JSON name. The CA extension
		/// reads them to fill TaxAmount1 and TaxAmount2.
		/// </summary>
		public decimal FederalTaxPercentage { get; set; }

		public decimal ProvincialTaxPercentage { get; set; }

		[JsonProperty("tax_rate")]
		public TaxRate TaxRate { get; set; }

		public ProfileTaxCode SelectedTaxCode { get; set; }

		/// <summary>
		/// Worked out on each read, not stored. For example, a Total of 45.50 at 10 percent gives
		/// 4.55, rounded to cents with halves away from zero. With no setter, it is written to JSON
		/// but never read back.
		/// </summary>
		public decimal Discount
		{
			get
			{
				return Math.Round(Total() * (DiscountPercentage / 100), 2, MidpointRounding.AwayFromZero);
			}
		}

		public int ProfileId { get; set; }

	    #endregion

		public bool IsDeleted {get;set;}

		public bool IsNew {get;set;}

		public bool IsSurchargeBilled { get; set; }

		[JsonProperty("e_s_amount")]
		public decimal SurchargeAmount { get; set; }

		public bool IsProduct
		{
			get
			{
				// IsProduct and IsService cannot both be true. A line with both ids set, or with
				// neither set, is neither.
				return ProductId > 0 && ServiceId == 0;
			}
		}

		public bool IsService
		{
			get
			{
				return ProductId == 0 && ServiceId > 0;
			}
		}

		public string FormattedTotal()
		{
			return CultureUtilities.FormatCurrencyCulture(Total());
		}

		public decimal Total()
		{
			// Rounded to two places with halves away from zero: 3 × 0.335 = 1.005 becomes 1.01.
			// Discount and every tax calculation start from this value.
			return Math.Round(Quantity * UnitPrice, 2, MidpointRounding.AwayFromZero);
		}

		public bool ShouldSerializeTaxCode()
		{
			// Json.NET finds this method by its naming pattern and skips TaxCode on output. So
			// tax_code is read from JSON but never sent.
			return false;
		}

		protected Extension Extension { get; private set;}
		
		public void CalculateTax()
		{
			Extension.CalculateTax();
		}

		public void CalculateTax(IReadOnlyList<TaxRate> taxRates)
		{
			Extension.CalculateTax(taxRates);
		}

		public LineItem GetRestoreData()
		{
			return (LineItem)ShallowCopy();
		}

		public int? GetTaxCodeId()
		{
			return Extension.GetTaxCodeId();
		}

		protected override bool SupportsDiffSync ()
		{
			throw new NotImplementedException();
		}

		#region APIObject implementation

		protected override string EntityAPIURL ()
		{
			throw new NotImplementedException ();
		}

		protected override string SingleAPIURL ()
		{
			throw new NotImplementedException ();
		}

		public override int GetEntityId ()
		{
			return 8;
		}

		protected override bool SyncDataToDatabase (IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
		{
			throw new NotImplementedException ();
		}

		protected override ISyncStrategy SyncStrategy {
			get {
				return NonblockSyncStrategy.Instance;
			}
		}

		#endregion APIObject implementation
	}
}
