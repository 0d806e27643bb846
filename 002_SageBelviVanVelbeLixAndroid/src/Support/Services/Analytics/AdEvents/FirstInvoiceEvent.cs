/*
 * Analytics event sent once per logger under the name "First Invoice Created".
 */
namespace Sage.BelviVan.VelbeLix.Support.Services.Analytics.AdEvents
{
    public sealed class FirstInvoiceEvent : UniqueAdEvent<FirstInvoiceEvent>
    {
        public override string Name => "First Invoice Created";
    }
}
