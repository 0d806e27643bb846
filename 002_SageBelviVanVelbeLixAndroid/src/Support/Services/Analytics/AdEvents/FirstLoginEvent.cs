/*
 * Analytics event sent once per logger under the name "First Login".
 */
namespace Sage.BelviVan.VelbeLix.Support.Services.Analytics.AdEvents
{
    public class FirstLoginEvent : UniqueAdEvent<FirstLoginEvent>
    {
        public override string Name => "First Login";
    }
}
