/*
 * Renders PinImage with one of two drawables, chosen by its Selected flag. It also offers helpers
 * that load a resource bitmap downsampled towards a requested size. The first element shown gets
 * pinButtonSelected, and later property changes switch between pinButton and pinButtonSelected.
 */
using System;
using System.ComponentModel;
using Android.Content;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Java.IO;

using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Views;

using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Android.View;


[assembly: ExportRenderer(typeof(PinImage), typeof(PinImageRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{

	public class PinImageRenderer : ImageRenderer
	{
		public PinImageRenderer () : base ()
		{

		}
		protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
		{
			base.OnElementChanged(e);

			// The starting image is set only on the first attach, when there is no earlier
			// element.
			if (e.OldElement == null){
				var img = this.Control;

				img.SetImageResource(Resource.Drawable.pinButtonSelected);
				img.SetAdjustViewBounds(true);
			}
		}
		protected override void OnDetachedFromWindow ()
		{
			base.OnDetachedFromWindow ();
		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		protected override void OnElementPropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (this.Control == null || this.Element == null)
				return;
			PinImage element = (PinImage) this.Element;
			var isSelected = element.Selected;

			// Selected true shows pinButton and false shows pinButtonSelected; every property
			// change applies the image again.
			if (isSelected) {
				this.Control.SetImageResource(Resource.Drawable.pinButton);
			} else {
				this.Control.SetImageResource (Resource.Drawable.pinButtonSelected);
			}

		}

		/// <summary>
		/// Decodes twice: the first pass reads only the size, and the second decodes the bitmap
		/// using the sample size from CalculateInSampleSize, so a large resource is not loaded at
		/// full size.
		/// </summary>
		public static Bitmap DecodeSampledBitmapFromResource (Resources res, int resId, int reqWidth, int reqHeight)
		{
			// First decode with inJustDecodeBounds=true to check dimensions
			global::Android.Graphics.BitmapFactory.Options options = new global::Android.Graphics.BitmapFactory.Options {
				InJustDecodeBounds = true
			};
			// in this case we dont have to return bitmap just set its height and width to options parameter
			using (global::Android.Graphics.BitmapFactory.DecodeResource(res, resId, options)) {
			}

			// Calculate inSampleSize
			options.InSampleSize = CalculateInSampleSize (options, reqWidth, reqHeight);

			// Decode bitmap with inSampleSize set
			options.InJustDecodeBounds = false;

			return global::Android.Graphics.BitmapFactory.DecodeResource (res, resId, options);
		}

		public static int CalculateInSampleSize ( global::Android.Graphics.BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			// Raw height and width of image
			float height = options.OutHeight;
			float width = options.OutWidth;
			double inSampleSize = 1D;

			if ((height > reqHeight) || width > reqWidth) {
				// The ratio uses the smaller side. A 400×200 image asked for at 100×100 is wider
				// than tall, so 200 / 100 gives 2; a 150×120 image gives 1.2.
				inSampleSize = width > height ? height / reqHeight : width / reqWidth;
			}

			// The cast truncates, so 1.2 becomes 1. An image already within the requested size
			// keeps 1, which means no downsampling.
			return (int) inSampleSize;
		}
	}
}
