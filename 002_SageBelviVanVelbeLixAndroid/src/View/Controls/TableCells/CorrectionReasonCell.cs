/*
 * Builds a selectable list row for a correction reason, showing a bold bound Name on the left and
 * a check icon on the right. The icon is shown only while the item's IsReasonSelected is true, so
 * selection state comes entirely from the bound item. Font size and padding vary per platform
 * through Device.OnPlatform.
 */
using System.Text;
using Xamarin.Forms;
using Vernacular;
using Sage.BelviVan.VelbeLix.Managers;

namespace Sage.BelviVan.VelbeLix.View.Controls.TableCells
{
	/// <summary>
	/// Contains the cell renderer for CorrectionReason.
	/// </summary>	
	public class CorrectionReasonCell : ViewCell
	{
		/// <summary>
		/// Constructor to generated the view of a CorrectionReason control
		/// </summary>
		public CorrectionReasonCell ()
		{
			Label nameLabel = new Label 
			{ 
				HorizontalOptions = LayoutOptions.StartAndExpand,
				XAlign = TextAlignment.Start,
				TextColor = BrandingManager.Black(),
				FontSize = Font.SystemFontOfSize(Device.OnPlatform(18, 16, 14)).FontSize,
				LineBreakMode = LineBreakMode.TailTruncation,
				FontAttributes = FontAttributes.Bold,
				YAlign = TextAlignment.Center,
			};
			nameLabel.SetBinding(Label.TextProperty, "Name");

			// I icon
			string iconFontFamily = string.Empty;
			// Chooses the icon source from one of three localized catalog keys, in iOS, Android,
			// Windows order.
			iconFontFamily = Device.OnPlatform<string>(Catalog.GetString("Filter_CheckIcon_IOS"), Catalog.GetString("Filter_CheckIcon_Andr"), Catalog.GetString("Filter_CheckIcon_Win"));
			Image filterCheckIcon = new Image { Source = iconFontFamily, HorizontalOptions = LayoutOptions.EndAndExpand,VerticalOptions = LayoutOptions.Center };
			filterCheckIcon.SetBinding(VisualElement.IsVisibleProperty, "IsReasonSelected");

			// Wrapping the icon adds 10 units above and below it, which keeps the row height up
			// when the icon is hidden or small.
			var mainIconContent = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Children = { filterCheckIcon },
				Padding = new Thickness(0,10,0,10)
			};

			// Spacing is 0, so only the padding separates content from the edges. Right padding is
			// 15 on iOS, 5 on Android and 24 on Windows.
			var mainContent = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Color.White,
				Children = { nameLabel, mainIconContent },
				Padding = new Thickness(15, Device.OnPlatform(0,15,15), Device.OnPlatform(15,5, 24), Device.OnPlatform(0,15,15)),
				Spacing = 0
			};

			View = mainContent;
		}
	}
}
