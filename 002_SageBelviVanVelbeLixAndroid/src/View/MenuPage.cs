/*
 * Builds a dark slide-out menu page as one vertical stack: on iOS a top padding and spacer box,
 * then a list of fixed menu options, then a logo pinned to the bottom. A tap anywhere on the stack
 * broadcasts "CloseMenuNow" through MessagingCenter for subscribers to act on.
 */
namespace Sage.BelviVan.VelbeLix.View
{
	using Xamarin.Forms;
	using Controls;
	using ViewModel;
	using System.Collections.Generic;
	using Vernacular;
	using Sage.BelviVan.VelbeLix.View.Controls.TableCells;

	#region MenuPage

	/// <summary>
	///     Main menu page
	/// </summary>
	public class MenuPage : ContentPage
	{
		#region public members

		/// <summary>
		/// The list is used unchanged as the menu's ItemsSource, so this order is the order of the
		/// rows.
		/// </summary>
		public readonly List<OptionItem> OptionItems = new List<OptionItem> {
			new HomeOptionItem (),
			new SalesInvoicesOptionItem(),
			new ExpensesOptionItem(),
			new ContactsOptionItem(),
			new ProductsServicesOptionItem (),
			new SettingsOptionItem (),
			new SignOutOptionItem()
		};

		#endregion

		#region constructors

		/// <summary>
		///     Builds the menu layout.
		/// </summary>
		public MenuPage ()
		{
			var stackPanel = new StackLayout {
				Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.FromHex ("1e1e1e"),
			};

			// On iOS the list starts below 20 units of padding plus a 50-unit box in the menu's
			// dark color.
			if (Device.OS == TargetPlatform.iOS) {
				stackPanel.Padding = new Thickness (0, 20, 0, 0);

				stackPanel.Children.Add (new BoxView {
					WidthRequest = this.Width,
					Color = Color.FromRgb (30, 30, 30),
					HeightRequest = 50
				});
			}

			Menu = new Sage.BelviVan.VelbeLix.Controls.FilterListView {
				ItemsSource = OptionItems,
				BackgroundColor = Color.FromRgb (30, 30, 30),
				VerticalOptions = Device.OnPlatform<LayoutOptions> (LayoutOptions.Start, LayoutOptions.FillAndExpand, LayoutOptions.FillAndExpand)
			};

			Menu.ItemTemplate = new DataTemplate (typeof(SlideMenuCell));
			// Each row's text comes from the item's Title property.
			Menu.ItemTemplate.SetBinding (TextCell.TextProperty, "Title");

			stackPanel.Children.Add(Menu);

			var logoImg = new Image {
				WidthRequest = 70, HeightRequest = 32, Aspect = Aspect.AspectFit,
				Source = Device.OnPlatform<string> (Catalog.GetString ("DrawerLogo_IOS"), Catalog.GetString ("DrawerLogo_Andr"), null)
			};
			var logoStackPanel = new StackLayout {
				Children = { logoImg },
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Padding = new Thickness (20, 0, 0, 10)
			};
			stackPanel.Children.Add (logoStackPanel);

			var mTap = new TapGestureRecognizer ();
			mTap.Tapped += (sender, e) => {

				// Subscribers must register for sender type MenuPage and this exact message
				// string.
				MessagingCenter.Send<MenuPage> (this, "CloseMenuNow");
			
			};


			stackPanel.GestureRecognizers.Add (mTap);



			Content = stackPanel;
		}

		#endregion

		#region properties

		public ListView Menu { get; set; }

		#endregion
	}

	#endregion
}
