/*
 * Renders the LoginPin page with the action bar title "Passcode". MainActivity.OnBackPressed
 * checks that title to keep Back from leaving the passcode screen. The renderer also keeps the
 * soft keyboard hidden while the page is attached.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.App;

using Android.Views;

[assembly: ExportRenderer(typeof(Sage.BelviVan.VelbeLix.View.Login.LoginPin), typeof(Sage.BelviVan.VelbeLix.Android.View.LoginPinRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
	public class LoginPinRenderer : PageRenderer
	{
		public LoginPinRenderer () :base ()
		{
		}

		protected override void OnElementChanged (ElementChangedEventArgs<Page> e)
		{
			var view = e.NewElement; // this is your formsPage
			base.OnElementChanged (e);
			var context = Context as Activity;
			var actionBar = context.ActionBar;
			actionBar.Title = "Passcode";
		}

		protected override void OnDetachedFromWindow ()
		{
			base.OnDetachedFromWindow ();
		}

		protected override void OnAttachedToWindow ()
		{
			base.OnAttachedToWindow ();

			var context = Context as Activity;
			// StateAlwaysHidden keeps the keyboard closed whenever the window gains focus.
			context.Window.SetSoftInputMode (SoftInput.StateAlwaysHidden);

		}
	}
}
