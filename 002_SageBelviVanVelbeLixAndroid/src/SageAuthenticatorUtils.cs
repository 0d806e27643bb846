/*
 * Reads, writes and refreshes the single stored OAuth account for one fixed service key and
 * converts it to TokenDetails. GetRefreshToken posts a refresh grant, stores the returned token
 * with StoreTokenToAccount, then republishes TokenHelper.TokenDetails through GetToken. Expiry is
 * kept as an absolute date string built by GetTokenExpiryDateString. The class also includes
 * HMAC-SHA1 signing and random nonce helpers.
 */
using System;
using Xamarin.Auth;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sage.BelviVan.VelbeLix.Support.Config;
using System.Text;
using System.Security.Cryptography;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Support.DependencyService;

namespace Sage.BelviVan.VelbeLix
{
	public static class SageAuthenticatorUtils
	{
		public static void GetRefreshToken()
		{
			var CountryConfigData = CountryAPIConfig.GetCountryConfig ();
			Dictionary<string, string> refreshData = new Dictionary <string, string>
			{
				{ "grant_type", "refresh_token" },
				{ "client_id", CountryConfigData.SageClientId },
				{ "client_secret", CountryConfigData.SageClientSecret },
				{ "refresh_token", TokenHelper.TokenDetails.RefreshToken }
			};

			try {
				// Reading result.Result below blocks until the request finishes, and a failure
				// surfaces there and lands in the catch.
				var result = WebUtilities.RequestRefreshTokenAsync (refreshData, new Uri (CountryConfigData.SageAccessTokenURL));
				AccountStore store = null;
				store = AccountStore.Create (Forms.Context);
				var accounts = store.FindAccountsForService ("BelviVan-US");
				Account ac = null;
				if (accounts.Any ()) {
					// Only the first stored account for the service is reused; a new Account is
					// created when none exists.
					ac = accounts.ToList () [0];
				}
				if (ac == null) {
					ac = new Account ();
				}
				ac = StoreTokenToAccount (store, ac, result.Result);
				TokenHelper.TokenDetails = GetToken (ac);

			} catch (Exception ex) {
				// On failure the error is only written to the console and TokenHelper.TokenDetails
				// keeps its previous value.
				Console.WriteLine (ex.StackTrace);
			}	
		}

		public static Account StoreTokenToAccount(AccountStore store, Account ac,IDictionary<string,string> result)
		{
			// Clearing drops every earlier property, such as "language" or "unsupported_service",
			// so only the five token fields remain; a missing key in result throws.
			ac.Properties.Clear ();
			ac.Properties.Add ("expires_in", GetTokenExpiryDateString(result ["expires_in"]));
			ac.Properties.Add ("access_token", result ["access_token"]);
			ac.Properties.Add ("scope", result ["scope"]);
			ac.Properties.Add ("token_type", result ["token_type"]);
			ac.Properties.Add ("refresh_token", result ["refresh_token"]);
			store.Save(ac, "BelviVan-US");
			return ac;
		}

		/// <summary>
		/// Returns null when no account is given or stored; otherwise all five token properties
		/// must be present or the indexer throws.
		/// </summary>
		public static TokenDetails GetToken(Account ac = null)
		{
			TokenDetails td = null;
			Account accountObj = null;
			if(ac != null) {
				accountObj = ac;
			}
			else {
				accountObj = GetAccount ();				
			}
			if (accountObj != null) {
				DateTime expiryTime = CultureUtilities.GetDateTime (accountObj.Properties ["expires_in"]);
				td = new TokenDetails {
					AccessToken = accountObj.Properties ["access_token"],
					Scope = accountObj.Properties ["scope"],
					ExpiryTime = expiryTime,
					RefreshToken = accountObj.Properties ["refresh_token"],
					TokenType = accountObj.Properties ["token_type"]
				};
			}
			return td;
		}

		/// <summary>
		/// For example, "7200" gives now plus two hours in local time, while "0", a negative number
		/// or null gives now plus 3600 seconds; non-numeric text throws.
		/// </summary>
		public static string GetTokenExpiryDateString(string expiryTimeInSecs)
		{
			Int64 expInSecs = 0;
			expInSecs = Convert.ToInt64 (expiryTimeInSecs);
			if (expInSecs <= 0) {
				expInSecs = 3600;
			}
			return CultureUtilities.GetDateTimeString(DateTime.Now.AddSeconds(expInSecs));
		}

		public static Account GetAccount()
		{
			Account ac = null;
			AccountStore store = null;
			store = AccountStore.Create(Forms.Context);
			var accounts = store.FindAccountsForService("BelviVan-US");
			if (accounts.Any()) {
				ac = accounts.ToList()[0];
			}
			return ac;
		}

		public static void DeleteAccount()
		{
			Account ac = null;
			AccountStore store = null;
			store = AccountStore.Create(Forms.Context);
			var accounts = store.FindAccountsForService("BelviVan-US");
			if (accounts.Any()) {
				ac = accounts.ToList()[0];
				store.Delete (ac, "BelviVan-US");
			}
			// Logging out also overwrites the saved PIN with an empty string.
			DependencyService.Get<ISecureStorage> ().SavePassword (GlobalSettings.instance.PinKey, string.Empty);
		}

		public static string GenerateNonce()
		{
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				// 32 random bytes encode to a 44-character Base64 string.
				var nonce = new byte[32];
				rng.GetBytes(nonce);
				return Convert.ToBase64String(nonce);
			}
		}

		public static string GenerateSignature(string signingKey, string baseSignatureString)
		{
			// ASCII encoding replaces non-ASCII characters with '?' in both the key and the
			// message.
			var encoding = new ASCIIEncoding();

			byte[] keyBytes = encoding.GetBytes(signingKey);
			byte[] signatureBaseBytes = encoding.GetBytes(baseSignatureString);

			byte[] hash;
			using (HMACSHA1 hmac = new HMACSHA1(keyBytes))
			{
				hash = hmac.ComputeHash(signatureBaseBytes);
			}

			// SHA-1 yields 20 bytes, so the signature is a 28-character Base64 string.
			return Convert.ToBase64String(hash);
		}
	}
}
