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


[assembly: ExportRenderer(typeof(Sage.BelviVan.VelbeLix.Controls.AllCapsEntry), typeof(Sage.BelviVan.VelbeLix.Android.View.AllCapsEntryRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
    /// <summary>
    /// This the Entry control which will show the 
    /// text with all the characters in caps.
    /// </summary>
    public class AllCapsEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Sage.BelviVan.VelbeLix.Android.View.AllCapsEntryRenderer"/> class.
        /// </summary>
        public AllCapsEntryRenderer()
            : base()
        {
        }

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            // The base call creates Control, so it must run before Control is configured.
            base.OnElementChanged(e);
            if (Control != null)
            {
                var theEntry = Control;
                // Replaces the base input type. Caps for every character is a keyboard hint only,
                // so lowercase text that is pasted or typed on a hardware keyboard is not changed.
                theEntry.InputType = InputTypes.ClassText | InputTypes.TextFlagCapCharacters;
            }
        }
    }
}
