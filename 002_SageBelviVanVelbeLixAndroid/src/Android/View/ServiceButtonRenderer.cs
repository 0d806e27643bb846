/*
 * Gives a ServiceButton rounded backgrounds that follow its Pressed value:
 * RoundedRectangleWhiteLight on attachment and when unpressed, RoundedRectangleWhite when pressed.
 * The check compares property-name strings, so any property whose name equals that of
 * ProductServiceTabButton.PressedProperty triggers the update.
 */
using Android.Content;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Android.Util;
using Sage.BelviVan.VelbeLix.View;
using Xamarin.Forms;

using Sage.BelviVan.VelbeLix.View.Controls;

using Android.Views;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Graphics;
using Android.OS;
using Sage.BelviVan.VelbeLix.Controls;


#pragma warning disable 0618
[assembly: ExportRenderer(typeof(ServiceButton), typeof(Sage.BelviVan.VelbeLix.Android.View.ServiceButtonRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
    public class ServiceButtonRenderer : ButtonRenderer
    {
        public ServiceButtonRenderer()
            : base()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.SetBackgroundResource(Resource.Drawable.RoundedRectangleWhiteLight);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Changes that arrive without a native view or element, such as during teardown, are
            // ignored.
            if (Control == null || Element == null)
                return;


            if (e.PropertyName == ProductServiceTabButton.PressedProperty.PropertyName)
            {
                ServiceButton view = (ServiceButton)Element;
                // Pressed is read from the element at each change, so the background matches the
                // current value.
                var pressed = view.Pressed;
                if (pressed)
                {
                    Control.SetBackgroundResource(Resource.Drawable.RoundedRectangleWhite);

                }
                else
                {
                    Control.SetBackgroundResource(Resource.Drawable.RoundedRectangleWhiteLight);
                }
            }

        }
    }
}
#pragma warning restore 0618
