/*
 * Sends ad and app-lifecycle events to the Facebook SDK's AppEventsLogger through the IAdLogger
 * interface. A single lazily created instance starts the SDK if needed and keeps one logger bound
 * to Forms.Context, so it must first be used after Forms.Init. Each logged event is flushed
 * immediately.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Facebook.AppEvents;
using Xamarin.Facebook;
using Sage.BelviVan.VelbeLix.Support.Services.Analytics;
using System.Linq;

namespace Sage.BelviVan.VelbeLix.Android.Analytics
{
    public class FacebookLogger : IAdLogger
    {
      private static FacebookLogger _instance = null;
      private readonly AppEventsLogger _logger = null;
      private FacebookLogger()
      {
        if (!FacebookSdk.IsInitialized)
        {
          FacebookSdk.SdkInitialize(Xamarin.Forms.Forms.Context);
        }

        _logger = AppEventsLogger.NewLogger(Xamarin.Forms.Forms.Context);
      }

      public static FacebookLogger Instance
      {
        get
        {
          return _instance ?? (_instance = new FacebookLogger());
        }
      }

      public void StartTracking()
      {
        // StartTracking and AppActivate make the same ActivateApp call with the configured app id.
        AppEventsLogger.ActivateApp(Xamarin.Forms.Forms.Context, App.Instance.GlobalSettings.FacebookAppID);
      }

      public void AppActivate()
      {
        AppEventsLogger.ActivateApp(Xamarin.Forms.Forms.Context, App.Instance.GlobalSettings.FacebookAppID);
      }

      public void AppDeactivate()
      {
        AppEventsLogger.DeactivateApp(Xamarin.Forms.Forms.Context, App.Instance.GlobalSettings.FacebookAppID);
      }

      public void LogAdEvent(IAdEvent adEvent)
      {
        _logger.LogEvent(adEvent.Name);
        _logger.Flush();
      }

      public void LogAdEvent(IAdEvent adEvent, Dictionary<string, string> parameters)
      {
        var parameterBundle = new Bundle();

        // Every parameter is copied into the Bundle as a string before the event is logged.
        foreach (KeyValuePair<string, string> kvp in parameters.ToList())
          parameterBundle.PutString(kvp.Key, kvp.Value);

        _logger.LogEvent(adEvent.Name, parameterBundle);
        _logger.Flush();
      }
    }
}
