/*
 * Empty subclass of the Xamarin.Forms Entry that adds no members of its own.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Controls
{
    public class BorderlessEntry : Entry
    {
    }
}
