/*
 * Restyles the stock image-cell row for SlideMenuCell. The base renderer builds a LinearLayout
 * that holds an image view and a nested layout of title and detail text views. This code reaches
 * into those children by index to pad the row, fit the image into 60 by 60 pixels, make the title
 * white at the large system size and hide the detail line. It also gives the parent list a 1-pixel
 * divider painted with a colour whose alpha is 00, so the divider is transparent.
 */
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(Sage.BelviVan.VelbeLix.View.Controls.TableCells.SlideMenuCell), typeof(Sage.BelviVan.VelbeLix.Android.View.SlideMenuCellRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
	public class SlideMenuCellRenderer: ImageCellRenderer
    {
        #region implemented abstract members of ViewCellRenderer

        protected override global::Android.Views.View GetCellCore(Cell item, global::Android.Views.View convertView, ViewGroup parent, global::Android.Content.Context context)
        {
            // default IMAGECELL's view is LinearLayout and it has p - image view c - linear layout
            // In linearlayout p - text view n - text view
            var view = (LinearLayout)base.GetCellCore(item, convertView, parent, context);

            view.SetPadding(20, 30, 0, 30);
            view.DividerPadding = 50;

            var sd = new ShapeDrawable();
            sd.SetIntrinsicHeight(1);
            sd.Paint.Set(new Paint { Color = Xamarin.Forms.Color.FromHex("00FFFFFF").ToAndroid() });


            // The divider belongs to the list itself, so every row shares it, and it is set again
            // each time a cell view is produced.
            if (parent is global::Android.Widget.ListView)
            {
                ((global::Android.Widget.ListView)parent).Divider = sd;
                ((global::Android.Widget.ListView)parent).DividerHeight = 1;

            }
            var image = (ImageView)view.GetChildAt(0);
            // RESIZE IMAGESIZE
            image.SetScaleType(ImageView.ScaleType.FitCenter);
            // These are raw pixels, not dp, so the image looks larger or smaller depending on
            // screen density.
            image.LayoutParameters.Width = 60;
            image.LayoutParameters.Height = 60;


            // Index 1 is the nested text layout; index 0 of that layout is the title and index 1
            // is the detail line.
            var text = (LinearLayout)view.GetChildAt(1);
            text.SetGravity(GravityFlags.CenterVertical);

            var textTitle = (TextView)text.GetChildAt(0);
            textTitle.SetTextColor(Xamarin.Forms.Color.White.ToAndroid());
            textTitle.TextSize = Font.SystemFontOfSize(NamedSize.Large).ToScaledPixel();
            textTitle.Gravity = GravityFlags.CenterVertical;

            var textDescription = (TextView)text.GetChildAt(1);
            textDescription.Visibility = ViewStates.Gone; // REMOVE SUB TITLE

            return view;
        }

        #endregion
    }
}
