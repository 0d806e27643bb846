/*
 * Tests sales invoice detail, PDF sending and payments. It creates data through the test server's
 * REST API and then drives a simulated phone that syncs it. The nested Api class holds one user's
 * token and sends form-encoded requests, failing the test on any non-success reply. Command
 * helpers build the sign-in, unlock and open-invoice steps, and Screen cuts out the last printed
 * copy of a page so assertions check its final state. Some tests change server data between two
 * runs of the same phone to see how the app reacts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Xunit;

namespace VelbeLix.Tests
{
    /// <summary>
    /// Sales invoice detail, its PDF by e-mail and its payments (jobs 20 to 22), on the device and through the models.
    /// The invoice is made on the server with its API, as another device would, and the app syncs it.
    /// </summary>
    public class InvoiceDetailTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture _server;

        public InvoiceDetailTests(ApiServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void TheDetailShowsTheInvoiceReachesItsContactAndDropsAnInvoiceDeletedOnTheServer()
        {
            var user = "detail-" + Guid.NewGuid();
            _server.GrantInvoicing(user);
            var api = new Api(_server, "GB", user);
            // Makes the contact and invoice SI-1 on the server at 2 × 50 at the standard rate,
            // which the phone shows as £120.00.
            api.CreateInvoice();
            var phone = new TestPhone(_server, "en-GB");

            // After opening the invoice, the remaining taps try the contact's call, message and
            // e-mail actions, its detail page and the edit form that the assertions below expect.
            var screens = phone.Run(SignIn(user).Concat(OpenInvoice()).Concat(new[] { "tap 6", "tap 1", "tap 7", "tap 1", "tap 8", "tap 1", "tap 4", "back", "tap 3" }).ToArray());

            Assert.Contains("+-- SalesInvoiceDetail \"SI-1\"", screens);
            Assert.Contains("label \"Consulting\"", screens);
            Assert.Contains("label \"2 @ £50.00\"", screens);
            Assert.Contains("label \"£120.00\"", screens);
            Assert.Contains("label \"Unpaid\"", screens);
            // Calls, messages and e-mails leave the app, and the device prints what it would hand
            // over, which these lines match.
            Assert.Contains("outside the app: phone call 07700900123", screens);
            Assert.Contains("dat=sms:07700900123", screens);
            Assert.Contains("typ=message/rfc822 extras={android.intent.extra.EMAIL=[ann@acme.test]}", screens);
            Assert.Contains("+-- ContactDetail \"Contact details\"", screens);
            Assert.Contains("+-- SalesInvoiceCreateEdit", screens);

            // The server deletes invoice 1, the invoice CreateInvoice made for this fresh user;
            // the phone then runs again and opens it.
            api.Send(HttpMethod.Delete, "sales_invoices/1", null);
            screens = phone.Run(Unlock().Concat(OpenInvoice()).Concat(new[] { "tap 1" }).ToArray());

            Assert.Contains("\"This invoice has been deleted.\"", screens);
            // Screen keeps the page's closing "\n+--", so the trims remove it and let EndsWith see
            // the list's last label.
            Assert.EndsWith("label \"You have no invoices yet. Tap + to add one.\"", Screen(screens, "SalesInvoiceList").TrimEnd('\n', '+', '-').TrimEnd());
        }

        [Fact]
        public void SendMailsThePdfOfAPartPaidInvoiceFromTheServer()
        {
            var user = "pdf-" + Guid.NewGuid();
            _server.GrantInvoicing(user);
            var api = new Api(_server, "GB", user);
            api.CreateInvoice();
            // A payment of 20 against the £120 invoice leaves 100 outstanding, which the PDF must
            // print.
            api.Send(HttpMethod.Post, "sales_invoices/1/payments", "sales_invoice_payment[amount]=20&sales_invoice_payment[date]=2026-12-05&sales_invoice_payment[destination_id]=1");
            var phone = new TestPhone(_server, "en-GB");

            var screens = phone.Run(SignIn(user).Concat(OpenInvoice()).Concat(new[] { "tap 2" }).ToArray());

            Assert.Contains("label \"Part paid\"", screens);
            Assert.Contains("outside the app: e-mail with attachment", screens);
            Assert.Contains("android.intent.extra.EMAIL=[ann@acme.test]", screens);
            // The PDF is read as Latin-1 so that each byte maps to one character and its bracketed
            // text strings can be searched.
            var pdf = File.ReadAllText(Path.Combine(phone.DataFolder, "Attachments", "BelviVanInvoice.pdf.pdf"), Encoding.Latin1);
            Assert.StartsWith("%PDF-", pdf);
            Assert.Contains("(Sales invoice SI-1)", pdf);
            Assert.Contains("(Outstanding: 100", pdf);
        }

        [Theory]
        [InlineData("en-GB", "GB")]
        [InlineData("en-US", "US")]
        [InlineData("fr-FR", "FR")]
        public void PaymentsAreRecordedRefusedAndDeletedAndTheStatusFollows(string culture, string country)
        {
            var user = "pay-" + Guid.NewGuid();
            _server.GrantInvoicing(user);
            var api = new Api(_server, country, user);
            api.CreateInvoice();
            var phone = new TestPhone(_server, culture);
            // Records a payment over the outstanding amount, then one with no amount, then a part
            // payment of 50, then the rest. Other countries run "screen" where FR toggles cheque,
            // so the list has one shape for all three.
            var record = new[]
            {
                "tap 11", "tap 8", "type 7 500", "tap 2", "tap 1",     // more than the outstanding amount
                "type 7 ", "tap 2", "tap 1",                            // part payment without an amount
                "type 7 50", country == "FR" ? "toggle 14" : "screen", "tap 2",  // FR: paid by cheque
                "tap 11", "tap 2",                                      // the rest
            };

            var screens = phone.Run(SignIn(user).Concat(OpenInvoice()).Concat(record).ToArray());

            Assert.Contains("\"The payment cannot be more than the outstanding amount.\"", screens);
            Assert.Contains("\"Please fill in all required fields.\"", screens);
            Assert.Contains("label \"Part paid\"", screens);
            var paid = Screen(screens, "SalesInvoiceDetail");
            Assert.Contains("label \"Paid\"", paid);
            var payments = api.Send(HttpMethod.Get, "sales_invoices/1/payments", null)["$resources"];
            // The server must hold exactly two payments: 50, then the rest. The rest is 120 - 50 =
            // 70, or 58 for US, where the invoice total is 12 less.
            Assert.Equal(new[] { 50m, 70m - (country == "US" ? 12m : 0m) }, payments.Select(p => (decimal)p["amount"]));
            if (country == "FR")
                Assert.Equal(1, (int)payments[0]["is_cheque"]);

            // Takes the row number of the first payment on the paid detail screen, so the next run
            // can tap it wherever it sits.
            var row = Regex.Match(paid, @"\[(\d+)\]\s+tap-area ""Payment \|").Groups[1].Value;
            screens = phone.Run(Unlock().Concat(OpenInvoice()).Concat(new[] { "tap " + row, "tap 2", "tap 2" }).ToArray());

            Assert.Contains("+-- RecordPaymentCreate \"Record payment\"", screens);
            Assert.Contains("toolbar \"Delete\"", screens);
            Assert.Contains("\"Are you sure you want to delete this payment?\"", screens);
            Assert.Contains("label \"Part paid\"", Screen(screens, "SalesInvoiceDetail"));
            // After one payment is deleted, a single payment stays on the server and the status
            // goes back to Part paid.
            Assert.Single(api.Send(HttpMethod.Get, "sales_invoices/1/payments", null)["$resources"]);
        }

        [Fact]
        public async Task SyncOfAnInvoiceDeletedOnTheServerSaysItIsDeleted()
        {
            var user = "gone-" + Guid.NewGuid();
            _server.GrantInvoicing(user);
            _server.SignIn("en-GB", user);
            var api = new Api(_server, "GB", user);
            api.CreateInvoice();
            // With the test process signed in as that user, TryGet returns the one invoice before
            // the server deletes it.
            var invoice = Assert.Single(new SalesInvoice().TryGet<SalesInvoice>());
            api.Send(HttpMethod.Delete, "sales_invoices/1", null);

            // Syncing the now-deleted invoice must throw ObjectDeletedException rather than
            // return.
            await Assert.ThrowsAsync<ObjectDeletedException>(() => invoice.Sync());
        }

        static IEnumerable<string> SignIn(string user)
        {
            return TestPhone.SignInSteps(user).Concat(new[] { "screen" });
        }

        static IEnumerable<string> Unlock()
        {
            return new[] { "tap 1", "screen" }.Concat(Enumerable.Repeat("tap 7", 4)).Concat(new[] { "screen" });
        }

        /// <summary>From the home page: All invoices, then the first invoice.</summary>
        static IEnumerable<string> OpenInvoice()
        {
            return new[] { "tap 11", "tap 7" };
        }

        /// <summary>The last screen the device printed of the page.</summary>
        static string Screen(string screens, string page)
        {
            var start = screens.LastIndexOf("+-- " + page, StringComparison.Ordinal);
            // Fails with the page name instead of a Substring error when the page never showed.
            Assert.True(start >= 0, page + " was not shown");
            var end = screens.IndexOf("\n+--\n", start, StringComparison.Ordinal);
            // A page's text runs to the next "\n+--\n" marker. end + 4 keeps "\n+--" and drops the
            // final newline, and with no marker the rest of the text is taken.
            return screens.Substring(start, (end < 0 ? screens.Length : end + 4) - start);
        }

        /// <summary>The server's API for one user of one country, with a token got as ApiServerFixture.SignIn gets it.</summary>
        sealed class Api
        {
            readonly string _base;
            readonly string _token;

            public Api(ApiServerFixture server, string country, string user)
            {
                // Every Send path is relative to /accounts/v1/.
                _base = server.BaseUrl + "/accounts/v1/";
                using (var client = new HttpClient())
                {
                    var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "password", ["username"] = user, ["password"] = "secret" });
                    // Gets the token by password grant for the given country, blocking on Result.
                    _token = (string)JObject.Parse(client.PostAsync(server.BaseUrl + "/oauth/token?country=" + country, form).Result.Content.ReadAsStringAsync().Result)["access_token"];
                }
            }

            /// <summary>The contact Ann Smith (Acme) and her invoice SI-1: 2 x 50 at the standard rate.</summary>
            public JObject CreateInvoice()
            {
                // The invoice refers to contact 1, which is the contact just posted for a new
                // user, and tests later address the invoice as sales_invoices/1.
                Send(HttpMethod.Post, "contacts", "contact[name]=Ann Smith&contact[company_name]=Acme&contact[email]=ann@acme.test&contact[mobile]=07700900123&contact[contact_type_id]=1"
                    + "&contact[main_address][street_one]=1 High St&contact[main_address][town]=London&contact[delivery_address][street_one]=1 High St");
                return Send(HttpMethod.Post, "sales_invoices", "sales_invoice[contact_id]=1&sales_invoice[date]=2026-12-01&sales_invoice[due_date]=2026-12-31"
                    + "&sales_invoice[main_address]=1 High St&sales_invoice[delivery_address_same_as_main]=true"
                    + "&sales_invoice[line_items_attributes][0][description]=Consulting&sales_invoice[line_items_attributes][0][quantity]=2"
                    + "&sales_invoice[line_items_attributes][0][unit_price]=50&sales_invoice[line_items_attributes][0][tax_code_id]=1&sales_invoice[line_items_attributes][0][ledger_account_id]=4");
            }

            public JObject Send(HttpMethod method, string path, string form)
            {
                using (var client = new HttpClient())
                using (var request = new HttpRequestMessage(method, _base + path))
                {
                    request.Headers.Add("Authorization", "Bearer " + _token);
                    if (form != null)
                        request.Content = new StringContent(string.Join("&", form.Split('&').Select(p => p.Split('=')).Select(p => p[0] + "=" + Uri.EscapeDataString(p[1]))));
                    using (var response = client.SendAsync(request).Result)
                    {
                        Assert.True(response.IsSuccessStatusCode, method + " " + path + ": " + response.StatusCode);
                        var body = response.Content.ReadAsStringAsync().Result;
                        // An empty reply body, as a delete may give, returns null instead of
                        // failing to parse.
                        return body.Length == 0 ? null : JObject.Parse(body);
                    }
                }
            }
        }
    }
}
