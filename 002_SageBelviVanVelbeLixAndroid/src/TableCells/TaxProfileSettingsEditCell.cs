/*
 * Builds a settings row for a tax profile showing its name, an optional Combined Tax caption, its
 * percentage and an overflow icon that works as the edit button. The profile Id is bound into a
 * hidden label, so the tap handler can read it from the current binding context. Tapping the icon
 * area publishes that Id as a string through MessagingCenter under the "TaxProfileId" message,
 * with this cell as the sender.
 */
using Sage.BelviVan.VelbeLix.ViewModel;
using System;
using System.Text;
using Vernacular;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Controls;

namespace Sage.BelviVan.VelbeLix.TableCells
{
    public class TaxProfileSettingsEditCell : ViewCell
    {
        public TaxProfileSettingsEditCell()
        {
            var screenWidth = App.Instance.DeviceDetails.ScreenWidth();

            // This label is never shown. Its Text holds the bound Id so the tap handler below can
            // send it.
            var taxProfileId = new Label { IsVisible = false };
            taxProfileId.SetBinding(Label.TextProperty, "Id");

            //Tax Profile Cell
            var name = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                XAlign = TextAlignment.Start,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Font.SystemFontOfSize(Device.OnPlatform<int>(18, 18, 14)).FontSize,
                WidthRequest = (0.8 * screenWidth) - 20,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            name.SetBinding(Label.TextProperty, "Name");

            //Combined Tax
            var combinedTax = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Font.SystemFontOfSize(Device.OnPlatform<int>(14, 14, 14)).FontSize,
                WidthRequest = (0.8 * screenWidth) - 20,
                Text = Catalog.GetString("TaxProfile_CombinedTax_Text", "Combined Tax")
            };
            // Only the visibility is bound, so the caption appears just for profiles whose
            // IsCombinedTax is true.
            combinedTax.SetBinding(Label.IsVisibleProperty, "IsCombinedTax");

            //Tax Profile Type
            var tprofile = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                XAlign = TextAlignment.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Font.SystemFontOfSize(Device.OnPlatform<int>(14, 14, 14)).FontSize,
                WidthRequest = (0.3 * screenWidth) - 10,
            };
            tprofile.SetBinding(Label.TextProperty, "FormatToPercentage");

            // Stacks the hidden Id, the name and the caption vertically with no spacing, so a row
            // without the caption shows only the name. Its width is 0.8 * width - 10, for example
            // 278 on a 360-unit screen.
            var textStacklayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { taxProfileId, name, combinedTax },
                Spacing = 0,
                WidthRequest=(0.8 * screenWidth) - 10
            };

            // Windows gets a null source, so no overflow icon is drawn there.
            var overFlowIconText = Device.OnPlatform<string>(
                    Catalog.GetString("AllInvoiceIcon_IOS"),
                    Catalog.GetString("SalesInvoiceCreateEdit_OverFlowIcon"),
                    null);

            var overFlowIcon = new Xamarin.Forms.Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source=overFlowIconText,
                VerticalOptions = LayoutOptions.Center,
            };

            var imageStacklayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children = { overFlowIcon },
                Padding = new Thickness(0, 10, 0, 10)
            };

            var taxProfileEditActionHandler=new TapGestureRecognizer();
            taxProfileEditActionHandler.Tapped += (sender, e) =>
            {
                // taxProfileId.Text is read when the tap happens, so it gives the Id of whatever
                // profile the cell is bound to at that moment.
                MessagingCenter.Send<TaxProfileSettingsEditCell, string>(this, "TaxProfileId", taxProfileId.Text);
            };
            // The recognizer sits on the surrounding stack rather than on the image, so the
            // stack's 10-unit vertical padding is part of the tap target.
            imageStacklayout.GestureRecognizers.Add(taxProfileEditActionHandler);

            // Horizontal padding is 15 on both sides, with no vertical padding and no spacing
            // between the three parts.
            StackLayout bottomStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Children = { textStacklayout, tprofile, imageStacklayout },
                Padding = new Thickness(15, 0, 15, 0),
                Spacing=0
            };

            // We return the bottom layout stack
            View = bottomStackLayout;
        }
    }
}
