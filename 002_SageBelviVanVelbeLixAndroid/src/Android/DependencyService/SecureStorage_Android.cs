/*
 * Stores one passcode as a keyed HMAC in a private app file, checks entered passcodes against it,
 * and shows the passcode-related alerts. SavePassword writes a single "key|hash" entry that
 * replaces any earlier one. GetPassword reads that entry back, and ComparePasscodeforKey hashes
 * the candidate the same way and compares the two strings. The forgot and locked alerts both end
 * in logout through App.Instance; the forgot path first checks for internet and deletes the stored
 * account.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Android.App;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Android.Content;

[assembly: Xamarin.Forms.Dependency(typeof(Sage.BelviVan.VelbeLix.Android.DependencyService.SecureStorage_Android))]
namespace Sage.BelviVan.VelbeLix.Android.DependencyService
{
	public class SecureStorage_Android : ISecureStorage
	{
		readonly string FILENAME = "PIN_file";

		public SecureStorage_Android ()
		{

		}

		public void SavePassword (string key, string value)
		{
			Stream fileOutputStream = Application.Context.OpenFileOutput(FILENAME, FileCreationMode.Private);
			string valueToWrite;
			// An empty value stores "key|", so GetPassword later returns an empty string and no
			// passcode can match it, because a computed hash is never empty.
			if(!string.IsNullOrEmpty(value))
			{
				valueToWrite = string.Format ("{0}|{1}", key, ConvertPasscodeHMAC(key,value));
			}
			else
			{
				valueToWrite = string.Format ("{0}|{1}", key, string.Empty);
			}
			fileOutputStream.Write(Encoding.UTF8.GetBytes(valueToWrite), 0, valueToWrite.Length);
			fileOutputStream.Close();

		}

		public string GetPassword (string key)
		{
			try 
			{
				// Any failure, such as the file not existing yet, gives an empty string, and so
				// does a different stored key.
				Stream fileInputStream = Application.Context.OpenFileInput(FILENAME);
				StreamReader reader = new StreamReader(fileInputStream);
				string fileContents = reader.ReadToEnd();
				fileInputStream.Close();
				reader.Close();
				var temp = fileContents.Split(new char[]{'|'});
				if(temp[0] == key)
				{
					return temp[1];
				} 
				return string.Empty;
			}catch(Exception) 
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// The key is the HMAC-SHA1 secret and the passcode is the message, both ASCII-encoded. The
		/// 20-byte result is returned as 28 Base64 characters.
		/// </summary>
		private string ConvertPasscodeHMAC(string key, string value)
		{
			var encoding = new System.Text.ASCIIEncoding();
			var keyBytes = encoding.GetBytes(key);
			var valueBytes = encoding.GetBytes(value);
			byte[] hash;
			using (var hmac = new HMACSHA1(keyBytes))
			{
				hash = hmac.ComputeHash(valueBytes);
			}
			return Convert.ToBase64String(hash);
		}

		public bool ComparePasscodeforKey (string key, string passcode)
		{
			bool isValid = false;

			var hmacValue = ConvertPasscodeHMAC(key,passcode);
			var storedValue = GetPassword(key);
			if(hmacValue == storedValue)
			{
				isValid = true;
			}
			else
			{
				isValid = false;
			}

			return isValid;
		}

		public void ShowForgotPasscodeAlert ()
		{
			var mContext = Xamarin.Forms.Forms.Context as global::Android.App.Activity;
			AlertDialog dialog = null;

			AlertDialog.Builder alert = new AlertDialog.Builder (mContext);
			alert.SetTitle (Resource.String.ForgotPasscodetitle);
			alert.SetMessage (Resource.String.ForgotPasscodeMessage);
			// dialog is assigned after Create, before any click can happen, so the callback can
			// dismiss it. The dialog is shown on the UI thread.
			alert.SetPositiveButton (Resource.String.yes, (sender, e) => 
				{
					dialog.Dismiss ();
					OnLogoutConnectionCheck ();
				});
			alert.SetNegativeButton (Resource.String.No, (sender, e) => 
				{
				});

			dialog = alert.Create();

			mContext.RunOnUiThread (() => 
				{
					dialog.Show ();
				});
		}

		public void ShowPasscodeLockedAlert ()
		{
			var mContext = Xamarin.Forms.Forms.Context as global::Android.App.Activity;
			AlertDialog dialog = null;

			AlertDialog.Builder alert = new AlertDialog.Builder (mContext);
			alert.SetTitle (Resource.String.Lockedtitle);
			alert.SetMessage (Resource.String.ForgotPasscodeMessage);
			alert.SetPositiveButton (Resource.String.Ok, (sender, e) => 
				{
					dialog.Dismiss ();
					App.Instance.OnLogOut ();
				});
			dialog = alert.Create();

			// The dialog cannot be cancelled, so the only way out is OK, which logs the user out.
			dialog.SetCancelable(false);
			mContext.RunOnUiThread (() => 
				{
					dialog.Show ();
				});
		}

		private void OnLogoutConnectionCheck ()
		{
			// The account is deleted and the user logged out only when there is internet;
			// otherwise a notice is shown and the user stays logged in.
			if (App.Instance.HasInternet) {
				SageAuthenticatorUtils.DeleteAccount ();
				App.Instance.OnLogOut ();
			} else {
				NoConnectionAlert ();
			}
		}

		private void NoConnectionAlert ()
		{
			var mContext = Xamarin.Forms.Forms.Context as global::Android.App.Activity;
			AlertDialog dialog = null;

			AlertDialog.Builder alert = new AlertDialog.Builder (mContext);
			alert.SetTitle (Resource.String.NoConnectionTitle);
			alert.SetMessage (Resource.String.NoConnectionMessage);
			alert.SetPositiveButton (Resource.String.Ok, (sender, e) => 
				{
					dialog.Dismiss ();
				});
			dialog = alert.Create();

			dialog.SetCancelable(false);
			mContext.RunOnUiThread (() => 
				{
					dialog.Show ();
				});
		}
	}
}
