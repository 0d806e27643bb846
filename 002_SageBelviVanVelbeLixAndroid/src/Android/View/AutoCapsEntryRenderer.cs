using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Sage.BelviVan.VelbeLix.View.Controls;
using Android.Text;

[assembly: ExportRenderer(typeof(Sage.BelviVan.VelbeLix.Controls.AutoCapsEntry), typeof(Sage.BelviVan.VelbeLix.Android.View.AutoCapsEntryRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
    /// <summary>
    /// This the Entry control which will accept large text and auto capitalizes each word.
    /// </summary>
    public class AutoCapsEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Sage.BelviVan.VelbeLix.Android.View.AutoCapsEntryRenderer"/> class.
        /// </summary>
        public AutoCapsEntryRenderer()
            : base()
        {
        }

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                var theEntry = Control;
                // Replaces the base input type, so no multi-line flag is set. Capitalising each
                // word is a keyboard hint and does not rewrite typed text.
                theEntry.InputType = InputTypes.ClassText | InputTypes.TextFlagCapWords;
            }
        }
    }
}
