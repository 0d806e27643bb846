/*
 * Builds an editable list row for a tax profile, with the name on the left and, grouped on the
 * right, the percentage text beside a platform-specific icon. Name and FormatToPercentage are
 * bound from the row's binding context. Unlike TaxProfileCell, the icon has no visibility binding,
 * so it shows on every row.
 */
using Sage.BelviVan.VelbeLix.ViewModel;
using System;
using System.Text;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.TableCells
{
    public class TaxProfileEditCell : ViewCell
    {
        public TaxProfileEditCell()
        {
            // The name label takes half the screen minus 10, for example 190 on a 400-unit screen,
            // and truncates longer names at the tail.
            var screenWidth = App.Instance.DeviceDetails.ScreenWidth();

            //Tax Profile Cell
            var name = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                XAlign = TextAlignment.Start,
                YAlign = TextAlignment.Center,
                TextColor = Color.FromHex("#222222"),
                FontSize = Font.SystemFontOfSize(Device.OnPlatform<int>(18, 14, 14)).FontSize,
                WidthRequest = (0.5 * screenWidth) - 10,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            name.SetBinding(Label.TextProperty, "Name");
                

            //Tax Type
            var tprofile = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                XAlign = TextAlignment.Start,
                YAlign = TextAlignment.Center,
                TextColor = Color.FromHex("#777777"),
                FontSize = Font.SystemFontOfSize(Device.OnPlatform<int>(18, 14, 14)).FontSize
            };
            tprofile.SetBinding(Label.TextProperty, "FormatToPercentage");


            var placeIcon = new Xamarin.Forms.Image
            {
                Source = Device.OnPlatform<string>(
                    Catalog.GetString("AllInvoiceIcon_IOS"),
                    Catalog.GetString("AllContactIcon_Andr"),
                    Catalog.GetString("AllContactIcon_Win")),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            // Putting the percentage and the icon in one end-aligned stack keeps them together at
            // the right edge, with 10 units of padding above and below.
            StackLayout imageStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children = { tprofile, placeIcon },
                Padding = new Thickness(0, 10, 0, 10)
            };

            // Top and bottom padding is 0 on iOS and Android and 15 on Windows, and the right
            // inset is 15 on iOS and 24 elsewhere. No Spacing is set, so the default gap applies
            // between the name and the right-hand group.
            StackLayout bottomStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Children = { name, imageStack},
                Padding = new Thickness(15, Device.OnPlatform(default(int), 0, 15), Device.OnPlatform(15, 24, 24), Device.OnPlatform(default(int), 0, 15))
            };

            // We return the bottom layout stack
            View = bottomStackLayout;
        }
    }
}
