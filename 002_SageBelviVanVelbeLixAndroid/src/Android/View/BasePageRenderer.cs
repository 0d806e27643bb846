using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Text;
using Sage.BelviVan.VelbeLix.View;
using Sage.BelviVan.VelbeLix.Controls;
using Java.Interop;

[assembly: ExportRenderer(typeof(BasePage), typeof(Sage.BelviVan.VelbeLix.Android.View.BasePageRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
	/// <summary>
    /// Class for rendering the base pages
    /// </summary>
    public class BasePageRenderer : PageRenderer
    {
		/// <summary>
		/// Cached in OnElementChanged; OnAttachedToWindow relies on it being set first.
		/// </summary>
		global::Android.App.ActionBar actionBar;

        /// <summary>
        /// Initializes a new instance of the <see cref="Sage.BelviVan.VelbeLix.Android.View.BasePageRenderer"/> class.
        /// </summary>
        public BasePageRenderer() : base()
        {
			
        }

       /// <summary>
        /// Raises the element changed event.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            var page = e.NewElement;
            base.OnElementChanged(e);
			// Needs the hosting activity to have an action bar. ActionBar is null when the theme
			// has none.
			actionBar = ((global::Android.App.Activity)Context).ActionBar;
			// Clears the title and subtitle left by the previous page, so every page starts blank.
			actionBar.Title = string.Empty;
			actionBar.Subtitle = null;
        }

        /// <summary>
        /// Raises the attached to window event.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

			// A transparent drawable hides the action bar icon. It is set on every attach, so it
			// applies each time the page is shown.
			actionBar.SetIcon(new global::Android.Graphics.Drawables.ColorDrawable(global::Android.Graphics.Color.Transparent));
        }

        /// <summary>
        /// Raises the detached from window event.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

        }

        
    }
}
