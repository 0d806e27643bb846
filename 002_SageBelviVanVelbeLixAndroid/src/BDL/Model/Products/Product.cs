/*
 * Product model built on ProductService: it adds a code, prices and cost formatting, and plugs
 * products into the APIObject sync machinery with product endpoints, diff sync and saves through
 * ProductDataAccess. The constructor attaches a Products country extension that builds the post
 * body, while the inherited ProductServices extension still answers the tax helpers. Display
 * strings come from CultureUtilities, and IsFromInvoice blanks the formatted sales price.
 */
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.BDL.Model.Products.Extensions;
using Sage.BelviVan.VelbeLix.BDL.Model.ProductServices;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Sage.BelviVan.VelbeLix.Support.Managers;
using System.Collections.Generic;


namespace Sage.BelviVan.VelbeLix.BDL.Model.Products
{
    public class Product : ProductService
    {
        public Product()
        {
            var helper = new ExtensionCountryHelper();
            // This private Extension hides the base's protected one; the base constructor has
            // already run and set the ProductServices extension, which this assignment leaves in
            // place.
            Extension = (Extensions.Extension)CountryExtensionFactory<Product, ExtensionCountryHelper>.GetExtension(this, helper);
        }

        [JsonProperty("product_code")]
        public string ProductCode { get; set; }

        [JsonProperty("sales_price")]
        public decimal SalesPrice { get; set; }

        [JsonProperty("last_cost_price")]
        public decimal LastCostPrice { get; set; }

        [JsonProperty("cost_price")]
        public decimal CostPrice { get; set; }

        /// <summary>
        /// When true, FormattedSalesPrice returns an empty string instead of the price.
        /// </summary>
        public bool IsFromInvoice { get; set; }

        public string FormattedCostPrice
        {
            get { return FormatCurrency(); }
        }

        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<Product>(this); }
        }

        private Extensions.Extension Extension { get; set; }

        protected override string EntityAPIURL()
        {
            return WebAPIConstants.ProductPlural;
        }

        protected override string SingleAPIURL()
        {
            return WebAPIConstants.ProductSingular;
        }

        protected override bool SupportsDiffSync()
        {
            return true;
        }

        public override int GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.Product;
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, System.DateTime serverLastResponseTime)
        {
            // The cast needs the runtime list to be a list of Product, and a list of any other
            // APIObject type throws InvalidCastException. Success is reported unconditionally once
            // the save returns.
            ProductDataAccess.SaveProductsDiffSync((IReadOnlyList<Product>)syncList, serverLastResponseTime);

            return true;
        }

        protected override bool SaveToDatabase(APIObject apiObject)
        {
            ProductDataAccess.SaveProducts((Product)apiObject);

            return true;
        }

        public override string BatchSyncCompletionKey()
        {
            return "ProductBatchSyncCompleted";
        }

        public override string SyncCompletionKey()
        {
            return "ProductSyncCompleted";
        }

        protected override string GetPostString()
        {
            // Delegates to the Products extension, so the fields in the post body depend on the
            // current country.
            return Extension.GetPostString();
        }
        protected override string PrimaryKey()
        {
             return Id;
        }
        public override string FormattedSalesPrice()
        {
            if (IsFromInvoice)
            {
                return string.Empty;
            }

            // For example, a SalesPrice of 12.5 gives the culture's currency text for 12.5 with
            // surrounding whitespace trimmed.
            return CultureUtilities.FormatCurrencyCulture(SalesPrice).Trim();
        }

        public override string FormattedProductServiceType()
        {
            return "Product";
        }

        public bool ShouldSerializeContact()
        {
            return false;
        }

        public Product GetRestoreData()
        {
            return (Product)ShallowCopy();
        }

        /// <summary>
        /// product_code is never written to JSON, though several country post strings still send
        /// it.
        /// </summary>
        public bool ShouldSerializeProductCode()
        {
            return false;
        }

        private string FormatCurrency()
        {
            return CultureUtilities.FormatCurrencyCulture(CostPrice).Trim();
        }
    }
}
