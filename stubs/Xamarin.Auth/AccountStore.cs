// Stand-in for Xamarin.Auth: the account store keeps each service's accounts in a JSON file in the
// device's data folder (the personal folder), as the Android keystore-backed store keeps them on the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Xamarin.Auth
{
	public class Account
	{
		public Account ()
		{
			Properties = new Dictionary<string, string> ();
		}

		public string Username { get; set; }

		public Dictionary<string, string> Properties { get; set; }
	}

	public class AccountStore
	{
		AccountStore ()
		{
		}

		public static AccountStore Create (Android.Content.Context context)
		{
			return new AccountStore ();
		}

		static string PathFor (string serviceId)
		{
			return Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Personal), "accounts-" + serviceId + ".json");
		}

		public IEnumerable<Account> FindAccountsForService (string serviceId)
		{
			var path = PathFor (serviceId);
			return File.Exists (path) ? JsonSerializer.Deserialize<List<Account>> (File.ReadAllText (path)) : new List<Account> ();
		}

		public void Save (Account account, string serviceId)
		{
			var accounts = FindAccountsForService (serviceId).Where (a => a.Username != account.Username).ToList ();
			accounts.Add (account);
			File.WriteAllText (PathFor (serviceId), JsonSerializer.Serialize (accounts));
		}

		public void Delete (Account account, string serviceId)
		{
			var accounts = FindAccountsForService (serviceId).Where (a => a.Username != account.Username).ToList ();
			File.WriteAllText (PathFor (serviceId), JsonSerializer.Serialize (accounts));
		}
	}
}
