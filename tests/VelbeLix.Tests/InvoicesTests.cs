/*
 * Drives the sales invoice screens end to end and checks both their text and the totals on the
 * invoice model. Most tests run a TestPhone from NewPhone, which signs in as the fixed user
 * "user", and then script the contact, the line items, the country-specific fields and the save.
 * Some tests reuse the same phone with KnownPhone to reopen the app and search, filter or edit
 * what was saved. After cuts each transcript at the last occurrence of a command so the assertions
 * read only later screens. Two tests build a SalesInvoice directly and check Recalculate after
 * signing in on the server, one of them also syncing the business profile and VAT scheme first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Xunit;

namespace VelbeLix.Tests
{
    /// <summary>
    /// Sales invoices (jobs 15 to 19 and 27): list, filters and search, create and edit with line items,
    /// GB carriage, CA tax profile, FR payment method, ES corrective invoices, DE next number.
    /// </summary>
    public class InvoicesTests : IClassFixture<ApiServerFixture>
    {
        /// <summary>
        /// One fixture instance is shared by every test of this class through IClassFixture.
        /// </summary>
        readonly ApiServerFixture _server;

        public InvoicesTests(ApiServerFixture server)
        {
            _server = server;
            // xUnit builds a new instance of the class for each test, so this grant runs before
            // every test; tests that sign in as other users grant those users themselves.
            _server.GrantInvoicing("user");     // the invoice jobs need a plan with invoicing
        }

        /// <summary>
        /// The sign-in steps are followed by "screen", and the array is built once and shared by
        /// the tests.
        /// </summary>
        static readonly string[] NewPhone = TestPhone.SignInSteps("user").Concat(new[] { "screen" }).ToArray();

        /// <summary>
        /// Steps to reopen a phone that has already signed in: "tap 1", then "tap 7" four times,
        /// then "screen".
        /// </summary>
        static readonly string[] KnownPhone = new[] { "tap 1" }.Concat(Enumerable.Repeat("tap 7", 4)).Concat(new[] { "screen" }).ToArray();

        static string[] Steps(string[] start, params string[] commands)
        {
            // A new array is returned each time, so the shared start arrays are never changed.
            return start.Concat(commands).ToArray();
        }

        static string After(string screens, string command)
        {
            // The trailing "\n" keeps "tap 1" from matching "tap 14", and ordinal comparison
            // matches the bytes exactly; if the command is absent, LastIndexOf returns -1 and
            // Substring throws, which fails the test.
            return screens.Substring(screens.LastIndexOf("> " + command + "\n", System.StringComparison.Ordinal));
        }

        [Fact]
        public void AGbInvoiceWithAProductAServiceAndCarriageIsSavedFoundUnderItsFilterAndBySearchAndEdited()
        {
            var phone = new TestPhone(_server, "en-GB");
            var created = phone.Run(Steps(NewPhone,
                "tap 14",                                                   // New invoice
                "tap 4", "tap 3", "type 5 Alice Smith", "type 7 Acme Ltd", "tap 1", // a new contact from the picker
                "type 3 Acme Lt", "type 3 Acme Ltd",                        // its name typed again: the form comes back
                "tap 9", "tap 4", "tap 4", "type 5 Widget", "pick 7 Sales (4000)", "type 9 100", "pick 13 Standard (20)%", "tap 2", "back", "tap 6", "tap 1",
                "tap 14", "tap 4", "tap 4", "tap 4", "type 5 Consulting", "pick 7 Sales (4000)", "type 9 50", "pick 11 Hour", "pick 15 Standard (20)%", "tap 2", "back", "tap 6", "tap 1",
                "tap 23", "type 4 10", "pick 6 Standard (20)%", "tap 2",  // carriage
                "tap 1"));                                                  // Save

            var retyped = After(created, "type 3 Acme Ltd");
            // Before the first item is added, the form that comes back after the contact name is
            // retyped shows the required Add item area.
            Assert.Contains("tap-area \"Add item | * Required\"", retyped.Substring(0, retyped.IndexOf("> tap 9")));
            var detail = After(created, "tap 1");
            Assert.Contains("+-- SalesInvoiceDetail \"SI-1\"", detail);
            Assert.Contains("label \"Widget\"", detail);
            Assert.Contains("label \"Consulting\"", detail);
            // The net is 100 (Widget) + 50 (Consulting) + 10 carriage = 160; 20% VAT on that is
            // 32, for a total of 192.
            Assert.Contains("label \"£160.00\"", detail);
            Assert.Contains("label \"£32.00\"", detail);
            Assert.Contains("label \"£192.00\"", detail);

            // The same phone is reopened with the invoice already saved, then filtered, searched
            // for a name that isn't there, searched for "acme", and opened for editing.
            var found = phone.Run(Steps(KnownPhone, "tap 11", "tap 3", "tap 7", "tap 4", "type 6 nobody", "type 6 acme", "tap 8", "tap 3"));

            Assert.Contains("+-- SalesInvoiceList \"Outstanding\"", found);
            Assert.Contains("label \"No results found\"", After(found, "type 6 nobody"));
            Assert.Contains("cell \"Acme Ltd\" | \"Alice Smith\"", After(found, "type 6 acme"));
            // The last "tap 3" opens the edit form, which must keep the carriage and both totals.
            var edit = After(found, "tap 3");
            Assert.Contains("+-- SalesInvoiceCreateEdit \"Edit SI-1\"", edit);
            Assert.Contains("tap-area \"Carriage | £10.00\"", edit);
            Assert.Contains("label \"£32.00\"", edit);
            Assert.Contains("label \"£192.00\"", edit);
        }

        [Fact]
        public void AUsInvoiceTakesTheUsTaxRatesAndIsSavedFoundUnderItsFilterAndBySearchAndEdited()
        {
            var phone = new TestPhone(_server, "en-US");
            var created = phone.Run(Steps(NewPhone,
                "tap 14",
                "tap 4", "tap 3", "type 5 Acme Inc", "type 6 Alice Smith", "tap 1",
                "tap 9", "tap 4", "tap 4", "type 5 Widget", "pick 7 Sales", "type 9 100", "pick 13 Sales tax", "tap 2", "back", "tap 6", "tap 1",
                "tap 15", "tap 4", "tap 4", "tap 4", "type 5 Consulting", "pick 7 Sales", "type 9 50", "pick 15 Combined tax", "tap 2", "back", "tap 6", "tap 1",
                "tap 1"));

            var detail = After(created, "tap 1");
            Assert.Contains("+-- SalesInvoiceDetail \"SI-1\"", detail);
            Assert.Contains("label \"Widget\"", detail);
            Assert.Contains("label \"Consulting\"", detail);
            // The net is 100 + 50 = 150.
            Assert.Contains("label \"$150.00\"", detail);
            Assert.Contains("label \"$13.00\"", detail);     // 8 % sales tax of 100 + 10 % combined (7 + 3) of 50
            // The total is 150 net plus 13 tax, so 163.
            Assert.Contains("label \"$163.00\"", detail);

            // After the search, the edit adds a note with "type 34" and saves with "tap 1".
            var found = phone.Run(Steps(KnownPhone, "tap 11", "tap 3", "tap 7", "tap 4", "type 6 nobody", "type 6 acme", "tap 8", "tap 3", "type 34 Thank you", "tap 1"));

            Assert.Contains("+-- SalesInvoiceList \"Outstanding\"", found);
            Assert.Contains("label \"No results found\"", After(found, "type 6 nobody"));
            Assert.Contains("cell \"Acme Inc\" | \"Alice Smith\"", After(found, "type 6 acme"));
            Assert.Contains("+-- SalesInvoiceCreateEdit \"Edit SI-1\"", After(found, "tap 3"));
            var edited = After(found, "tap 1");
            Assert.Contains("+-- SalesInvoiceDetail \"SI-1\"", edited);
            Assert.Contains("label \"Thank you\"", edited);
            Assert.Contains("label \"$163.00\"", edited);
        }

        [Fact]
        public void SavingAnInvoiceWithoutAContactOrLineItemsIsRefused()
        {
            // "tap 1" right after opening a new invoice tries to save a form with no contact and
            // no line items.
            var screens = new TestPhone(_server, "en-GB").Run(Steps(NewPhone, "tap 14", "tap 1"));

            Assert.Contains("\"Please fill in all required fields.\"", After(screens, "tap 1"));
            // The refused save must not lead to the detail screen.
            Assert.DoesNotContain("SalesInvoiceDetail", After(screens, "tap 1"));
        }

        [Fact]
        public void AnEsCorrectiveInvoiceTakesAReasonAndIrpfAndIsSaved()
        {
            // The Spanish contact needs a tax id and a full address before the invoice can use it.
            var screens = new TestPhone(_server, "es-ES").Run(Steps(NewPhone,
                "tap 14",
                "tap 4", "tap 3", "type 5 Alice Smith", "type 7 Acme SL", "type 11 B99999999",
                "tap 4", "pick 7 Calle", "type 8 Mayor", "type 9 2", "type 13 Madrid", "type 14 Madrid", "type 15 28013", "pick 17 Spain", "tap 1",
                "tap 9", "tap 4", "tap 4", "type 5 Widget", "pick 7 Sales (4000)", "type 9 100", "pick 13 General (21)%", "tap 2", "back", "tap 6", "tap 1",
                "type 19 15", "toggle 32", "tap 31", "tap 3", "screen", "tap 1"));

            // "tap 31" opens the list of correction reasons once the corrective toggle is on.
            Assert.Contains("cell \"Goods returned\"", After(screens, "tap 31"));
            var form = After(screens, "screen");
            Assert.Contains("tap-area \"Correction reason | Goods returned\"", form);
            Assert.Contains("label \"15,00 €\"", form);     // IRPF 15 % of 100
            Assert.Contains("label \"106,00 €\"", form);    // 100 + 21 VAT - 15 IRPF
            var detail = After(screens, "tap 1");
            Assert.Contains("+-- SalesInvoiceDetail", detail);
            // The labels and their element indexes are matched together, so the IRPF value must
            // come directly after its label.
            Assert.Contains("label \"IRPF amount\"\n| [23] label \"15,00 €\"", detail);
            Assert.Contains("label \"Total\"\n| [25] label \"106,00 €\"", detail);
        }

        [Fact]
        public void ADeInvoiceTakesTheNextNumberFromTheServer()
        {
            var phone = new TestPhone(_server, "de-DE");
            // Line items here are added straight from the form ("tap 13", "tap 18") with their own
            // rates of 19% and 7%.
            var screens = phone.Run(Steps(NewPhone,
                "tap 14", "tap 4", "tap 3", "type 5 Alice Smith", "type 7 Acme GmbH", "tap 1",
                "tap 13", "type 3 Widget", "pick 6 Sales (4000)", "type 12 100", "pick 14 19%", "tap 1",
                "tap 18", "type 3 Consulting", "pick 6 Other income (4900)", "type 12 50", "pick 14 7%", "tap 1",
                "screen", "tap 1"));

            // The number field is already filled with SI-1 before the first save.
            Assert.Contains("label \"Invoice number\"\n| [6]  entry = \"SI-1\"", After(screens, "screen"));
            var detail = After(screens, "tap 1");
            Assert.Contains("+-- SalesInvoiceDetail \"SI-1\"", detail);
            Assert.Contains("label \"22,50 €\"", detail);   // 19 % of 100 + 7 % of 50
            // The total is 150 net plus 22,50 € tax, so 172,50 €.
            Assert.Contains("label \"172,50 €\"", detail);

            // Reopening the same phone and starting a new invoice must offer the next number,
            // SI-2.
            var next = phone.Run(Steps(KnownPhone, "tap 14"));
            Assert.Contains("label \"Invoice number\"\n| [6]  entry = \"SI-2\"", After(next, "tap 14"));
        }

        [Fact]
        public void ACaInvoiceTakesItsTaxProfileAndTaxCodesAndIsSaved()
        {
            var screens = new TestPhone(_server, "en-CA").Run(Steps(NewPhone,
                "tap 14", "tap 4", "tap 3", "type 5 Alice", "type 7 Smith", "type 8 Acme Inc", "tap 1",
                "tap 9", "tap 4",                                           // tax profile Ontario
                "tap 13", "type 3 Widget", "type 8 100", "pick 12 HST", "tap 1",
                "tap 18", "type 3 Consulting", "type 8 50", "pick 12 HST", "tap 1",
                "screen", "tap 1"));

            // The tax profile list shows each province with its tax code; "tap 4" picks Ontario.
            Assert.Contains("cell \"Ontario\" | \"HST\"", After(screens, "tap 9"));
            Assert.Contains("tap-area \"Tax profile | Ontario\"", After(screens, "screen"));
            var detail = After(screens, "tap 1");
            Assert.Contains("+-- SalesInvoiceDetail \"SI-1\"", detail);
            Assert.Contains("label \"$150.00\"", detail);
            // 13% HST on 150 is 19.50, so the total is 169.50.
            Assert.Contains("label \"$169.50\"", detail);   // 13 % HST
        }

        [Fact]
        public void AFrInvoiceWithAPaymentMethodAndALineDiscountIsSaved()
        {
            // The second item is 2 × 50 with a 10% discount, and both items use the Exonere rate.
            var screens = new TestPhone(_server, "fr-FR").Run(Steps(NewPhone,
                "tap 14", "tap 4", "tap 3", "type 5 Alice Smith", "type 7 Acme SARL", "tap 4", "type 6 1 rue de Paris", "type 8 75001", "type 9 Paris", "tap 1",
                "tap 11", "type 3 Widget", "type 8 100", "pick 12 Exonere", "tap 1",
                "tap 16", "type 3 Consulting", "type 6 2", "type 8 50", "type 10 10", "pick 12 Exonere", "tap 1",
                "screen", "tap 1"));

            // Without a pick, the payment method defaults to Bank transfer.
            Assert.Contains("picker \"Required\" = \"Bank transfer\"", After(screens, "screen"));
            var detail = After(screens, "tap 1");
            Assert.Contains("+-- SalesInvoiceDetail \"SI-1\"", detail);
            Assert.Contains("label \"10% discount = 10,00 €\"", detail);
            // 100 + (2 × 50 − 10%) = 100 + 90 = 190, with no VAT added.
            Assert.Contains("label \"190,00 €\"", detail);
        }

        [Fact]
        public async Task GbCarriageVatFollowsTheVatSchemeSyncedFromTheServer()
        {
            // Signing in on the server selects the account that the following model calls use.
            _server.SignIn("en-GB");
            var invoice = new SalesInvoice { Carriage = 10m, TaxRate = new TaxRate { Id = 1, Percentage = 20m },
                LineItems = new List<LineItem> { new LineItem { Description = "Widget", Quantity = 2, UnitPrice = 50m, TaxAmount = 20m } } };

            invoice.Recalculate();
            // The line's own TaxAmount of 20 is not counted yet; the total tax is 0 before a VAT
            // scheme is synced.
            Assert.Equal(0m, invoice.TotalTax);                 // no VAT scheme yet: no VAT

            // Both syncs must finish before the second Recalculate, because its result depends on
            // the synced state and not on the invoice object.
            await new BusinessProfile().DataSync(true, true);
            await new CurrentVatScheme().SyncOneObject(true);
            invoice.Recalculate();

            Assert.Equal(110m, invoice.TotalNet);
            // Tax is the line's 20 plus 20% of the 10 carriage, so 22; the net is 2 × 50 + 10 =
            // 110, for a total of 132.
            Assert.Equal(22m, invoice.TotalTax);
            Assert.Equal(132m, invoice.Total);
        }

        [Fact]
        public void EsTotalsTakeLineDiscountsAndWithholdIrpf()
        {
            _server.SignIn("es-ES");
            var invoice = new SalesInvoice { IRPFPercentage = 15m,
                LineItems = new List<LineItem> { new LineItem { Description = "Widget", Quantity = 2, UnitPrice = 50m, DiscountPercentage = 10m, TaxAmount = 18.9m } } };

            // Recalculate takes the discount off the line price before working out the IRPF.
            invoice.Recalculate();

            Assert.Equal(90m, invoice.TotalNet);
            Assert.Equal(13.5m, invoice.IRPFAmount);
            // 2 × 50 = 100 less 10% gives 90; IRPF 15% of 90 = 13.5; total = 90 + 18.9 tax − 13.5
            // = 95.4.
            Assert.Equal(95.4m, invoice.Total);
        }

        [Fact]
        public void AGbInvoiceEditedInItsNotesKeepsItsLineAndCarriageVat()
        {
            // This test signs in as its own user, so that user needs its own grant.
            _server.GrantInvoicing("gbedit");
            var screens = new TestPhone(_server, "en-GB").Run(Steps(TestPhone.SignInSteps("gbedit"),
                "tap 14", "tap 4", "tap 3", "type 5 Alice Smith", "type 7 Acme Ltd", "tap 1",
                "tap 9", "type 3 Widget", "type 6 2", "type 8 150", "pick 12 Standard (20)%", "tap 1",
                "tap 14", "type 3 Book", "type 8 25", "pick 12 Zero", "tap 1",
                "tap 23", "type 4 7.50", "pick 6 Standard (20)%", "tap 2", "tap 1",
                "tap 3", "type 34 Thanks", "tap 1", "tap 3", "tap 23"));

            // The slice from the notes step on covers the save that follows it.
            var detail = After(screens, "type 34 Thanks");
            Assert.Contains("label \"Thanks\"", detail);
            Assert.Contains("label \"VAT\"\n| [24] label \"£61.50\"", detail);    // 20 % of 300 and of 7.50 carriage
            // The net is 300 + 25 + 7.50 = 332.50, plus 61.50 VAT, which gives 394.00.
            Assert.Contains("label \"Total\"\n| [26] label \"£394.00\"", detail);
            // Reopening the carriage after the edit must still show its Standard rate.
            Assert.Contains("picker \"Required\" = \"Standard (20)%\"", After(screens, "tap 23"));
        }

        [Fact]
        public void AnEsCorrectiveInvoiceIsEditedWithItsReason()
        {
            _server.GrantInvoicing("esedit");
            // "tap 4" on the reason list picks the reason that is checked below; the invoice is
            // saved, reopened with "tap 3", given a note and saved again.
            var screens = new TestPhone(_server, "es-ES").Run(Steps(TestPhone.SignInSteps("esedit"),
                "tap 14", "tap 4", "tap 3", "type 5 Alice Smith", "type 7 Acme SL", "type 11 B99999999",
                "tap 4", "pick 7 Calle", "type 8 Mayor", "type 9 2", "type 13 Madrid", "type 14 Madrid", "type 15 28013", "pick 17 Spain", "tap 1",
                "tap 9", "type 3 Widget", "type 8 100", "pick 12 General (21)%", "tap 1",
                "toggle 32", "tap 31", "tap 4", "tap 1", "tap 3", "type 33 Gracias", "tap 1"));

            // The last "tap 3" view must show the reason chosen when the invoice was created.
            Assert.Contains("label \"Corrective reason:\"\n| [31] label \"Discount after invoicing\"", After(screens, "tap 3"));
            var detail = After(screens, "type 33 Gracias");
            Assert.Contains("+-- SalesInvoiceDetail", detail);
            // After the edit, the reason label is followed directly by the Notes label and the new
            // note.
            Assert.Contains("label \"Discount after invoicing\"\n| [30] label \"Notes\"\n| [31] label \"Gracias\"", detail);
        }
    }
}
