/*
 * Builds a white vertical list cell. A large, tail-truncated label bound to PrimaryField sits
 * above a smaller grey label bound to SecondaryField, so the bound item must expose both
 * properties.
 */
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Managers;

namespace Sage.BelviVan.VelbeLix.View.Controls.TableCells
{
	/// <summary>
	/// Cell of a contact in a list without groups: its primary field (company or name) and its secondary field
	/// </summary>
    public class ContactCell : ViewCell
    {
        public ContactCell()
        {
			var primaryLabel = new Label
			{
				FontSize = Font.SystemFontOfSize(Device.OnPlatform(18, 19, 19)).FontSize,
				TextColor = BrandingManager.TextDarkGrey(),
				LineBreakMode = LineBreakMode.TailTruncation,
			};
			primaryLabel.SetBinding(Label.TextProperty, "PrimaryField");

			var secondaryLabel = new Label
			{
				FontSize = Font.SystemFontOfSize(15).FontSize,
				TextColor = BrandingManager.TextColorGrey()
			};
			secondaryLabel.SetBinding(Label.TextProperty, "SecondaryField");

			// Device.OnPlatform takes its values in iOS, Android, Windows Phone order. iOS gets 15
			// left, 5 top and 15 right padding; the other platforms get 24 left, 0 top and 20
			// right. Bottom padding is always 0.
			View = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Children = { primaryLabel, secondaryLabel },
				BackgroundColor = Color.White,
				Padding = new Thickness(Device.OnPlatform(15, 24, 24), Device.OnPlatform(5, 0, 0), Device.OnPlatform(15, 20, 20), 0)
			};
        }
    }
}
