/*
 * Renders CustomRadioButton as a native Android RadioButton and keeps Checked and Text in sync in
 * both directions. Native check changes are written to the element, and element property changes
 * are copied to the control.
 */
using Android.App;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Graphics.Drawables;
using Android.Graphics;
using System;
using System.ComponentModel;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Android.View;

[assembly: ExportRenderer(typeof(CustomRadioButton), typeof(CustomRadioButtonRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
	public class CustomRadioButtonRenderer : ViewRenderer<CustomRadioButton, RadioButton>
	{
		public CustomRadioButtonRenderer ()
		{

		}

		protected override void OnElementChanged (ElementChangedEventArgs<CustomRadioButton> e)
		{
			base.OnElementChanged (e);

			// Unhooks the previous element so it no longer drives this control.
			if (e.OldElement != null) {
				e.OldElement.PropertyChanged -= ElementOnPropertyChanged;
			}

			// The native button is created once and reused when the element changes.
			if (Control == null) {
				var radButton = new RadioButton (this.Context);
				radButton.CheckedChange += radButton_CheckedChange;
				SetNativeControl (radButton);
			}

			Control.Text = e.NewElement.Text;
			Control.Checked = e.NewElement.Checked;
			Element.PropertyChanged += ElementOnPropertyChanged;

		}

		private void radButton_CheckedChange (object sender, EventArgs e)
		{
			// Writing Element.Checked raises PropertyChanged, which copies the same value back
			// onto the control.
			Element.Checked = ((RadioButton)sender).Checked;
		}

		private void ElementOnPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName) {
			case "Checked":
				Control.Checked = Element.Checked;
				break;
			case "Text":
				Control.Text = (Element.Text);
				break;
			}
		}
	}
}
