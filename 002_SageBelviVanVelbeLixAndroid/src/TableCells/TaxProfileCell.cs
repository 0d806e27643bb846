/*
 * Builds a read-only list row for a tax profile, with its name on the left, its percentage text on
 * the right and a place icon that shows only for the profile marked as selected. The row binds
 * Name, FormatToPercentage and IsVisible on its binding context, and TaxProfileViewModel sets
 * IsVisible to true for the matching profile. Sizes and padding vary by platform through
 * Device.OnPlatform, which takes the iOS, Android and Windows values in that order.
 */
using Sage.BelviVan.VelbeLix.ViewModel;
using System;
using System.Text;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.TableCells
{
    public class TaxProfileCell : ViewCell
    {
        public TaxProfileCell()
        {
            // Both labels are sized from this width, so on a 360-unit screen each gets 0.5 * 360 -
            // 20 = 160, which leaves room for the padding and the icon.
            var screenWidth = App.Instance.DeviceDetails.ScreenWidth();

            //Tax Profile Cell
            var name = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    XAlign = TextAlignment.Start,
                    YAlign = TextAlignment.Center,
                    TextColor = Color.FromHex("#222222"),
                    FontSize = Font.SystemFontOfSize(Device.OnPlatform<int>(18, 14, 14)).FontSize,
                    WidthRequest = (0.5 * screenWidth) - 20,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
            name.SetBinding(Label.TextProperty, "Name", BindingMode.OneWay);

            //Tax Type
            var tprofile = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    XAlign = TextAlignment.End,
                    YAlign = TextAlignment.Center,
                    TextColor = Color.FromHex("#777777"),
                    FontSize = Font.SystemFontOfSize(Device.OnPlatform<int>(18,14,14)).FontSize,
                    WidthRequest = (0.5 * screenWidth) - 20
                };
            tprofile.SetBinding(Label.TextProperty, "FormatToPercentage", BindingMode.OneWay);

            var placeIconPath = String.Empty;
            // The icon path is a catalog string chosen per platform, and the String.Empty start
            // value is always overwritten here.
            placeIconPath = Device.OnPlatform<string>(
                Catalog.GetString("PlaceIcon_IOS"),
                Catalog.GetString("PlaceIcon_Andr"),
                Catalog.GetString("PlaceIcon_Win"));

            var placeIcon=new Xamarin.Forms.Image
            {
              Source = placeIconPath,
              HorizontalOptions=LayoutOptions.EndAndExpand,
              VerticalOptions=LayoutOptions.Center
            };
            // Only visibility is bound, so the icon is hidden on every row except the one whose
            // IsVisible the view model set to true.
            placeIcon.SetBinding(Xamarin.Forms.Image.IsVisibleProperty, "IsVisible");

            StackLayout imageStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children = { placeIcon },
                Padding = new Thickness(0, 10, 0, 10)
            };

            var bottomStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Children = { name, tprofile, imageStack },
                Padding = new Thickness(15, Device.OnPlatform(default(int), 15, 15), Device.OnPlatform(15, 24, 24), Device.OnPlatform(default(int), 15, 15)),
                Spacing = 0
            };

            // We return the bottom layout stack
            View = bottomStackLayout;
        }
    }
}
