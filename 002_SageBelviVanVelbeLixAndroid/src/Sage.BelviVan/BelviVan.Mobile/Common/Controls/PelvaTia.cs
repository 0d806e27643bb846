using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class PelvaTia : SearchBar
    {
        public PelvaTia()
        {
        }
    }
}
