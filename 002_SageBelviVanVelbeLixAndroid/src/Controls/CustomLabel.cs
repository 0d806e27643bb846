/*
 * A Label subtype with no added behaviour, distinct only by type.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class CustomLabel: Label
    {
        public CustomLabel()
        {
        }
    }
}
