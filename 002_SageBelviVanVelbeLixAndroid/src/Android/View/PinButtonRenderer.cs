/*
 * Runs on every property change of a PinButton. It looks up a drawable in the app package named by
 * the button's Background string and makes it the native button's background.
 */
using System.ComponentModel;
using Sage.BelviVan.VelbeLix.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(PinButton), typeof(Sage.BelviVan.VelbeLix.Android.View.PinButtonRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
    /// <summary>
    /// Renders the PIN button with the drawable named by its background.
    /// </summary>
    public class PinButtonRenderer : ButtonRenderer
    {
        public PinButtonRenderer()
            : base()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Control == null || Element == null)
                return;

            PinButton pinButton = (PinButton)Element;
            string background = pinButton.Background;
            // GetIdentifier returns 0 when no drawable of that name exists, and
            // SetBackgroundResource(0) then removes the background.
            Control.SetBackgroundResource(Resources.GetIdentifier(background, "drawable", Control.Context.ApplicationContext.PackageName));
        }
    }
}
