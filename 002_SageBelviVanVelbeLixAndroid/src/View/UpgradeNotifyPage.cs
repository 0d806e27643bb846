/*
 * Builds a page with an upgrade notice image, a bold message and a Back button that pops the page
 * off the navigation stack. All texts and the image source come from localized catalog strings.
 */
using System.Runtime.CompilerServices;
using Sage.BelviVan.VelbeLix.Managers;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View
{
	public class UpgradeNotifyPage : ContentPage
	{
		Button _backBtn;
		/// <summary>
		/// Field initializers run before the constructor body, so these strings are resolved before
		/// any view is built.
		/// </summary>
		readonly string localizedTextUpgradeNotification = Catalog.GetString("UpgradeNotifyText");
		readonly string localizedImageUpgradeNotification = Catalog.GetString("UpgradeNotifyImage");
		readonly string localizedTextBack = Catalog.GetString("Back");
		const int TOP_OFFSET = 0;

		public UpgradeNotifyPage ()
		{
		    InitViewElements ();
		}

		void InitViewElements ()
		{
			// The button must exist before InitContents adds it to the layout, or a null child
			// would be added.
			InitBackBtn ();
			InitContents ();
		}

		void InitContents ()
		{
			var stackPanel = new StackLayout();

			stackPanel.Children.Add(GetImage(localizedImageUpgradeNotification));
			stackPanel.Children.Add(GetLabel(localizedTextUpgradeNotification));
			stackPanel.Children.Add(_backBtn);

			// Thickness is left, top, right, bottom, so TOP_OFFSET here sets the bottom padding.
			stackPanel.Padding = new Thickness(15, 10, 15, TOP_OFFSET);
			stackPanel.BackgroundColor = BrandingManager.LightGrey ();

			Content = stackPanel;
		}

		void InitBackBtn ()
		{
			_backBtn = GetButton (localizedTextBack);
			_backBtn.BackgroundColor = BrandingManager.Green ();
			_backBtn.Clicked -= BackEventHandler;
			_backBtn.Clicked += BackEventHandler;
		}

		static Image GetImage (string imgPath)
		{
			// The localized string is used directly as the image source path.
			var retImg = new Image { Source = imgPath };
			retImg.HorizontalOptions = LayoutOptions.Center;
			retImg.VerticalOptions = LayoutOptions.Start;
			retImg.WidthRequest = Device.OnPlatform(400,400,400);
			retImg.HeightRequest = Device.OnPlatform(200,200,200);

			return retImg;
		}

		static Label GetLabel (string text)
		{
			var retLabel = new Label
			{
			    HorizontalOptions = LayoutOptions.Start,
			    VerticalOptions = LayoutOptions.Center,
			    Text = text,
				FontAttributes = FontAttributes.Bold
			};

			return retLabel;
		}

		static Button GetButton (string text)
		{
			var retBtn = new Button();
			retBtn.HorizontalOptions = LayoutOptions.Center;
			retBtn.VerticalOptions = LayoutOptions.Center;
			retBtn.WidthRequest = 400;
			retBtn.TextColor = Color.White;
			retBtn.Text = text;
			// TranslationY moves the button down 10 units when drawn without changing its layout
			// space.
			retBtn.TranslationY = 10;

			return retBtn;
		}

		async void BackEventHandler(object sender, System.EventArgs e)
		{
			// This works only when the page was pushed onto a navigation stack.
			await Navigation.PopAsync ();
		}
	}
}
