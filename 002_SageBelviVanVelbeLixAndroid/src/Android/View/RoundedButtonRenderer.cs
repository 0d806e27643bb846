/*
 * Centres a RoundedButton's text when the button is first attached. It also re-assigns the
 * button's text whenever a child's drawable state changes.
 */
using Android.Views;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Sage.BelviVan.VelbeLix.View.Controls.RoundedButton), typeof(Sage.BelviVan.VelbeLix.Android.View.RoundedButtonRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
    /// <summary>
    /// Renders a button with its text centred.
    /// </summary>
    public class RoundedButtonRenderer : ButtonRenderer
    {
        public RoundedButtonRenderer()
            : base()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            // OldElement is null only on first attachment, so gravity is set once per native
            // button.
            if (e.OldElement == null)
            {
                var button = Control;
                button.Gravity = GravityFlags.Center;
            }
        }

        public override void ChildDrawableStateChanged(global::Android.Views.View child)
        {
            base.ChildDrawableStateChanged(child);
            // Assigning the text to itself makes the native button take it again after a state
            // change; the value stays the same.
            Control.Text = Control.Text;
        }
    }
}
