/*
 * Drives a scripted phone through the contact screens with step strings such as "tap 20" or "type
 * 5 Zed Smith" and checks two things: the screen dumps that Run returns, and the contacts the
 * server replacement holds for that user. The number in a step matches the bracketed index in the
 * dump; for example "type 5 Ann Smith" fills "[5] entry "Name (required)"". Most tests sign in a
 * new phone, act on the server from the web side, then run the same phone again starting with
 * Unlock. The helpers flatten step lists, get a web bearer token and read the server's contacts
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Xunit;

namespace VelbeLix.Tests
{
    /// <summary>
    /// Contacts (jobs 8, 10, 11, 12): list, search, refresh, create, edit, delete, detail and import on the device
    /// stand-in, and the country rules they rest on.
    /// </summary>
    public class ContactsTests : IClassFixture<ApiServerFixture>
    {
        /// <summary>
        /// One fixture, and so one server process, is shared by every test in the class, so each
        /// test keeps its data apart by signing in a user name built from a new GUID.
        /// </summary>
        readonly ApiServerFixture _server;

        public ContactsTests(ApiServerFixture server)
        {
            _server = server;
        }

        /// <summary>A new phone signed in as the user, PIN 1111, on the home page.</summary>
        static string[] NewPhone(string user)
        {
            // The sign-in steps get one extra "screen" step, the same step Unlock repeats to give
            // the home page time to settle.
            return TestPhone.SignInSteps(user).Concat(new[] { "screen" }).ToArray();
        }

        /// <summary>A later start: the update alert and the PIN, then a moment for the home page (its sync runs off the main thread).</summary>
        static readonly string[] Unlock = { "tap 1", "tap 7", "tap 7", "tap 7", "tap 7", "screen", "screen", "screen" };

        /// <summary>
        /// Flattens mixed arguments into one step list. Run(new[] { "a", "b" }, "c") gives { "a",
        /// "b", "c" }. An argument that is neither a string[] nor a string throws
        /// InvalidCastException on the cast.
        /// </summary>
        static string[] Run(params object[] parts)
        {
            return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();
        }

        /// <summary>Calls the server replacement as the user would from the web.</summary>
        HttpClient Web(string user, string country)
        {
            // The trailing slash after v1 is needed. Without it, relative paths such as "contacts"
            // would replace "v1" instead of being appended to it.
            var client = new HttpClient { BaseAddress = new Uri(_server.BaseUrl + "/accounts/v1/") };
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "password", ["username"] = user, ["password"] = "secret", ["country"] = country });
            // The token request uses an absolute URL, so it bypasses BaseAddress. The country is
            // sent in the form here and again as the X-Country header on every later call.
            var token = JObject.Parse(client.PostAsync(_server.BaseUrl + "/oauth/token", form).Result.Content.ReadAsStringAsync().Result);
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token["access_token"]);
            client.DefaultRequestHeaders.Add("X-Country", country);
            return client;
        }

        /// <summary>
        /// The client is disposed once the body has been read. Only the "$resources" array of the
        /// response is returned.
        /// </summary>
        JArray ServerContacts(string user, string country)
        {
            using (var web = Web(user, country))
                return (JArray)JObject.Parse(web.GetStringAsync("contacts").Result)["$resources"];
        }

        /// <summary>
        /// Keeps the text from the last occurrence of the marker to the end, so an assertion sees
        /// only the screens after that final step. If the marker is absent, LastIndexOf gives -1
        /// and Substring throws.
        /// </summary>
        static string Last(string screens, string marker)
        {
            return screens.Substring(screens.LastIndexOf(marker, StringComparison.Ordinal));
        }

        [Fact]
        public void ContactsAreCreatedFoundEditedRefreshedAndDeleted()
        {
            var user = "contacts-" + Guid.NewGuid().ToString("N");
            var phone = new TestPhone(_server, "en-GB");

            var created = phone.Run(Run(NewPhone(user), "tap 20", "tap 4", "type 5 Zed Smith", "type 7 Acme", "type 16 bad@", "tap 1", "tap 1",
                "type 16 zed@acme.com", "tap 4", "type 6 1 High St", "type 8 London", "type 10 N1 1AA", "tap 1", "back",
                "tap 4", "type 5 Anna Bell", "tap 1", "back", "tap 3", "type 5 acme"));
            var edited = phone.Run(Run(Unlock, "tap 20", "tap 7", "tap 2", "type 11 0999", "tap 1"));
            // Bob Web is created only on the server, between the edit run and the delete run. The
            // delete run must then show it on the list, which proves the list pulls web changes.
            using (var web = Web(user, "GB"))
                web.PostAsync("contacts", new StringContent("contact[name]=Bob Web&contact[contact_type_id]=1")).Result.EnsureSuccessStatusCode();
            var deleted = phone.Run(Run(Unlock, "tap 20", "tap 8", "tap 3", "tap 2", "tap 2"));

            Assert.Contains("\"Please fill in all required fields before saving the contact.\"", created);
            // Contacts are grouped under a letter header and ordered by company. Zed Smith sits
            // under "A" because of Acme, ahead of Anna Bell, who has no company.
            Assert.Contains("| [6]    header \"A\"\n| [7]    cell \"Acme\" | \"Zed Smith\"\n| [8]    cell \"Anna Bell\"", Last(created, "> back"));
            Assert.Contains("search \"Search\" = \"acme\"\n| [6]  list (1 rows)\n| [7]    cell \"Acme\" | \"Zed Smith\"", Last(created, "> type 5 acme"));
            Assert.Contains("| [9]  label \"0999\"", Last(edited, "> tap 1"));
            Assert.Contains("alert \"Delete contact\"", deleted);
            Assert.Contains("cell \"Bob Web\"", Last(deleted, "> tap 2"));
            Assert.DoesNotContain("Anna Bell", Last(deleted, "> tap 2"));
            // The server must reflect every phone action. Anna Bell is gone, and Zed keeps the
            // edited telephone, the corrected email and the town.
            var contacts = ServerContacts(user, "GB");
            Assert.Equal(new[] { "Bob Web", "Zed Smith" }, contacts.Select(c => (string)c["name"]).OrderBy(n => n));
            var zed = contacts.Single(c => (string)c["name"] == "Zed Smith");
            Assert.Equal("0999", (string)zed["telephone"]);
            Assert.Equal("zed@acme.com", (string)zed["email"]);
            Assert.Equal("London", (string)zed["main_address"]["town"]);
        }

        [Fact]
        public void TheDetailStartsCallSmsEmailAndMapAndAContactDeletedOnTheWebCanBeRestored()
        {
            var user = "detail-" + Guid.NewGuid().ToString("N");
            var phone = new TestPhone(_server, "en-GB");

            var detail = phone.Run(Run(NewPhone(user), "tap 20", "tap 4", "type 5 Zed Smith", "type 14 07700 900123", "type 16 zed@acme.com",
                "tap 4", "type 6 1 High St", "type 8 London", "tap 1", "tap 9", "tap 2", "back", "tap 10", "back", "tap 11", "back", "tap 19", "back"));
            // Single holds here because this user has made exactly one contact, so its server id
            // can be taken directly.
            var id = (int)ServerContacts(user, "GB").Single()["id"];
            using (var web = Web(user, "GB"))
                web.DeleteAsync("contacts/" + id).Result.EnsureSuccessStatusCode();
            var restored = phone.Run(Run(Unlock, "tap 20", "tap 7", "tap 1", "tap 1"));

            Assert.Contains("alert \"Call Zed Smith\"", detail);
            // The dial link percent-encodes the space in the number, while the SMS link keeps it
            // as typed.
            Assert.Contains("act=android.intent.action.DIAL dat=tel:07700%20900123", detail);
            Assert.Contains("dat=sms:07700 900123", detail);
            Assert.Contains("android.intent.extra.EMAIL=[zed@acme.com]", detail);
            Assert.Contains("dat=geo:0,0?q=1%20High%20St%2C%20London", detail);
            Assert.Contains("\"This contact has been deleted on the web. Do you want to restore it or delete it?\"", restored);
            Assert.Contains("ContactCreateEdit \"Edit contact\"", restored);
            Assert.Contains("ContactDetail \"Contact details\"", Last(restored, "> tap 1"));
            var back = Assert.Single(ServerContacts(user, "GB"));
            Assert.Equal("Zed Smith", (string)back["name"]);
            // Restoring creates the contact afresh, so the server hands out an id different from
            // the deleted one.
            Assert.NotEqual(id, (int)back["id"]);
        }

        [Fact]
        public void AContactDeletedOnTheWebAndKeptIsDeletedOnce()
        {
            var user = "gone-" + Guid.NewGuid().ToString("N");
            var phone = new TestPhone(_server, "en-GB");
            phone.Run(Run(NewPhone(user), "tap 20", "tap 4", "type 5 Zed Smith", "tap 1"));
            using (var web = Web(user, "GB"))
                web.DeleteAsync("contacts/" + (int)ServerContacts(user, "GB").Single()["id"]).Result.EnsureSuccessStatusCode();

            // The phone is asked to keep a contact the web deleted. After the last step the list
            // shows with no second alert, which is what "deleted once" checks.
            var screens = phone.Run(Run(Unlock, "tap 20", "tap 7", "tap 1", "tap 2", "tap 3"));

            Assert.Contains("ContactsList \"Contacts\"", Last(screens, "> tap 3"));
            Assert.DoesNotContain("alert", Last(screens, "> tap 3"));
        }

        [Fact]
        public void AUsContactsVatRateClearedOnTheEditIsSavedWithoutIt()
        {
            var user = "rate-" + Guid.NewGuid().ToString("N");

            var screens = new TestPhone(_server, "en-US").Run(Run(NewPhone(user), "tap 20", "tap 4", "type 5 Acme Inc", "type 6 John Doe", "tap 11", "tap 1", "tap 1",
                "tap 2", "tap 10", "tap 4", "tap 1"));

            Assert.DoesNotContain("VAT RATE", Last(screens, "> tap 1"));
            // Clearing the rate on the edit must send no rate at all, so the server stores
            // tax_rate_id as null.
            Assert.Null(Assert.Single(ServerContacts(user, "US"))["tax_rate_id"]);
        }

        [Fact]
        public void AContactImportedFromThePhonesAddressBookIsSaved()
        {
            var user = "import-" + Guid.NewGuid().ToString("N");
            var phone = new TestPhone(_server, "en-GB");
            // The address book file sits in the phone's data folder. Its phones array mixes a bare
            // number with an object typed "work". The assertions expect the bare number as mobile
            // and the work number as telephone.
            File.WriteAllText(Path.Combine(phone.DataFolder, "addressbook.json"),
                "[ { \"id\": 1, \"displayName\": \"Ann Smith\", \"phones\": [ \"07700 900123\", { \"number\": \"020 7946 0000\", \"type\": \"work\" } ]," +
                " \"emails\": [ \"ann@example.com\" ], \"organisation\": \"Acme Ltd\"," +
                " \"postal\": { \"street\": \"1 High St\", \"city\": \"Leeds\", \"region\": \"West Yorkshire\", \"postcode\": \"LS1 1AA\", \"country\": \"United Kingdom\" } } ]");

            var screens = phone.Run(Run(NewPhone(user), "tap 20", "tap 4", "tap 6", "tap 1", "tap 1"));

            Assert.Contains("contacts app: choose a contact\n| [1]  contact \"Ann Smith\"", screens);
            Assert.Contains("| [5]  entry \"Name (required)\" = \"Ann Smith\"", screens);
            Assert.Contains("ContactDetail \"Contact details\"", Last(screens, "> tap 1"));
            var ann = Assert.Single(ServerContacts(user, "GB"));
            Assert.Equal("Ann Smith", (string)ann["name"]);
            Assert.Equal("Acme Ltd", (string)ann["company_name"]);
            Assert.Equal("07700 900123", (string)ann["mobile"]);
            Assert.Equal("020 7946 0000", (string)ann["telephone"]);
            Assert.Equal("ann@example.com", (string)ann["email"]);
            Assert.Equal("Leeds", (string)ann["main_address"]["town"]);
        }

        /// <summary>
        /// Each row holds the locale, the server's country code, the form steps separated by '|',
        /// and the expected field path and value pairs separated by '|'. In the CA row, name is
        /// assembled from the first and last name fields.
        /// </summary>
        [Theory]
        [InlineData("en-US", "US", "type 5 Acme Inc|type 6 John Doe|tap 4|type 6 1 Main St|type 8 Springfield", "company=Acme Inc|name=John Doe|main_address.line_1=1 Main St|main_address.line_3=Springfield")]
        [InlineData("en-CA", "CA", "type 5 Jean|type 7 Tremblay|tap 4|type 6 1 Rue Principale|type 9 Quebec", "name=Jean Tremblay|first_name=Jean|last_name=Tremblay|contact_type_form_proxy_id=3|main_address.line_1=1 Rue Principale|main_address.line_4=Quebec")]
        [InlineData("de-DE", "DE", "type 5 Hans Muster|type 21 DE123456789|type 23 12/345/67890|tap 4|type 6 Hauptstr 1|type 9 Berlin", "name=Hans Muster|tax_number=DE123456789|tax_authentication_number=12/345/67890|main_address.street_one=Hauptstr 1|main_address.town=Berlin")]
        [InlineData("es-ES", "ES", "type 5 Pedro Ruiz|type 13 12345678Z|tap 4|pick 7 Calle|type 8 Mayor|type 9 1|type 13 Madrid|type 14 Madrid|type 15 28013", "name=Pedro Ruiz|vat_number.identifier=12345678Z|main_address.via_type_id=1|main_address.via_name=Mayor|main_address.city=Madrid")]
        public void EachCountrysFormSavesItsOwnFields(string locale, string country, string form, string expected)
        {
            var user = "form-" + Guid.NewGuid().ToString("N");

            // Split yields a string[], which Run splices between the opening steps and the final
            // save tap.
            var screens = new TestPhone(_server, locale).Run(Run(NewPhone(user), "tap 20", "tap 4", form.Split('|'), "tap 1"));

            Assert.Contains("ContactDetail \"Contact details\"", Last(screens, "> tap 1"));
            var contact = (JObject)Assert.Single(ServerContacts(user, country));
            // A path such as main_address.town is resolved with SelectToken's dotted syntax. An
            // expected value must not contain '=', because only the part after the first '=' up to
            // the next one is compared.
            foreach (var pair in expected.Split('|').Select(p => p.Split('=')))
                Assert.Equal(pair[1], (string)contact.SelectToken(pair[0]));
        }

        [Theory]
        [InlineData("en-GB", "1 High St Flat 2", "London County N1 1AA")]
        [InlineData("en-US", "1 High St Flat 2", "London County N1 1AA")]
        [InlineData("en-CA", "L1 L2", "L3 L4 N1 1AA")]
        [InlineData("de-DE", "1 High St Flat 2", "N1 1AA London")]
        [InlineData("es-ES", "Mayor 1 2 B", "Madrid Madrid N1 1AA")]
        public void TheAddressLinesFollowTheCountrysFields(string culture, string line1, string line2)
        {
            // No phone is used here. SignIn only sets the culture, the country and a fresh
            // database, which is enough for the Contact address properties to choose their fields.
            _server.SignIn(culture);
            // Every field is filled so that each country picks its own subset. For example, en-CA
            // joins Line1 to Line4, es-ES uses the via name, number, floor and staircase, and
            // de-DE puts the postcode before the town.
            var contact = new Contact
            {
                MainAddress = new Address
                {
                    Street1 = "1 High St", Street2 = "Flat 2", Town = "London", County = "County", Postcode = "N1 1AA",
                    Line1 = "L1", Line2 = "L2", Line3 = "L3", Line4 = "L4", ViaName = "Mayor", ViaNumber = "1", Floor = "2", Staircase = "B", City = "Madrid", Province = "Madrid",
                },
            };

            Assert.Equal(line1, contact.StreetAddress);
            Assert.Equal(line2, contact.CountyAddress);
        }

        [Fact]
        public void AWebContactWithoutACompanyBroughtByTheListsSyncIsSearched()
        {
            var user = "search-" + Guid.NewGuid().ToString("N");
            var phone = new TestPhone(_server, "en-GB");
            // The first run only signs in, so the web contact is created after the phone's first
            // start and reaches it only through the list's sync on the later run.
            phone.Run(NewPhone(user));
            using (var web = Web(user, "GB"))
                web.PostAsync("contacts", new StringContent("contact[name]=Bob Web&contact[contact_type_id]=1")).Result.EnsureSuccessStatusCode();

            var screens = phone.Run(Run(Unlock, "tap 20", "tap 3", "type 5 zz", "type 5 web"));

            // A search that matches nothing must show the empty label. Searching "web" must then
            // find Bob Web by name alone, since he has no company.
            Assert.Contains("label \"No results found\"", Last(screens, "> type 5 zz"));
            Assert.Contains("list (1 rows)\n| [7]    cell \"Bob Web\"", Last(screens, "> type 5 web"));
        }
    }
}
