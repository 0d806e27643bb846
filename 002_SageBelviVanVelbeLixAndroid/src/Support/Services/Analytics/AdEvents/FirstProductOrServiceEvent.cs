/*
 * Analytics event sent once per logger under the name "First Product Or Service Created".
 */
namespace Sage.BelviVan.VelbeLix.Support.Services.Analytics.AdEvents
{
    public class FirstProductOrServiceEvent : UniqueAdEvent<FirstProductOrServiceEvent>
    {
        public override string Name => "First Product Or Service Created";
    }
}
