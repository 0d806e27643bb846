/*
 * A DatePicker subtype that adds no behaviour beyond being a distinct type.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class CustomDatePicker : DatePicker
    {
        public CustomDatePicker()
            : base()
        {
        }
    }
}
