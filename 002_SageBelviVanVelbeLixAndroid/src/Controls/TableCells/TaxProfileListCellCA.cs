/*
 * Builds a selectable tax profile list row with the location name and tax code name stacked on the
 * left and a check icon on the right. The check icon's visibility follows the bound item's
 * IsVisible property. Widths are fixed fractions of the screen width, taken once when the cell is
 * built, and the platform-specific icon key is resolved through Catalog.
 */
using Xamarin.Forms;
using Vernacular;
using Sage.BelviVan.VelbeLix.Managers;

namespace Sage.BelviVan.VelbeLix.Controls.TableCells
{
    public class TaxProfileListCellCA : ViewCell
    {
        public TaxProfileListCellCA()
        {		
		    // For a 360-unit screen, each label requests 0.8 × 360 − 20 = 268, and the column and
		    // the outer row each request 278.
		    var width = App.Instance.DeviceDetails.ScreenWidth(); //Fix orientation issue

		    var taxProfileName = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                XAlign = TextAlignment.Start,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize =
                    Device.OnPlatform(Font.SystemFontOfSize(18).FontSize, Font.SystemFontOfSize(18).FontSize,
                        Font.SystemFontOfSize(14).FontSize),
                WidthRequest = (0.8 * width) - 20, //fix overlfow  Was 200 //was 155
                LineBreakMode = LineBreakMode.TailTruncation
            };
			// This is a nested path, so the text follows Name on the item's TaxLocation object.
			taxProfileName.SetBinding(Label.TextProperty, "TaxLocation.Name");

			var taxProfileType = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize =
					Device.OnPlatform(Font.SystemFontOfSize(14).FontSize, Font.SystemFontOfSize(14).FontSize,
						Font.SystemFontOfSize(14).FontSize),
				WidthRequest = (0.8 * width) - 20, //fix overlfow  Was 200 //was 155
			};
			taxProfileType.SetBinding(Label.TextProperty, "TaxCodeName"); //UI fixes.

            var taxProfileCell = new StackLayout
                                     {
										HorizontalOptions = LayoutOptions.StartAndExpand,
										VerticalOptions = LayoutOptions.CenterAndExpand,
										Orientation = StackOrientation.Vertical,
										Children = { taxProfileName, taxProfileType},
										Spacing = 0,
		                                WidthRequest = (0.8 * width) - 10 //reduced from 20.
									};

			var imageIcon = Device.OnPlatform<string>(Catalog.GetString("Filter_CheckIcon_IOS"), Catalog.GetString("Filter_CheckIcon_Andr"), Catalog.GetString("Filter_CheckIcon_Win"));

			var indicatorImage = new Image
			{			
				Source = imageIcon,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			// The check mark shows only while the item's IsVisible is true; the row itself stays
			// visible either way.
			indicatorImage.SetBinding(VisualElement.IsVisibleProperty, "IsVisible");

			// Top and bottom padding are 0 on iOS and 8 on Android and Windows Phone; left and
			// right padding are 15 on every platform.
			var taxProfileCheckIndicator = new StackLayout
			{
				BackgroundColor = Color.White,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Horizontal,
				Children = { taxProfileCell, indicatorImage },
				Padding = new Thickness (15, Device.OnPlatform<double>(0,8,8), 15, Device.OnPlatform<double>(0,8,8)),
				Spacing = 0,
			    WidthRequest = (0.8 * width) - 10 //reduced from 20.
			};

            this.View = taxProfileCheckIndicator;
        }
    }
}
