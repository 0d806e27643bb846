using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using Java.Util;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.View;
using Xamarin.Auth;
using Xamarin.Forms;
using AndroidHUD;
using Sage.BelviVan.VelbeLix.Utility;
using Android.Runtime;


[assembly: Xamarin.Forms.Dependency(typeof(Sage.BelviVan.VelbeLix.Android.DeviceDetails_Android))]
namespace Sage.BelviVan.VelbeLix.Android
{
    /// <summary>
    /// Class is used to retrieve the device details
    /// including, app version number and device compromised 
    /// status.
    /// </summary>
    public class DeviceDetails_Android : IDeviceDetails
    {
        /// <summary>
        /// OnActivityResult in MainActivity matches this code to recognise the contact picker.
        /// </summary>
        public const int REQUEST_SELECT_CONTACT = 1;
        static Action hideTimeAction, hideFiveSecondTime;

        /// <summary>
        /// Screen width of the device.
        /// </summary>
        public double ScreenWidth()
        {
            // Both sizes are in density-independent pixels, not physical pixels.
            return global::Android.App.Application.Context.Resources.Configuration.ScreenWidthDp;
        }

        /// <summary>
        /// Screen height of the device.
        /// </summary>
        public double ScreenHeight()
        {
            return global::Android.App.Application.Context.Resources.Configuration.ScreenHeightDp;
        }

        /// <summary>
        /// Gets app name
        /// </summary>
        /// <returns>Returns app name</returns>
        public string AppName()
        {
            string applicationName = string.Empty;
            try
            {
                // Returns an empty string on failure. AppVersionNumber behaves the same.
                applicationName = global::Android.App.Application.Context.PackageManager.GetApplicationInfo(global::Android.App.Application.Context.PackageName, 0).LoadLabel(global::Android.App.Application.Context.PackageManager);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }
            return applicationName;
        }

        /// <summary>
        /// To retrieve the app verion number
        /// </summary>
        /// <returns>App Version Number</returns>
        public string AppVersionNumber()
        {
            string appVersionNumber = string.Empty;
            try
            {
                appVersionNumber = global::Android.App.Application.Context.PackageManager.GetPackageInfo(global::Android.App.Application.Context.PackageName, 0).VersionName;
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }
            return appVersionNumber;
        }

        /// <summary>
        /// Gets the device breach or compromised status 
        /// </summary>
        /// <returns>returns the true or false based on the device is broken or compromised</returns>
        public bool IsDeviceCompromised()
        {
            var isCompromised = false;
            // Builds whose fingerprint starts with "generic" are reported as not compromised
            // without any path check.
            if (Build.Fingerprint.StartsWith("generic"))
            {
                return isCompromised;
            }

            if (!isCompromised)
            {
                // "su" is appended directly to each entry in compromise_check, so an entry "dir/"
                // is tested as "dir/su".
                string[] paths = global::Android.App.Application.Context.Resources.GetStringArray(Resource.Array.compromise_check);
                foreach (String path in paths)
                {
                    if (System.IO.File.Exists(path + "su"))
                    {
                        isCompromised = true;
                        break;
                    }
                }
            }

            return isCompromised;

        }

        /// <summary>
        /// On Logout
        /// </summary>
        public void ResetDeviceData()
        {
            //Clear the Preferences
            Xamarin.Forms.DependencyService.Get<IPreferences>().ClearAll();

            //Clear all the cookies
            WebAuthenticator.ClearCookies();

            //Delete the stored account
            SageAuthenticatorUtils.DeleteAccount();
        }

        /// <summary>
        /// To Call phone number
        /// </summary>
        /// <param name="phoneNumber">Phone Number</param>
        public void Call(string phoneNumber)
        {
            // On devices without telephony nothing happens and no error is raised.
            if (HasTelephonyFeature())
            {
                // The number is escaped so characters like '+' and '#' survive in the tel: URI.
                // ActionDial only opens the dialer, it does not place the call.
                var uri = global::Android.Net.Uri.Parse("tel:" + System.Uri.EscapeDataString(phoneNumber));
                var intent = new Intent(Intent.ActionDial, uri);
                Xamarin.Forms.Forms.Context.StartActivity(intent);
            }
        }

        /// <summary>
        /// To send the email
        /// </summary>
        /// <param name="emailAddress">Email Address</param>
        /// <param name="emailSubject">Subject</param>
        public void SendEmail(string emailAddress, string emailSubject = null)
        {
            var intent = new Intent(Intent.ActionSend);
            // The message/rfc822 type limits the chooser to mail apps.
            intent.SetType("message/rfc822");
            intent.PutExtra(Intent.ExtraEmail, new string[] {
                emailAddress,
            });

            if (!string.IsNullOrWhiteSpace(emailSubject))
            {
                intent.PutExtra(Intent.ExtraSubject, emailSubject);
            }

            Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(intent, "Send email"));
        }

        /// <summary>
        /// To browse the website
        /// </summary>
        /// <param name="websiteUrl">Website URl</param>
        public void Browse(string websiteUrl)
        {
            var url = websiteUrl.ToUpperInvariant ().StartsWith ("HTTP") ? websiteUrl : "http://" + websiteUrl; 

            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
            Xamarin.Forms.Forms.Context.StartActivity(intent);
        }

        /// <summary>
        /// To Show the address in Map
        /// </summary>
        /// <param name="address">address value</param>
        public void ShowMap(string address)
        {
            String encodedAddress = WebUtilities.EncodeString(address);
            // geo:0,0 with q= makes the map app search for the address instead of centring on
            // coordinates.
            global::Android.Net.Uri mapLocation = global::Android.Net.Uri.Parse("geo:0,0?q=" + encodedAddress);
            var intentToLaunchMap = new Intent(Intent.ActionView, mapLocation);
            Xamarin.Forms.Forms.Context.StartActivity(intentToLaunchMap);
        }

        /// <summary>
        /// To send the sms to phone number
        /// </summary>
        /// <param name="phoneNumber">Phone Number</param>
        public void SendSMS(string phoneNumber)
        {
            // Unlike Call, the number is passed without escaping.
            global::Android.Net.Uri sms = global::Android.Net.Uri.Parse("sms:" + phoneNumber);
            var sendIntent = new Intent(Intent.ActionView, sms);
            sendIntent.PutExtra("sms_body", string.Empty);
            Xamarin.Forms.Forms.Context.StartActivity(sendIntent);
        }

        /// <summary>
        /// To Import the contact from device
        /// </summary>
        public void ImportContact()
        {
            var activity = Xamarin.Forms.Forms.Context as Activity;
            // The result arrives in MainActivity.OnActivityResult with REQUEST_SELECT_CONTACT.
            var contactPickerIntent = new Intent(Intent.ActionPick, ContactsContract.Contacts.ContentUri);
            activity.StartActivityForResult(contactPickerIntent, REQUEST_SELECT_CONTACT);
        }

        /// <summary>
        /// To send Email with the attachment
        /// </summary>
        /// <param name="addresses">Recipient addresses</param>
        /// <param name="subject">Subject</param>
        /// <param name="emailBody">Email Body</param>
        /// <param name="attachmentUri">Attachment URI</param>
        /// <returns>Returns true if email is send else false</returns>
        public bool SendEmailAttachment(string addresses, string emailCC, string subject, string emailBody, string attachmentUri)
        {
	            var intent = new Intent(Intent.ActionSend);
	            intent.SetType("application/pdf");
				// A recipient is added only when given. CC is always added, even when emailCC is
				// null or empty.
				if (!string.IsNullOrEmpty(addresses))
				{
					intent.PutExtra (Intent.ExtraEmail, new string[] {
						addresses,
					});
				}
				intent.PutExtra (Intent.ExtraCc, new string[] {
					emailCC,
				});
				intent.PutExtra(Intent.ExtraSubject, subject);
				intent.PutExtra(Intent.ExtraText, Html.FromHtml(emailBody));
			intent.PutExtra(Intent.ExtraStream, global::Android.Net.Uri.Parse("file://"+attachmentUri));

	            Xamarin.Forms.Forms.Context.StartActivity(intent);
            // Returns true as soon as the intent starts, whatever the user does with the mail.
            return true;
        }

        /// <summary>
        /// Get external storage path
        /// </summary>
        /// <returns>returns the external storage path</returns>
        public string GetExternalStoragePath()
        {
            return global::Android.OS.Environment.ExternalStorageDirectory.Path;
        }

        /// <summary>
        /// Show progress dialog
        /// </summary>
        public void showDialog()
        {
			Device.BeginInvokeOnMainThread(() =>
			{
				// A progress of -1 shows a spinner with no percentage.
				AndHUD.Shared.Show(Xamarin.Forms.Forms.Context, null, -1, MaskType.Clear);
			});
            
		}

        /// <summary>
        /// Hide
        /// </summary>
        public void HideDialog()
        {
            // The dismissal is posted to the main thread, so HideDialog can be called from any
            // thread.
            Device.BeginInvokeOnMainThread(AndHUDUtils.DismissAndHUD);            
        }

        /// <summary>
        /// Shows network activity indicator.
        /// </summary>
        /// <param name="networkStatus">If set to <c>true</c> network status.</param>
        public void showNetworkActivityIndicator(bool networkStatus)
        {
        }

        /// <summary>
        /// Show the keyboard
        /// </summary>
        public void ShowKeyboard()
        {
            var inputManager = (InputMethodManager)global::Android.App.Application.Context.GetSystemService ("input_method");
            // This is a toggle with the Forced flag. It shows the keyboard even with no focused
            // input, and if the keyboard is already visible the toggle hides it.
            inputManager.ToggleSoftInput (ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
        }

        /// <summary>
        /// Hide the keyboard
        /// </summary>
        public void HideKeyboard()
        {
            var activity = Xamarin.Forms.Forms.Context as Activity;
            var focused = activity.CurrentFocus;
            // With nothing focused there is no window token to hide the keyboard from.
            if (focused == null)
            {
                return;
            }
            var inputManager = (InputMethodManager)global::Android.App.Application.Context.GetSystemService ("input_method");
            inputManager.HideSoftInputFromWindow (focused.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Check whether the application has the telephone feature or not.
        /// </summary>
        /// <returns><c>true</c> if this instance has telephony feature; otherwise, <c>false</c>.</returns>
        public bool HasTelephonyFeature()
        {
            Activity activity = Xamarin.Forms.Forms.Context as Activity;
            var pm = activity.ApplicationContext.PackageManager;
            if (pm.HasSystemFeature(PackageManager.FeatureTelephony))
            {
                return true; 
            }
            return false;
        }

        /// <summary>
        /// Show the Action sheet  with phone call, mobile call ,sms, email attachment.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="phoneNumber">Phone number.</param>
        /// <param name="mobileNumber">Mobile phone number.</param>
        public void showActionSheet(string name, string phoneNumber, string mobileNumber)
        {
            
        }
    }
}
