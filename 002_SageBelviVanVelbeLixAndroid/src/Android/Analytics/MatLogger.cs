/*
 * Forwards ad events to the MobileAppTracker library through IAdLogger, using one instance created
 * eagerly. StartTracking sets up the tracker with the configured advertiser id and conversion key.
 * It then runs GetIdThread followed by MeasureSession on a thread-pool task, so the calling thread
 * is not held. Events are sent by name only.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Sage.BelviVan.VelbeLix.Support.Services.Analytics;
using MobileAppTracking;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Xamarin.Facebook;

namespace Sage.BelviVan.VelbeLix.Android.Analytics
{
  public partial class MatLogger : IAdLogger
  {
    public static readonly MatLogger Instance = new MatLogger();

    private MatLogger() { }

    public void StartTracking()
    {
      string advertiserId = App.Instance.GlobalSettings.MatAdvertiserId; 
      string conversionKey = App.Instance.GlobalSettings.MatConversionKey;  

      // Init MAT tracker.
      MobileAppTracker.Init(
        Xamarin.Forms.Forms.Context, 
        advertiserId, 
        conversionKey
      );

      // For S2S, go async.
      Task.Run(() => {

        // Get the advertising id from thread.
        GetIdThread();

        // Track this session.
        MobileAppTracker.Instance.MeasureSession();

      });
    }

    public void AppActivate()
    {
      // Each activation is recorded as an ordinary action named "App Activate".
      LogAdEvent(new Support.Services.Analytics.AdEvents.GenericEvent("App Activate"));
    }

    public void AppDeactivate()
    {

    }

    public void LogAdEvent(IAdEvent adEvent)
    {
      // Tracker errors are logged rather than thrown, so a failed event never reaches the caller.
      try {
        MobileAppTracker.Instance.MeasureAction(adEvent.Name);
      } catch (Exception e) {
        Logger.LogError(e, string.Empty);
      }
    }

    public void LogAdEvent(IAdEvent adEvent, Dictionary<string, string> parameters)
    {
      // Note: Parameters are ignored at this level.
      LogAdEvent(adEvent);
		}


  }
}
