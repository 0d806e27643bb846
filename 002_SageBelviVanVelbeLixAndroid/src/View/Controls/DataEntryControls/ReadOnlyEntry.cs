/*
 * Entry subclass whose only additions are two settable boolean flags, IsBold and
 * IsFontChangeRequired.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Controls.DataEntryControls
{
    public class ReadOnlyEntry : Entry
    {
        public bool IsBold { get; set; }

        public bool IsFontChangeRequired { get; set; }
    }
}
