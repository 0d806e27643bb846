// Stand-in for Xamarin.Insights (crash and usage analytics): it only writes what it is given to the log.
using System;

namespace Xamarin
{
	public static class Insights
	{
		public enum Severity
		{
			Warning,
			Error,
			Critical
		}

		public static void Initialize (string apiKey, object context, bool ensureStartupCrashReporting = true)
		{
			Console.Error.WriteLine ("[Insights] initialized");
		}

		public static void Report (Exception exception, Severity severity = Severity.Warning)
		{
			Console.Error.WriteLine ("[Insights] {0}: {1}", severity, exception);
		}
	}
}
