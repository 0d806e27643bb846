using MobileAppTracking;

namespace Sage.BelviVan.VelbeLix.Android.Analytics
{
  public partial class MatLogger
  {
    /// <summary>
    /// Gives the tracker the id of the device (Google Play's advertising id is not there: the Android id).
    /// </summary>
    private void GetIdThread()
    {
      // Runs on a background task from StartTracking. It reads Settings.Secure.AndroidId through
      // the Forms context's content resolver.
      var resolver = Xamarin.Forms.Forms.Context.ContentResolver;
      MobileAppTracker.Instance.SetAndroidId(global::Android.Provider.Settings.Secure.GetString(resolver, global::Android.Provider.Settings.Secure.AndroidId));
    }
  }
}
