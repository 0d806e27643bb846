/*
 * Builds the app's root menu-and-detail shell, with a MenuPage as master whose tapped options all
 * go through NavigateTo. NavigateTo either replaces the detail with a new page or, for sign-out,
 * shows a confirmation or no-connection alert. The previousItem field holds the current selection,
 * which the dialogs restore to the menu when nothing changes.
 */
using System;
using Sage.BelviVan.VelbeLix.ViewModel;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Support.DependencyService;

namespace Sage.BelviVan.VelbeLix.View
{
	/// <summary>
	/// MasterDetailPage is used for managing the flow of an application from a root page where users
	/// can select from a list of pages.
	/// </summary>
	public class RootPage : MasterDetailPage
	{
		/// <summary>
		/// Current option, compared by reference, so tapping it again only closes the menu.
		/// </summary>
		OptionItem previousItem;


		public RootPage()
		{
			string icon = string.Empty;
			icon = Device.OnPlatform <string > (Vernacular.Catalog.GetString("MenuPageIcon_IOS"), Vernacular.Catalog.GetString("MenuPageIcon_Andr"), Vernacular.Catalog.GetString("MenuPageIcon_Andr"));

			var masterPage = new MenuPage();
			masterPage.Icon = icon;
			masterPage.Title = Vernacular.Catalog.GetString("MenuTitle");
			masterPage.Menu.ItemTapped += (object sender, ItemTappedEventArgs args) => {
				NavigateTo(args.Item as OptionItem);
			};
			Master = masterPage;

			// Shows the first menu option as the starting detail, so OptionItems must not be
			// empty.
			NavigateTo(masterPage.OptionItems[0]);

			MessagingCenter.Subscribe<MenuPage>(this, "CloseMenuNow", (sender) =>
				{

					this.IsPresented = false;
					MessagingCenter.Unsubscribe<MenuPage, string>(this, "CloseMenuNow");

				});

		}
		protected override void OnAppearing()
		{
			// Paired with the removal in OnDisappearing so each appearance adds just one handler.
			this.IsPresentedChanged += RootPage_IsPresentedChanged;
		}
		protected override void OnDisappearing()
		{
			this.IsPresentedChanged -= RootPage_IsPresentedChanged;
		}

		void RootPage_IsPresentedChanged(object sender, EventArgs e)
		{
			var device = DependencyService.Get<IDeviceDetails>();
			device.HideKeyboard();
		}
		private void NavigateTo(OptionItem option)
		{
			// Exact type match, so a subclass of SignOutOptionItem would navigate instead.
			// Sign-out never becomes previousItem.
			if (option.GetType() == typeof(SignOutOptionItem))
			{
				if (App.Instance.HasInternet)
				{
					GetSignOutDialog(option);
				}
				else
				{
					 GetNoConnectionDialog();
				}
			}
			else if (previousItem != option)
			{

				IsPresented = false;
				if (previousItem != null)
				{
					previousItem.Selected = false;
				}
				option.Selected = true;
				previousItem = option;
				// Each new selection builds a fresh page in a new NavigationPage, dropping the old
				// detail's navigation stack.
				var page = option.CreateNewPage();

				Detail = new NavigationPage(page);
			}
			else
			{
				IsPresented = false; 
			}
		}

		private void Logout()
		{
			// Connectivity is checked again because it may have changed while the prompt was open.
			if (App.Instance.HasInternet)
			{
				SageAuthenticatorUtils.DeleteAccount();
				App.Instance.OnLogOut();
			}
			else
			{
				 GetNoConnectionDialog();
			}
		}

		/// <summary>
		/// Runs as async void, so NavigateTo returns before the user answers. On iOS the prompt
		/// text is the alert title, elsewhere it is the body.
		/// </summary>
		private async void GetSignOutDialog(OptionItem option)
		{
			string messageIos;
			string messageAndroid;
			bool isOk;
			messageIos = Device.OnPlatform <string > (Vernacular.Catalog.GetString("Menu_SignOut_Prompt_Message"), String.Empty, String.Empty);
			messageAndroid = Device.OnPlatform <string > (string.Empty, Vernacular.Catalog.GetString("Menu_SignOut_Prompt_Message"), Vernacular.Catalog.GetString("Menu_SignOut_Prompt_Message"));
			isOk = await DisplayAlert(messageIos, messageAndroid, Vernacular.Catalog.GetString("SignOutTitle"), Vernacular.Catalog.GetString("Cancel"));
			if (isOk)
			{
				Logout();
			}
			else
			{
				var menuPage = Master as MenuPage;
				if (menuPage != null)
					menuPage.Menu.SelectedItem = previousItem;
			}
		}

		private async void GetNoConnectionDialog()
		{
			await DisplayAlert(
				Vernacular.Catalog.GetString("NoConnectionTitle"),
				Vernacular.Catalog.GetString("NoConnectionMessage"),
				Vernacular.Catalog.GetString("OKButton"));
			var menuPage = Master as MenuPage;
			if (menuPage != null)
				menuPage.Menu.SelectedItem = previousItem;
		}


	}

}
