/*
 * Builds a two-column list row for a sales invoice. The left column stacks the contact name above
 * a nested stack holding the company name and invoice date. The right column stacks the total, a
 * thin coloured bar and a status text, all aligned to the end. Every value is bound by property
 * name to the row's binding context, so the cell stores nothing itself. The column widths are
 * fractions of the screen width read once in the constructor, giving roughly a 60/40 split.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.TableCells
{
    public class SalesInvoiceCell:ViewCell
    {
        public SalesInvoiceCell()
        {
            // Read once, so the column widths derived from it are fixed when the cell is built.
            var screenWidth = App.Instance.DeviceDetails.ScreenWidth();

            var contactLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                XAlign = TextAlignment.Start,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                TextColor = Color.FromHex("#222222"),
                HeightRequest = Device.OnPlatform(22, 25, 25),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            // Binding paths are plain strings. If a property is misspelled or missing, the label
            // stays empty and no exception is raised.
            contactLabel.SetBinding(Label.TextProperty, "FormattedContactName");


            var companyLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                XAlign = TextAlignment.Start,
                TextColor = Color.FromHex("#222222"),
                FontSize = Font.SystemFontOfSize(14).FontSize,
                HeightRequest = 18,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            companyLabel.SetBinding(Label.TextProperty, "FormattedCompanyName");

            var dueDateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                XAlign = TextAlignment.Start,
                TextColor = Color.FromHex("#777777"),
                FontSize = Font.SystemFontOfSize(14).FontSize
            };
            dueDateLabel.SetBinding(Label.TextProperty, "FormattedInvoiceDate");


            // Company and date are grouped with spacing 10, while the outer stack uses spacing 0
            // so the contact name sits directly above them.
            var labelsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    companyLabel,
                    dueDateLabel
                },
                Spacing = 10
            };


            // On a 360-wide screen this column requests 0.6*360-10 = 206, and the right column
            // requests 0.4*360-10 = 134.
            var contactHolderLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    contactLabel,
                    labelsLayout
                },
                Padding = new Thickness(10, 5, 2, 0),
                Spacing = 0,
                WidthRequest = 0.6 * screenWidth - 10
            };




            // HeadTruncation cuts the start of an overlong amount, so the end of the text stays
            // visible.
            var amountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                XAlign = TextAlignment.End,
                TextColor = Color.FromHex("#222222"),
                FontSize = Font.SystemFontOfSize(18).FontSize,
                HeightRequest = 30,
                LineBreakMode = LineBreakMode.HeadTruncation
            };

            amountLabel.SetBinding(Label.TextProperty, "CurrencyTotal");


            // A 100 by 4 BoxView drawn as a coloured bar; its colour comes from the bound Color
            // property.
            var symbolLabel = new BoxView
            {
                WidthRequest = 100,
                HeightRequest = 4,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };

            symbolLabel.SetBinding(BoxView.ColorProperty, "Color");


            var overDueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                XAlign = TextAlignment.End,
                TextColor = Color.FromHex("#777777"),
                FontSize = Font.SystemFontOfSize(14).FontSize
            };
            overDueLabel.SetBinding(Label.TextProperty, "StatusString");


            // Top padding is 5 on iOS, 10 on Android and 0 on Windows Phone. The other sides are
            // fixed.
            var invoiceLabelsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    amountLabel,
                    symbolLabel,
                    overDueLabel
                },
                Padding = new Thickness(2, Device.OnPlatform(5, 10, 0), 10, 0),
                Spacing = 3,
                WidthRequest = 0.4 * screenWidth - 10
            };


            // The horizontal stack places the two columns side by side on a white background.
            var totalView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = {
                    contactHolderLayout,
                    invoiceLabelsLayout
                },
                BackgroundColor = Color.White
            };

            View = totalView;
        }
    }
}
