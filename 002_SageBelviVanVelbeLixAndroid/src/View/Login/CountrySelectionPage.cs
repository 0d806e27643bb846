/*
 * Shows the supported countries as a radio group and lets the user either save a different one as
 * the app culture or cancel back to the main page. The country list is built once, statically,
 * from the global settings and bound through a CountrySelectionViewModel. The page remembers the
 * index of the country in force and the index the user picked, and the Save button is coloured
 * active only while the two differ. Saving updates the culture, resets the entity collections and
 * shows the main page; Cancel and back return without changes.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Config;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Sage.BelviVan.VelbeLix.View.Login
{
	public class CountrySelectionPage : ContentPage
	{
		private const int TOP_OFFSET = 0;

		/// <summary>
		/// Built once for the type; its order matches the radio buttons, so a button Id indexes
		/// straight into it.
		/// </summary>
		private static readonly List<CountrySelectionItemViewModel> countries = GetCountries ();

		private readonly string localizedTextChooseCountry = Catalog.GetString ("ChooseCountry");
		private readonly string localizedTextChangeCountry = Catalog.GetString ("Save");
		private readonly string localizedTextCancel = Catalog.GetString ("Cancel");

		private readonly Color ACTIVE_COLOR = Color.FromRgb (65, 169, 64);
		private readonly Color INACTIVE_COLOR = Color.FromRgb (221, 221, 221);


		private BindableRadioGroup _radioGroup;
		private Button _cancelBtn;
		private Button _switchCountryBtn;

		// How i determine if the switch button should be disabled, i compare the current country index with the selected culture index
		private int _currentCultureIndex;
		/// <summary>
		/// Set only by SelectionChangedEventHandler, so it holds a value whenever the selected
		/// index differs from the current one.
		/// </summary>
		private string _selectedCulture;
		private int _selectedCultureIndex;

		/// <summary>
		/// The binding context is set before the view elements are built so the radio group's
		/// bindings can resolve once it joins the layout; the Save button is then coloured for the
		/// initial, unchanged state.
		/// </summary>
		public CountrySelectionPage ()
		{
			BindingContext = new CountrySelectionViewModel<CountrySelectionItemViewModel> (countries, 
				c => c.DisplayName);

			InitViewElements ();

			UpdateSwitchCountryBtn ();
		}

		private void InitViewElements ()
		{
			NavigationPage.SetTitleIcon (this, this.GetNavigationIconString ());
			NavigationPage.SetHasBackButton (this, false);
			InitRadioGroup ();
			InitCancelBtn ();
			InitSwitchCountryBtn ();
			InitContents ();
		}

		private void InitContents ()
		{
			var stack = new StackLayout {
				Children = {
					GetLabel (localizedTextChooseCountry),
					_radioGroup,
					_switchCountryBtn,
					_cancelBtn
				},
				Padding = new Thickness (15, 10, 15, 0),
				BackgroundColor = Color.FromRgb (242, 242, 242)
			};

			Content = stack;

			// Runs after Content is set, when the radio group has inherited the page's binding
			// context and built its buttons, so the selection finds buttons to check and reaches
			// the view model.
			InitSelection ();
		}

		private void InitSwitchCountryBtn ()
		{
			_switchCountryBtn = GetButton (localizedTextChangeCountry);
			// Removing before adding keeps the handler from being attached twice.
			_switchCountryBtn.Clicked -= SwitchCountryEventHandler;
			_switchCountryBtn.Clicked += SwitchCountryEventHandler;
		}

		private void InitRadioGroup ()
		{
			_radioGroup = GetRadioGroup ();
			_radioGroup.CheckedChanged -= SelectionChangedEventHandler;
			_radioGroup.CheckedChanged += SelectionChangedEventHandler;
		}

		private void InitSelection ()
		{
			// If App.Country matches no entry, both indexes are -1: no button is checked and Save
			// stays inactive.
			_currentCultureIndex = CurrentRadioIndex;
			_selectedCultureIndex = _currentCultureIndex;
			_radioGroup.SelectedIndex = _currentCultureIndex;
		}

		private void InitCancelBtn ()
		{
			_cancelBtn = GetButton (localizedTextCancel);
			_cancelBtn.BackgroundColor = Color.FromRgb (153, 153, 153);
			_cancelBtn.Clicked -= CancelEventHandler;
			_cancelBtn.Clicked += CancelEventHandler;
		}

		private bool IsCurrentCountrySelected ()
		{
			return _selectedCultureIndex == _currentCultureIndex;
		}

		private void UpdateSwitchCountryBtn ()
		{
			if (!IsCurrentCountrySelected ()) {
				_switchCountryBtn.BackgroundColor = ACTIVE_COLOR;
			} else {
				_switchCountryBtn.BackgroundColor = INACTIVE_COLOR;
			}

			var text = localizedTextChangeCountry;
			_switchCountryBtn.ClearValue (Button.TextProperty);
			_switchCountryBtn.SetValue (Button.TextProperty, text);
		}

		/// <summary>
		/// The first element of each supported-language entry is passed to JsonConfigLoader.LoadObj
		/// to load CultureSettings; CountryName becomes the label and LanguageCode becomes the
		/// culture.
		/// </summary>
		private static List<CountrySelectionItemViewModel> GetCountries ()
		{
			return App.Instance.GlobalSettings.SupportedLanguages.Values
			          .Select (arr => new {arr, cultureString = arr [0]})
			          .Select (a => new {
				          a,
				          countrySetting = JsonConfigLoader.LoadObj<CultureSettings> (a.cultureString)
			          })
			          .Select (a => new CountrySelectionItemViewModel {
				          DisplayName = a.countrySetting.CountryName,
				          Culture = a.countrySetting.LanguageCode
			          })
			          .ToList ();
		}

		private int CurrentRadioIndex {
			// Matches on the country part of each culture, so "en-GB" compares as "GB"; FindIndex
			// returns -1 when nothing matches.
			get { return countries.FindIndex (x => x.Country == CurrentCountry); }
		}

		private string CurrentCountry {
			// Formatting turns a null App.Country into an empty string, which matches no entry.
			get { return string.Format ("{0}", App.Country); }
		}

		private static Label GetLabel (string text)
		{
			return new Label {
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Text = text,
				FontAttributes = FontAttributes.Bold,
				FontSize = Font.SystemFontOfSize (14).FontSize
			};
		}

		private static Button GetButton (string text)
		{
			return new Button {
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 400,
				TextColor = Color.White,
				Text = text,
				TranslationY = 10
			};
		}

		private static BindableRadioGroup GetRadioGroup ()
		{
			var radioGroup = new BindableRadioGroup ();
			// Binds to the view model's ItemSource and SelectedIndex; the view model starts at -1,
			// which the group ignores.
			radioGroup.SetBinding (BindableRadioGroup.ItemsSourceProperty, "ItemSource");
			radioGroup.SetBinding (BindableRadioGroup.SelectedIndexProperty, "SelectedIndex");
			radioGroup.TranslationY = 0;
			return radioGroup;
		}

		/// <summary>
		/// The sender is the checked CustomRadioButton and its Id is the position in countries, so
		/// Id 2 takes the third country's culture.
		/// </summary>
		private void SelectionChangedEventHandler (object sender, int e)
		{
			var radio = sender as CustomRadioButton;
			if (radio == null || radio.Id == -1) {
				return;
			}

			_selectedCulture = countries [radio.Id].Culture;
			_selectedCultureIndex = radio.Id;
			UpdateSwitchCountryBtn ();
		}

		private void CancelEventHandler (object sender, System.EventArgs e)
		{
			App.Instance.SetMainPage ();
		}

		private void SwitchCountryEventHandler (object sender, System.EventArgs e)
		{
			// Does nothing while the current country is still selected; otherwise the culture
			// changes first, then the entity collections are reset, then the main page is shown.
			if (!IsCurrentCountrySelected ()) {
				App.UpdateCulture (_selectedCulture);
				BDL.Model.APIObject.ResetEntityCollections ();
				App.Instance.SetMainPage ();
			}
		}

		/// <summary>
		/// Returning true marks the back press as handled, so the page leaves only through
		/// SetMainPage.
		/// </summary>
		protected override bool OnBackButtonPressed ()
		{
			App.Instance.SetMainPage ();
			return true;
		}
	}
}
