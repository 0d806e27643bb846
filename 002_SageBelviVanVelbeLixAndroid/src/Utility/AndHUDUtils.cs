using AndroidHUD;

namespace Sage.BelviVan.VelbeLix.Utility
{
    /// <summary>
    /// Helpers for the AndHUD progress indicator.
    /// </summary>
    public static class AndHUDUtils
    {
        /// <summary>
        /// Takes down the progress indicator shown over the app (DeviceDetails_Android.showDialog).
        /// </summary>
        public static void DismissAndHUD()
        {
            // Forms.Context is the context the indicator was shown against, so this closes that
            // same overlay.
            AndHUD.Shared.Dismiss(Xamarin.Forms.Forms.Context);
        }
    }
}
