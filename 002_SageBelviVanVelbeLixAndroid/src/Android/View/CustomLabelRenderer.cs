/*
 * Renders CustomLabel as the standard Forms label but limits the native text view to at most four
 * lines.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Android.View;
[assembly: ExportRenderer(typeof(CustomLabel), typeof(CustomLabelRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View {
	public class CustomLabelRenderer : LabelRenderer {
		public CustomLabelRenderer() : base() {

		}
		protected override void OnElementChanged (ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged (e);
			// Control can be null here, so the limit is set only once the native view exists.
			if (Control != null) {
				Control.SetMaxLines (4);
			}
		}
	}
}
