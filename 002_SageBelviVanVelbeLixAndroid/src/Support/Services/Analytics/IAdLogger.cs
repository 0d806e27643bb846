/*
 * Analytics logger contract: start tracking, log events with or without an extra parameter
 * dictionary, and mark app activation and deactivation.
 */
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.Support.Services.Analytics
{
    public interface IAdLogger
    {
        void StartTracking();

        void LogAdEvent(IAdEvent adEvent);

        void LogAdEvent(IAdEvent adEvent, Dictionary<string, string> parameters);

        void AppActivate();

        void AppDeactivate();
    }
}
