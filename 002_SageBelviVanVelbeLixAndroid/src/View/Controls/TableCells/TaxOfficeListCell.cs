/*
 * Builds a list row that shows the bound DisplayName on a white background. For DE only, a check
 * mark is added at the end of the same horizontal stack and is visible only while the item's
 * IsSelected is true. In other countries the row holds just the label.
 */
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.View.Controls.TableCells
{
    public class TaxOfficeListCell:ViewCell
	{
		public TaxOfficeListCell()
		{
            // The font size is 18 on iOS, 16 on Android and 14 on Windows Phone.
            var leftLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                XAlign = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Font.SystemFontOfSize(Device.OnPlatform(18, 16, 14)).FontSize,
            };

            leftLabel.SetBinding(Label.TextProperty, "DisplayName");

            var labelLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    leftLabel
                },
                Spacing = 0
            };

            // The left padding is 15 everywhere. Top and bottom padding is 0 on iOS and 15
            // elsewhere. Right padding is 15 on iOS, 5 on Android and 24 on Windows Phone.
            var lowerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Children = {
                    labelLayout
                },
                Padding = new Thickness(15, Device.OnPlatform(0, 15, 15), Device.OnPlatform(15, 5, 24), Device.OnPlatform(0, 15, 15)),
                Spacing = 0
            };


            // This stays empty outside DE, where no check mark is created.
            var tickIcon = string.Empty;

            // The country is read once at construction, so whether the check mark exists is fixed
            // for the life of the cell.
            if (App.Country == CountryEnum.DE)
            {
                tickIcon = Device.OnPlatform(Vernacular.Catalog.GetString("Filter_CheckIcon_IOS"), Vernacular.Catalog.GetString("Filter_CheckIcon_Andr"), Vernacular.Catalog.GetString("Filter_CheckIcon_Win"));

                var checkMark = new Image
                {
                    Source = tickIcon,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                // The check mark's visibility follows the item's IsSelected property.
                checkMark.SetBinding(StackLayout.IsVisibleProperty, "IsSelected");

                // EndAndExpand pushes the icon to the right edge of the row, and the vertical
                // padding of 10 gives it room above and below.
                var imageLayout1 = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Children = 
				    {
					    checkMark
				    },
                    Padding = new Thickness(0, 10, 0, 10)
                };
                lowerLayout.Children.Add(imageLayout1);
            }



            View = lowerLayout;
		}
	}
}
