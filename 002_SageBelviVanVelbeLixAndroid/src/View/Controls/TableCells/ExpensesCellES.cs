/*
 * Builds the ES variant of the expense list row. The left side stacks ledger name, reference and
 * date, and the right side stacks the gross amount above an IRPF deduction value. Compared with
 * ExpensesCell, the width split is reversed, giving the left side 40 percent and the right side 60
 * percent. All bindings are fixed, with no country switch.
 */
using Xamarin.Forms;
using Vernacular;
using Sage.BelviVan.VelbeLix.Managers;

namespace Sage.BelviVan.VelbeLix.View.Controls.TableCells
{
	/// <summary>
	/// Contains the cell renderer for ExpensesCellES 
	/// </summary>	
	public class ExpensesCellES : ViewCell
	{
		/// <summary>
		/// Constructor to generated the view of a ExpensesCell in ES region
		/// </summary>
		public ExpensesCellES ()
		{
			// The width is read once at construction and used in every width request below.
			var screenWidth = App.Instance.DeviceDetails.ScreenWidth();

			#region Left Panel
			// Width 0.40 × screenWidth − 10 is shared by both labels, their stack and the left
			// panel. For a width of 360 each gets 134, so truncation starts at the same point.
			Label typeLabel = new Label 
			{ 
				HorizontalOptions = LayoutOptions.StartAndExpand, 
				XAlign = TextAlignment.Start, 
				TextColor = BrandingManager.TextDarkGrey(), 
				FontSize = Font.SystemFontOfSize(18).FontSize, 
				WidthRequest = (0.40 * screenWidth) - 10,
				HeightRequest = 22,
				LineBreakMode = LineBreakMode.TailTruncation
			};

			// This always binds through LedgerAccountUs, the same path the general cell uses for
			// CA and FR.
			typeLabel.SetBinding (Label.TextProperty, "LedgerAccountUs.DisplayName");

			Label vendorLabel = new Label 
			{ 
				HorizontalOptions = LayoutOptions.StartAndExpand, 
				FontSize = Font.SystemFontOfSize(16).FontSize,
				XAlign = TextAlignment.Start, 
				TextColor = BrandingManager.TextColorGrey(), 
                WidthRequest = (0.40 * screenWidth) - 10,
				HeightRequest = 18,
				LineBreakMode = LineBreakMode.TailTruncation
			};
			// Despite the variable name, this shows the item's Reference rather than a contact
			// name.
			vendorLabel.SetBinding(Label.TextProperty, "Reference");

			var vendor = new StackLayout 
			{                 
				HorizontalOptions = LayoutOptions.StartAndExpand, 
				VerticalOptions = LayoutOptions.CenterAndExpand, 
				Orientation = StackOrientation.Vertical, 
				Children = { typeLabel, vendorLabel },
				Spacing = 0,
				WidthRequest = (0.40 * screenWidth) - 10
			};

			Label expenseDate = new Label 
			{ 
				HorizontalOptions = LayoutOptions.StartAndExpand, 
				YAlign = TextAlignment.Start, 
				TextColor = BrandingManager.TextColorGrey(), 
				FontSize = Font.SystemFontOfSize(14).FontSize
			};
			expenseDate.SetBinding(Label.TextProperty, "FormattedExpensesDate");
			
			StackLayout leftPanel = new StackLayout 
			{ 
				HorizontalOptions = LayoutOptions.StartAndExpand, 
				VerticalOptions = LayoutOptions.CenterAndExpand, 
				Orientation = StackOrientation.Vertical, 
				Children = { vendor, expenseDate },
				Spacing = 5,
				WidthRequest = (0.40 * screenWidth) - 10,
				Padding = new Thickness(10, 5, 2, 2)
			};
			#endregion
			
			#region Right Panel
			// At 25 units this is the largest text in the row. A 30 unit height keeps it on one
			// line, with tail truncation.
			Label grossAmountLabel = new Label 
			{ 
				HorizontalOptions = LayoutOptions.EndAndExpand, 
				XAlign = TextAlignment.End,
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize = Font.SystemFontOfSize(25).FontSize,
                HeightRequest = 30,
				LineBreakMode = LineBreakMode.TailTruncation
			};

			grossAmountLabel.SetBinding (Label.TextProperty, "CurrencyGrossAmount");

			Label irpfLabel = new Label 
			{ 
				HorizontalOptions = LayoutOptions.EndAndExpand, 
				XAlign = TextAlignment.End,
				TextColor = BrandingManager.TextColorGrey(),
				FontSize = Font.SystemFontOfSize(14).FontSize,
                HeightRequest = 20,
				LineBreakMode = LineBreakMode.TailTruncation
			};

			// The IRPF label sits directly under the amount, right-aligned and smaller, with
			// Spacing 0 between them.
			irpfLabel.SetBinding(Label.TextProperty, "IrpfDeductionValue");

			// Width 0.6 × screenWidth − 20 gives 196 for a width of 360. With the left 134, that
			// leaves 30 units over. It is centred vertically, whereas the general cell aligns its
			// right panel to the end.
			StackLayout rightPanel = new StackLayout 
			{
				HorizontalOptions = LayoutOptions.EndAndExpand, 
				VerticalOptions = LayoutOptions.Center, 
				Orientation = StackOrientation.Vertical, 
				Children = { grossAmountLabel, irpfLabel },
				Padding = new Thickness(2, 10, 15, 10),
				WidthRequest = (0.6 * screenWidth) - 20,
				Spacing = 0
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
