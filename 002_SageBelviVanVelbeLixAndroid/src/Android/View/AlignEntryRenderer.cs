using Android.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Android.Views;
using Sage.BelviVan.VelbeLix.View;
using Android.App;
using Android.Graphics;
using Android.Util;
using Android.Graphics.Drawables;
using Android.Content;
using Android.OS;
using Java.Lang;
using Sage.BelviVan.VelbeLix.View.Controls;
using Android.Text;
using Java.Util;
using Android.Views.InputMethods;
using Sage.BelviVan.VelbeLix.Utility;


[assembly: ExportRenderer(typeof(AlignEntry), typeof(Sage.BelviVan.VelbeLix.Android.View.AlignEntryRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
    /// <summary>
    /// This class is used for aligning the Entry control to right.
    /// </summary>
    public class AlignEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Sage.BelviVan.VelbeLix.Android.View.AlignEntryRenderer"/> class.
        /// </summary>
        public AlignEntryRenderer()
            : base()
        {
        }

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);
            // Control is null until the native view exists, so native settings are applied only
            // when it does.
            if (Control != null)
            {
                var theEntry = Control;
                // Right gravity places the text against the right edge, as for numbers.
                theEntry.Gravity = global::Android.Views.GravityFlags.Right;

				// The export attribute ties this renderer to AlignEntry, so the cast holds.
				if(((AlignEntry)Element).IsNegativeDecimal)
				{
					// Replaces the input type set by the base. NumberFlagSigned lets a leading
					// minus be typed, and NumberFlagDecimal allows a decimal point.
					theEntry.InputType = global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal | global::Android.Text.InputTypes.NumberFlagSigned; 
				}
            }
        }
    }


}
