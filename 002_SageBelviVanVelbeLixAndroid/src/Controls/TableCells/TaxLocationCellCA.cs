/*
 * Builds a list cell that shows one bound item's Name in dark grey on a white horizontal row, with
 * font size and padding chosen per platform through Device.OnPlatform in iOS, Android, Windows
 * Phone order.
 */
using Xamarin.Forms;
using Vernacular;
using Sage.BelviVan.VelbeLix.Managers;

namespace Sage.BelviVan.VelbeLix.Controls.TableCells
{
    public class TaxLocationCellCA : ViewCell
    {
        //Showing wrong label on Taxation screen
        public TaxLocationCellCA()
        {
			// Font size is 18 on iOS, 16 on Android and 14 on Windows Phone.
			var taxLocationName = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				XAlign = TextAlignment.Start,
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize = Device.OnPlatform(Font.SystemFontOfSize(18).FontSize, Font.SystemFontOfSize(16).FontSize,
					Font.SystemFontOfSize(14).FontSize),
			};
            taxLocationName.SetBinding (Label.TextProperty, "Name");
            
			var taxProfileName = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = BrandingManager.PlaceHolderGrey(),
				FontSize = Device.OnPlatform(Font.SystemFontOfSize(14).FontSize, Font.SystemFontOfSize(14).FontSize,
					Font.SystemFontOfSize(14).FontSize),
			};
			taxProfileName.SetBinding(Label.TextProperty, "TaxCodeName");

			var taxProfileCell = new StackLayout
			{
			    HorizontalOptions = LayoutOptions.StartAndExpand,
			    VerticalOptions = LayoutOptions.CenterAndExpand,
			    Orientation = StackOrientation.Vertical,
			    Children = {taxLocationName},
			    Spacing = 0,
			};

            // Left padding is 15 on every platform; top and bottom are 0 on iOS and 15 elsewhere,
            // and right is 15 on iOS, 5 on Android and 24 on Windows Phone.
            var cell = new StackLayout //Changed to stack layout to allow colour change on tap
            {
                Orientation =  StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Children = { taxProfileCell},
                Padding = new Thickness (15, Device.OnPlatform<double>(0,15,15), Device.OnPlatform<double>(15,5,24), Device.OnPlatform<double>(0,15,15)),
                Spacing = 0,
            };

			this.View = cell;
        }
    }
}
