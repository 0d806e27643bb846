using Android.Content;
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

#pragma warning disable 0618

[assembly: ExportRenderer(typeof(Sage.BelviVan.VelbeLix.Controls.CustomPicker), typeof(Sage.BelviVan.VelbeLix.Android.View.CustomPickerRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
    /// <summary>
    /// This class is used to customize the the Picker Control in Android.
    /// </summary>
    public class CustomPickerRenderer : PickerRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPickerRenderer"/> class.
        /// </summary>
        public CustomPickerRenderer()
            : base()
        {

        }

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // Inside this namespace, Android.Resource resolves to the app's generated resource
                // class, so EditTextBg is an app drawable, not a platform one.
                Control.SetBackgroundResource(Android.Resource.Drawable.EditTextBg);
                // Grey hint and text match CustomDatePickerRenderer.
                Control.SetHintTextColor(global::Android.Graphics.Color.Gray);
                Control.SetTextColor(global::Android.Graphics.Color.Gray);
                // Right-aligned, like AlignEntry.
                Control.Gravity = GravityFlags.Right;
            }
        }
    }
}

#pragma warning restore 0618
