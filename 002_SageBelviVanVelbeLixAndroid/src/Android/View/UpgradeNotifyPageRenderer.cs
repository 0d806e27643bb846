/*
 * Renders UpgradeNotifyPage as a normal page but clears the action bar subtitle each time the page
 * is attached to the window.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Android.View;

[assembly: ExportRenderer(typeof(Sage.BelviVan.VelbeLix.View.UpgradeNotifyPage), typeof(UpgradeNotifyPageRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
	public class UpgradeNotifyPageRenderer:PageRenderer
	{
		public UpgradeNotifyPageRenderer ()
		{

		}

		protected override void OnAttachedToWindow ()
		{
			base.OnAttachedToWindow ();
			var context = (Context as global::Android.App.Activity);
			var actionBar = context.ActionBar;
			actionBar.Subtitle = null;
		}
	}
}
