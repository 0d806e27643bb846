/*
 * Builds an editable tax-rate row. The left column shows the rate Symbol and, only for combined
 * rates, a localized Combined Rate caption; a right-aligned formatted percentage follows, then an
 * edit icon that is shown only for editable rates. Tapping the icon area publishes the row's Id
 * through MessagingCenter under TaxRateId. The tap handler reads the Id from a hidden label bound
 * to Id. Widths are split from the screen width, read once when the cell is built.
 */
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Managers;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.TableCells
{
    public class TaxRateListEditableCell :ViewCell
    {
        public TaxRateListEditableCell()
        { 

			//Use App screen width instead of device screen width as it can change due to USB binding
            var width = App.Instance.DeviceDetails.ScreenWidth(); //Fix orientation issue

			// This invisible label holds the bound Id and is read by the tap handler, so the value
			// sent matches the item the cell is bound to at tap time.
			var taxRateId = new Label
			{
				IsVisible = false,
			};
			taxRateId.SetBinding(Label.TextProperty, "Id");

            var taxName = new Label
            {			
                HorizontalOptions = LayoutOptions.StartAndExpand,
                XAlign = TextAlignment.Start,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Device.OnPlatform(Font.SystemFontOfSize(18).FontSize, Font.SystemFontOfSize(18).FontSize, Font.SystemFontOfSize(14).FontSize),
                WidthRequest = (0.8 * width) - 20, //fix overlfow  Was 200 //Fixed width //was 180
						LineBreakMode = LineBreakMode.TailTruncation
					};
            taxName.SetBinding (Label.TextProperty, "Symbol");

			// The caption text is set once here; only its visibility is bound, to IsCombinedTax.
			var combinedTaxTextField = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = BrandingManager.TextColorGrey(),
				FontSize = Device.OnPlatform(Font.SystemFontOfSize(14).FontSize, Font.SystemFontOfSize(14).FontSize, Font.SystemFontOfSize(14).FontSize),
				WidthRequest = (0.8 * width) - 20, //Fixed width
				Text = Catalog.GetString("taxRate_CombinedTax_Text", "Combined Rate"),
			};
			combinedTaxTextField.SetBinding(VisualElement.IsVisibleProperty, "IsCombinedTax");
            
            // The text is aligned to the end of a fixed 0.3-width box, so the values end at the
            // same horizontal position in every row.
            var taxValue = new Label
            {			
                HorizontalOptions = LayoutOptions.EndAndExpand,
                XAlign = TextAlignment.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Device.OnPlatform(Font.SystemFontOfSize(14).FontSize, Font.SystemFontOfSize(14).FontSize, Font.SystemFontOfSize(14).FontSize),
                WidthRequest = (0.3 * width) - 10, //Was 75
            };
            taxValue.SetBinding (Label.TextProperty, "FormatPercentage"); //cannot use percentage - Percentage - can be null
            
			var taxNameAndValue = new StackLayout
			{
			    HorizontalOptions = LayoutOptions.StartAndExpand,
			    VerticalOptions = LayoutOptions.CenterAndExpand,
			    Orientation = StackOrientation.Vertical,
			    Children = { taxRateId, taxName, combinedTaxTextField },
			    Spacing = 0,
			    WidthRequest = (0.8 * width) - 10 //reduced from 20.
			};

			//Roll back to old icons.
			var imageIcon = Device.OnPlatform<string>(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("SalesInvoiceCreateEdit_OverFlowIcon"), null);

			// The icon key differs per platform, and Windows Phone gets a null source.
			var indicatorImage = new Image
			{			
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Source = imageIcon,
				VerticalOptions = LayoutOptions.Center
			};

            //Added to stack layout to allow border to show around image
			var stackEditIndicator = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Children = { indicatorImage },
				Padding = new Thickness (0, 10, 0, 10),
                WidthRequest = (0.1 * width) // space for icon, to stop everything being bunched
			};

            var tapGesture = new TapGestureRecognizer();
            // Subscribers must use sender type TaxRateListEditableCell, the message name TaxRateId
            // and a string argument to receive the Id.
            tapGesture.Tapped += (sender, args) =>
                                 {
                                     MessagingCenter.Send(this, "TaxRateId", taxRateId.Text);
                                 };
            stackEditIndicator.GestureRecognizers.Add(tapGesture);
			// For non-editable rates only the image is hidden; the surrounding stack, with its
			// width request and tap recognizer, stays in the row.
			indicatorImage.SetBinding(VisualElement.IsVisibleProperty, "IsEditable");

			// The order of the children sets the order across the row: name column, then
			// percentage, then edit area.
			var taxNameValueEditable = new StackLayout
			{
                Orientation =  StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Children = { taxNameAndValue, taxValue, stackEditIndicator },
                Padding = new Thickness (15, 0, 15, 0),
                Spacing = 0,
            };

            this.View = taxNameValueEditable;
        }

    }
}
