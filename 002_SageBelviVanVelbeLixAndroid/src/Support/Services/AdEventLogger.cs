/*
 * Sends analytics calls to every IAdLogger in a shared list. InitWithLoggers replaces the list,
 * keeps it when given a null array, and then starts tracking on every logger in it. LogAdEvent
 * passes each logger to the event's PerformLog, and AppActivate and AppDeactivate forward app
 * lifecycle calls to each logger.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.Support.Services.Analytics;

namespace Sage.BelviVan.VelbeLix.Support.Services 
{
    public static class AdEventLogger
    {
		public static List<IAdLogger> AdLoggers = new List<IAdLogger>();
		   
		private static void PerformAnalytics(System.Action<IAdLogger> action)
		{
			AdLoggers.ForEach(logger => action?.Invoke(logger));
		}

		public static void InitWithLoggers(params IAdLogger[] loggers)
		{
			if (loggers != null)
				AdLoggers = loggers.ToList();
			PerformAnalytics(logger => logger.StartTracking());  
		}

		public static void LogAdEvent(IAdEvent adEvent)
		{  
			PerformAnalytics(adEvent.PerformLog);
		}

		public static void AppActivate()
		{
            PerformAnalytics(logger => logger.AppActivate());
		}

		public static void AppDeactivate()
		{
            PerformAnalytics(logger => logger.AppDeactivate());
		}
    }
}
