/*
 * Base for read-only pages that show one _apiObject. Layout helpers build a bold header cell with
 * title, green price and VAT note, thin grey separators (one full-width, one inset using the
 * screen width), two-column value rows and a captioned multi-line text row. OnAppearing toggles
 * the loading flag and turns a DataSyncException into a localized alert.
 */
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Managers;
using Vernacular;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;

namespace Sage.BelviVan.VelbeLix.View
{
	public class DetailPage : SingleObjectPage
	{
		/// <summary>
		/// Read once when the page is constructed, so the inset separator keeps this width if the
		/// screen later changes.
		/// </summary>
		private double screenWidth = App.Instance.DeviceDetails.ScreenWidth();

		public DetailPage (APIObject apiObject)
		{
			_apiObject = apiObject;
		}

		public DetailPage ()
		{
		}

		protected override void BuildView (StackLayout layout)
		{
			
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();			
			try {
				DisplayLoading ();
				HideLoading ();
			} catch (DataSyncException) {
				HandleDataLoadException (Catalog.GetString ("DataLoadError"));
				HideLoading ();
			}
		}

		/// <summary>
		/// The title is 27pt bold and the price is 21pt bold green. A 2-high BoxView with no colour
		/// set spaces them from the 15pt grey VAT note. Padding is 15 left, 25 top, 10 right and 23
		/// bottom.
		/// </summary>
		protected StackLayout HeaderCell (string titleText, string priceText, string vatIncludedText)
		{
			var titleLabel = new Label () { 
				WidthRequest = 295,
				HeightRequest = 29,
				Text = titleText,
				FontSize = Font.SystemFontOfSize (27).FontSize,
				FontAttributes = FontAttributes.Bold,
			};

			var priceLabel = new Label () {
				WidthRequest = 251,
				HeightRequest = 21,
				Text = priceText,
				FontSize = Font.SystemFontOfSize (21).FontSize,
				FontAttributes = FontAttributes.Bold,
				TextColor = BrandingManager.Green (),
			};

			var seperator = new BoxView () {
				WidthRequest = 320,
				HeightRequest = 2,
			};

			var vatIncludedLabel = new Label () {
				WidthRequest = 143,
				HeightRequest = 21,
				Text = vatIncludedText,
				FontSize = Font.SystemFontOfSize (15).FontSize,
				TextColor = BrandingManager.SpacerGrey (),
			};

			var cell = new StackLayout () {
				Children = {
					titleLabel,
					priceLabel,
					seperator,
					vatIncludedLabel,
				},
				Spacing = 0,
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness (15, 25, 10, 23)
			};

			return cell;
		}

		protected BoxView Seperator ()
		{
			var seperator = new BoxView ();
			seperator.Color = BrandingManager.PlaceHolderGrey ();
			seperator.HeightRequest = 1;
			return seperator;
		}

		protected StackLayout androidSeperator ()
		{
			// The bar spans the full width because it has no width request and no padding.
			var layout = new StackLayout ();
			layout.Children.Add (new BoxView () {
				Color = BrandingManager.PlaceHolderGrey (),
				HeightRequest = 1
			});
			return layout;
		}

		protected StackLayout iOSSeperator ()
		{
			// This indents the bar by 5% and draws it across the other 95%. For a 320 screen that
			// means 16 of left padding and a bar 304 wide, 320 in total.
			var layout = new StackLayout () {
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (screenWidth * 0.05, 0, 0, 0)
			};
			layout.Children.Add (new BoxView () {
				WidthRequest = screenWidth * 0.95,
				Color = BrandingManager.PlaceHolderGrey (),
				HeightRequest = 1
			});
			return layout;
		}

		//row with values on left and right
		protected StackLayout TwoValueRow (string leftValue, string rightValue)
		{
			// Both labels are 17pt and vertically centred in a 34-high row. The right label uses
			// EndAndExpand, so it takes the spare width and sits against the right padding.
			var layout = new StackLayout () {
				Orientation = StackOrientation.Horizontal,
				HeightRequest = 34,
				Padding = new Thickness (15, 0, 10, 0),
				Children = {
					new Label () { 
					    Text = leftValue,
					    FontSize = Font.SystemFontOfSize (17).FontSize,
					    YAlign = TextAlignment.Center,
					    BackgroundColor = Color.Transparent,
					    HorizontalOptions = LayoutOptions.Start,
					},
					new Label () {
						Text = rightValue,
						FontSize = Font.SystemFontOfSize (17).FontSize,
						YAlign = TextAlignment.Center,
						BackgroundColor = Color.Transparent,
						HorizontalOptions = LayoutOptions.EndAndExpand,
					},
				}
			};
			return layout;
		}

		protected StackLayout LargeTextRow (string title, string text)
		{
			var label = new Label () {
				Text = title,
				FontSize = Font.SystemFontOfSize (15).FontSize,
				TextColor = BrandingManager.Grey (),

			};

			// The text goes into an 85-high Editor, which can grow to fill the space, under a 15pt
			// grey caption.
			var editor = new Editor () { 
				HeightRequest = 85,
				Text = text,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};

			StackLayout layout = new StackLayout () {
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness (15, 10, 10, 0),
				Children = {
					label,
					editor
				},
			};
			return layout;
		}
	}
}
