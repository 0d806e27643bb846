/*
 * Empty subclass of the Xamarin.Forms Entry that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class PassCodeEntry : Entry
    {
        public PassCodeEntry()
        {
        }
    }
}
