using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Config;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace VelbeLix.Tests
{
    /// <summary>
    /// The API server replacement (stubs/ApiServer), started on a free loopback port for the tests.
    /// </summary>
    public sealed class ApiServerFixture : IDisposable
    {
        readonly Process _server;

        public ApiServerFixture()
        {
            // Port 0 makes the OS choose a free loopback port. The listener is stopped at once so
            // the server can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // The server is built beside the tests, in the same configuration: .../bin/<Configuration>/<framework>/
            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = output;
            // Walks up from the test output folder until the solution file is found. If it is
            // never found, root becomes null and this throws.
            while (!File.Exists(Path.Combine(root.FullName, "BelviVanVelbeLix.slnx")))
                root = root.Parent;
            // output.Parent.Name is the configuration and output.Name the framework, so the server
            // DLL comes from the same build as the tests.
            var dll = Path.Combine(root.FullName, "stubs", "ApiServer", "bin", output.Parent.Name, output.Name, "ApiServer.dll");
            _server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {BaseUrl}") { RedirectStandardOutput = true, RedirectStandardError = true });
            // The handlers discard the lines, but reading both redirected streams keeps them
            // drained so the server never blocks writing to them.
            _server.OutputDataReceived += (s, e) => { };
            _server.ErrorDataReceived += (s, e) => { };
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();

            // Polls until the server answers, up to 100 retries 100 ms apart (about 10 s). Any
            // HTTP response, even an error status, counts as started, since only a failed
            // connection throws. After the last try the exception propagates and the fixture
            // fails.
            using (var client = new HttpClient())
                for (var tries = 0; ; tries++)
                {
                    try
                    {
                        client.GetAsync(BaseUrl + "/core/v1/me").Result.Dispose();
                        break;
                    }
                    catch (AggregateException) when (tries < 100)
                    {
                        Thread.Sleep(100);
                    }
                }
        }

        public string BaseUrl { get; private set; }

        /// <summary>
        /// The device in the culture of a country, with a fresh database, pointed at the server and signed in as a new user.
        /// </summary>
        public void SignIn(string culture, string userName = null)
        {
            // Both cultures are set, so formatting and the app's strings follow the same culture.
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(culture);
            // The region part of the culture is the enum name, e.g. "en-GB" gives "GB". The
            // culture must have the form xx-YY.
            var country = (CountryEnum)Enum.Parse(typeof(CountryEnum), culture.Substring(3));
            TestDevice.FreshDatabase(country);

            var config = CountryAPIConfig.GetCountryConfig();
            config.SageBaseURL = BaseUrl;
            config.SageAccessTokenURL = BaseUrl + "/oauth/token?country=" + country;
            using (var client = new HttpClient())
            {
                // With no user name, each sign-in makes a new, unique user.
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "password", ["username"] = userName ?? "user-" + Guid.NewGuid(), ["password"] = "secret" });
                var token = JObject.Parse(client.PostAsync(config.SageAccessTokenURL, form).Result.Content.ReadAsStringAsync().Result);
                // The expiry is set locally to an hour from now, not read from the token response.
                TokenHelper.TokenDetails = new TokenDetails
                {
                    AccessToken = (string)token["access_token"],
                    TokenType = (string)token["token_type"],
                    RefreshToken = (string)token["refresh_token"],
                    Scope = (string)token["scope"],
                    ExpiryTime = DateTime.Now.AddHours(1)
                };
            }
        }

        /// <summary>
        /// Gives the user's plan invoicing, through the server replacement's route for tests.
        /// </summary>
        public void GrantInvoicing(string userName)
        {
            using (var client = new HttpClient())
                client.PostAsync(BaseUrl + "/test/invoicing?user=" + Uri.EscapeDataString(userName), null).Result.EnsureSuccessStatusCode();
        }

        public void Dispose()
        {
            // Kills the whole process tree, not just the dotnet host.
            _server.Kill(true);
            _server.Dispose();
        }
    }

    /// <summary>
    /// The device's data folder and database, made anew.
    /// </summary>
    public static class TestDevice
    {
        public static void FreshDatabase(CountryEnum country)
        {
            // The device's data folder, Android's Personal folder: on Linux .NET reads it from XDG_DOCUMENTS_DIR.
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Directory.CreateTempSubdirectory("velbelix").FullName);
            CountryHelper.CurrentCountry = country;
            VelbeLixDatabase.ResetDatabase();
            VelbeLixDatabase.InitializeTables();
        }
    }
}
