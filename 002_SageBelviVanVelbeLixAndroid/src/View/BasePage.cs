/*
 * Abstract base for the app's content pages. The constructor orders the Cancel and Save toolbar
 * items by the culture setting. While the page is shown it hooks the app-wide hide-keyboard event,
 * and it removes that hook when the page goes away. Subclasses fill the layout in BuildView and
 * call InitalizeView, which puts that layout inside a scroll view. Small helpers show alerts and
 * build coloured separator bars.
 */
using System;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Controls;
using Vernacular;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;

namespace Sage.BelviVan.VelbeLix.View
{
	public abstract class BasePage : ContentPage
	{
		private StackLayout _mainLayout;
		/// <summary>
		/// Only a flag: DisplayLoading and HideLoading set and clear it, and nothing in this class
		/// draws a spinner from it.
		/// </summary>
		protected bool _isLoading = false;
		protected int _toolBarCancelPriority = 0;
		protected int _toolBarSavePriority = 1;
		protected bool _screenPushed=false;

		protected DateTime lastLoaded = DateTime.MinValue;

		public BasePage ()
		{
			// With the CA settings Cancel gets priority 0 and Save gets 1; otherwise the two are
			// swapped.
			if (App.Instance.CultureSettings.UseCAToolBarSettings) {
				_toolBarCancelPriority = 0;
				_toolBarSavePriority = 1;
			} else {
				_toolBarCancelPriority = 1;
				_toolBarSavePriority = 0;
			}
		}
		protected bool HasInternet {
			get {
				return App.Instance.HasInternet;
			}
		}

		public NavigationManager NavManager {
			get;
			set;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			// The handler is attached only when no other handler is attached, so a page that
			// appears while another page's handler is still on the event adds nothing.
			if (App.Instance.HideKeyBoardEventHandler == null) {
				App.Instance.HideKeyBoardEventHandler += OnPassCodeEventHandler;
			}
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();
			// This removes this page's own delegate. If a different page had subscribed, removing
			// it changes nothing.
			if (App.Instance.HideKeyBoardEventHandler != null) {
				App.Instance.HideKeyBoardEventHandler -= OnPassCodeEventHandler;
			}
		}

		protected abstract void BuildView (StackLayout layout);

		protected virtual Command RefreshCommand ()
		{
			return null;
		}

		protected virtual void InitalizeView ()
		{	
			_mainLayout = new StackLayout ()
			{ 
				Orientation = StackOrientation.Vertical,
				Spacing = 0
			};

			var scrollView = new ScrollView ();
			// BuildView fills _mainLayout before the layout becomes the scroll view's content. The
			// page has no content until a subclass calls this method.
			BuildView (_mainLayout);
			scrollView.Content = _mainLayout;
			Content = scrollView;
		}

		protected void DisplayLoading ()
		{	
			_isLoading = true;
		}

		protected void HideLoading ()
		{
			_isLoading = false;
		}

		private void OnPassCodeEventHandler (Object sender, EventArgs eventArgs)
		{
			// The keyboard is hidden through the platform service first, then subclasses get their
			// own hook.
			DependencyService.Get<Support.DependencyService.IDeviceDetails> ().HideKeyboard ();
			OnPassCodeExtraEventHandler (sender, eventArgs);
		}

		protected virtual void OnPassCodeExtraEventHandler (Object sender, EventArgs eventArgs)
		{
	
		}

		protected void HandleDataLoadException (string message)
		{
			DisplayAlert (Vernacular.Catalog.GetString ("Error"), message, Vernacular.Catalog.GetString ("Cancel"));
		}

		protected void GenericDialog (string title, string message)
		{
			DisplayAlert (title, message, Vernacular.Catalog.GetString ("OKButton"));
		}

		protected BoxView SubHeader ()
		{
			var seperator = new BoxView ();
			seperator.Color = BrandingManager.Green ();
			seperator.HeightRequest = 3;
			seperator.WidthRequest = 300;
			return seperator;
		}

		protected BoxView GreenHeader ()
		{       
			var seperator = new BoxView ();
			seperator.Color = BrandingManager.Green ();
			seperator.HeightRequest = 2;
			seperator.WidthRequest = 300;
			return seperator;
		}

		protected BoxView SpacedSeperator ()
		{
			var seperator = new BoxView ();
			seperator.Color = BrandingManager.LightGrey ();
			// The order is iOS, Android, WinPhone, so the bar is 25 high on iOS and 30 on the
			// others.
			seperator.HeightRequest = Device.OnPlatform(25, 30, 30);
			return seperator;
		}

		protected BoxView SingleSeperator ()
		{
			var seperator = new BoxView ();
			seperator.Color = BrandingManager.LightGrey ();
			seperator.HeightRequest = 1;
			return seperator;
		}
	}
}
