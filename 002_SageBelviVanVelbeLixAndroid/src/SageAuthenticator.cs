/*
 * Wraps an OAuth2 login flow and turns its outcome into app state. The constructor reads the
 * country configuration, sets HTTP credentials, builds the authenticator and subscribes handlers
 * to network changes, errors, country switching and page loads. A successful login rewrites the
 * token expiry as an absolute date, saves the account and publishes its token details. It then
 * detaches its handlers, raises AuthenticationCompleted and routes the app onward. The routing
 * step can lead to the update page, a language change or the normal post-login action.
 * Cancellation only raises AuthenticationCompleted with the cancelled flag set.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using Xamarin.Auth;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Support.Config;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.Support.Services;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Sage.BelviVan.VelbeLix.View.Login;
using Vernacular;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Helpers;
using System.Linq;
using Sage.BelviVan.VelbeLix.Support.Services.Analytics;
using System.Web;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Android.Runtime;
using Sage.BelviVan.VelbeLix;
using Android.App;
using Android.Widget;

namespace Sage.BelviVan.VelbeLix
{
	public class SageAuthenticator
	{
		public OAuth2Authenticator authenticator {get; private set;}
		public event EventHandler AuthenticationCompleted;
		public SageAuthenticator ()
		{	var CountryConfigData = CountryAPIConfig.GetCountryConfig ();
			// Only the first HTTP auth entry is used; with none, both username and password are
			// passed as null.
			var httpCredential = CountryConfigData.HttpAuthConfigs.FirstOrDefault ();
			string username = (httpCredential == null) ? null : httpCredential.Credential.Username;
			string password = (httpCredential == null) ? null : httpCredential.Credential.Password;
			WebAuthenticator.SetHttpAuthInfo (username, password);

			this.authenticator  = new OAuth2Authenticator(
				CountryConfigData.SageClientId,
				CountryConfigData.SageClientSecret,
				GlobalSettings.instance.SageScope,
				new Uri(CountryConfigData.SageAuthorizeURL),
				new Uri(CountryConfigData.SageRedirectURL),
				new Uri(CountryConfigData.SageAccessTokenURL), 
				App.Instance.CultureSettings.CountryName, 
				App.Instance.LanguageCode.ToString(),
				null);

			this.authenticator.AllowCancel = true;
			this.authenticator.Completed += HandleAuthenticationCompleted;

			//Monitor for NetWork changes
			if (App.Instance.NetworkStatusChanged == null) {
				App.Instance.NetworkStatusChanged += HandlerNetworkChanged;
			}
			this.authenticator.Error += HandlerAuthenticationFailed;
			this.authenticator.SwitchCountrySelected += HandleSwitchCountrySelected;
			// Removing before adding keeps PageFinished subscribed once, even if the handler was
			// attached earlier.
			this.authenticator.PageFinished -= PageFinished;
			this.authenticator.PageFinished += PageFinished;
		}

		private void HandlerNetworkChanged(object sender, System.EventArgs e)
		{
			// The sender carries a "disconnected" flag, so false means online; for example, sender
			// false gives IsConnected true and the authenticator is told the network is back.
			bool IsConnected = !((bool)sender);
			if (IsConnected) {
				this.authenticator.OnNetworkRestored ();
			}
		}

		private void HandleAuthenticationCompleted (object sender, AuthenticatorCompletedEventArgs ee)
		{			
			if (ee.IsAuthenticated) 
			{
				AdEventLogger.LogAdEvent (UniqueAdEvent<Support.Services.Analytics.AdEvents.FirstLoginEvent>.Instance);
				Account ac = ee.Account;
				String exp = string.Empty;
				// If "expires_in" is missing, TryGetValue leaves exp null, which
				// GetTokenExpiryDateString turns into a one-hour expiry.
				ac.Properties.TryGetValue ("expires_in", out exp);
				ac.Properties.Remove ("expires_in");
				// The stored value becomes an absolute date string instead of a seconds count,
				// which is the form GetToken later parses.
				ac.Properties.Add ("expires_in", SageAuthenticatorUtils.GetTokenExpiryDateString (exp));

				AccountStore store = null;
				store = AccountStore.Create (Forms.Context);
				store.Save(ac, "BelviVan-US");
				TokenHelper.TokenDetails = SageAuthenticatorUtils.GetToken (ac);
                
				//Unregister from the event handler
				this.authenticator.Completed -= HandleAuthenticationCompleted;
				this.authenticator.Error -= HandlerAuthenticationFailed;
				App.Instance.NetworkStatusChanged -= HandlerNetworkChanged;
				this.authenticator.SwitchCountrySelected -= HandleSwitchCountrySelected;

				// Subscribers receive the cancelled flag as the sender argument, not in the event
				// args.
				OnAuthenticationCompleted (false);

				if (App.Country == CountryEnum.CA) {
					String lang = "en";
					// A failed lookup sets lang to null, so it is reset to the default here.
					if (!ac.Properties.TryGetValue ("language", out lang)) {
						lang = "en";
					}
					IPreferences pref = DependencyService.Get<IPreferences> ();
					//save the language
					pref.SetValue (App.Instance.GlobalSettings.LanguageCodeLiteral, lang);

					App.Instance.UpdateCultureInfo ();
				}

				string unSupportedServices = "false";
				// Returning here skips SuccessfulLoginAction, so the update page replaces the
				// normal post-login route.
				if (ac.Properties.TryGetValue ("unsupported_service", out unSupportedServices) && unSupportedServices=="true") {
					App.Instance.LoadUpdateAppPage ();
					return;
				}

				App.Instance.SuccessfulLoginAction();
			} 
			else if(ee.IsCancelld){
				OnAuthenticationCompleted (true);
			}
		}

		private void PageFinished(object sender, UrlEventArgs e)
		{
			var url = e.Url;
			var URLParams = UrlHelper.ParseQueryString (url);
			// The key match ignores case; when no key matches, the default pair has a null Key and
			// the locale stays unchanged.
			var localeKey = URLParams.FirstOrDefault (x => x.Key.ToUpper () == "LOCALE");
			if (localeKey.Key != null) {
				App.UpdateLocale (localeKey.Value, null);
			}
		}

		private void HandlerAuthenticationFailed (object sender, AuthenticatorErrorEventArgs ee)
		{
			AlertConfig alertConfig = null;
			// Only network and request errors produce an alert; every other error code returns
			// silently.
			switch (ee.ErrorCode) {
			case AuthenticatorErrorCodes.NETWORK_ERROR:
				alertConfig = new AlertConfig {
					Title = Catalog.GetString("NoConnectionTitle"),
					Message = Catalog.GetString("NoConnectionMessage"),
					OkText = Catalog.GetString("OKButton")
				};
				break;
			case AuthenticatorErrorCodes.REQUEST_ERROR:
				alertConfig = new AlertConfig {
					Title = Catalog.GetString ("ServerNotReachableTitle"),
					Message = Catalog.GetString ("ServerNotReachableMessage"),
					OkText = Catalog.GetString("OKButton")
				};
				break;
			default:
				return;
			}

			IUserDialogServices userDialog = DependencyService.Get<IUserDialogServices> ();
			userDialog.Alert (alertConfig, ee.Context);
		}

		protected void HandleSwitchCountrySelected(object sender, System.EventArgs e) {
			App.Instance.MainPage.Navigation.PushAsync (new CountrySelectionPage ());
		}

		protected virtual void OnAuthenticationCompleted (bool isCancelled)
		{
			EventHandler handler = this.AuthenticationCompleted;
			if (handler != null)
				handler (isCancelled, EventArgs.Empty);
		}
	}
}
