namespace Sage.BelviVan.VelbeLix.Support.Services.Analytics
{
    /// <summary>
    /// Each event logs itself through PerformLog, so the event, not the caller, chooses how it
    /// reaches the logger.
    /// </summary>
    public interface IAdEvent
    {
        /// <summary>
        /// Entire Name of the event as you would see it on the analytics site (ex: appOpen)
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Add a parameter with the desired key and value for that analytics parameter
        /// </summary>
        void AddParameter(string key, string value);

        /// <summary>
        /// Performs a log of this analytics event to the desired logger
        /// </summary>
        /// <param name="logger">The desired logger</param>
        void PerformLog(IAdLogger logger);
    }
}
