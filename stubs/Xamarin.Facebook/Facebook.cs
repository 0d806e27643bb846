// Stand-in for the Facebook SDK (Xamarin.Facebook): the SDK set-up and the app-events logger the app's analytics logger
// calls. Ad services are not rebuilt: each call is logged to standard error.
using System;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Xamarin.Facebook
{
	public static class FacebookSdk
	{
		public static bool IsInitialized { get; private set; }

		public static void SdkInitialize (Context context)
		{
			IsInitialized = true;
			Console.Error.WriteLine ("Facebook: SdkInitialize");
		}
	}
}

namespace Xamarin.Facebook.AppEvents
{
	public class AppEventsLogger
	{
		int pending;

		AppEventsLogger ()
		{
		}

		public static AppEventsLogger NewLogger (Context context)
		{
			return new AppEventsLogger ();
		}

		public static void ActivateApp (Context context, string applicationId)
		{
			Console.Error.WriteLine ("Facebook: ActivateApp (app {0})", applicationId);
		}

		public static void DeactivateApp (Context context, string applicationId)
		{
			Console.Error.WriteLine ("Facebook: DeactivateApp (app {0})", applicationId);
		}

		public void LogEvent (string eventName)
		{
			LogEvent (eventName, null);
		}

		public void LogEvent (string eventName, Bundle parameters)
		{
			pending++;
			string details = parameters == null ? string.Empty : string.Join (", ", parameters.KeySet ().Select (k => k + "=" + parameters.Get (k)));
			Console.Error.WriteLine ("Facebook: LogEvent \"{0}\" {1}", eventName, details);
		}

		// Sends the events logged so far.
		public void Flush ()
		{
			Console.Error.WriteLine ("Facebook: Flush ({0} events)", pending);
			pending = 0;
		}
	}
}
