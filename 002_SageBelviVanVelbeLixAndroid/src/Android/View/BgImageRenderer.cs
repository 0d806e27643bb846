/*
 * Renders the BgImage control on Android. Once the base renderer has built the native image view,
 * the image it set is replaced with the packaged achievement_bg drawable. The other overrides only
 * pass through to the base renderer.
 */
using Android.Runtime;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Java.Lang;
using Android.Widget;

[assembly: ExportRenderer(typeof(Sage.BelviVan.VelbeLix.View.Controls.BgImage), typeof(Sage.BelviVan.VelbeLix.Android.View.BgImageRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
    class BgImageRenderer : ImageRenderer
    {
        public BgImageRenderer():base()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
           
            // The native view can still be null after the base call, so the drawable is set only
            // when there is a view to take it.
            if (Control != null )
            {
                Control.SetImageResource(Resource.Drawable.achievement_bg);
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
