namespace Sage.BelviVan.VelbeLix.Support.AnalyticsTracking.BelviVanControlNames
{
    /// <summary>
    /// Names the contact screens and their actions carry in the screen tracking
    /// </summary>
    public static class ContactControlNames
    {
        /// <summary>
        /// Each value equals its constant's name, so the tracked text matches the names used in
        /// code.
        /// </summary>
        public const string ContactCreateEdit = "ContactCreateEdit";
        public const string ContactEdit = "ContactEdit";
        public const string ContactNew = "ContactNew";
    }
}
