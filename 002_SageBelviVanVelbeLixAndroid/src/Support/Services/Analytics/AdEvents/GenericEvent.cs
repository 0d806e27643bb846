/*
 * A named analytics event with key-value parameters that reaches the logger on every PerformLog
 * call, with no once-only check. Adding an existing key replaces its value.
 */
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.Support.Services.Analytics.AdEvents
{
	public class GenericEvent : IAdEvent
    {
	    public string Name { get; private set; }
		private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

		public GenericEvent(string name)
		{
		    Name = name;
		}

		public void AddParameter(string key, string value)
		{
			parameters[key] = value;
		}

		public void PerformLog(IAdLogger logger)
		{
            logger.LogAdEvent(this, parameters);
		}
	}
}
