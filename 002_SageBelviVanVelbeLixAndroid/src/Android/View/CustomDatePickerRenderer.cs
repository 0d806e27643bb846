using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Utility;

[assembly: ExportRenderer(typeof(Sage.BelviVan.VelbeLix.Controls.CustomDatePicker), typeof(Sage.BelviVan.VelbeLix.Android.View.CustomDatePickerRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
	/// <summary>
    /// This class will be used to customize the DatePicker on Android.
    /// </summary>
    public class CustomDatePickerRenderer : DatePickerRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Sage.BelviVan.VelbeLix.Android.View.CustomDatePickerRenderer"/> CustomDatePickerRenderer class.
        /// </summary>
        public CustomDatePickerRenderer() : base()
        {
        }

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
			// The base call creates Control, which the lines below use.
			base.OnElementChanged(e);
			// A transparent background removes the default field underline and leaves only the
			// grey text.
			Control.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
        	Control.SetTextColor(global::Android.Graphics.Color.Gray);
        }
    }

}
