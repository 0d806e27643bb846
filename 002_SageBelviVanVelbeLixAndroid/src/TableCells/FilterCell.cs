/*
 * Builds a list row for a filter entry: an optional bold header strip above a line holding the
 * bound name, a details image and a check-mark image. Every child binds by property name
 * (HeaderTitle, HasHeader, Name, HasDetails, IsVisible) to the row's binding context, so the cell
 * holds no data of its own. Widths come from the screen width, read once in the constructor. On
 * iOS the row height is set again each time the binding context changes.
 */
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.TableCells
{
	class FilterCell:ViewCell
	{
		public FilterCell()
		{
            // Read once here, so every width derived from it stays fixed for the life of the cell.
            double screenWidth = App.Instance.DeviceDetails.ScreenWidth();
			var HeaderLabel = new Label
			{
				TextColor = Color.Black,
				HeightRequest = 24,
				WidthRequest = 300,
				XAlign = TextAlignment.Start,
				YAlign = TextAlignment.Center,
				FontSize = Font.SystemFontOfSize(14).FontSize,
				FontAttributes = FontAttributes.Bold
			};
			HeaderLabel.SetBinding(Label.TextProperty, "HeaderTitle");

			var HeaderView = new StackLayout
			{
				BackgroundColor = BrandingManager.SectionBackGround(),
				Children = 
				{
					HeaderLabel
				},
				Padding = new Thickness(Device.OnPlatform(10, 20, 0), 5, 0, 5)
			};
			// When HasHeader is false the whole header strip is hidden and only the name line
			// remains.
			HeaderView.SetBinding(StackLayout.IsVisibleProperty, "HasHeader");

			var nameLabel = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				XAlign = TextAlignment.Start,
				YAlign = TextAlignment.Center,
				TextColor = Color.Black,
				FontSize = Font.SystemFontOfSize(Device.OnPlatform(18, 14, 14)).FontSize,
				LineBreakMode = LineBreakMode.TailTruncation
				
			};
			// Device.OnPlatform takes the iOS, Android and Windows Phone values in that order: a
			// 320-wide iOS screen gives 0.7*320-40 = 184, and a 360-wide Android screen gives
			// 0.5*360-40 = 140.
			nameLabel.WidthRequest = Device.OnPlatform(0.7 * screenWidth - 40.0, 0.5 * screenWidth - 40, 0.5 * screenWidth - 40);
			nameLabel.SetBinding(Label.TextProperty, "Name");

			var detailImage = new Image
			{
                Source = Device.OnPlatform(Vernacular.Catalog.GetString("AllInvoiceIcon_IOS"), Vernacular.Catalog.GetString("AllContactIcon_Andr"), Vernacular.Catalog.GetString("AllContactIcon_Win")),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				WidthRequest = 0.1 * screenWidth
			};

			detailImage.SetBinding(StackLayout.IsVisibleProperty, "HasDetails");

			var tickIcon = string.Empty;
			tickIcon = Device.OnPlatform(Vernacular.Catalog.GetString("Filter_CheckIcon_IOS"),Vernacular.Catalog.GetString("Filter_CheckIcon_Andr"),Vernacular.Catalog.GetString("Filter_CheckIcon_Win"));

			var checkMark = new Image
			{
				Source = tickIcon,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 30,
				HeightRequest = 25
			};
			// The check mark follows the item's IsVisible property; the cell itself stays visible
			// either way.
			checkMark.SetBinding(StackLayout.IsVisibleProperty, "IsVisible");

			StackLayout imageLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Center,
				Children = 
				{
					checkMark
				},
				Spacing = 0
			};

			StackLayout labelLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Children = 
				{
					nameLabel,
					detailImage,
					imageLayout
				},
				Spacing = 1,
                WidthRequest = 0.5 * screenWidth - 24,
			    Padding = new Thickness(15, Device.OnPlatform(5, 12, 15), Device.OnPlatform(15, 24, 24), Device.OnPlatform(0, 12, 15))
			};



			StackLayout mainView = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Center,
				Children = 
				{
					HeaderView, 
					labelLayout
				},
				BackgroundColor = Color.White
			};



			View = mainView;
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// With no context there is nothing to size from, so the height is left as it is.
			if (BindingContext == null)
			{
				return;
			}

			// Only iOS sets Height. The cast throws InvalidCastException if the context is not a
			// BDL.Model.Filter. A row with a header gets 90 and one without gets 50, leaving room
			// for the header strip.
			if (Device.OS == TargetPlatform.iOS)
			{
				var item = (BDL.Model.Filter)BindingContext;
				this.Height = item.HasHeader ? 90 : 50;
			}
		}
	}
}
