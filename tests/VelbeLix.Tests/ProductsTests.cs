/*
 * Exercises products and services in two ways. On a TestPhone against the fixture server it checks
 * the printed screens and the server's own records, read with ServerRecords. In-process it works
 * on a fresh device database through ProductDataAccess, ServiceDataAccess and TaxRate. The device
 * tests each make a user from a new GUID, so the server holds only that test's records and
 * Assert.Single can count them. ServerRecords can also seed or delete a record before it reads;
 * the sync and restore tests use this to change the server without the phone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Sage.BelviVan.VelbeLix.BDL.Model.Services;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Xunit;

namespace VelbeLix.Tests
{
    /// <summary>
    /// Products and services (jobs 13 and 14): the list with its filter, search and sync, and the
    /// create/edit/detail/delete pages, on the device; and the price and tax rules the forms rest on.
    /// </summary>
    public class ProductsTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture _server;

        public ProductsTests(ApiServerFixture server)
        {
            _server = server;
        }

        /// <summary>A new phone signed in as the user (PIN 1111 set), on the Products &amp; services page.</summary>
        static IEnumerable<string> ToProducts(string user)
        {
            // The last command is "tap 8"; TheListSyncsFromTheServerFiltersAndSearches uses its
            // echo as the start of the synced list.
            return TestPhone.SignInSteps(user).Concat(new[] { "screen", "tap 1", "tap 8" });
        }

        /// <summary>The server's own records of one kind for a user and country (GET with the user's token).</summary>
        JArray ServerRecords(string user, string country, string entity, string post = null, string delete = null)
        {
            using (var client = new HttpClient())
            {
                // Signs in with the password grant for the user and country, using the fixed test
                // password, and reads access_token from the JSON reply.
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "password", ["username"] = user, ["password"] = "secret" });
                var token = (string)JObject.Parse(client.PostAsync(_server.BaseUrl + "/oauth/token?country=" + country, form).Result.Content.ReadAsStringAsync().Result)["access_token"];
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                // The delete and the post both run before the GET, so the returned array already
                // reflects them. Named arguments let a caller do just one, as with delete: id.
                // Their responses are disposed unread, so a failed delete or post shows up only in
                // the records returned.
                if (delete != null)
                    client.DeleteAsync(_server.BaseUrl + "/accounts/v1/" + entity + "/" + delete).Result.Dispose();
                if (post != null)
                    client.PostAsync(_server.BaseUrl + "/accounts/v1/" + entity, new StringContent(post)).Result.Dispose();
                // Only the "$resources" array of the reply is returned.
                return (JArray)JObject.Parse(client.GetStringAsync(_server.BaseUrl + "/accounts/v1/" + entity).Result)["$resources"];
            }
        }

        [Fact]
        public void AProductIsRefusedWithoutItsDescriptionThenCreatedEditedAndDeletedOnTheServer()
        {
            // The "N" format gives 32 hex digits without hyphens, so every run signs in as a user
            // the server has not seen.
            var user = "fr-" + Guid.NewGuid().ToString("N");
            var phone = new TestPhone(_server, "fr-FR");

            // The first "tap 2" saves without a description and must be refused. After "type 5
            // Vis" the second "tap 2" saves. Amounts are typed with French decimal commas.
            var created = phone.Run(ToProducts(user).Concat(new[] { "tap 5", "type 6 V-1", "type 8 1,00", "type 10 2,50", "tap 2", "tap 1",
                "type 5 Vis", "tap 2" }).ToArray());
            Assert.Contains("\"Please fill in all required fields.\"", created);
            Assert.Contains("+-- ProductAndServiceDetail \"Product\"", created);
            Assert.Contains("| [10] label \"1,00 €\"", created);
            var product = Assert.Single(ServerRecords(user, "FR", "products"));
            Assert.Equal("Vis", (string)product["description"]);
            Assert.Equal("V-1", (string)product["product_code"]);

            // The second run on the same phone replays the relaunch prefix, goes back to the list,
            // opens the product and renames it "Vis Pro".
            var edited = phone.Run("tap 1", "tap 7", "tap 7", "tap 7", "tap 7", "screen", "tap 1", "tap 8", "tap 7", "tap 2", "type 3 Vis Pro", "tap 2");
            Assert.Contains("| [4]  label \"Vis Pro\"", edited);
            Assert.Equal("Vis Pro", (string)Assert.Single(ServerRecords(user, "FR", "products"))["description"]);

            var deleted = phone.Run("tap 1", "tap 7", "tap 7", "tap 7", "tap 7", "screen", "tap 1", "tap 8", "tap 7", "tap 3", "tap 2");
            Assert.Contains("\"Delete Vis Pro?\"", deleted);
            // Only the output after the final "tap 2", which confirms the deletion, is searched
            // for the empty-list text, so earlier screens still listing the product do not count.
            Assert.Contains("You have no products or services yet.", deleted.Substring(deleted.LastIndexOf("> tap 2")));
            Assert.Empty(ServerRecords(user, "FR", "products"));
        }

        [Fact]
        public void TheListSyncsFromTheServerFiltersAndSearches()
        {
            var user = "es-" + Guid.NewGuid().ToString("N");
            // Seeds one product and one service on the server as form-encoded bodies before the
            // phone signs in, so the phone's first list can only come from a sync.
            ServerRecords(user, "ES", "products", "product[description]=Tornillo&product[ledger_account_id]=2&product[sales_price]=2.5&product[tax_rate_id]=1");
            ServerRecords(user, "ES", "services", "service[description]=Asesoria&service[ledger_account_id]=3&service[period_rate_price]=80&service[period_type_id]=1");

            var screens = new TestPhone(_server, "es-ES").Run(ToProducts(user).Concat(new[] { "tap 4", "type 6 Ase", "tap 3", "tap 6" }).ToArray());

            // Cuts the output from the last "> tap 8" to the last "> tap 4"; if they sit at 1000
            // and 1800, this is Substring(1000, 800). The later slices work the same way with
            // their own pairs of echoes.
            var list = screens.Substring(screens.LastIndexOf("> tap 8"), screens.LastIndexOf("> tap 4") - screens.LastIndexOf("> tap 8"));
            Assert.Contains("cell \"Asesoria\" | \"80,00 €\" | \"Service\"", list);
            Assert.Contains("cell \"Tornillo\"", list);
            var found = screens.Substring(screens.LastIndexOf("> type 6 Ase"), screens.LastIndexOf("> tap 3") - screens.LastIndexOf("> type 6 Ase"));
            Assert.Contains("cell \"Asesoria\"", found);
            // The search "Ase" must keep the service and drop the product.
            Assert.DoesNotContain("Tornillo", found);
            // The output from "tap 6" to the end is the list filtered to products only.
            var products = screens.Substring(screens.LastIndexOf("> tap 6"));
            Assert.Contains("ProductsAndServicesList \"Products\"", products);
            Assert.Contains("cell \"Tornillo\"", products);
            Assert.DoesNotContain("Asesoria", products);
        }

        [Fact]
        public void ANewServiceOnTheDeviceReachesTheServerWithItsRateAndFrequency()
        {
            var user = "gb-" + Guid.NewGuid().ToString("N");
            var screens = new TestPhone(_server, "en-GB").Run(ToProducts(user).Concat(new[] { "tap 5", "tap 4", "type 5 Consulting",
                "pick 7 Sales (4000)", "type 9 80", "pick 11 Day", "tap 2" }).ToArray());

            // The detail shows the rate with its period, while the server stores the bare 80 and
            // the period type by name.
            Assert.Contains("| [5]  label \"£80.00 Day\"", screens);
            Assert.Contains("| [8]  label \"Sales (4000)\"", screens);
            var service = Assert.Single(ServerRecords(user, "GB", "services"));
            Assert.Equal(80m, (decimal)service["period_rate_price"]);
            Assert.Equal("Day", (string)service["period_type"]["name"]);
        }

        [Fact]
        public void AProductDeletedOnTheServerIsOfferedForRestoreAndRestored()
        {
            var user = "gb-" + Guid.NewGuid().ToString("N");
            var phone = new TestPhone(_server, "en-GB");
            var created = phone.Run(ToProducts(user).Concat(new[] { "tap 5", "type 5 Widget", "pick 7 Sales (4000)", "type 9 12.50", "type 15 Blue paint", "tap 2" }).ToArray());
            // The notes are shown in a disabled editor on the detail page.
            Assert.Contains("| [12] editor = \"Blue paint\" (disabled)", created);
            var id = (string)Assert.Single(ServerRecords(user, "GB", "products"))["id"];
            // Deletes the product on the server behind the phone, whose local copy stays.
            ServerRecords(user, "GB", "products", delete: id);

            // The phone reopens the product and answers the restore-or-delete prompt with the
            // final "tap 2"; the server must then hold the product again, with its notes.
            var screens = phone.Run("tap 1", "tap 7", "tap 7", "tap 7", "tap 7", "screen", "tap 1", "tap 8", "tap 7", "tap 1", "tap 2");

            Assert.Contains("\"This product has been deleted on the web. Do you want to restore it or delete it?\"", screens);
            Assert.Contains("| [4]  label \"Widget\"", screens.Substring(screens.LastIndexOf("> tap 2")));
            var restored = Assert.Single(ServerRecords(user, "GB", "products"));
            Assert.Equal("Widget", (string)restored["description"]);
            Assert.Equal("Blue paint", (string)restored["notes"]);
        }

        [Theory]
        [InlineData(CountryEnum.DE, true)]
        [InlineData(CountryEnum.GB, false)]
        public void AServiceRateIncludesTaxAsItsPeriodRateSaysInDEESAndFROnly(CountryEnum country, bool followsPeriodRate)
        {
            // Each case starts a fresh database for its country. The service is saved with
            // PeriodRateIncludesTax true but RateIncludesTax false, so on reading it back DE takes
            // the period flag (true) and GB keeps false with an empty VatStatus.
            TestDevice.FreshDatabase(country);
            ServiceDataAccess.SaveService(new Service { Id = "7", Description = "Beratung", PeriodRatePrice = 80m, PeriodRateIncludesTax = true, RateIncludesTax = false, SaleType = new LedgerAccount { Id = 2 } });

            var service = ServiceDataAccess.GetService(7);

            Assert.Equal(followsPeriodRate, service.RateIncludesTax);
            Assert.Equal(followsPeriodRate ? ProductDataAccess.GetProductServiceVatIncludedString() : string.Empty, service.VatStatus);
        }

        [Fact]
        public void AProductWithoutATypeOfSaleIsKeptLocallyAndListedAsAProduct()
        {
            TestDevice.FreshDatabase(CountryEnum.FR);
            ProductDataAccess.SaveProducts(new Product { Id = "3", Description = "Vis", SalesPrice = 2.5m, SalesPriceIncludesTax = true, CostPrice = 1m });

            // With no type of sale the product is still returned for the argument 2 and not for 3.
            var item = Assert.Single(ProductDataAccess.GetProductServices(2));

            Assert.Equal("Vis", item.Description);
            Assert.Equal(ProductDataAccess.GetProductServiceVatIncludedString(), ((Product)item).VatStatus);
            Assert.Empty(ProductDataAccess.GetProductServices(3));
        }

        [Theory]
        [InlineData(CountryEnum.US, "Sales tax")]
        [InlineData(CountryEnum.GB, "Standard (20)%")]
        public void TheVatPickerShowsThePercentageOutsideTheUS(CountryEnum country, string shown)
        {
            // Sets the static current country that FormatVatScheme then follows.
            CountryHelper.CurrentCountry = country;

            // The US name becomes "Sales" + " tax" = "Sales tax", shown without its percentage;
            // the GB name "Standard" with 20 becomes "Standard (20)%".
            Assert.Equal(shown, new TaxRate { Name = shown.Split(' ')[0] + (country == CountryEnum.US ? " tax" : string.Empty), Percentage = 20m }.FormatVatScheme);
            // A rate of 0 named "No VAT" keeps its bare name in both countries.
            Assert.Equal("No VAT", new TaxRate { Name = "No VAT", Percentage = 0m }.FormatVatScheme);
        }
    }
}
