/*
 * Checks the home page, the side menu, the offline banner and the upgrade notice on a simulated
 * phone, and also checks the home view model directly. Invoices are posted straight to the test
 * server's API with an access token from its password grant, so the phone or view model finds them
 * when it syncs. The After helper slices the printed device text at the last run of a command, so
 * each assertion sees only what followed it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Sage.BelviVan.VelbeLix.ViewModel;
using Xunit;

namespace VelbeLix.Tests
{
    /// <summary>
    /// The home dashboard (job 5), the side menu (job 6), the offline banner and the upgrade notice (job 32).
    /// </summary>
    public class HomeTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture _server;

        public HomeTests(ApiServerFixture server)
        {
            _server = server;
        }

        /// <summary>Sign-in and a new PIN 1111 on a new phone (ends on the home page), then the commands.</summary>
        static string[] SignedIn(string user, params string[] commands)
        {
            return TestPhone.SignInSteps(user).Concat(commands).ToArray();
        }

        /// <summary>What the device printed after the last run of a command.</summary>
        static string After(string screens, string command)
        {
            // Searches for the command as a whole line, "\n> tap 1\n", so "tap 1" cannot match
            // "tap 11". If the command never ran, LastIndexOf gives -1 and Substring throws, which
            // fails the test.
            return screens.Substring(screens.LastIndexOf("\n> " + command + "\n", StringComparison.Ordinal));
        }

        string Token(string user)
        {
            using (var client = new HttpClient())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "password", ["username"] = user, ["password"] = "secret" });
                // Blocks on the HTTP calls with Result and reads access_token from the JSON reply;
                // the token is always requested for GB.
                return (string)JObject.Parse(client.PostAsync(_server.BaseUrl + "/oauth/token?country=GB", form).Result.Content.ReadAsStringAsync().Result)["access_token"];
            }
        }

        /// <summary>An unpaid invoice of one line held by the server, posted as the app posts it.</summary>
        void PostInvoice(string token, DateTime due, string price)
        {
            using (var client = new HttpClient())
            {
                // The bearer token makes the server file the invoice under that user.
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["sales_invoice[due_date]"] = due.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    ["sales_invoice[line_items_attributes][0][quantity]"] = "1",
                    ["sales_invoice[line_items_attributes][0][unit_price]"] = price,
                });
                // EnsureSuccessStatusCode throws on a non-success reply, so a refused post fails
                // the test here rather than in a later assertion.
                client.PostAsync(_server.BaseUrl + "/accounts/v1/sales_invoices", form).Result.EnsureSuccessStatusCode();
            }
        }

        void PostTwoInvoices(string token)
        {
            // One invoice of 200 is due ten days ago and one of 50.50 is due in twenty days. Both
            // are unpaid, giving 2 for £250.50, and only the first is overdue, giving 1 for
            // £200.00.
            PostInvoice(token, DateTime.Today.AddDays(-10), "200");
            PostInvoice(token, DateTime.Today.AddDays(20), "50.50");
        }

        [Fact]
        public void TheHomePageShowsTheServersInvoiceTotalsAndItsTilesOpenTheLists()
        {
            var user = "home-" + Guid.NewGuid();
            // The user gets invoicing before anything else; without it the invoice pages show the
            // upgrade notice, as a later test checks.
            _server.GrantInvoicing(user);
            PostTwoInvoices(Token(user));

            var screens = new TestPhone(_server, "en-GB").Run(SignedIn(user, "tap 7", "back", "tap 11"));

            Assert.Contains("tap-area \"Unpaid | 2 | £250.50\"", screens);
            Assert.Contains("tap-area \"Overdue | 1 | £200.00\"", screens);
            Assert.Contains("+-- SalesInvoiceList \"Overdue\"  < back", screens);
            Assert.Contains("list (1 rows)", screens);
            Assert.Contains("+-- SalesInvoiceList \"Sales invoices\"  < back", After(screens, "tap 11"));
            Assert.Contains("list (2 rows)", After(screens, "tap 11"));
        }

        [Fact]
        public void EachSideMenuItemOpensItsPageAndATapOutsideTheItemsClosesTheMenu()
        {
            var screens = new TestPhone(_server, "en-GB").Run(SignedIn("menu-" + Guid.NewGuid(),
                "tap 1", "tap 2", "tap 1", "tap 5", "tap 1", "tap 6", "tap 1", "tap 8", "tap 1", "tap 9", "tap 1", "tap 7", "tap 1", "tap 4"));

            Assert.Contains("cell \"Sign out\"", screens);
            // A tap outside the open menu's items must leave the home page with its menu closed,
            // and that must be the first thing printed after "tap 2".
            Assert.StartsWith("\n> tap 2\n+-- HomePage -\n| [1]  menu (closed)", After(screens, "tap 2"));
            Assert.Contains("+-- SalesInvoiceList \"Sales invoices\"", After(screens, "tap 5"));
            Assert.Contains("+-- ExpensesList \"Expenses\"", After(screens, "tap 6"));
            Assert.Contains("+-- ProductsAndServicesList \"Products & services\"", After(screens, "tap 8"));
            Assert.Contains("+-- SettingsPage \"Settings\"", After(screens, "tap 9"));
            Assert.Contains("+-- ContactsList \"Contacts\"", After(screens, "tap 7"));
            Assert.Contains("+-- HomePage -", After(screens, "tap 4"));
        }

        [Fact]
        public void TheOfflineBannerFollowsTheDevicesConnectivity()
        {
            var screens = new TestPhone(_server, "en-GB").Run(SignedIn("offline-" + Guid.NewGuid(), "offline", "online"));

            var offline = After(screens, "offline");
            // The banner is looked for only between "offline" and the next "online" command, and
            // it must be gone after "online".
            Assert.Contains("label \"No internet connection\"", offline.Substring(0, offline.IndexOf("\n> online", StringComparison.Ordinal)));
            Assert.DoesNotContain("No internet connection", After(screens, "online"));
        }

        [Fact]
        public void NewInvoiceAndAddInvoiceShowTheUpgradeNoticeUntilThePlanHasInvoicing()
        {
            var user = "plan-" + Guid.NewGuid();
            var phone = new TestPhone(_server, "en-GB");
            var screens = phone.Run(SignedIn(user, "tap 14", "back", "tap 11", "tap 5"));

            Assert.Contains("+-- UpgradeNotifyPage -  < back", After(screens, "tap 14"));
            Assert.Contains("+-- UpgradeNotifyPage -  < back", After(screens, "tap 5"));
            Assert.DoesNotContain("SalesInvoiceCreateEdit", screens);

            _server.GrantInvoicing(user);
            // Runs the same phone again after the grant, so the same "tap 14" now opens the
            // invoice form instead of the notice.
            screens = phone.Run(new[] { "tap 1" }.Concat(Enumerable.Repeat("tap 7", 4)).Concat(new[] { "tap 14" }).ToArray());

            Assert.Contains("+-- SalesInvoiceCreateEdit", After(screens, "tap 14"));
        }

        [Fact]
        public async Task SyncSalesReadsTheSummaryIntoTheLocalTableAndTheViewModel()
        {
            var user = "summary-" + Guid.NewGuid();
            _server.SignIn("en-GB", user);
            _server.GrantInvoicing(user);
            // Posts with the token that SignIn left in TokenHelper, so the view model's sync reads
            // this user's invoices.
            PostTwoInvoices(TokenHelper.TokenDetails.AccessToken);
            var home = new HomeViewModel();

            await home.SyncSales();

            Assert.Equal(2, home.UnpaidInvoiceCount);
            Assert.Equal("£250.50", home.UnpaidInvoiceAmount);
            Assert.Equal(1, home.OverdueInvoiceCount);
            Assert.Equal("£200.00", home.OverdueInvoiceAmount);
        }

        [Fact]
        public void WithoutASummaryYetTheTilesShowNothingDue()
        {
            _server.SignIn("en-GB");
            var home = new HomeViewModel();

            // No summary has been synced for this user, so the counts stay at zero and the amounts
            // format as £0.00.
            home.GetSalesDetails();

            Assert.Equal(0, home.UnpaidInvoiceCount);
            Assert.Equal("£0.00", home.UnpaidInvoiceAmount);
            Assert.Equal("£0.00", home.OverdueInvoiceAmount);
        }
    }
}
