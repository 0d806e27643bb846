/*
 * Base for a selectable option that has a title and builds its own page.
 */
using Sage.BelviVan.VelbeLix.View;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public abstract class OptionItem
    {
        public abstract Xamarin.Forms.Page CreateNewPage();

        public abstract string Title { get; }

        public bool Selected { get; set; }

    }
}
