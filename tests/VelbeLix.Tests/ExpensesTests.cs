/*
 * Drives the expense screens end to end and checks the text they show. Each test scripts a
 * TestPhone with commands such as tap, type, pick, toggle and back against the shared
 * ApiServerFixture, gets back one transcript string of every screen, and asserts on substrings of
 * it. Most tests cut the transcript at a command marker ("> command") so that a check applies only
 * to the screens after that step. Some tests also sign in on the server directly and read or
 * delete expenses through the Expenditures model. One theory test sets the static current country
 * and checks which amount an Expenditures object formats.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Xunit;

namespace VelbeLix.Tests
{
    /// <summary>
    /// Expenses (jobs 23 to 27): list, date filter, create, detail, delete, categories, per-country tax.
    /// </summary>
    public class ExpensesTests : IClassFixture<ApiServerFixture>
    {
        /// <summary>
        /// One fixture instance is shared by all tests of this class through IClassFixture, so the
        /// server and its stored data persist from test to test.
        /// </summary>
        readonly ApiServerFixture _server;

        /// <summary>
        /// xUnit passes the shared fixture into each new instance of the test class.
        /// </summary>
        public ExpensesTests(ApiServerFixture server)
        {
            _server = server;
        }

        // From the start to the expenses list of a new phone: update alert, sign-in, PIN 1111 three times, menu, Expenses.
        static string[] ToExpensesList(string user)
        {
            // The sign-in steps and the two menu taps are joined into one new array, so callers
            // can append their own commands to it.
            return TestPhone.SignInSteps(user).Concat(new[] { "tap 1", "tap 6" }).ToArray();
        }

        static string[] Then(params string[] commands)
        {
            // Each call signs in as a new user whose name carries a 32-digit hex Guid ("N" format
            // has no hyphens), so no test sees another test's expenses.
            return ToExpensesList("expenses-" + Guid.NewGuid().ToString("N")).Concat(commands).ToArray();
        }

        [Fact]
        public void AGBExpenseIsRefusedEmptyThenSavedWithANewSupplierAndVatAndListed()
        {
            // A first save on the empty form is expected to be refused before a supplier is chosen
            // and the form is filled.
            var screens = new TestPhone(_server, "en-GB").Run(Then(
                "tap 4", "tap 2", "tap 1",
                "type 3 Acme", "tap 6", "tap 1",
                "type 3 Acm", "type 3 Acme",                               // the new supplier's name typed again: the form comes back
                "type 6 120", "pick 10 Standard (20)%", "pick 14 Travel", "pick 16 Bank transfer",
                "tap 2", "back"));

            Assert.Contains("\"Please fill in all required fields.\"", screens);
            Assert.Contains("+-- ContactCreateEdit \"New contact\"", screens);
            // The slice starts at the last retyping of the supplier name; the Total label must
            // appear before the amount is typed, which shows the form is back after the contact
            // page.
            var retyped = screens.Substring(screens.LastIndexOf("> type 3 Acme\n"));
            Assert.Contains("label \"Total\"", retyped.Substring(0, retyped.IndexOf("> type 6 120")));
            // A Standard 20% rate on 120 gives a VAT entry of £24.00.
            Assert.Contains("entry \"\" = \"£24.00\"", screens);
            Assert.Contains("+-- ExpensesDetail", screens);
            // The detail total is the 120 typed plus the 24 VAT, so 144.
            Assert.Contains("label \"£144.00\"", screens);
            Assert.Contains("cell \"Travel\" | \"Acme\" | ", screens);
        }

        [Fact]
        public void TheDateRangeFilterShowsTheExpensesOfTheRangeAndDeleteRemovesOne()
        {
            // The first expense is dated 2025-01-15 and the second takes the form's own date; the
            // filter then sets the range 1 to 31 January 2025.
            var screens = new TestPhone(_server, "en-GB").Run(Then(
                "tap 4", "type 6 50", "pick 14 Travel", "pick 16 Bank transfer", "pick 20 2025-01-15", "tap 2", "back",
                "tap 4", "type 6 70", "pick 14 Office costs", "pick 16 Bank transfer", "tap 2", "back",
                "tap 3", "tap 6", "pick 4 2025-01-01", "pick 6 2025-01-31", "tap 2",
                "tap 6", "tap 3", "tap 2"));

            // Before any filter, both saved expenses are listed.
            Assert.Contains("list (2 rows)", screens);
            // The slice starts at the first "> tap 2" after the range end is picked, so it covers
            // only the filtered list and what follows.
            var filtered = screens.Substring(screens.IndexOf("> tap 2", screens.IndexOf("> pick 6 2025-01-31")));
            Assert.Contains("list (1 rows)", filtered);
            // en-GB shows the date as day/month/year, and only the 50 expense falls in the range.
            Assert.Contains("\"15/01/2025\" | \"£50.00\"", filtered);
            Assert.Contains("alert \"Delete expense\"", screens);
            // After the final command, the list shows its empty message.
            Assert.Contains("You have no expenses yet.", screens.Substring(screens.LastIndexOf("> tap 2")));
        }

        [Fact]
        public void AnEditedExpenseKeepsItsValuesAndSavesTheNewTotal()
        {
            // The second "tap 2" opens the saved expense for editing; the amount is then changed
            // from 50 to 60 and saved again.
            var screens = new TestPhone(_server, "en-GB").Run(Then(
                "tap 4", "type 6 50", "pick 14 Travel", "pick 16 Bank transfer", "tap 2",
                "tap 2", "type 6 60", "tap 2"));

            // Everything from the first edit screen on is checked, so the form must open with the
            // saved amount and category filled in.
            var edit = screens.Substring(screens.IndexOf("+-- ExpensesCreateEdit \"Edit expense\""));
            Assert.Contains("entry \"\" = \"£50.00\"", edit);
            Assert.Contains("picker \"Required\" = \"Travel\"", edit);
            // LastIndexOf picks the detail shown after the second save, not the first one that
            // showed £50.00.
            Assert.Contains("label \"£60.00\"", screens.Substring(screens.LastIndexOf("+-- ExpensesDetail")));
        }

        [Fact]
        public async Task AnExpenseDeletedOnTheServerIsRemovedFromThePhoneWhenItsDetailSyncs()
        {
            var phone = new TestPhone(_server, "en-GB");
            var user = "expenses-" + Guid.NewGuid().ToString("N");
            // The expense is created on the phone with the same user name that is then signed in
            // on the server.
            phone.Run(ToExpensesList(user).Concat(new[] { "tap 4", "type 6 50", "pick 14 Travel", "pick 16 Bank transfer", "tap 2" }).ToArray());
            _server.SignIn("en-GB", user);
            // Assert.Single fails unless the server holds exactly one expense for this user, and
            // it returns that expense.
            var expense = Assert.Single(new Expenditures().TryGet<Expenditures>());
            await expense.Delete();

            // The same phone is reopened, so its stored data from the first run is still there.
            var screens = phone.Run("tap 1", "tap 7", "tap 7", "tap 7", "tap 7", "tap 1", "tap 6", "tap 6");

            // The list still shows the Travel row, because the delete made on the server hasn't
            // reached the phone yet.
            Assert.Contains("cell \"Travel\" | ", screens);
            // After the last "tap 6", the deleted expense is gone and the list is empty.
            Assert.Contains("You have no expenses yet.", screens.Substring(screens.LastIndexOf("> tap 6")));
        }

        [Fact]
        public void CancelLeavesWithoutSavingAndAnESExpenseWithholdsItsIrpf()
        {
            // The user name is kept in a variable so the server can sign in as the same account at
            // the end.
            var user = "expenses-" + Guid.NewGuid().ToString("N");
            var screens = new TestPhone(_server, "es-ES").Run(ToExpensesList(user).Concat(new[] {
                "tap 4", "type 17 30", "tap 1",
                "tap 4", "type 3 Garcia", "tap 6", "type 11 B12345678", "tap 1",
                "tap 5", "tap 2", "type 17 100", "type 19 15", "pick 13 Credit card", "tap 2", "back" }).ToArray());

            // The slice starts at the first "> tap 1" after the amount 30 is typed, which is the
            // cancel step.
            var cancelled = screens.Substring(screens.IndexOf("> tap 1", screens.IndexOf("> type 17 30")));
            // Up to the next "tap 4", the expenses list shows and is still empty, so nothing was
            // saved.
            Assert.Contains("+-- ExpensesList \"Expenses\"", cancelled.Substring(0, cancelled.IndexOf("> tap 4")));
            Assert.Contains("You have no expenses yet.", cancelled.Substring(0, cancelled.IndexOf("> tap 4")));
            var detail = screens.Substring(screens.LastIndexOf("+-- ExpensesDetail"));
            Assert.Contains("label \"IRPF amount\"", detail);
            // A 15% IRPF on 100 gives 15,00 €, formatted the es-ES way with a comma and a trailing
            // euro sign.
            Assert.Contains("label \"15,00 €\"", detail);
            Assert.Contains("\"100,00 €\" | \"IRPF @ 15% = 15\"", screens.Substring(screens.LastIndexOf("+-- ExpensesList")));
            _server.SignIn("es-ES", user);
            // On the server copy, the payment method stored must be the one picked as Credit card.
            Assert.Equal(4, Assert.Single(new Expenditures().TryGet<Expenditures>()).PaymentMethod.Id);   // Credit card
        }

        [Fact]
        public void ADEExpenseTakesItsTypeFromTheCategoryListAndAddsTheVat()
        {
            // The expense type is chosen from a category list page rather than a picker.
            var screens = new TestPhone(_server, "de-DE").Run(Then(
                "tap 4", "type 3 Müller", "tap 6", "tap 1", "type 5 Taxi",
                "tap 6", "tap 5", "type 15 100", "tap 2"));

            Assert.Contains("+-- CategoryList \"Expense type\"", screens);
            // The VAT picker already shows 19% without one being picked.
            Assert.Contains("picker \"Required\" = \"19%\"", screens);
            var detail = screens.Substring(screens.LastIndexOf("+-- ExpensesDetail"));
            // With a 19% rate, a typed 100 gives 19,00 € of VAT and a total of 119,00 €.
            Assert.Contains("label \"119,00 €\"", detail);
            Assert.Contains("label \"19,00 €\"", detail);
            Assert.Contains("label \"Travel (7400)\"", detail);
            Assert.Contains("label \"Müller\"", detail);
        }

        [Fact]
        public void ACAExpenseSplitsTheTotalIntoSubtotalGstAndPstOfItsTaxLocation()
        {
            // Only the total, 113, is typed; the subtotal and both taxes are derived from the tax
            // location picked on TaxProfileListCA.
            var screens = new TestPhone(_server, "en-CA").Run(Then(
                "tap 4", "tap 5", "tap 2", "pick 10 Current account", "pick 12 Credit card",
                "tap 15", "tap 4", "type 22 113", "tap 2"));

            Assert.Contains("+-- ExpensesCreateEditCA \"Add expense\"", screens);
            Assert.Contains("+-- TaxProfileListCA", screens);
            // For Ontario, 113 splits into a 100 subtotal, 5 GST (5%) and 8 PST (8%).
            Assert.Contains("entry = \"$100.00\"", screens);
            Assert.Contains("entry \"\" = \"$5.00\"", screens);
            Assert.Contains("entry \"\" = \"$8.00\"", screens);
            var detail = screens.Substring(screens.LastIndexOf("+-- ExpensesDetail"));
            Assert.Contains("label \"Ontario\"", detail);
            Assert.Contains("label \"$113.00\"", detail);
        }

        [Fact]
        public void AUSExpenseWithAnExpenseTypeFromTheCategoryListIsSaved()
        {
            // The expense type is set by "tap 12" and then a choice on the category list, not by a
            // pick command.
            var screens = new TestPhone(_server, "en-US").Run(Then(
                "tap 4", "type 3 Acme", "tap 6", "type 6 Ann", "tap 1",
                "type 5 Train", "type 7 100", "pick 9 Current account", "tap 12", "tap 5", "tap 2", "back"));

            // The chosen type appears on the form as its name with its ledger code.
            Assert.Contains("tap-area \"Expense type | Travel (7400)\"", screens);
            Assert.Contains("+-- ExpensesDetail", screens);
            Assert.Contains("cell \"Travel\" | \"Acme\" | ", screens);
            // LastIndexOf takes the list shown after the final "back", which must show the saved
            // amount.
            Assert.Contains("\"$100.00\"", screens.Substring(screens.LastIndexOf("+-- ExpensesList")));
        }

        [Theory]
        [InlineData(CountryEnum.GB, 144)]
        [InlineData(CountryEnum.DE, 144)]
        [InlineData(CountryEnum.US, 130)]
        [InlineData(CountryEnum.CA, 120)]
        [InlineData(CountryEnum.ES, 120)]
        [InlineData(CountryEnum.FR, 120)]
        public void EachCountryShowsTheGrossAmountItsApiGives(CountryEnum country, int shown)
        {
            // The current country is a static setting, so each case sets it again before building
            // the expense.
            CountryHelper.CurrentCountry = country;

            var expense = new Expenditures { Amount = 120m, GrossAmount = 144m, Total = 120m, GrossTotal = 130m };

            // The expected text is built with the same currency formatter and trimmed, so the
            // check doesn't depend on the culture's symbol or spacing.
            Assert.Equal(Sage.BelviVan.VelbeLix.Support.Managers.CultureUtilities.FormatCurrencyCulture(shown).Trim(), expense.CurrencyGrossAmount);
        }

        [Fact]
        public void AGBExpensePaidInCashWithVatIncludedIsSavedFromTheCashInHandAccount()
        {
            // "toggle 8" makes the 120 typed include the VAT, so 120 at 20% holds 20 of VAT on a
            // net of 100.
            var screens = new TestPhone(_server, "en-GB").Run(Then(
                "tap 4", "type 3 Acme", "tap 6", "tap 1",
                "toggle 8", "type 6 120", "pick 10 Standard (20)%", "pick 14 Travel", "pick 16 Cash", "tap 2"));

            // Paying in cash must not prompt for a bank account to be set up.
            Assert.DoesNotContain("Please set up a bank account", screens);
            // With Cash chosen, the account picker offers just the one "Cash in hand" choice.
            Assert.Contains("picker \"Required\" = \"Cash in hand\" (1 choices)", screens);
            Assert.Contains("entry \"\" = \"£20.00\"", screens);
            var detail = screens.Substring(screens.LastIndexOf("+-- ExpensesDetail"));
            // Because VAT is included, the total stays £120.00 and the VAT shown is £20.00.
            Assert.Contains("label \"£120.00\"", detail);
            Assert.Contains("label \"£20.00\"", detail);
            Assert.Contains("label \"Cash in hand (1210)\"", detail);
        }

        [Fact]
        public void ACAExpenseInAlbertaTakesItsGstFromTheTotalAndIsRefusedWithoutACategoryOrAnAmount()
        {
            // A save on the empty form comes first, then a save with a category but no amount,
            // before the total 105 is typed and the expense is saved.
            var screens = new TestPhone(_server, "en-CA").Run(Then(
                "tap 4", "tap 2", "tap 1",
                "tap 5", "tap 2", "pick 10 Current account", "pick 12 Credit card", "pick 20 GST", "tap 2", "tap 1",
                "type 22 105", "tap 2"));

            Assert.Contains("\"Please fill in all required fields.\"", screens);
            Assert.Contains("\"A problem occurred creating the expense. Please try again.\"", screens);
            // For Alberta, only GST applies: 105 splits into a 100 subtotal and 5 GST (5%), with
            // no PST entry.
            Assert.Contains("entry = \"$100.00\"", screens);
            Assert.Contains("entry \"\" = \"$5.00\"", screens);
            var detail = screens.Substring(screens.LastIndexOf("+-- ExpensesDetail"));
            Assert.Contains("label \"Alberta\"", detail);
            Assert.Contains("label \"$100.00\"", detail);
            Assert.Contains("label \"$5.00\"", detail);
            Assert.Contains("label \"$105.00\"", detail);
        }

        [Fact]
        public void AFRExpenseIsRefusedEmptyThenSavedWithTheVatIncludedInItsTotal()
        {
            // A save on the empty form is expected to fail with the creation error before the
            // contact and the amount are entered.
            var screens = new TestPhone(_server, "fr-FR").Run(Then(
                "tap 4", "tap 2", "tap 1",
                "type 3 Dupont", "tap 6", "tap 1", "tap 5", "tap 5",
                "type 10 120", "pick 12 Credit card", "tap 2"));

            Assert.Contains("\"A problem occurred creating the expense. Please try again.\"", screens);
            // From the amount step on, the VAT rate picker shows Normal (20)% without being
            // picked.
            var form = screens.Substring(screens.IndexOf("> type 10 120"));
            Assert.Contains("picker \"Required\" = \"Normal (20)%\"", form);
            // The 20,00 € of VAT shows before the payment method is picked, so it is worked out as
            // soon as the amount is typed.
            Assert.Contains("label \"20,00 €\"", form.Substring(0, form.IndexOf("> pick 12")));
            var detail = screens.Substring(screens.LastIndexOf("+-- ExpensesDetail"));
            Assert.Contains("label \"120,00 €\"", detail);
            // The total keeps the VAT included (120 = 100 net + 20 VAT); 140 would mean the VAT
            // had been added on top.
            Assert.DoesNotContain("140,00 €", detail);
            Assert.Contains("label \"Credit card\"", detail);
            Assert.Contains("label \"20%\"", detail);
            Assert.Contains("label \"20,00 €\"", detail);
        }

        [Theory]
        [InlineData("en-GB")]
        [InlineData("en-CA")]
        public void TheExpenseContactPageListsTheContactTypeItAsksForAndOneMadeThereIsOfferedNextTime(string locale)
        {
            // The last "tap 4" reopens the contact page after Ann was created there.
            var screens = new TestPhone(_server, locale).Run(Then("tap 4", "tap 4", "tap 3", "type 5 Ann", "tap 1", "tap 4"));

            // Ann must be listed on the reopened page as a cell followed by an info image at
            // element [7].
            Assert.Contains("cell \"Ann\"\n| [7]      image \"info\" (tap)", screens.Substring(screens.LastIndexOf("> tap 4")));
        }
    }
}
