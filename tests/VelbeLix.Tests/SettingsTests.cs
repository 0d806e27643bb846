/*
 * Covers the settings pages on a TestPhone against the fixture server and reads back what the
 * server stored through Server. It also covers, in-process, the syncs and helpers those pages rest
 * on. Each phone test starts from ToSettings with its own fixed user name. Later runs on the same
 * phone replay a relaunch prefix and navigate back to the page. Last cuts the output to the final
 * page dump, and Overflow finds the number of a row's overflow button in such a dump so a later
 * run can tap it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Xunit;

namespace VelbeLix.Tests
{
    /// <summary>
    /// The settings (jobs 28 to 31): user, business and financial info, tax offices, CA tax profiles, US tax rates.
    /// </summary>
    public class SettingsTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture _server;

        public SettingsTests(ApiServerFixture server)
        {
            _server = server;
        }

        /// <summary>A new phone signed in as the user, on the Settings page.</summary>
        static IEnumerable<string> ToSettings(string user)
        {
            // Ends with "screen" so the Settings page is printed before the test's own commands.
            return TestPhone.SignInSteps(user).Concat(new[] { "screen", "tap 1", "screen", "tap 9", "screen" });
        }

        static string[] Commands(string user, params string[] more)
        {
            // The settings prefix for the user followed by the test's commands, as one array for
            // Run.
            return ToSettings(user).Concat(more).ToArray();
        }

        /// <summary>What the server keeps for the user in the country.</summary>
        JObject Server(string user, string country, string path)
        {
            using (var client = new HttpClient())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "password", ["username"] = user, ["password"] = "secret" });
                var token = JObject.Parse(client.PostAsync(_server.BaseUrl + "/oauth/token?country=" + country, form).Result.Content.ReadAsStringAsync().Result);
                var request = new HttpRequestMessage(HttpMethod.Get, _server.BaseUrl + path);
                request.Headers.Add("Authorization", "Bearer " + token["access_token"]);
                // Sends both the bearer token and the X-Country header. The whole reply is
                // returned, so callers index fields such as "first_name" or "$resources"
                // themselves.
                request.Headers.Add("X-Country", country);
                return JObject.Parse(client.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
            }
        }

        static string Last(string screens)
        {
            // Each printed page begins with "+-- ", so this returns the final page to the end of
            // the output. Output with no page at all makes LastIndexOf return -1 and Substring
            // throw.
            return screens.Substring(screens.LastIndexOf("+-- "));
        }

        [Fact]
        public void UserInfoRefusesAnEmptyFirstNameAndSavesTheNamesToTheServer()
        {
            // "type 3" with no text leaves the first name empty, so the first save is refused. The
            // name is then typed as Alice and saved, and the page is reopened for the final dump.
            var screens = new TestPhone(_server, "en-GB").Run(Commands("settings-user",
                "tap 2", "screen", "type 3", "type 4 Smith", "tap 1", "screen", "tap 1", "type 3 Alice", "tap 1", "screen", "tap 2", "screen"));

            Assert.Contains("Please fill in all required fields.", screens);
            // The server's copy is read only after the phone run has returned.
            Assert.Equal("Alice", (string)Server("settings-user", "GB", "/core/v1/user")["first_name"]);
            Assert.Contains("entry \"First name (required)\" = \"Alice\"", Last(screens));
            Assert.Contains("label \"settings-user@example.com\"", Last(screens));
        }

        [Fact]
        public void BusinessInfoOfSpainSavesTheStreetTypePhoneAndProvince()
        {
            // The street type, phone and province are saved, and the business page is reopened so
            // the final dump shows what was kept.
            var screens = new TestPhone(_server, "es-ES").Run(Commands("settings-business",
                "tap 4", "screen", "pick 13 Avenida", "type 5 912345678", "type 20 Comunidad de Madrid", "tap 1", "screen", "tap 4", "screen"));

            var reopened = Last(screens);
            Assert.Contains("picker \"Required\" = \"Avenida\"", reopened);
            Assert.Contains("entry = \"912345678\"", reopened);
            var business = Server("settings-business", "ES", "/core/v1/business");
            Assert.Equal("912345678", (string)business["telephone"]);
            Assert.Equal("Comunidad de Madrid", (string)business["address"]["province"]);
        }

        [Fact]
        public void FinancialInfoOfBritainShowsTheVatSchemeAndFrequency()
        {
            var screens = new TestPhone(_server, "en-GB").Run(Commands("settings-gb", "tap 6", "screen"));

            var page = Last(screens);
            Assert.Contains("FinancialInfoCreateEdit \"Financial information\"", page);
            Assert.Contains("label \"Standard\"", page);
            Assert.Contains("label \"Quarterly\"", page);
        }

        [Fact]
        public void FinancialSettingsOfGermanyNeedATaxNumberAndSaveTheTaxOfficePicked()
        {
            var screens = new TestPhone(_server, "de-DE").Run(Commands("settings-de",
                "tap 6", "screen", "type 8 DE123456789", "type 10", "tap 1", "screen", "tap 1",
                "type 10 12/345/67890", "tap 11", "screen", "tap 3", "screen", "tap 1", "screen", "tap 6", "screen"));

            Assert.Contains("Please fill in all required fields.", screens);
            Assert.Contains("cell \"1102 - City tax office\"", screens);
            Assert.Contains("tap-area \"Tax office | 1102 - City tax office\"", Last(screens));
            var settings = Server("settings-de", "DE", "/accounts/v1/financial_settings");
            // The office picked as "1102 - City tax office" is stored on the server by its id 2.
            Assert.Equal(2, (int)settings["tax_office_id"]);
            Assert.Equal("12/345/67890", (string)settings["tax_authentication_number"]);
        }

        [Fact]
        public void TaxProfilesOfCanadaAreCreatedMadeDefaultAndDeleted()
        {
            var phone = new TestPhone(_server, "en-CA");
            // The first run contains a refused save and ends on the profile list, which must show
            // Quebec with GST.
            var screens = phone.Run(Commands("settings-ca",
                "tap 6", "screen", "tap 1", "screen", "tap 2", "screen", "tap 1",
                "tap 4", "screen", "tap 3", "screen", "tap 2", "screen"));
            Assert.Contains("Please fill in all required fields.", screens);
            Assert.Contains("cell \"Quebec\" | \"GST\"", Last(screens));

            // The second run relaunches, reopens the profile and sets it as the default with
            // "toggle 10"; the server must then mark profile 3 as primary.
            screens = phone.Run("tap 1", "tap 7", "tap 7", "tap 7", "tap 7", "screen", "tap 1", "screen", "tap 9", "tap 6", "screen",
                "tap 8", "screen", "tap 1", "screen", "toggle 10", "tap 2", "screen");
            Assert.Contains("cell \"Quebec (Default)\"", Last(screens));
            Assert.Equal(1, (int)Server("settings-ca", "CA", "/accounts/v1/tax_profiles/3")["primary"]);

            // The third run deletes the profile: the final page must lack Quebec and the server's
            // list must lack id 3.
            screens = phone.Run("tap 1", "tap 7", "tap 7", "tap 7", "tap 7", "screen", "tap 1", "screen", "tap 9", "tap 6", "screen",
                "tap 8", "screen", "tap 2", "screen", "tap 2", "screen");
            Assert.Contains("cell \"Alberta\" |", screens); // after the re-sync only Quebec is the default
            Assert.DoesNotContain("Quebec", Last(screens));
            Assert.DoesNotContain(Server("settings-ca", "CA", "/accounts/v1/tax_profiles")["$resources"], p => (int)p["id"] == 3);
        }

        [Fact]
        public void TaxRatesOfTheUsAreAddedEditedDeletedAndACombinedRateShowsItsParts()
        {
            var phone = new TestPhone(_server, "en-US");
            var screens = phone.Run(Commands("settings-us",
                "tap 6", "screen", "tap 1", "screen", "tap 1", "screen", "tap 1",
                "type 3 County tax", "type 5 2.5", "tap 1", "screen"));
            Assert.Contains("Please fill in all required fields.", screens);
            Assert.Contains("cell \"County tax\" | \"2.5%\"", Last(screens));

            // Relaunches and reopens the tax rate list; every later run starts with it.
            var more = new[] { "tap 1", "tap 7", "tap 7", "tap 7", "tap 7", "screen", "tap 1", "screen", "tap 9", "tap 6", "screen" };
            // Overflow runs while the array is built, before Run, so it reads the previous run's
            // last page, and the row number must still hold after the relaunch.
            screens = phone.Run(more.Concat(new[] { "tap " + Overflow(Last(screens), "County tax"), "screen", "tap 1", "screen",
                "type 3 Town tax", "type 5 3", "pick 7 2030-01-01", "tap 1", "screen" }).ToArray());
            Assert.Contains("cell \"Town tax\" | \"3%\"", Last(screens));

            // Both Overflow calls read the same earlier page, including the Town tax one tapped
            // after "back", so they rely on the list coming back with the same numbering.
            screens = phone.Run(more.Concat(new[] { "tap " + Overflow(Last(screens), "Combined tax"), "screen", "tap 1", "screen", "back", "screen",
                "tap " + Overflow(Last(screens), "Town tax"), "screen", "tap 2", "screen", "tap 2", "screen" }).ToArray());
            Assert.Contains("+-- CombinedTaxRateDetail \"Combined tax rate\"", screens);
            // The combined rate's detail lists its parts, here a State tax of 7 %, a part which
            // the synced list itself leaves out.
            Assert.Contains("label \"State tax\"\n| [5]  label \"7%\"", screens);
            Assert.DoesNotContain("Town tax", Last(screens));
            Assert.DoesNotContain(Server("settings-us", "US", "/accounts/v1/tax_rates")["$resources"], r => (string)r["name"] == "Town tax");
        }

        /// <summary>The number of the overflow tap-area under the row that starts with the name.</summary>
        static string Overflow(string screen, string name)
        {
            var lines = screen.Split('\n').ToList();
            // If no row matches, FindIndex gives -1 and the search below starts from the top of
            // the page.
            var row = lines.FindIndex(l => l.Contains("cell \"" + name + "\""));
            // Takes the first overflow line after the row; First throws if there is none.
            var line = lines.Skip(row + 1).First(l => l.Contains("ic_action_overflow"));
            // Returns the text between the first '[' and the first ']', so a line "| [14] tap-area
            // ic_action_overflow" gives "14", and padded numbers such as "[5]" give "5".
            return line.Substring(line.IndexOf('[') + 1, line.IndexOf(']') - line.IndexOf('[') - 1);
        }

        // The rules the settings rest on, in-process.

        [Fact]
        public async Task BritishVatFieldsShowOnceTheCurrentVatSchemeIsSyncedAsOneObject()
        {
            _server.SignIn("en-GB");
            await new BusinessProfile().DataSync(true, true);
            // Syncing the business profile alone must not yet show the VAT fields.
            Assert.False(AccountSettingsHelper.ShouldShowVatFields());

            await new CurrentVatScheme().SyncOneObject(true);

            // The current scheme is synced as a single object, and its id 1 is then stored locally
            // and turns the VAT fields on.
            Assert.Equal(1, VatSchemeDataAccess.GetCurrentVatScheme().CurrentVatSchemeId);
            Assert.True(AccountSettingsHelper.ShouldShowVatFields());
        }

        [Fact]
        public async Task FinancialSettingsListSyncKeepsTheSettings()
        {
            _server.SignIn("de-DE");

            // Syncs the financial settings as a list and reads back the one settings record it
            // stores.
            await new FinancialSettings().DataSync(true, true);

            var settings = FinancialSettingsDataAccess.GetFinancialSettings();
            Assert.Equal("skr03", settings.ChartOfAccount);
            Assert.Equal("INVOICE_BASED", settings.TaxScheme.Symbol);
        }

        [Fact]
        public async Task UsCombinedRatesAreMarkedAndTheirPartsStayOutOfTheList()
        {
            _server.SignIn("en-US");

            await new TaxRate().DataSync(true, true);

            var rates = TaxRateDataAccess.GetTaxRates();
            // Single throws unless exactly one rate matches, so each symbol must appear once in
            // the synced list.
            Assert.True(rates.Single(r => r.Symbol == "Combined tax").IsCombinedTax);
            // A part of the combined rate, such as State tax, is kept out of the list.
            Assert.DoesNotContain(rates, r => r.Symbol == "State tax");
            // A plain rate is not marked as combined.
            Assert.False(rates.Single(r => r.Symbol == "SALES_TAX").IsCombinedTax);
        }
    }
}
