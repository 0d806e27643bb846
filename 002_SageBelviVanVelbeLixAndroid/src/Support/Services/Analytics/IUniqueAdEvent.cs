namespace Sage.BelviVan.VelbeLix.Support.Services.Analytics
{
    /// <summary>
    /// A unique event log should only be logged to the server as a new record once
    /// </summary>
    public interface IUniqueAdEvent : IAdEvent
    {

        /// <summary>
        /// The update will take place of the additive log if it has already been sent
        /// to the server as a new event
        /// 
        /// Called if a new designation is required
        /// </summary>
        void UpdateAppLog(IAdLogger logger);


        /// <summary>
        /// Test if this type of unique log has already been performed this 
        /// app session
        /// </summary>
        /// <returns>Whether the log has already been performed this app session</returns>
        bool EventHasBeenLogged(IAdLogger logger);
    }
}
