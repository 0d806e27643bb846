using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Sage.BelviVan.VelbeLix.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.OS;


[assembly: ExportRenderer(typeof(RoundedLayout), typeof(Sage.BelviVan.VelbeLix.Android.View.RoundedStackLayout))]
[assembly: ExportRenderer(typeof(GreenRoundedStLayout), typeof(Sage.BelviVan.VelbeLix.Android.View.GreenRoundedStLayoutRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
	/// <summary>
    /// Class is used to render the StackLayout control to
    /// display Stack layout with round corners and 
    /// background color green.
    /// </summary>
    public class RoundedStackLayout : VisualElementRenderer<StackLayout>
    {

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);
            // Set after the base call on every element change, so each new element gets the
            // UserNameColorWithAlpha drawable.
            SetBackgroundResource(Resource.Drawable.UserNameColorWithAlpha);
        }
    }

	/// <summary>
    /// Class is used to render the StackLayout control to
    /// display Stack layout with round corners and 
    /// background color green.
    /// </summary>
    public class GreenRoundedStLayoutRenderer : VisualElementRenderer<StackLayout>
    {

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);
            // Same pattern with green_btn_circle. GreenRoundedStLayout elements use this renderer;
            // RoundedLayout elements use the one above.
            SetBackgroundResource(Resource.Drawable.green_btn_circle);
        }
    }
}
