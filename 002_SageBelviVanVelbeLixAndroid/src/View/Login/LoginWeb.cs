/*
 * Defines a Xamarin.Forms content page whose constructor adds no content.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Login
{
    public class LoginWeb : ContentPage
    {
        public LoginWeb()
        {
        }
    }
}
