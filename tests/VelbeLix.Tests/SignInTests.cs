/*
 * Drives the app through sign-in, passcode creation and entry, country switching, sign-out,
 * re-locking and the unsupported-service page. It sends tap, type, pause and resume commands to a
 * TestPhone and searches the printed screens and the files left in its data folder. A few facts
 * skip the device and call app classes directly against the API server fixture: PIN storage, token
 * refresh and the supported-service check. SignIn, Taps and PhoneWithPin build command lists the
 * tests reuse, and Last cuts the output down to what was printed after a marker, so assertions
 * apply to the latest screens. A TestPhone keeps its data folder between Run calls, so a later run
 * starts from what an earlier one saved.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Sage.BelviVan.VelbeLix;
using Sage.BelviVan.VelbeLix.Android.DependencyService;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.Support.Config;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Xunit;

namespace VelbeLix.Tests
{
    /// <summary>
    /// Sign-in, PIN, country selection, sign-out, re-lock and the unsupported-service page (jobs 2, 3, 4, 7, 32)
    /// on the device stand-in, and the rules they rest on.
    /// </summary>
    public class SignInTests : IClassFixture<ApiServerFixture>
    {
        /// <summary>
        /// One server fixture instance is shared by every test in this class through IClassFixture.
        /// </summary>
        readonly ApiServerFixture _server;

        public SignInTests(ApiServerFixture server)
        {
            _server = server;
        }

        // The PIN page's buttons: [7] is 1, [8] is 4, [10] forgot, [13] is 8.
        static string[] Taps(string button, int count)
        {
            // Taps("7", 12) gives twelve "tap 7" commands, which is 1111 entered three times:
            // create, confirm and enter.
            return Enumerable.Repeat("tap " + button, count).ToArray();
        }

        /// <summary>Cancel on the update alert, then sign in on the sign-in activity.</summary>
        static string[] SignIn(string user)
        {
            // The first sign-in leads straight to passcode creation, so callers append the PIN
            // taps right after these four commands.
            return new[] { "tap 1", "type 1 " + user, "type 2 secret", "tap 4" };
        }

        /// <summary>A new phone signed in, with the PIN 1111 created, confirmed and entered.</summary>
        TestPhone PhoneWithPin(string user)
        {
            var phone = new TestPhone(_server, "en-GB");
            // Checking for the home page here makes a failed setup fail inside the helper, not in
            // a later assertion.
            Assert.Contains("+-- HomePage", phone.Run(SignIn(user).Concat(Taps("7", 12)).ToArray()));
            return phone;
        }

        static string Last(string screens, string start)
        {
            // If the marker is missing, LastIndexOf returns -1 and Substring throws, so an absent
            // marker also fails the test.
            return screens.Substring(screens.LastIndexOf(start, StringComparison.Ordinal));
        }

        [Fact]
        public void SignInCreatesThePinAndTheNextStartAsksForIt()
        {
            var phone = new TestPhone(_server, "en-GB");
            var first = phone.Run(SignIn("gina").Concat(Taps("7", 12)).ToArray());

            Assert.Contains("| [7]  button \"pin_one_selector\"", first);
            Assert.Contains("label \"Create a passcode\"", first);
            Assert.Contains("label \"Confirm your passcode\"", first);
            Assert.Contains("label \"£0.00\"", Last(first, "+-- HomePage"));

            // A second Run restarts the app on the same data folder. After the update alert, four
            // taps of [13] enter 8888, which is wrong, and then 1111 is entered.
            var next = phone.Run(new[] { "tap 1" }.Concat(Taps("13", 4)).Concat(Taps("7", 4)).ToArray());

            Assert.Contains("label \"Enter your passcode\"", next);
            // One wrong entry leaves three attempts, so four attempts are allowed in all.
            Assert.Contains("label \"Passcode incorrect (3 attempts remaining)\"", next);
            Assert.Contains("+-- HomePage", next);
        }

        [Fact]
        public void AMismatchOnConfirmIsRefused()
        {
            var phone = new TestPhone(_server, "en-GB");
            // 1111 is created and 8888 is given as the confirmation, so the two do not match.
            var screens = phone.Run(SignIn("mona").Concat(Taps("7", 4)).Concat(Taps("13", 4)).ToArray());

            Assert.DoesNotContain("+-- HomePage", screens);
            // Nothing follows the bar in the file, so no PIN was saved.
            Assert.Equal("VelbeLixPin|", File.ReadAllText(Path.Combine(phone.DataFolder, "PIN_file")));
        }

        [Fact]
        public void ForgotAsksAndWrongPinsLockTheUserOut()
        {
            var phone = PhoneWithPin("lena");
            // The taps dismiss the update alert, press forgot, and answer its alert with the first
            // button. Then sixteen taps of [13] are four wrong 8888 entries: the third shows one
            // attempt left and the fourth locks. The final tap answers the locked dialog.
            var screens = phone.Run(new[] { "tap 1", "tap 10", "tap 1" }.Concat(Taps("13", 16)).Concat(new[] { "tap 1" }).ToArray());

            Assert.Contains("+-- alert \"Forgot passcode?\"", screens);
            Assert.Contains("label \"Passcode incorrect (1 attempts remaining)\"", screens);
            Assert.Contains("+-- dialog \"Passcode locked\" (not cancelable)", screens);
            Assert.Contains("+-- activity WebAuthenticatorActivity \"Sign in\"", Last(screens, "+-- dialog"));
            // An empty JSON array means the stored account was removed on lock-out.
            Assert.Equal("[]", File.ReadAllText(Path.Combine(phone.DataFolder, "accounts-BelviVan-US.json")));
        }

        [Fact]
        public void SwitchingToCanadaSignsInWithTheTokensLanguage()
        {
            var phone = new TestPhone(_server, "en-GB");
            // The four taps before sign-in go through the update alert and the country choice. The
            // radio-button assertion confirms that they pick Canada.
            var screens = phone.Run(new[] { "tap 1", "tap 5", "tap 4", "tap 8" }.Concat(SignIn("frcarl")).Concat(Taps("7", 12)).ToArray());

            Assert.Contains("CustomRadioButton \"Canada\" on", screens);
            // The amount uses the French-style format, which matches the language code written to
            // the preferences.
            Assert.Contains("label \"0,00 $\"", Last(screens, "+-- HomePage"));
            var prefs = File.ReadAllText(Path.Combine(phone.DataFolder, "shared_prefs", "BelviVan.xml"));
            Assert.Contains("<string name=\"CountryCode\">CA</string>", prefs);
            Assert.Contains("<string name=\"LanguageCode\">fr</string>", prefs);
        }

        [Fact]
        public void SignOutFromTheMenuAsksAndShowsTheSignIn()
        {
            var phone = PhoneWithPin("sam");
            // The second run unlocks with 1111. The last three taps open the sign-out question and
            // answer it.
            var screens = phone.Run(new[] { "tap 1" }.Concat(Taps("7", 4)).Concat(new[] { "tap 1", "tap 10", "tap 2" }).ToArray());

            Assert.Contains("\"Are you sure you want to sign out?\"", screens);
            // The output echoes each command after "> ", so this checks only the screens printed
            // after the answer to the sign-out question.
            Assert.Contains("+-- activity WebAuthenticatorActivity \"Sign in\"", Last(screens, "> tap 2"));
            Assert.Equal("[]", File.ReadAllText(Path.Combine(phone.DataFolder, "accounts-BelviVan-US.json")));
        }

        [Fact]
        public void AnUnsupportedServiceShowsTheUpdatePageWhoseBackSignsOut()
        {
            // After this user signs in, the update page appears, and tap 5 is its back button.
            var screens = new TestPhone(_server, "en-GB").Run(SignIn("unsupported-uma").Concat(new[] { "tap 5" }).ToArray());

            Assert.Contains("+-- UpdateAppNotifyPage", screens);
            Assert.Contains("+-- activity WebAuthenticatorActivity \"Sign in\"", Last(screens, "> tap 5"));
        }

        [Fact]
        public async Task TheAppLocksAgainAfterALongPauseButNotAShortOne()
        {
            var phone = new TestPhone(_server, "en-GB");
            // A pause followed at once by resume must not bring back the passcode page.
            var shortPause = Last(phone.Run(SignIn("rita").Concat(Taps("7", 12)).Concat(new[] { "pause", "resume" }).ToArray()), "> resume");
            // Only the first screen tree after "> resume" is checked, and it must be the home
            // page.
            Assert.StartsWith("+-- HomePage", shortPause.Substring(shortPause.IndexOf("+--", StringComparison.Ordinal)));

            // The phone's clock: the time the app goes to the background next is moved 10 minutes back while it is
            // there (the screens between pause and resume), as if the pause had lasted that long.
            var prefs = Path.Combine(phone.DataFolder, "shared_prefs", "BelviVan.xml");
            // Finds the AppBackgroundTime entry in the shared-preferences map, or null if the app
            // has not written one.
            XElement BackgroundTime(XDocument map) => map.Root.Elements().SingleOrDefault(e => (string)e.Attribute("name") == "AppBackgroundTime");
            var start = XDocument.Parse(File.ReadAllText(prefs));
            // Removing the old value makes the watcher wait for the value written by the next
            // pause, instead of shifting a stale one.
            BackgroundTime(start).Remove();
            start.Save(prefs);
            // Polls every 10 ms for up to 6000 tries, about a minute, while the app runs on
            // another process.
            var clock = Task.Run(() =>
            {
                for (var tries = 0; tries < 6000; tries++, Thread.Sleep(10))
                {
                    try
                    {
                        var map = XDocument.Parse(File.ReadAllText(prefs));
                        // The app has not gone to the background yet, so keep polling.
                        if (BackgroundTime(map) == null)
                            continue;
                        // A stored 12:00:00 becomes 11:50:00. The time is parsed and written with
                        // the invariant culture, so the app reads it back in the same format.
                        BackgroundTime(map).Value = DateTime.Parse(BackgroundTime(map).Value, CultureInfo.InvariantCulture).AddMinutes(-10).ToString(CultureInfo.InvariantCulture);
                        // Writing to a side file and then moving it over the preferences means the
                        // app never reads half-written XML.
                        map.Save(prefs + ".new");
                        File.Move(prefs + ".new", prefs, true);
                        return;
                    }
                    catch (Exception e) when (e is IOException || e is System.Xml.XmlException)
                    {
                    }
                }
            });
            // The ten "screen" commands keep the app in the background long enough for the clock
            // task to move the time back before resume.
            var longPause = Last(phone.Run(new[] { "tap 1" }.Concat(Taps("7", 4)).Concat(new[] { "pause" }).Concat(Enumerable.Repeat("screen", 10))
                .Concat(new[] { "resume" }).Concat(Taps("7", 4)).ToArray()), "> resume");
            // Awaiting the task lets any exception it threw reach the test.
            await clock;

            Assert.Contains("label \"Enter your passcode\"", longPause);
            // After the passcode prompt, entering 1111 still leads to the home page.
            Assert.Contains("+-- HomePage", Last(longPause, "> tap 7"));
        }

        [Fact]
        public void ThePinIsKeptAsAnHmacAndComparedWithIt()
        {
            // This fact calls the storage class in-process on a fresh GB database, without the
            // device.
            TestDevice.FreshDatabase(Sage.BelviVan.VelbeLix.Support.Common.CountryEnum.GB);
            var storage = new SecureStorage_Android();
            var key = GlobalSettings.instance.PinKey;

            storage.SavePassword(key, "2468");

            // The PIN file must not hold the digits in plain text.
            Assert.DoesNotContain("2468", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR"), "PIN_file")));
            Assert.True(storage.ComparePasscodeforKey(key, "2468"));
            Assert.False(storage.ComparePasscodeforKey(key, "2469"));
        }

        [Fact]
        public void AnExpiredTokenIsRefreshedBeforeTheRequest()
        {
            _server.SignIn("en-GB");
            var expired = TokenHelper.TokenDetails;
            // The expiry is set one minute in the past, so the next request has to refresh the
            // token first.
            expired.ExpiryTime = DateTime.Now.AddMinutes(-1);

            new Contact().TryGet<Contact>();

            Assert.NotEqual(expired.AccessToken, TokenHelper.TokenDetails.AccessToken);
            Assert.True(TokenHelper.TokenDetails.ExpiryTime > DateTime.Now);
            // The refreshed token must also be written back to the stored account.
            Assert.Equal(TokenHelper.TokenDetails.AccessToken, SageAuthenticatorUtils.GetAccount().Properties["access_token"]);
        }

        [Fact]
        public async Task OnlyAnAccountWithoutTheCashbookServiceIsSupported()
        {
            // An account with the cashbook service counts as unsupported, and the default user's
            // account counts as supported.
            _server.SignIn("en-GB", "cashbook-carol");
            Assert.False(await AccountSettingsHelper.HasSupportedService());

            _server.SignIn("en-GB");
            Assert.True(await AccountSettingsHelper.HasSupportedService());
        }

        [Fact]
        public void AnExpiredTokenIsRefreshedFromThePinUnlockAndStored()
        {
            var phone = PhoneWithPin("tess");
            var accounts = Path.Combine(phone.DataFolder, "accounts-BelviVan-US.json");
            var account = JArray.Parse(File.ReadAllText(accounts));
            var expired = (string)account[0]["Properties"]["access_token"];
            // Setting expires_in to a past time makes the stored token count as expired at the
            // next unlock.
            account[0]["Properties"]["expires_in"] = "01/01/2020 00:00:00";
            File.WriteAllText(accounts, account.ToString());

            var screens = phone.Run(new[] { "tap 1" }.Concat(Taps("7", 4)).ToArray());

            Assert.Contains("+-- HomePage", screens);
            // The unlock must store a new access token in the accounts file.
            Assert.NotEqual(expired, (string)JArray.Parse(File.ReadAllText(accounts))[0]["Properties"]["access_token"]);
        }

        [Fact]
        public void SigningInAgainInTheSameRunKeepsTheDatabase()
        {
            var phone = new TestPhone(_server, "en-GB");
            // Signs in, signs out through the menu, passes two more screens, and signs in again as
            // the same user.
            phone.Run(SignIn("rita").Concat(Taps("7", 12)).Concat(new[] { "tap 1", "tap 10", "tap 2", "tap 6", "tap 1" }).Concat(SignIn("rita")).Concat(Taps("7", 12)).ToArray());
            Assert.True(File.Exists(Path.Combine(phone.DataFolder, "VelbeLix.db3")));

            // A fresh run unlocks and opens a page whose data is read from the kept database.
            var next = phone.Run(new[] { "tap 1" }.Concat(Taps("7", 4)).Concat(new[] { "tap 1", "tap 9", "tap 6" }).ToArray());
            Assert.Contains("label \"Standard\"", Last(next, "> tap 6"));
        }
    }
}
