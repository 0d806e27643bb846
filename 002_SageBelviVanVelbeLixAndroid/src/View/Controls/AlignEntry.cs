/*
 * An Entry subtype that adds a settable IsNegativeDecimal flag and no other behaviour.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Controls
{
    public class AlignEntry:Entry
    {
        public AlignEntry()
        {
            
        }

        public bool IsNegativeDecimal { get; set; }
    }
}
