/*
 * Builds a list row for a contact, with two bound text lines on the left and an info icon on the
 * right. A hidden label holds the bound Id, so the icon's tap handler can read it later without
 * keeping the binding context. Tapping the icon broadcasts that Id through MessagingCenter under
 * the message name "ContactId". Heights, font sizes and padding are chosen per platform through
 * Device.OnPlatform, in iOS, Android, Windows order.
 */
using System.Text;
using Xamarin.Forms;
using Vernacular;
using Sage.BelviVan.VelbeLix.Managers;

namespace Sage.BelviVan.VelbeLix.View.Controls.TableCells
{
	/// <summary>
	/// Contains the cell renderer for ContactCell control
	/// </summary>	
    public class ContactCellWithGrouping : ViewCell
    {
        /// <summary>
        /// Constructor to generated the view of a ContactCell control
        /// </summary>
        public ContactCellWithGrouping()
        {
			// Kept invisible but still a child of the layout, so it gets the "Id" binding from the
			// cell's binding context and its Text can be read by the tap handler.
			Label idLabel = new Label { IsVisible = false };
			idLabel.SetBinding(Label.TextProperty, "Id");

            // Main label content
			var primaryLabel = new Label()
			{
				HeightRequest = Device.OnPlatform(20, 32, 32),
				FontSize = Font.SystemFontOfSize(Device.OnPlatform(18, 19, 19)).FontSize,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				YAlign = TextAlignment.End,
                TextColor = BrandingManager.TextDarkGrey(),
				LineBreakMode = LineBreakMode.TailTruncation,
			};
			// Single line with tail truncation, so a long primary value is cut with an ellipsis
			// rather than wrapping past the 20 or 32 unit height.
			primaryLabel.SetBinding(Label.TextProperty, "PrimaryField");

            // Secondary label content
			var secondaryLabel = new Label 
			{ 
				HeightRequest = Device.OnPlatform(18, 38, 38),
				FontSize = Font.SystemFontOfSize(15).FontSize,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				YAlign = TextAlignment.Start,
				TextColor = BrandingManager.TextColorGrey()
			};
			secondaryLabel.SetBinding(Label.TextProperty, "SecondaryField");

            // I icon
            string iconFontFamily = Device.OnPlatform<string>(Catalog.GetString("InfoIcon_IOS"), Catalog.GetString("InfoIcon_Andr"), Catalog.GetString("InfoIcon_Win"));
            // The source text is picked per platform from localized catalog keys, so changing the
            // icon means changing those catalog entries.
            Image infoIcon = new Image { Source = iconFontFamily, HorizontalOptions = LayoutOptions.End };
            // The icon and its tap target disappear when the bound item's IsIconVisible is false.
            infoIcon.SetBinding(VisualElement.IsVisibleProperty, "IsIconVisible");

            var tapGestureRecognizer = new TapGestureRecognizer ();
            // The lambda captures idLabel and reads its current Text at tap time, so a recycled
            // cell sends the Id of whatever item it is bound to now.
            tapGestureRecognizer.Tapped += (sender, e) =>
            {
                // Nothing is sent while Id is null or empty, for example before a binding context
                // is set. Subscribers must register for sender type ContactCellWithGrouping with a
                // string argument to receive it.
                if(!string.IsNullOrEmpty(idLabel.Text))
                    MessagingCenter.Send(this, "ContactId", idLabel.Text);
            };
            infoIcon.GestureRecognizers.Add(tapGestureRecognizer);

			// Main label content
			var mainContent = new StackLayout
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Vertical,
				HeightRequest = Device.OnPlatform(55, 64, 64),
				Children = { idLabel, primaryLabel, secondaryLabel }
			};

			// View definition of the cell
			View = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = { mainContent, infoIcon },
				BackgroundColor = Color.White,
				Padding = new Thickness(Device.OnPlatform(15, 24, 24), Device.OnPlatform(5, 0, 0), Device.OnPlatform(15, 20, 20), 0)
			};
        }
    }
}
