/*
 * A ScrollView subtype that adds nothing, so it differs only by type.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class MyScrollView : ScrollView
    {
        public MyScrollView()
        {
        }

    }
}
