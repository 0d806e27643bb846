/*
 * Adds padding to each view-cell row built by the base renderer. It also gives the parent list
 * view a 1-pixel divider made from an unstyled ShapeDrawable.
 */
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Graphics;
using Android.OS;
using Android.Text;

namespace MobileCRMAndroid
{
	public class ListTextCellRenderer: ViewCellRenderer
	{
		#region implemented abstract members of ViewCellRenderer


		protected override View GetCellCore (Xamarin.Forms.Cell item, View convertView, ViewGroup parent, Android.Content.Context context)
		{		
			View view = base.GetCellCore (item, convertView, parent, context);

			// SetPadding takes left, top, right and bottom in pixels, so this gives 20 on the left
			// and 10 above and below.
			view.SetPadding (20, 10, 0, 10);

			var sd = new ShapeDrawable();
			sd.SetIntrinsicHeight(1);

			if (parent is ListView) {
				((ListView)parent).Divider = sd;
				((ListView)parent).DividerHeight = 1;

			}

			return view;

		}

		#endregion
	}
}
