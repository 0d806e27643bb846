/*
 * Builds one horizontal row for a line item. On the left is a column with the description and a
 * "quantity @ unit price" line, plus a tax-rate name when a match is found. On the right is the
 * formatted line total.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    /// <summary>
    /// One line item of the invoice being created or edited: its description, "quantity @ unit price" and total;
    /// with the tax rates (US) also the name of the item's tax rate.
    /// </summary>
    public class LineItemView : StackLayout
    {
        public LineItemView(LineItem lineItem, IReadOnlyList<TaxRate> taxRates)
        {
            // Half of this width caps the description label, so long text is tail-truncated
            // instead of pushing the total off screen.
            var width = App.Instance.DeviceDetails.ScreenWidth();
            var description = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 0,
                Children =
                {
                    new Label { Text = lineItem.Description, WidthRequest = width * 0.5, FontSize = Font.SystemFontOfSize(18).FontSize, TextColor = BrandingManager.TextDarkGrey(), LineBreakMode = LineBreakMode.TailTruncation },
                    new Label { Text = string.Format("{0} @ {1}", lineItem.Quantity, CultureUtilities.FormatCurrencyCulture(lineItem.UnitPrice)), FontSize = Font.SystemFontOfSize(12).FontSize, TextColor = Color.Gray }
                }
            };

            // A null list, or no rate whose Id equals TaxCodeId, leaves the column at two labels.
            // With duplicate Ids the first match wins.
            var taxRate = taxRates == null ? null : taxRates.FirstOrDefault(x => x.Id == lineItem.TaxCodeId);
            if (taxRate != null)
            {
                description.Children.Add(new Label { Text = taxRate.Name, FontSize = Font.SystemFontOfSize(12).FontSize, TextColor = Color.Gray });
            }

            // Horizontal orientation puts the description column on the left and the total on the
            // right.
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Children.Add(description);
            // EndAndExpand plus End text alignment keeps the total flush right whatever the
            // description's width.
            Children.Add(new Label { Text = lineItem.FormattedTotal(), HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center, XAlign = TextAlignment.End, FontSize = Font.SystemFontOfSize(16).FontSize });
        }
    }
}
