/*
 * Mirrors the Xamarin.Forms navigation stack in a list seeded with the initial page; push and pop
 * act through the last tracked page's Navigation, then update the list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.View;

namespace Sage.BelviVan.VelbeLix.Managers
{
    public class NavigationManager
    {
        private List<BasePage> _pages;
        private BasePage _initialPage;

        public NavigationManager(BasePage initialPage)
        {
            _pages = new List<BasePage>();
            _initialPage = initialPage;
            _pages.Add(_initialPage);
        }

        public async Task PushAsync(BasePage pageToPush)
        {
            // Gives the pushed page this manager, so every page shares one tracked list.
            pageToPush.NavManager = this;
            await _pages[_pages.Count - 1].Navigation.PushAsync(pageToPush);
            _pages.Add(pageToPush);
        }

        public async Task PopAsync()
        {
            // Takes the last entry; when only the initial page is left, that page itself is popped
            // and removed.
            var pageToPop = _pages[_pages.Count - 1];
            await pageToPop.Navigation.PopAsync();
            _pages.Remove(pageToPop);
        }

        public void BackPressed(BasePage pageToPop)
        {
            if (_pages.Count > 0)
            {
                _pages.Remove(pageToPop);
            }
        }

        public async Task Pop2Pages()
        {
            await PopAsync();
            await PopAsync();
        }
    }
}
