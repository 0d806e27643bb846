/*
 * Checks whether the store lists a newer version of the app than the one installed, and supplies
 * the store links. IsUpdateAvailableInStore fetches JSON from a lookup service and keeps its
 * "version" field in AppStoreVersionString. It then passes that value to
 * CompareWithCurrentVersion, which reads the installed version through DependencyService.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using ModernHttpClient;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Xamarin.Forms.Platform.Android;

namespace Sage.BelviVan.VelbeLix
{
	public class VersionManager
	{
		#region Properties

		private const string APP_STORE_BASE_URL = "https://androidquery.appspot.com/api/market?app=";
		private const string APP_STORE_PATH = "com.sage.na.velbelix";
		private const string MARKET_LINK = "market://details?id=" + APP_STORE_PATH;
		private const string INVOICE_LINK = "https://play.google.com/store/apps/details?id=com.sage.belvivan.invoicing";

		public string AppStoreVersionString { get; set; }

		public string AppStoreUrl {
			get { return MARKET_LINK; }
		}

		public string AppStoreInvoiceUrl {
			get { return INVOICE_LINK; }
		}
		#endregion

		public bool IsUpdateAvailableInStore(){
			bool isNewer = false;


			using (var client = new HttpClient(new NativeMessageHandler())) {
				Uri theUri = new Uri(APP_STORE_BASE_URL + APP_STORE_PATH);
				try {
					// Blocks with .Result until the reply arrives; any network, JSON or
					// version-parse error is caught below, and the method then returns false.
					var response = client.GetAsync (theUri).Result;

					if (response.Content != null) {
						var responseString = response.Content.ReadAsStringAsync().Result;
						var respcontent = Newtonsoft.Json.Linq.JToken.Parse(responseString);
						AppStoreVersionString = (string)respcontent["version"];
						isNewer = CompareWithCurrentVersion (AppStoreVersionString);
										
						response.Content.Dispose ();
						responseString = null;

					}

				} catch (Exception e) {
					Console.WriteLine (e.Message);
				}
				return isNewer;
			}
		}


		public void OnOkHandler(){
			Xamarin.Forms.DependencyService.Get<IUserDialogServices> ().OpenUrl (MARKET_LINK);
		}

		private bool CompareWithCurrentVersion(string appStoreVersionString){
			bool isNewer = false;

			var appVersionString = Xamarin.Forms.DependencyService.Get<IDeviceDetails> ().AppVersionNumber();

			// If either version string is missing or empty, no update is reported.
			if (!String.IsNullOrEmpty (appStoreVersionString) && !String.IsNullOrEmpty(appVersionString)) {
				// Version needs "major.minor" with up to four parts, otherwise it throws; the
				// caller's catch handles that.
				var appStoreVersion = new Version (appStoreVersionString);
				var appVersion = new Version (appVersionString);

				var result = appStoreVersion.CompareTo (appVersion);
				// Only a strictly higher store version counts: "2.1.0" against "2.0.9" compares to
				// 1, so true; equal versions compare to 0, so false.
				isNewer = result > 0;
			}
			return isNewer;

		}

	}
}
