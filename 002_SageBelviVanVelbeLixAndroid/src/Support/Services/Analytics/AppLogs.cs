/*
 * Records which events have been logged with which logger type, as flags under keys of the form
 * "<event name>_Logged_With_<logger type name>". A missing key counts as not logged, and LogEvent
 * only ever sets a flag to true.
 */
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.Support.Services.Analytics
{
	public class AppLogs
    {
		public AppLogs()
        {
			LoggedEvents = new Dictionary<string, bool>();
        }

        public const string AppLogsFile = "AppLogs.json";   

		public Dictionary<string, bool> LoggedEvents { get; set; }

		private string GetEventKey(IAdEvent adEvent, IAdLogger logger)
		{
			return $"{adEvent.Name}_Logged_With_{logger.GetType().Name}";
		}

		public bool EventHasBeenLogged(IAdEvent adEvent, IAdLogger logger)
		{
			string eventKey = GetEventKey(adEvent, logger);
			if (LoggedEvents.ContainsKey(eventKey))
				return LoggedEvents[eventKey];
			return false;
		}

		public void LogEvent(IAdEvent adEvent, IAdLogger logger)
		{
			string eventKey = GetEventKey(adEvent, logger);
			LoggedEvents[eventKey] = true;
		}

    }
}
