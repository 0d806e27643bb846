/*
 * An Entry subtype with no members of its own beyond construction.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class AutoCapsEntry : Entry
    {
        public AutoCapsEntry()
        {
        }
    }
}
