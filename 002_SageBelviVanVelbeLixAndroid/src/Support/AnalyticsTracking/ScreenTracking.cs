using Sage.BelviVan.VelbeLix.Support.Services;
using Sage.BelviVan.VelbeLix.Support.Services.Analytics.AdEvents;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Support.AnalyticsTracking
{
    /// <summary>
    /// Logs what the user does on a screen through the analytics loggers
    /// </summary>
    public static class ScreenTracking
    {
        /// <summary>
        /// Logs that a screen was closed without saving
        /// </summary>
        /// <param name="page">The page closed</param>
        /// <param name="screenName">The screen's tracking name</param>
        /// <param name="controlName">The tracking name of the screen's mode (e.g. new or edit)</param>
        /// <param name="additionalInfo">More about the object shown</param>
        /// <param name="eventName">The event's name</param>
        public static void TrackScreenActionClose(this Page page, string screenName, string controlName, string additionalInfo, string eventName)
        {
            // The event name gets a "_Close" suffix, so "ContactEdit" is logged as
            // "ContactEdit_Close" and stays apart from the screen's other events.
            var closeEvent = new GenericEvent(eventName + "_Close");
            closeEvent.AddParameter("screen", screenName);
            closeEvent.AddParameter("control", controlName);
            closeEvent.AddParameter("info", additionalInfo);
            AdEventLogger.LogAdEvent(closeEvent);
        }
    }
}
