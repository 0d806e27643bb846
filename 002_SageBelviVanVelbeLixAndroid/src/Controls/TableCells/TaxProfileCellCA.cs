/*
 * Builds an editable tax profile row with the location name and tax code name stacked on the left
 * and an overflow icon on the right. Tapping the icon area publishes the row's Id through
 * MessagingCenter. The tap handler reads the Id from a hidden label that is bound to Id, so the
 * value sent comes from the item the cell is bound to when it is tapped. Column widths are
 * fractions of the screen width, read once when the cell is built.
 */
using Xamarin.Forms;
using Vernacular;
using Sage.BelviVan.VelbeLix.Managers;

namespace Sage.BelviVan.VelbeLix.Controls.TableCells
{
    public class TaxProfileCellCA : ViewCell
    {
        //Showing wrong label on Taxation screen
        public TaxProfileCellCA()
        {
            // With a 400-unit screen, both labels request 0.8 × 400 − 20 = 300 and their column
            // requests 310.
            var width = App.Instance.DeviceDetails.ScreenWidth(); //Fix orientation issue

            // This label is invisible, so it takes no space in the column; it only holds the bound
            // Id for the tap handler.
            var taxProfileId = new Label
            {
                IsVisible = false,
            };
            taxProfileId.SetBinding(Label.TextProperty, "Id");

            var taxProfileName = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                XAlign = TextAlignment.Start,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize =
                    Device.OnPlatform(Font.SystemFontOfSize(18).FontSize, Font.SystemFontOfSize(18).FontSize,
                        Font.SystemFontOfSize(14).FontSize),
                WidthRequest = (0.8 * width) - 20, //fix overlfow  Was 200 //Fixed width
                LineBreakMode = LineBreakMode.TailTruncation
            };
			// Long location names are cut with an ellipsis at the end rather than wrapping,
			// because the width is fixed.
			taxProfileName.SetBinding(Label.TextProperty, "TaxLocation.Name");

			var taxProfileType = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize =
					Device.OnPlatform(Font.SystemFontOfSize(14).FontSize, Font.SystemFontOfSize(14).FontSize,
						Font.SystemFontOfSize(14).FontSize),
				WidthRequest = (0.8 * width) - 20, //fix overlfow  Was 200 //Fixed width
			};
			taxProfileType.SetBinding(Label.TextProperty, "TaxCodeName"); //UI fixes.

            var taxProfileCell = new StackLayout
                                     {
										HorizontalOptions = LayoutOptions.StartAndExpand,
										VerticalOptions = LayoutOptions.CenterAndExpand,
										Orientation = StackOrientation.Vertical,
										Children = { taxProfileId, taxProfileName, taxProfileType},
										Spacing = 0,
										WidthRequest = (0.8 * width) - 10 //reduced from 20.
									};

			//Roll back to old icons.
			var imageIcon = Device.OnPlatform<string>(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("SalesInvoiceCreateEdit_OverFlowIcon"), null);

			// The icon source comes from localized resource keys, and Windows Phone gets a null
			// source, so no icon is shown there.
			var indicatorImage = new Image
			{			
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Source = imageIcon,
				VerticalOptions = LayoutOptions.Center
			};

            var stackEditIndicator = new StackLayout
                                         {
                                             Orientation = StackOrientation.Horizontal,
                                             VerticalOptions = LayoutOptions.Center,
                                             HorizontalOptions = LayoutOptions.EndAndExpand,
                                             Children = { indicatorImage },
											 Padding = new Thickness(0, 10, 0, 10)
                                         };

            // The recognizer is attached to the padded stack rather than the image, which adds 10
            // units of tap area above and below the icon.
            var tapGesture = new TapGestureRecognizer();
            // Subscribers must use sender type TaxProfileCellCA, the message name TaxProfileId and
            // a string argument to receive the Id.
            tapGesture.Tapped += (sender, args) =>
                                 {
                                     //CommitChangesToDataStore error on hide/unhide Taxation Location
                                     MessagingCenter.Send(this, "TaxProfileId", taxProfileId.Text);
                                 };
            stackEditIndicator.GestureRecognizers.Add(tapGesture);
			var cell = new StackLayout //Changed to stack layout to allow colour change on tap
			{
                Orientation =  StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Children = { taxProfileCell, stackEditIndicator },
                Padding = new Thickness (15, 0, 15, 0),
                Spacing = 0,
            };

            this.View = cell;
        }
    }
}
