/*
 * Builds a fixed-height group header row that shows the bound Key property in bold on a light grey
 * strip. The text colour depends on whether App.Country is DE.
 */
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.View.Controls.TableCells
{
	public class HeaderCell:ViewCell
	{
		public HeaderCell()
		{
			// The cell Height and the holder's HeightRequest use the same values (25 on iOS, 32
			// elsewhere), so the strip fills the row exactly.
			Height = Device.OnPlatform(25, 32, 32);

			var titleLabel = new Label
			{
				FontSize = Font.SystemFontOfSize(14).FontSize,
				FontAttributes = FontAttributes.Bold,
			    TextColor = App.Country != CountryEnum.DE ? BrandingManager.TextColorGrey() : BrandingManager.TextDarkGrey(),
				VerticalOptions = LayoutOptions.Center
			};

			titleLabel.SetBinding(Label.TextProperty, "Key");

			StackLayout HolderLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(Device.OnPlatform(15, 24, 24), 0, 0, 0),
				HeightRequest = Device.OnPlatform(25, 32, 32),
				BackgroundColor = Color.FromHex("#f7f7f7"),
				Orientation = StackOrientation.Horizontal,
				Children = {
					titleLabel
				}
			};
			View = HolderLayout;
		}


	}
}
