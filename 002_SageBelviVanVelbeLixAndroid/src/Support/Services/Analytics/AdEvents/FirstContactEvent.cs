/*
 * Analytics event sent once per logger under the name "First Contact Created".
 */
namespace Sage.BelviVan.VelbeLix.Support.Services.Analytics.AdEvents
{
    public class FirstContactEvent : UniqueAdEvent<FirstContactEvent>
    {
        public override string Name => "First Contact Created";
    }
}
