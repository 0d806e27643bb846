/*
 * Builds a list row for an expense, with ledger, vendor and date stacked on the left and the gross
 * amount on the right. Which property the ledger label and the amount label bind to depends on
 * App.Country. That value is read when the cell is constructed, so a cell keeps the bindings
 * chosen at creation. Panel widths are fractions of the screen width read once in the constructor.
 */
using Xamarin.Forms;
using Vernacular;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.View.Controls.TableCells
{
	/// <summary>
	/// Contains the cell renderer for ExpensesCell.
	/// </summary>	
	public class ExpensesCell : ViewCell
	{
		/// <summary>
		/// Constructor to generated the view of the ExpensesCell control
		/// </summary>
		public ExpensesCell ()
		{
			// The width is read once, so the panel widths do not follow later changes such as
			// rotation.
			var screenWidth = App.Instance.DeviceDetails.ScreenWidth();

			#region Left Panel
			Label typeLabel = new Label 
			{ 
				HorizontalOptions = LayoutOptions.StartAndExpand, 
				FontSize = Font.SystemFontOfSize(16).FontSize, 
				XAlign = TextAlignment.Start, 
				TextColor = BrandingManager.TextDarkGrey(), 
				HeightRequest = 25,
				LineBreakMode = LineBreakMode.TailTruncation
			};

			// The binding path for the ledger text depends on the country. CA and FR share one
			// path, while US, GB and DE each use their own.
			string ledgerAccountField = string.Empty;
			switch (App.Country) 
			{
				case CountryEnum.CA:
				case CountryEnum.FR:
					ledgerAccountField = "LedgerAccountUs.DisplayName";
					break;
				case CountryEnum.US:
					ledgerAccountField = "USLedgerDisplayName";
					break;
                case CountryEnum.GB:
                    ledgerAccountField = "Destination.Name";
                    break;
                case CountryEnum.DE:
                    ledgerAccountField = "Reference";
                    break;
                default:
					break;
			}

			// For any country not listed, the path stays empty and no binding is set, so the label
			// stays blank.
			if (!string.IsNullOrEmpty (ledgerAccountField))
				typeLabel.SetBinding (Label.TextProperty, ledgerAccountField);

			Label vendorLabel = new Label 
			{ 
				HorizontalOptions = LayoutOptions.StartAndExpand, 
				XAlign = TextAlignment.Start, 
				TextColor = BrandingManager.TextColorGrey(), 
				FontSize = Font.SystemFontOfSize(14).FontSize,
                HeightRequest = 18,
                LineBreakMode = LineBreakMode.TailTruncation
			};
			// The dotted path binds through the item's Contact to its DisplayName.
			vendorLabel.SetBinding(Label.TextProperty, "Contact.DisplayName");

			var vendor = new StackLayout 
			{                 
				HorizontalOptions = LayoutOptions.StartAndExpand, 
				VerticalOptions = LayoutOptions.CenterAndExpand, 
				Orientation = StackOrientation.Vertical, 
				Children = { typeLabel, vendorLabel },
				Spacing = 0
			};

			Label expenseDate = new Label 
			{ 
				HorizontalOptions = LayoutOptions.StartAndExpand, 
				YAlign = TextAlignment.Start, 
				TextColor = BrandingManager.TextColorGrey(), 
				FontSize = Font.SystemFontOfSize(14).FontSize
			};
			expenseDate.SetBinding(Label.TextProperty, "FormattedExpensesDate");
			
			// Takes 60 percent of the screen minus 10. For a width of 360 that gives 0.60 × 360 −
			// 10 = 206.
			StackLayout leftPanel = new StackLayout 
			{ 
				HorizontalOptions = LayoutOptions.StartAndExpand, 
				VerticalOptions = LayoutOptions.CenterAndExpand, 
				Orientation = StackOrientation.Vertical, 
				Children = { vendor, expenseDate },
				Spacing = 10,
				WidthRequest = (0.60 * screenWidth) - 10,
				Padding = new Thickness(10, 5, 2, 2)
			};
			#endregion
			
			#region Right Panel
			Label subtotalLabel = new Label 
			{ 
				HorizontalOptions = LayoutOptions.EndAndExpand, 
				XAlign = TextAlignment.End,
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize = Font.SystemFontOfSize(18).FontSize,
                HeightRequest = 40,
				LineBreakMode = LineBreakMode.TailTruncation
			};

			// DE binds the amount to CurrencyGrossTotal, and every other country binds it to
			// CurrencyGrossAmount.
			string expenseAmountField = App.Country == CountryEnum.DE ? "CurrencyGrossTotal" : "CurrencyGrossAmount";
			subtotalLabel.SetBinding (Label.TextProperty, expenseAmountField);

			// Takes 40 percent of the screen minus 20. For a width of 360 that gives 124, so
			// together with the left panel 30 units are left to padding and spacing.
			StackLayout rightPanel = new StackLayout 
			{
				HorizontalOptions = LayoutOptions.EndAndExpand, 
				VerticalOptions = LayoutOptions.EndAndExpand, 
				Orientation = StackOrientation.Vertical, 
				Children = { subtotalLabel },
				Padding = new Thickness(2, 20, 15, 25),
				WidthRequest = (0.40 * screenWidth) - 20
			};
			#endregion
			
			View = new StackLayout 
			{                 
				Orientation = StackOrientation.Horizontal, 
				Children = { leftPanel, rightPanel },
				BackgroundColor = BrandingManager.White()
			};
		}
	}
}
