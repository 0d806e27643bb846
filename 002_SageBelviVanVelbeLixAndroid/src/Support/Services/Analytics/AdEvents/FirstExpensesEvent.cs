/*
 * Analytics event sent once per logger under the name "First Expenses Created".
 */
namespace Sage.BelviVan.VelbeLix.Support.Services.Analytics.AdEvents
{
    public class FirstExpensesEvent : UniqueAdEvent<FirstExpensesEvent>
    {
        public override string Name => "First Expenses Created";
    }
}
