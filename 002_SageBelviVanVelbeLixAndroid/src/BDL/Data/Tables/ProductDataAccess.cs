/*
 * Stores and reads products in a local SQLCipher table. The list overload of SaveProducts stamps
 * each product's type, raises ProductServiceEventHandler, then writes every product through an
 * insert built by ParameterizedSqlBuilder. The diff-sync entry point also records when products
 * were last synced. Both GetProduct overloads share SelectProductBaseSql and GetProductFromReader,
 * so the column aliases chosen in the select must match the names the reader asks for.
 * GetProductServices merges products with services from ServiceDataAccess into one list sorted by
 * description.
 */
using Mono.Data.Sqlcipher;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Sage.BelviVan.VelbeLix.BDL.Model.Services;
using Sage.BelviVan.VelbeLix.BDL.Model.ProductServices;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class ProductDataAccess : DataAccessComponent
    {
        public static EventHandler<System.EventArgs> ProductServiceEditEventHandler;
        /// <summary>
        /// Raised by the list overload of SaveProducts with the product list as sender and null
        /// event args. It is static, so subscribers are shared across every instance.
        /// </summary>
        public static EventHandler<System.EventArgs> ProductServiceEventHandler;

        #region TABLE CREATION

        public override string CreateTableQuery
        {
            get
            {
                // Placeholders {0} to {9} are column names and {10} is the table name. Both
                // foreign-key clauses use {0}, so the referenced column in TaxRates and
                // LedgerAccounts is Id.
                return string.Format
                (
                    "Create Table if not exists {10} " +
                    "({0} INTEGER PRIMARY KEY, {1} VARCHAR, " +
                    "{2} VARCHAR, {3} VARCHAR, {4} DECIMAL, " +
                    "{5} BOOLEAN, {6} DECIMAL,  {7} DECIMAL, " +
                    "{8} INTEGER, {9} INTEGER, " +
                    "FOREIGN KEY({9} ) REFERENCES TaxRates({0}), " +
                    "FOREIGN KEY({8} ) REFERENCES LedgerAccounts({0}))", "Id", "ProductCode", "description", "ExtraInfo", "SalesPrice", "SalesPriceIncludesTax", "LastCostPrice", "CostPrice", "LedgerAccountsId", "TaxRatesId", "Products"
                );
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                // Indexes Products.Id in ascending order.
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "ProductsIndex", "Products", "Id");
            }
        }

        #endregion

        #region SAVE

        /// <summary>
        /// The sync time is written only after SaveProducts returns, so if a save throws, the
        /// stored last-sync time for the Product entity is not moved forward.
        /// </summary>
        public static void SaveProductsDiffSync(IReadOnlyList<Product> productList, DateTime lastSyncDateTime)
        {
            ProductDataAccess.SaveProducts(productList);

            ProductDataAccess.SaveLastSync((int)ModelEntityEnum.Product, lastSyncDateTime);
        }
        /// <summary>
        /// Saves the products.
        /// </summary>
        /// <param name="productList">Product list.</param>
        public static void SaveProducts(IReadOnlyList<Product> productList)
        {
            // A null or empty list does nothing: no event is raised and no row is written.
            // Otherwise listeners are notified before any row is inserted, so during the event the
            // rows may not be in the table yet.
            if (productList != null && productList.Count > 0)
            {
                //add the item type name so it can be differentiated
                foreach (var item in productList)
                    item.ProductServiceType = Catalog.GetString("Product");

                //notify listeners
                if (ProductServiceEventHandler != null)
                    ProductServiceEventHandler(productList, null);

                // Each product goes through the single-product overload, one insert per product.
                productList.ToList().ForEach(SaveProducts);
            }
        }

        /// <summary>
        /// Saves the products.
        /// </summary>
        /// <param name="product">Product.</param>
        public static void SaveProducts(Product product)
        {
            //Build SQL statement to save product data
            ParameterizedSql psql = new ParameterizedSqlBuilder("Products")
                .Add("Id", product.Id)
                .Add("ProductCode", product.ProductCode)
                .Add("description", product.Description)
                .Add("ExtraInfo", CountryHelper.CurrentCountry == Support.Common.CountryEnum.ZA ? product.ExtraInfo : product.Notes)
                .Add("SalesPrice", Convert.ToDecimal(product.SalesPrice))
                .Add("SalesPriceIncludesTax", DataAccessHelper.GetBoolean(product.SalesPriceIncludesTax))
                .Add("LastCostPrice", product.LastCostPrice)
                .Add("LedgerAccountsId", product.SaleType == null ? 0 : product.SaleType.Id)
                .Add("TaxRatesId", product.GetTaxRateId())
                .Add("CostPrice", product.CostPrice)
                .GetInsertSql();
            // Two values are chosen before the insert. The ExtraInfo column takes ExtraInfo when
            // the country is ZA and Notes elsewhere. LedgerAccountsId becomes 0 when SaleType is
            // null.
            PerformNonQuery(psql);
        }
        #endregion

        #region GET PRODUCT

        /// <summary>
        /// Product, ledger-account and tax-rate ids are aliased to ProductId, LedgerAccountsId and
        /// TaxRatesId so the three Id columns do not collide in the result. The left joins keep
        /// products that have no matching ledger account or tax rate. For those rows the joined
        /// columns come back null and are handled by the CheckDbNull helpers in
        /// GetProductFromReader.
        /// </summary>
        private static string SelectProductBaseSql()
        {
            var productFields = new[] { As("Id", "ProductId"), "ProductCode", "description", "ExtraInfo", "SalesPrice", "SalesPriceIncludesTax", "LastCostPrice", "CostPrice" };
            var ledgerAccounts = new[] { As("Id", "LedgerAccountsId"), As("Name", "LedgerAccountName"), "NominalCode" };
            var taxRates = new[] { As("Id", "TaxRatesId"), As("Name", "TaxRatesName"), "Percentage", "Current" };

            var productTable = new TableForSelect("Products", productFields);
            var ledgerAccountTable = new TableForSelect("LedgerAccounts", ledgerAccounts);
            var taxRatesTable = new TableForSelect("TaxRates", taxRates);

            var sql = Sql(
                Select(productTable, ledgerAccountTable, taxRatesTable),
                From(productTable),
                LeftJoin(ledgerAccountTable),
                On(productTable, "LedgerAccountsId", ledgerAccountTable, "Id"),
                LeftJoin(taxRatesTable),
                On(productTable, "TaxRatesId", taxRatesTable, "Id"));
            return sql;
        }

        /// <summary>
        /// Builds one Product from a row of SelectProductBaseSql. VatStatus is an empty string
        /// except for ZA, ES, DE and FR. For those countries it is the localized included or
        /// not-included text, chosen by SalesPriceIncludesTax. For example, a ZA row with
        /// SalesPriceIncludesTax true gets GetProductServiceVatIncludedString().
        /// </summary>
        private static Product GetProductFromReader(SqliteDataReader reader)
        {
            var product = new Product
            {
                Id = DataAccessHelper.CheckDbNullString(reader["ProductId"]),
                ProductCode = DataAccessHelper.CheckDbNullString(reader["ProductCode"]),
                Description = DataAccessHelper.CheckDbNullString(reader["description"]),
                ExtraInfo = DataAccessHelper.CheckDbNullString(reader["ExtraInfo"]),
                SalesPrice = DataAccessHelper.CheckDbNullDecimal(reader["SalesPrice"]),
                SalesPriceIncludesTax = DataAccessHelper.CheckDbNullBool(reader["SalesPriceIncludesTax"]),
                LastCostPrice = DataAccessHelper.CheckDbNullDecimal(reader["LastCostPrice"]),
                LedgerAccountId = DataAccessHelper.CheckDbNullInt(reader["LedgerAccountsId"]),
                TaxId = DataAccessHelper.CheckDbNullInt(reader["TaxRatesId"]),
                ProductServiceType = Catalog.GetString("Product"),
                SaleType = new LedgerAccount 
                {
                    Id = DataAccessHelper.CheckDbNullInt(reader["LedgerAccountsId"]),
                    Name = DataAccessHelper.CheckDbNullString(reader["LedgerAccountName"]),
                    NominalCode = DataAccessHelper.CheckDbNullInt(reader["NominalCode"])
                },
                TaxCode = new TaxRate
                {
                    Id = DataAccessHelper.CheckDbNullInt(reader["TaxRatesId"]),
                    Name = DataAccessHelper.CheckDbNullString(reader["TaxRatesName"]),
                    Percentage = DataAccessHelper.CheckDbNullDecimal(reader["Percentage"])
                },
                VatStatus = CountryHelper.CurrentCountry != Support.Common.CountryEnum.ZA && CountryHelper.CurrentCountry != Support.Common.CountryEnum.ES && CountryHelper.CurrentCountry != Support.Common.CountryEnum.DE && CountryHelper.CurrentCountry != Support.Common.CountryEnum.FR
                    ? string.Empty
                    : DataAccessHelper.CheckDbNullBool(reader["SalesPriceIncludesTax"]) ? ProductDataAccess.GetProductServiceVatIncludedString() : ProductDataAccess.GetProductServiceVatNotIncludedString(),

                CostPrice = DataAccessHelper.CheckDbNullDecimal(reader["CostPrice"])
            };
            // SaleType is always constructed in the initializer above, so its Name can be copied
            // without a null check.
            product.FormattedSaleType = product.SaleType.Name;

            return product;
        }
        /// <summary>
        /// Gets the product.
        /// </summary>
        /// <returns>The product.</returns>
        public static IReadOnlyList<Product> GetProduct()
        {
            // Returns every product, ordered by Products.description.
            var sql = Sql(
                SelectProductBaseSql(),
                OrderBy(string.Format("{0}.{1}", "Products", "description")));

            // PerformQuery maps each returned row through GetProductFromReader.
            return PerformQuery(sql, GetProductFromReader);
        }

        /// <summary>
        /// Localized label that GetProductFromReader uses for VatStatus when the sales price
        /// includes tax.
        /// </summary>
        public static string GetProductServiceVatIncludedString ()
        {
            return Catalog.GetString("ProductService_VatIncluded_Andr");
        }

        /// <summary>
        /// Localized label used for VatStatus when the sales price excludes tax.
        /// </summary>
        public static string GetProductServiceVatNotIncludedString ()
        {
            return Catalog.GetString("ProductService_VatNotIncluded_Andr");
        }

        /// <summary>
        /// Gets the product.
        /// </summary>
        /// <returns>The product.</returns>
        /// <param name="id">Products Id</param>
        public static Product GetProduct(int id)
        {
            // The id is an int, so it is written into the WHERE text as digits rather than passed
            // as a parameter.
            var sql = Sql(
                SelectProductBaseSql(),
                string.Format("WHERE {0}.{1} = {2}", "Products", "Id", id));

            // An empty Product is supplied as the default argument to PerformLastQuery.
            return PerformLastQuery(sql, GetProductFromReader, new Product());
        }


        #endregion

        #region DELETE PRODUCTS

        public static void DeleteProduct(int id)
        {
            // Deletes the row with this id from the Products table.
            DataAccessComponent.DeleteById("Products", id);
        }

        #endregion

        #region PRODUCT SERVICES

        /// <summary>
        /// Any filterId other than 1, 2 or 3 matches no case and returns an empty list.
        /// </summary>
        public static List<ProductService> GetProductServices(int filterId)
        {
            var productsAndServices = new List< ProductService>();
            //Filter = 1, Product and service, Filter = 2, Products only, Filter = 3, Services only
            switch (filterId)
            {
                case 1:
                    // Each product is paired with a new Product in an anonymous object, and then
                    // only the original product is selected. The net result is the product list
                    // itself.
                    productsAndServices.AddRange(GetProduct().Select(product => new { product, service = new Product() }).Select(a => a.product));
                    productsAndServices.AddRange(ServiceDataAccess.GetService().Select(service => new { service, product = new Service() }).Select(a => a.service));
                    break;
                case 2:
                    productsAndServices.AddRange(GetProduct().Select(product => new { product, service = new Product() }).Select(a => a.product));
                    break;
                case 3:
                    productsAndServices.AddRange(ServiceDataAccess.GetService().Select(service => new { service, product = new Service() }).Select(a => a.service));
                    break;
            }

            // The result is ordered by Description. OrderBy is stable, so with filter 1 a product
            // and a service that share a description keep insertion order, and the product comes
            // first.
            return productsAndServices.OrderBy(x => x.Description).ToList();
        }
        #endregion
    }
}
