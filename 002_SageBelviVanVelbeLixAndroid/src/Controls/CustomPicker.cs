/*
 * A Picker subtype that adds no behaviour beyond being a distinct type.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class CustomPicker : Picker
    {
        public CustomPicker()
            : base()
        {
           
        }
    }
}
