/*
 * Builds a two-column list row for a product or service. The left column shows the description and
 * an optional second line; the right column shows the formatted price and a second line. Each
 * label comes from its own protected factory method. App.Country decides which labels exist and
 * what they bind to: FR has no left second line, and DE shows the type on the left and leaves the
 * right second line unbound. The constructor then assembles the two columns at about half the
 * screen width each.
 */
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.View.Controls.TableCells
{
	public class ProductServiceCell:ViewCell
	{
		public ProductServiceCell()
		{
			var screenWidth = App.Instance.DeviceDetails.ScreenWidth();

			var leftTopLabel = CreateTopLeftLabel();
		    var leftBottomLabel = CreateBottomLeftLabel();
			var rightTopLabel = CreateTopRightLabel();
			var rightBottomLabel = CreateBottomRightLabel();

            // On a 360-wide screen this column requests 0.5*360-15 = 165, and the right column
            // requests 0.5*360-20 = 160.
            var firstStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = 
				{
                    leftTopLabel
				},
                WidthRequest = 0.5 * screenWidth - 15,
                Spacing = 0
            };

		    // CreateBottomLeftLabel returns null for FR, so the second line is added only when a
		    // label was made.
		    if (leftBottomLabel != null)
		        firstStackLayout.Children.Add(leftBottomLabel);

			// In DE the right column is aligned to the top, with 5 of top padding added below. In
			// other countries it is pushed toward the bottom.
			var firstHolderLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = App.Country == CountryEnum.DE ? LayoutOptions.StartAndExpand : LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Vertical,
				Children = 
				{
					rightTopLabel,
                    rightBottomLabel
				},
				WidthRequest = 0.5 * screenWidth - 20,
				Spacing = 0
			};

			// The country is checked only at construction, so a change to App.Country afterwards
			// does not affect a cell that already exists.
			if (App.Country == CountryEnum.DE)
			{
				firstHolderLayout.Padding = new Thickness(0, 5, 0, 0);
			}

			var totalStackLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = {
					firstStackLayout,
					firstHolderLayout,
				},
				Padding = new Thickness(15, 5, 10, 5),
			};

			View = totalStackLayout;
		}

        protected Label CreateTopLeftLabel()
        {
            var leftTopLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.FromHex("#222222"),
                FontSize = Font.SystemFontOfSize(18).FontSize,
                XAlign = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            leftTopLabel.SetBinding(Label.TextProperty, "Description");

            return leftTopLabel;
        }

        /// <summary>
        /// Callers must handle a null result: FR gets no bottom-left label at all.
        /// </summary>
        protected Label CreateBottomLeftLabel()
        {
            
                if (App.Country == CountryEnum.FR)
                    return null;

                var leftBottomLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    TextColor = Color.FromHex("#777777"),
                    FontSize = Font.SystemFontOfSize(14).FontSize,
                    XAlign = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.TailTruncation
                };

                // DE binds ProductServiceType here, and every other non-FR country binds
                // FormattedSaleType.
                var bindingValue = App.Country == CountryEnum.DE
                    ? "ProductServiceType"
                    : "FormattedSaleType";

                leftBottomLabel.SetBinding(Label.TextProperty, bindingValue);

                return leftBottomLabel;
        }

        protected Label CreateTopRightLabel()
        {
            var rightTopLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.FromHex("#222222"),
                FontSize = Font.SystemFontOfSize(18).FontSize,
                XAlign = TextAlignment.End,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            rightTopLabel.SetBinding(Label.TextProperty, "FormattedSalesPriceProp");

            return rightTopLabel;
        }

        protected Label CreateBottomRightLabel()
        {
            var rightBottomLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.FromHex("#777777"),
                FontSize = Font.SystemFontOfSize(14).FontSize,
                XAlign = TextAlignment.End
            };

            // In DE the label is still returned and placed in the layout but has no binding, so it
            // shows nothing; the type appears in the bottom-left label instead.
            if (App.Country !=CountryEnum.DE)
                rightBottomLabel.SetBinding(Label.TextProperty, "ProductServiceType");

            return rightBottomLabel;
        }
    }
}
