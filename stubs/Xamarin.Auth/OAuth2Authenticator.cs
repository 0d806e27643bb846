// Stand-in for Xamarin.Auth's web sign-in (the app's own variant of it, with a switch-country action and network
// events). A plain stand-in: GetUI opens an authenticator page (an Android activity) that asks for a user name and a
// password and posts grant_type=password&username=..&password=.. to the access-token URL it was given; the fields of
// the token reply become the Properties of the Account that Completed carries. Failures raise Error.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Widget;

namespace Xamarin.Auth
{
	public enum AuthenticatorErrorCodes
	{
		NETWORK_ERROR,
		REQUEST_ERROR,
	}

	public class AuthenticatorCompletedEventArgs : EventArgs
	{
		public AuthenticatorCompletedEventArgs (Account account, bool isCancelled = false)
		{
			Account = account;
			IsCancelld = isCancelled;
		}

		public Account Account { get; private set; }
		public bool IsAuthenticated => Account != null;
		public bool IsCancelld { get; private set; }
	}

	public class AuthenticatorErrorEventArgs : EventArgs
	{
		public AuthenticatorErrorEventArgs (string message, AuthenticatorErrorCodes errorCode, Context context)
		{
			Message = message;
			ErrorCode = errorCode;
			Context = context;
		}

		public string Message { get; private set; }
		public AuthenticatorErrorCodes ErrorCode { get; private set; }
		// The authenticator page the error happened on.
		public Context Context { get; private set; }
	}

	public class UrlEventArgs : EventArgs
	{
		public UrlEventArgs (string url)
		{
			Url = url;
		}

		public string Url { get; private set; }
	}

	public abstract class WebAuthenticator
	{
		static string httpUserName, httpPassword;
		static CookieContainer cookies = new CookieContainer ();

		// The HTTP authentication the sign-in server asks for (none when the user name is null).
		public static void SetHttpAuthInfo (string username, string password)
		{
			httpUserName = username;
			httpPassword = password;
		}

		public static void ClearCookies ()
		{
			cookies = new CookieContainer ();
		}

		protected static HttpClient CreateClient ()
		{
			var client = new HttpClient (new HttpClientHandler { CookieContainer = cookies });
			if (httpUserName != null)
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue ("Basic",
					Convert.ToBase64String (Encoding.UTF8.GetBytes (httpUserName + ":" + httpPassword)));
			return client;
		}

		public bool AllowCancel { get; set; }

		public event EventHandler<AuthenticatorCompletedEventArgs> Completed;
		public event EventHandler<AuthenticatorErrorEventArgs> Error;

		protected void OnSucceeded (Account account)
		{
			Completed?.Invoke (this, new AuthenticatorCompletedEventArgs (account));
		}

		public void OnCancelled ()
		{
			Completed?.Invoke (this, new AuthenticatorCompletedEventArgs (null, true));
		}

		protected void OnError (string message, AuthenticatorErrorCodes code, Context context)
		{
			Error?.Invoke (this, new AuthenticatorErrorEventArgs (message, code, context));
		}
	}

	public class OAuth2Authenticator : WebAuthenticator
	{
		static readonly Dictionary<string, OAuth2Authenticator> shown = new Dictionary<string, OAuth2Authenticator> ();

		readonly Uri authorizeUrl;
		readonly Uri accessTokenUrl;

		// The client, scope, redirect, country and language go to the web sign-in page of the real service; the
		// password grant of this stand-in sends none of them.
		public OAuth2Authenticator (string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl, Uri accessTokenUrl,
			string countryName, string languageCode, Func<IDictionary<string, string>, Task<string>> getUsernameAsync)
		{
			this.authorizeUrl = authorizeUrl;
			this.accessTokenUrl = accessTokenUrl;
		}

		public event EventHandler SwitchCountrySelected;
		public event EventHandler<UrlEventArgs> PageFinished;

		internal WebAuthenticatorActivity Page { get; set; }

		// The intent that opens the authenticator page.
		public Intent GetUI (Context context)
		{
			string key = Guid.NewGuid ().ToString ();
			lock (shown)
				shown [key] = this;
			return new Intent (context, typeof (WebAuthenticatorActivity)).PutExtra (WebAuthenticatorActivity.KeyExtra, key);
		}

		internal static OAuth2Authenticator Take (string key)
		{
			lock (shown) {
				OAuth2Authenticator authenticator;
				shown.Remove (key ?? string.Empty, out authenticator);
				return authenticator;
			}
		}

		// The network is back: the page is loaded again.
		public void OnNetworkRestored ()
		{
			Page?.Load ();
		}

		internal void OnPageLoaded ()
		{
			PageFinished?.Invoke (this, new UrlEventArgs (authorizeUrl.ToString ()));
		}

		internal void OnSwitchCountry ()
		{
			SwitchCountrySelected?.Invoke (this, EventArgs.Empty);
		}

		// Asks the token endpoint for a token with the user's name and password; true when signed in.
		internal bool SignIn (string username, string password, Activity page)
		{
			var form = new Dictionary<string, string> { { "grant_type", "password" }, { "username", username }, { "password", password } };
			HttpResponseMessage response;
			string body;
			try {
				using (HttpClient client = CreateClient ()) {
					response = Task.Run (() => client.PostAsync (accessTokenUrl, new FormUrlEncodedContent (form))).GetAwaiter ().GetResult ();
					body = response.Content.ReadAsStringAsync ().GetAwaiter ().GetResult ();
				}
			} catch (HttpRequestException e) {
				OnError (e.Message, AuthenticatorErrorCodes.NETWORK_ERROR, page);
				return false;
			}
			var account = new Account { Username = username };
			try {
				using (JsonDocument reply = JsonDocument.Parse (body)) {
					foreach (JsonProperty field in reply.RootElement.EnumerateObject ())
						account.Properties [field.Name] = field.Value.ValueKind == JsonValueKind.String ? field.Value.GetString () : field.Value.GetRawText ();
				}
			} catch (JsonException) {
			}
			if (!response.IsSuccessStatusCode || !account.Properties.ContainsKey ("access_token")) {
				string message;
				account.Properties.TryGetValue ("error_description", out message);
				OnError (message ?? (int)response.StatusCode + " " + response.ReasonPhrase, AuthenticatorErrorCodes.REQUEST_ERROR, page);
				return false;
			}
			OnSucceeded (account);
			return true;
		}
	}

	// The authenticator page: user name, password, Sign in, Switch country and (when allowed) Cancel; errors show on it.
	public class WebAuthenticatorActivity : Activity
	{
		internal const string KeyExtra = "Xamarin.Auth.Authenticator";

		OAuth2Authenticator authenticator;
		EditText userName, password;
		TextView status;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			authenticator = OAuth2Authenticator.Take (Intent.GetStringExtra (KeyExtra));
			if (authenticator == null) {
				Finish ();
				return;
			}
			authenticator.Page = this;
			ActionBar.Title = "Sign in";
			var layout = new LinearLayout (this) { Orientation = Orientation.Vertical };
			userName = new EditText (this) { Hint = "User name" };
			password = new EditText (this) { Hint = "Password", InputType = InputTypes.ClassText | InputTypes.TextVariationPassword };
			status = new TextView (this);
			layout.AddView (userName);
			layout.AddView (password);
			layout.AddView (status);
			AddButton (layout, "Sign in", () => {
				status.Text = string.Empty;
				if (authenticator.SignIn (userName.Text, password.Text, this))
					Finish ();
			});
			AddButton (layout, "Switch country", () => {
				authenticator.OnSwitchCountry ();
				Finish ();
			});
			if (authenticator.AllowCancel)
				AddButton (layout, "Cancel", OnBackPressed);
			SetContentView (layout);
			authenticator.Error += ShowError;
			Load ();
		}

		void AddButton (LinearLayout layout, string text, Action clicked)
		{
			var button = new Button (this) { Text = text };
			button.Click += (sender, e) => clicked ();
			layout.AddView (button);
		}

		void ShowError (object sender, AuthenticatorErrorEventArgs e)
		{
			status.Text = e.Message;
		}

		internal void Load ()
		{
			status.Text = string.Empty;
			authenticator.OnPageLoaded ();
		}

		public override void OnBackPressed ()
		{
			authenticator?.OnCancelled ();
			Finish ();
		}

		protected override void OnDestroy ()
		{
			if (authenticator != null) {
				authenticator.Error -= ShowError;
				authenticator.Page = null;
			}
			base.OnDestroy ();
		}
	}
}
