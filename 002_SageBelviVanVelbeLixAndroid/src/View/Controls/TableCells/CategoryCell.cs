/*
 * Builds a white horizontal list row: a tail-truncated label bound to a text property on the left,
 * and a check-mark image bound to IsSelected on the right. The public constructor binds Name, and
 * subclasses pass a different path to the protected constructor. The bound item must expose that
 * text property and IsSelected.
 */
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Managers;

namespace Sage.BelviVan.VelbeLix.View.Controls.TableCells
{
	/// <summary>
	/// Row of the expense category list (a ledger account): its name, and a tick when it is the expense's category.
	/// </summary>
	public class CategoryCell : ViewCell
	{
		public CategoryCell() : this("Name")
		{
		}

		protected CategoryCell(string textPath)
		{
			// Device.OnPlatform takes its values in iOS, Android, Windows Phone order, so the font
			// size is 18, 16 or 14.
			var nameLabel = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize = Font.SystemFontOfSize(Device.OnPlatform(18, 16, 14)).FontSize,
				LineBreakMode = LineBreakMode.TailTruncation
			};
			nameLabel.SetBinding(Label.TextProperty, textPath);

			var checkMark = new Image
			{
				Source = Device.OnPlatform(Vernacular.Catalog.GetString("Filter_CheckIcon_IOS"), Vernacular.Catalog.GetString("Filter_CheckIcon_Andr"), Vernacular.Catalog.GetString("Filter_CheckIcon_Win")),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			// The check mark is visible only while the bound item's IsSelected is true.
			checkMark.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");

			View = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Color.White,
				Children = { nameLabel, checkMark },
				Padding = new Thickness(15, Device.OnPlatform(10, 15, 15), Device.OnPlatform(15, 5, 24), Device.OnPlatform(10, 15, 15))
			};
		}
	}
}
