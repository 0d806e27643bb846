/*
 * Builds a list row that shows the bound item's Name, keeps its Id in a hidden label, and shows a
 * platform-specific check image only while the item's IsChecked is true. All widths come from the
 * device screen width, so the text and the check image share one row.
 */
using Vernacular;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.View;
using Sage.BelviVan.VelbeLix.View.Controls;

namespace Sage.BelviVan.VelbeLix.TableCells
{
	/// <summary>
	/// Our tax rate cell
	/// </summary>
	public class TaxRateListCell : ViewCell
	{
		public TaxRateListCell()
		{				
			// Screen width sets the sizes: for a width of 400, the label asks for 0.8 * 400 - 20 =
			// 300 and both stacks ask for 310.
			var width = App.Instance.DeviceDetails.ScreenWidth();

			var id = new Label { IsVisible = false};
			id.SetBinding(Label.TextProperty, "Id");

			var val = new Label {
				HorizontalOptions = LayoutOptions.StartAndExpand,
				XAlign = TextAlignment.Start,
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize = Font.SystemFontOfSize(Device.OnPlatform(18, 18, 14)).FontSize,
				WidthRequest = (0.8 * width) - 20,
				LineBreakMode = LineBreakMode.TailTruncation

			};

			val.SetBinding(Label.TextProperty, "Name");

			var container =  new StackLayout { 
				HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Vertical,
				Children = { id, val },
				Spacing = 0,
				WidthRequest = (0.8 * width) - 10
			};

			// Device.OnPlatform takes its arguments in iOS, Android, Windows order, so each
			// platform gets its own localized image source.
			var checkIcon = Device.OnPlatform(Catalog.GetString ("Filter_CheckIcon_IOS"),  Catalog.GetString ("Filter_CheckIcon_Andr"), Catalog.GetString ("Filter_CheckIcon_Win"));

			
			var checkmark = new Xamarin.Forms.Image () {
				Source = checkIcon,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			
			checkmark.SetBinding (VisualElement.IsVisibleProperty, "IsChecked");

			// Reassigning container wraps the earlier vertical stack and the checkmark in a
			// horizontal row. The row has 8 units of vertical padding on Android and Windows and
			// none on iOS.
			container = new StackLayout { 
				HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Horizontal,
				Children = { container, checkmark },
				Spacing = 0,
				WidthRequest = (0.8 * width) - 10,
				BackgroundColor = Color.White,
				Padding = new Thickness(15, Device.OnPlatform(0, 8, 8), 15, Device.OnPlatform(0, 8, 8))			
			};


			View = container;
		}
	}
}
