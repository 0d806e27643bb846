using Xamarin.Forms;
using Vernacular;
using Sage.BelviVan.VelbeLix.Managers;

namespace Sage.BelviVan.VelbeLix.TableCells
{
    public class TaxRateCell : ViewCell
    {
        public TaxRateCell()
        {
			//Use App screen width instead of device screen width as it can change due to USB binding
			var width = App.Instance.DeviceDetails.ScreenWidth() * 0.5;

            // The name label is half the app width less 20, e.g. 180 on a 400-wide screen, and
            // truncates beyond that.
            var taxName = new Label
			              {
				HorizontalOptions = LayoutOptions.StartAndExpand,
				XAlign = TextAlignment.Start,
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize = Font.SystemFontOfSize(14).FontSize,
				WidthRequest = width - 20, //fix overlfow
				LineBreakMode = LineBreakMode.TailTruncation
			};
            taxName.SetBinding (Label.TextProperty, "Name");
            
            var taxValue = new Label
                           {			
				HorizontalOptions = LayoutOptions.EndAndExpand,
				XAlign = TextAlignment.Start,
				TextColor = BrandingManager.TextColorGrey(),
				FontSize = Font.SystemFontOfSize(14).FontSize,
            };
            // FormatPercentage is bound rather than a raw percentage.
            taxValue.SetBinding (Label.TextProperty, "FormatPercentage"); //ends in space if null
            
			var imageIcon = string.Empty;
			// The icon names are looked up in the localisation catalog for iOS, Android and
			// Windows, in that order.
			imageIcon = Device.OnPlatform<string>(Catalog.GetString("PlaceIcon_IOS"), Catalog.GetString("PlaceIcon_Andr"), Catalog.GetString("PlaceIcon_Win")); //UI fixes.

			var indicatorImage = new Image
			                     {			
				Source = imageIcon, //UI fixes.
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			// The icon shows only while the item's IsVisible is true.
			indicatorImage.SetBinding(VisualElement.IsVisibleProperty, "IsVisible");

			var view = new StackLayout
			           {
                Orientation = StackOrientation.Horizontal,
				BackgroundColor = Color.White,
				Children = { taxName, taxValue, indicatorImage },
				Padding = new Thickness (15, 15, 24, 15),
				Spacing = 3,
				WidthRequest = width - 24 //needed for auto stack - but will mean we need to also ellipsies
			};

            this.View = view;
        }

    }
}
