/*
 * Hosts the Xamarin.Forms application as the launcher activity and ties Android lifecycle events
 * to app-wide behaviour. OnCreate sets up Forms, crash reporting, the string catalog, preferences
 * and the ad loggers, then loads the shared App. OnStart and OnStop register and unregister a
 * connectivity receiver that updates ConnectionHelper and raises App.NetworkStatusChanged. OnPause
 * stores the time the app went to the background, and OnResume reads it back to decide whether to
 * show the passcode screen. OnActivityResult turns a picked phone contact into a Contact model and
 * passes it to App.ImportContactEventHandler.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using System.Collections.Generic;
using System;
using Android.Content;
using global::Android.Util;
using Sage.BelviVan.VelbeLix.Android.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Common;
using Android.Provider;
using Sage.BelviVan.VelbeLix.Android.Analytics;
using Sage.BelviVan.VelbeLix.Support.Services.Analytics;
using Sage.BelviVan.VelbeLix.Support.Services;
using Sage.BelviVan.VelbeLix.Support.Helpers;
/// <summary>
/// Main application layout activity.
/// </summary>
[assembly: UsesPermission (Android.Manifest.Permission.ReadContacts)]
namespace Sage.BelviVan.VelbeLix.Android.ActivityPage
{
	/// <summary>
	/// Portrait-only launcher activity. Because the listed configuration changes are handled by the
	/// activity itself, rotation, locale or screen-size changes do not recreate it, and the loaded
	/// Forms app stays in place.
	/// </summary>
	[Activity (Label = "BelviVan", MainLauncher = true, Theme = "@style/SageTheme", 
		ScreenOrientation = ScreenOrientation.Portrait, 
		ConfigurationChanges = ConfigChanges.Orientation
		| ConfigChanges.Locale
		| ConfigChanges.ScreenSize
		| ConfigChanges.LayoutDirection)]
	public class MainActivity : Xamarin.Forms.Platform.Android.FormsApplicationActivity
	{
		/// <summary>
		/// Set in OnCreate and cleared by Close, so termination runs at most once.
		/// </summary>
		App app;
		global::Android.Content.BroadcastReceiver _mReceiver;
		/// <summary>
		/// Holds the AppBackgroundTime string that OnPause writes and OnResume reads.
		/// </summary>
		Support.DependencyService.IPreferences preference;

		[BroadcastReceiver]
		[IntentFilter(new string[]{"android.net.conn.CONNECTIVITY_CHANGE"})]
		public class ConnectivityChangeReceiver : BroadcastReceiver
		{
			public override void OnReceive (Context context, Intent intent)
			{
				// A missing extra is read as false, which counts as connected.
				var noConnectivity = intent.GetBooleanExtra("noConnectivity", false);
				ConnectionHelper.IsNotConnected = noConnectivity;
				// The handler is copied to a local before the null check; the connectivity flag
				// goes in as the first argument and null as the second.
				var handler = App.Instance.NetworkStatusChanged;
				if (handler != null) {
					handler (noConnectivity, null);
				}
			}
		}

		/// <summary>
		/// Unhandled Android exceptions are reported to Insights as warnings and also written to
		/// the log.
		/// </summary>
		private void HandleException (object sender, RaiseThrowableEventArgs args)
		{
			Xamarin.Insights.Report (args.Exception, Xamarin.Insights.Severity.Warning);
			Logger.LogError (args.Exception, string.Empty);
		}

		protected override void OnCreate (Bundle bundle)
		{
			// Forms.Init runs before anything uses Forms.Context, including FacebookLogger, whose
			// constructor reads it.
			Xamarin.Forms.Forms.Init (this, bundle);
			base.OnCreate (bundle);
			Xamarin.Insights.Initialize (App.Instance.GlobalSettings.XamarinInsightId, ApplicationContext,true);
			AndroidEnvironment.UnhandledExceptionRaiser += HandleException;

			Vernacular.Catalog.Implementation = new Vernacular.AndroidCatalog (Resources, typeof(Resource.String));

			this.preference = new Preferences_Android ();
			this.app = App.Instance;
			app.SetMainPage ();
			AdEventLogger.InitWithLoggers (FacebookLogger.Instance, MatLogger.Instance);
			LoadApplication (this.app);

		}

		protected override void OnStart()
		{
			base.OnStart();

			// A new receiver is created and registered on every OnStart, and OnStop unregisters
			// that same instance, so the two calls must stay paired.
			_mReceiver = new ConnectivityChangeReceiver ();
			IntentFilter filter = new IntentFilter();
			filter.AddAction("android.net.conn.CONNECTIVITY_CHANGE");
			RegisterReceiver (_mReceiver,filter);

		}

		protected override void OnResume ()
		{
			base.OnResume ();
			AdEventLogger.AppActivate ();
			// If the stored time is empty, as before the first pause, backgroundTime stays at now
			// and the difference is about zero. If parsing fails, TryParse sets it to
			// DateTime.MinValue, the difference becomes huge, and the passcode is shown.
			var time = preference.GetStringValue("AppBackgroundTime");
			var backgroundTime = DateTime.Now;
			if (!string.IsNullOrEmpty(time))
			{
				DateTime.TryParse(time,System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out backgroundTime);
			}

			System.Console.WriteLine ("Time EnterForeground:: " + DateTime.Now);
			var dateDiff = DateTime.Now.Subtract (backgroundTime); 
			System.Console.WriteLine ("Time Diff :: " + dateDiff.TotalMinutes);
			// Example: resuming 7 minutes after a pause with IdealTimeMinute 5 gives 7 > 5, so the
			// passcode page appears; at exactly 5 minutes it does not.
			if (dateDiff.TotalMinutes > App.Instance.GlobalSettings.IdealTimeMinute) {
				System.Console.WriteLine ("Show Passcode:: " + DateTime.Now);
				app.ShowPassCode ();
			}
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			AdEventLogger.AppDeactivate ();
			// Written in the invariant culture so that OnResume can parse it whatever the device
			// locale.
			preference.SetValue ("AppBackgroundTime", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
			System.Console.WriteLine ("Time EnterBackground:: " + DateTime.Now.ToString());
		}

		protected override void OnStop()
		{
			base.OnStop();

			UnregisterReceiver (_mReceiver);

		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			// Ends the app through Close once the activity itself is destroyed.
			Close ();

		}

		public override void OnBackPressed ()
		{
			// LoginPinRenderer sets the title "Passcode". While that page is showing, Back opens
			// the home screen and finishes this activity instead of navigating back, so Back
			// cannot dismiss the passcode page.
			if ((this.ActionBar.Title!=null) && (this.ActionBar.Title.Contains ("Passcode"))) {

				//Emulate going to the home screen. (Override back button)
				var intent = new Intent();
				intent.SetAction(Intent.ActionMain);
				intent.AddCategory(Intent.CategoryHome);
				StartActivity(intent);
				this.Finish();
				return;
			}
			base.OnBackPressed ();
		}

		/// <summary>
		/// Close this instance and destroy all the instances if need.
		/// </summary>
		void Close ()
		{
			// Because app is cleared after the first call, later calls do nothing.
			if (app != null) {
				app.OnAppTerminate ();
				app = null;
				System.GC.Collect ();
			}
		}

		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			// The contact is created before the request check, so the handler below always
			// receives an object, even if reading fails partway and only some fields are filled.
			var contact = new BDL.Model.Contacts.Contact();

			// Only a successful contact pick is processed. Other OK results are just logged, and
			// cancelled results are ignored.
			if (requestCode == DeviceDetails_Android.REQUEST_SELECT_CONTACT && resultCode == Result.Ok) {
				
				try {
					var ContactData = data.Data;
					var cursor = this.ManagedQuery (ContactData, null, null, null, null);
					cursor.MoveToFirst ();

					var name = cursor.GetString (cursor.GetColumnIndex (ContactsContract.Contacts.InterfaceConsts.DisplayName));
					contact.Name = name;
					// The display name is not split: it goes into both Name and FirstName, and
					// LastName stays empty.
					contact.FirstName = name;
					contact.LastName = string.Empty;

					string id = cursor.GetString (cursor.GetColumnIndex (ContactsContract.Contacts.InterfaceConsts.Id));
					// HasPhoneNumber comes back as a string such as "1", so it is converted first;
					// phones are queried only when it is above zero.
					if (Convert.ToInt32 (cursor.GetString (cursor.GetColumnIndex (ContactsContract.Contacts.InterfaceConsts.HasPhoneNumber))) > 0) {

						var phoneCursor = this.ManagedQuery (ContactsContract.CommonDataKinds.Phone.ContentUri, null, ContactsContract.CommonDataKinds.Phone.InterfaceConsts.ContactId + " = ?", new[] {id}, null); 

						List<string> arrayString  = new List<string>();

						while (phoneCursor.MoveToNext()) {

							var phoneNumber = phoneCursor.GetString (phoneCursor.GetColumnIndex (ContactsContract.CommonDataKinds.Phone.Number));
							arrayString.Add(phoneNumber);

						}

						if (arrayString != null && arrayString.Count > 0)
						{

							int count = arrayString.Count;

							// One number becomes Mobile. With two or more, the first is Mobile and
							// the second Telephone, and any further numbers are dropped.
							switch (count) {
							case 1: 
							{
								contact.Mobile = arrayString [0];
								break;
							}
							default: 
							{
								contact.Mobile = arrayString [0];
								contact.Telephone = arrayString [1];
								break;
							}
							}

						}
					}

					var emailCursor = this.ManagedQuery(ContactsContract.CommonDataKinds.Email.ContentUri, null, ContactsContract.CommonDataKinds.Email.InterfaceConsts.ContactId + " = ?", new[] { id }, null);
					// Each row overwrites Email, so the last email returned is kept.
					while (emailCursor.MoveToNext())
					{
						var email = emailCursor.GetString(emailCursor.GetColumnIndex(ContactsContract.CommonDataKinds.Email.InterfaceConsts.Data));
						contact.Email = email;
					}
						
					//Get company
					var companyWhereClause = ContactsContract.Data.InterfaceConsts.ContactId + " = ? AND " +
					                       ContactsContract.Data.InterfaceConsts.Mimetype + " = ?";
					var companyParams = new string[] { id, ContactsContract.CommonDataKinds.Organization.ContentItemType };
					var companyCursor = this.ManagedQuery(ContactsContract.Data.ContentUri, null, companyWhereClause, companyParams, null);
					// As with email, the company name from the last organisation row is kept.
					while (companyCursor.MoveToNext())
					{

						var org = companyCursor.GetString(companyCursor.GetColumnIndex(ContactsContract.Data.InterfaceConsts.Data1));
						contact.CompanyName = org;

					}

					//Get Address
					var addressWhereClause = ContactsContract.Data.InterfaceConsts.ContactId + " = ? AND " +
					                         ContactsContract.Data.InterfaceConsts.Mimetype + " = ?";
					var addressParams = new string[] { id, ContactsContract.CommonDataKinds.StructuredPostal.ContentItemType };
					var addressCursor = this.ManagedQuery(ContactsContract.Data.ContentUri, null, addressWhereClause, addressParams, null);
					// The address and its ViaType are created even when the contact has no postal
					// rows, so MainAddress is never null once this point is reached.
					Sage.BelviVan.VelbeLix.BDL.Model.Address contactAddress = new BDL.Model.Address{
						ViaType = new BDL.Model.ViaType()
						};
					if (addressCursor.Count > 0) {

						while (addressCursor.MoveToNext()) {
							// These columns follow StructuredPostal: Data4 is the street, Data5
							// the PO box, Data7 the city, Data8 the region and Data9 the postcode.
							var pobox = addressCursor.GetString (addressCursor.GetColumnIndex (ContactsContract.Data.InterfaceConsts.Data5));
							var street = addressCursor.GetString (addressCursor.GetColumnIndex (ContactsContract.Data.InterfaceConsts.Data4));
							var city = addressCursor.GetString (addressCursor.GetColumnIndex (ContactsContract.Data.InterfaceConsts.Data7));
							var state = addressCursor.GetString (addressCursor.GetColumnIndex (ContactsContract.Data.InterfaceConsts.Data8));
							var zip = addressCursor.GetString (addressCursor.GetColumnIndex (ContactsContract.Data.InterfaceConsts.Data9));

							// Fields are mapped to the address layout of App.Country, and for any
							// other country only Postcode is filled. When there are several
							// address rows, each later row overwrites the earlier values.
							switch (App.Country) {
							case CountryEnum.US:
							case CountryEnum.GB:
							case CountryEnum.FR:
								contactAddress.Town = city;
								contactAddress.Street1 = street;
								contactAddress.County = state;
								break;

							case CountryEnum.DE:
								contactAddress.Town = city;
								contactAddress.Street1 = street;
								contactAddress.Street2 = pobox;
								break;

							case CountryEnum.CA:
								contactAddress.Line3 = city;
								contactAddress.Line1 = street;
								contactAddress.Line4 = state;
								break;

							case CountryEnum.ES:
								contactAddress.ViaName = street;
								contactAddress.ViaNumber = pobox;
								contactAddress.City = city;
								contactAddress.Province = state;
								break;

							}

							contactAddress.Postcode = zip;

						}


					}

					contact.MainAddress = contactAddress;


				} catch (Exception ex) {
					// Failures are only written to the console; execution continues and the partly
					// filled contact is still passed on.
					Console.WriteLine ("Error on Import Contact " + ex.Message.ToString());
				}

				var eventHandler = Sage.BelviVan.VelbeLix.App.Instance.ImportContactEventHandler;
				if (eventHandler != null) {
					eventHandler (contact, null);
				}
					
			} else if (resultCode == Result.Ok) {
				Console.WriteLine ("MainActivity OnActivityResult");
			}

		}

	}
}
