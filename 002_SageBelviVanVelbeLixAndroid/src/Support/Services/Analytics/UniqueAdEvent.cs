/*
 * Base class for analytics events that each logger should receive only once, with one shared
 * Instance per event type. PerformLog reads the AppLogs file and skips a logger already recorded
 * for this event. Otherwise it logs the event with its parameters, then reads the file again,
 * marks the event and saves it. The flag is written only after LogAdEvent returns, so a logger
 * that throws gets the event again on the next call.
 */
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.Support.Config;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.Support.Services.Analytics
{
	public abstract class UniqueAdEvent<T> : IUniqueAdEvent where T: new()
    {
        public static readonly T Instance = new T();

        public abstract string Name { get; }

        protected Dictionary<string, string> parameters = new Dictionary<string, string>();

		protected UniqueAdEvent()
		{
		}

		public virtual void AddParameter(string key, string value)
		{
			parameters[key] = value;
		}

		public void UpdateAppLog(IAdLogger logger)
		{
			AppLogs appLogs = Logger.GetAppLogs();
			appLogs.LogEvent(this, logger);
			Logger.SaveAppLogs(appLogs);
		}

		public bool EventHasBeenLogged(IAdLogger logger)
		{
			AppLogs appLogs = Logger.GetAppLogs();
			return appLogs.EventHasBeenLogged(this, logger);
		}

		public void PerformLog(IAdLogger logger)
		{
			if (EventHasBeenLogged(logger))
                return;

			logger.LogAdEvent(this, parameters);
			UpdateAppLog(logger);
		}
		   
	}  
}
