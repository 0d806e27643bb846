/*
 * Turns a ReadOnlyEntry into display-only text. The native EditText gets a transparent background
 * and right-aligned text, and it cannot take focus. Two element flags can then make the text bold
 * or set it to 16 sp. All of this runs when the element is attached, so later changes to IsBold or
 * IsFontChangeRequired are not applied.
 */
using System.ComponentModel;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Sage.BelviVan.VelbeLix.View.Controls.DataEntryControls;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;


[assembly: Xamarin.Forms.ExportRenderer(typeof(ReadOnlyEntry), typeof(Sage.BelviVan.VelbeLix.Android.View.ReadOnlyEntryRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
    /// <summary>
    /// ReadOnly entry renderer.
    /// </summary>
    public class ReadOnlyEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Android.View.ReadOnlyEntryRenderer"/> ReadOnlyEntryRenderer class.
        /// </summary>
        public ReadOnlyEntryRenderer() : base()
        {
        }

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                ((AView)Control).SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                ((EditText)Control).Gravity = global::Android.Views.GravityFlags.Right;
                ((AView)Control).Focusable = false;
                // Element is null when the renderer is being detached, which is why both checks
                // below test for null first.
                var readOnlyEntry = (ReadOnlyEntry)Element;
                if (readOnlyEntry != null && readOnlyEntry.IsBold)
                {
                    ((EditText)Control).SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
                }

                // The size is in scaled pixels, so it follows the user's font-size setting.
                if (readOnlyEntry != null && readOnlyEntry.IsFontChangeRequired)
                {
                    ((EditText)Control).SetTextSize(global::Android.Util.ComplexUnitType.Sp, 16f);
                }
            }
        }
    }
}
