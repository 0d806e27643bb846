/*
 * Two StackLayout subtypes that add no behaviour of their own beyond being separate, distinct
 * types.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class RoundedLayout : StackLayout
    {
        public RoundedLayout()
            :base()
        {
        }
    }

    public class GreenRoundedStLayout : StackLayout
    {
        public GreenRoundedStLayout()
            : base()
        {
        }
    }
}
