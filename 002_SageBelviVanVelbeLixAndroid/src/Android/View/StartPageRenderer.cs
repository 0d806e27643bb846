using Android.Views;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.View;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Sage.BelviVan.VelbeLix.View.Login.StartPage), typeof(Sage.BelviVan.VelbeLix.Android.View.StartPageRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
    /// <summary>
    /// Class is used to render the StartPage. 
    /// </summary>
    public class StartPageRenderer : PageRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Sage.BelviVan.VelbeLix.Android.View.StartPageRenderer"/> StartPageRenderer class.
        /// </summary>
        public StartPageRenderer() : base()
        {
        }

        /// <summary>
        /// Called when a key down event has occurred.
        /// </summary>
        /// <param name="keyCode">Key code.</param>
        /// <param name="e">Event.</param>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back returns false, so the key is not consumed here. Every other key returns true
            // and is consumed without base handling.
            if (keyCode == Keycode.Back)
            {
                return false;
            }
            return true;
        }
    }



}
