/*
 * Holds per-country API settings. They are loaded once from an embedded CountryAPI.json resource
 * into a dictionary keyed by country code, and the entry for the current culture's country is
 * picked on request. CountryAPIData carries the endpoint, client and credential values for one
 * country. HttpAuthConfig pairs an HttpAuthCredential with an HttpAuthProtectionSpace, which
 * describes a host, port, protocol, realm and authentication method. Factory methods on
 * HttpAuthProtectionSpace build the usual http space on port 80 and https space on port 443.
 */
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.Support.Managers;

namespace Sage.BelviVan.VelbeLix.Support.Config
{
    public static class CountryAPIConfig
    {

        private const string API_CONFIG_FILE = "CountryAPI"; 
        /// <summary>
        /// Filled by the static initializer on first use of the class. If the resource is missing
        /// or cannot be parsed, JsonConfigLoader falls back to an empty dictionary, and every
        /// lookup below then fails.
        /// </summary>
        private static readonly Dictionary<string, CountryAPIData> config = JsonConfigLoader.LoadObj<Dictionary<string, CountryAPIData>>(API_CONFIG_FILE);  

        public static CountryAPIData GetCountryConfig()
        {
            // The lookup key is exactly the string CultureUtilities returns, so keys in the JSON
            // must match its format and case.
            string countryCode = CultureUtilities.GetCountryCodeFromCultureInfo();
            CountryAPIData retVal;
            // An unknown country throws NotSupportedException with the code as its message instead
            // of returning null.
            if (!config.TryGetValue(countryCode, out retVal))
                throw new System.NotSupportedException(countryCode);

            return retVal;
        }
    }

    public class CountryAPIData
    {
        public CountryAPIData()
        {
        }

        public string SageBaseCoreURLVersion { get; set; }
        public string SageBaseURLVersion { get; set; }
        public string SageRedirectURL { get; set; }
        public string SageWindowsAuthenticationUserName { get; set; }
        public string SageWindowsAuthenticationPassword { get; set; }
        public string SageClientId { get; set; }
        public string SageClientSecret { get; set; }
        public string SageClientSigningSecret { get; set; }
        public string SageBaseURL { get; set; } 
        public string SageAuthorizeURL { get; set; }
        public string SageAccessTokenURL { get; set; }
        public string SageAppEmailAddress { get; set; }
        public HttpAuthConfig[] HttpAuthConfigs { get; set; }
    }

    public class HttpAuthConfig
    {
        public HttpAuthConfig(
            HttpAuthCredential credential,
            HttpAuthProtectionSpace protectionSpace)
        {
            Credential = credential;
            ProtectionSpace = protectionSpace;
        }

        public HttpAuthCredential Credential
        {
            get;
        }

        public HttpAuthProtectionSpace ProtectionSpace
        {
            get;
        }
    }

    public class HttpAuthCredential
    {
        public HttpAuthCredential(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; }
        public string Password { get; }
    }

    public class HttpAuthProtectionSpace
    {
        public HttpAuthProtectionSpace(string host, int port, string protocol, string realm, string authenticationMethod)
        {
            Host = host;
            Port = port;
            Protocol = protocol;
            Realm = realm;
            AuthenticationMethod = authenticationMethod;
        }

        public string Host { get; }
        public int Port { get; }
        public string Protocol { get; }
        public string Realm { get; }
        public string AuthenticationMethod { get; }

        public static HttpAuthProtectionSpace DefaultHttpSpace(string host, string realm, string authenticationMethod)
        {
            return new HttpAuthProtectionSpace(host, 80, "http", realm, authenticationMethod);
        }

        public static HttpAuthProtectionSpace DefaultHttpsSpace(string host, string realm, string authenticationMethod)
        {
            return new HttpAuthProtectionSpace(host, 443, "https", realm, authenticationMethod);
        }

        /// <summary>
        /// A lazy iterator that yields the http space first and then the https space for the same
        /// host. With the default arguments, DefaultSpaces("h") gives (h, 80, "http", "Basic Auth",
        /// "Default") and then (h, 443, "https", "Basic Auth", "Default").
        /// </summary>
        public static IEnumerable<HttpAuthProtectionSpace> DefaultSpaces(string host, string realm = "Basic Auth", string authenticationMethod = "Default")
        {
            yield return DefaultHttpSpace(host, realm, authenticationMethod);
            yield return DefaultHttpsSpace(host, realm, authenticationMethod);
        }
    }
}
