/*
 * A rounded row that shows TextValue in TextColor beside a disclosure image and raises
 * TouchOccured when tapped. The properties are copied into new child views only when Build runs,
 * so set them before calling it. Each call to Build adds another label, image and tap recognizer.
 */
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.TableCells;

namespace Sage.BelviVan.VelbeLix.View.Controls
{
	public class TouchableCell : RoundedLayout
	{
		
		#region Delegates
		
		public delegate void TouchHandler ();
		
		#endregion
		
		#region Events
		
		public event TouchHandler TouchOccured;
		
		#endregion

		#region Constructor
		public TouchableCell ()
		{
		}
		#endregion

		#region Properties

		public string TextValue { get; set; }
			
		public Color TextColor { get; set;}
			
		public string DisclosureIconSource { get; set; }
		
		#endregion		
		
		public void Build ()
		{
			//Textual Components
			var textLbl = new Label {
				Text = TextValue,
				FontSize = Font.SystemFontOfSize (18).FontSize,
				TextColor =TextColor,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center
			};
			
			//Image Components
			var disclosureImage = new Image{ 
				Source = DisclosureIconSource, 
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center
			};

			//Assemble Gesture Recognizer
			var tapGestureRecognizer = new TapGestureRecognizer ();
			// The handler invokes TouchOccured with no null check, so subscribe to it before the
			// row can be tapped.
			tapGestureRecognizer.Tapped += (s, e) =>
				{ TouchOccured (); };
			GestureRecognizers.Add (tapGestureRecognizer);
			
			
			// Orientation, Children and the other layout members set here are inherited from
			// RoundedLayout.
			Orientation = StackOrientation.Horizontal;
			HeightRequest = 60;
			Padding = new Thickness(10, 0, 10, 0);				
			Children.Add(textLbl);
			Children.Add(disclosureImage);
			HorizontalOptions = LayoutOptions.CenterAndExpand;								
		}
		
	}
}
