using System;
using Sage.BelviVan.VelbeLix.Settings;
using Vernacular;
using Xamarin.Forms;

using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;

namespace Sage.BelviVan.VelbeLix.View.Settings
{
	public class SettingsPage : DetailPage, ITapLock
	{
		public SettingsPage()
		{
			Title = Catalog.GetString ("Settings_label");
			InitalizeView ();
		}

		public TapLock TapLock { get; set; }

		protected override void BuildView(StackLayout layout)
		{
			layout.BackgroundColor = BrandingManager.White ();
			var settingsRows = new StackLayout{ Orientation = StackOrientation.Vertical };   
			settingsRows.Children.Add (AddUserInfoStackLayout ());
			settingsRows.Children.Add (AddBusinessInfoStackLayout ()); 
			switch (App.Country) 
			{
			case CountryEnum.GB:
				settingsRows.Children.Add (AddFinancialSettingsStackLayout ());
				break;
			case CountryEnum.CA:
			case CountryEnum.US:
				settingsRows.Children.Add (AddTaxProfileStackLayout (App.Country));
				break;
            case CountryEnum.DE:
                settingsRows.Children.Add(AddFinancialSettingsCreateEditStackLayout());
                break;
            }

			layout.Children.Add(settingsRows);
		}
		StackLayout AddUserInfoStackLayout()
		{
            var quickActionsRow = new StackLayout(){ Orientation = StackOrientation.Horizontal};
			Label quickActions = new Label 
			{
				Text = Catalog.GetString ("Settings_UserInfo_label"),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				FontSize = Font.SystemFontOfSize (18).FontSize
			};

			quickActionsRow.Children.Add (quickActions);

			var quickActionsRowLabel = new StackLayout{ Orientation = StackOrientation.Horizontal };
			quickActionsRowLabel.Children.Add (quickActionsRow);
            quickActionsRowLabel.Children.Add (SingleSeperator()); 
			quickActionsRowLabel.Padding = new Thickness
			(
				Device.OnPlatform (10, 20, 20), 
				Device.OnPlatform (10, 15, 10),
				Device.OnPlatform (10, 20, 20),
				0
			);

			var quickActionsLayout = quickActionsRowLabel;
			var gestureRecognizer = new TapGestureRecognizer ();
			gestureRecognizer.Tapped += async (sender, e) => {
				if (!this.AcquireTapLock ()) {
					return;
				}

				var userInfoCreateEdit = new UserInfoCreateEdit () ;
				await Navigation.PushModalAsync(new NavigationPage(userInfoCreateEdit));
				this.ReleaseTapLock ();
			};
			quickActionsLayout.GestureRecognizers.Add (gestureRecognizer);

			return quickActionsLayout;
		}

		static StackLayout GetImage()
		{

			if (Device.OS != TargetPlatform.iOS)
				return new StackLayout { };
			var image = Catalog.GetString ("AllInvoiceIcon_IOS");
			var icon = new Image { Source = image, HorizontalOptions = LayoutOptions.End  };

			var iconrow = new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center };
			iconrow.Children.Add(icon);
			return iconrow;
		}

		StackLayout AddBusinessInfoStackLayout()
		{			
			var quickActionsRow = new StackLayout(){ Orientation = StackOrientation.Horizontal };   
			Label quickActions = new Label 
			{
				Text = Catalog.GetString ("Settings_BusinessInfo_label"),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				FontSize = Font.SystemFontOfSize (18).FontSize
			};

			var quickActionsRowLabel = new StackLayout{ Orientation = StackOrientation.Horizontal };
			quickActionsRowLabel.Children.Add (quickActionsRow);
            quickActionsRowLabel.Children.Add (SingleSeperator()); 
			quickActionsRowLabel.Padding = new Thickness
			(
				Device.OnPlatform (10, 20, 20), 
				Device.OnPlatform (10, 15, 10),
				Device.OnPlatform (10, 20, 20),
				0
			);

			var quickActionsLayout = quickActionsRowLabel;
			quickActionsRow.Children.Add (quickActions);
			var gestureRecognizer = new TapGestureRecognizer ();
			gestureRecognizer.Tapped += async (sender, e) => {
				if (!this.AcquireTapLock ()) {
					return;
				}
				var businessInfoCreateEdit = new BusinessInfoCreateEdit () ;
				await Navigation.PushModalAsync(new NavigationPage(businessInfoCreateEdit));
				this.ReleaseTapLock ();
			};
			quickActionsLayout.GestureRecognizers.Add(gestureRecognizer);

			return quickActionsLayout;
		}

		StackLayout AddFinancialSettingsStackLayout()
		{
            var financialRow = new StackLayout(){ Orientation = StackOrientation.Horizontal};    
			Label financialInfo = new Label 
            {
                Text = Catalog.GetString ("Settings_FinancialInfo_label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize (18).FontSize
            };

			financialRow.Children.Add (financialInfo);

			var financialRowLabel = new StackLayout{ Orientation = StackOrientation.Horizontal };
			financialRowLabel.Children.Add (financialRow);
            financialRowLabel.Children.Add (SingleSeperator()); 
			financialRowLabel.Padding = new Thickness
			(
				Device.OnPlatform (10, 20, 20), 
				Device.OnPlatform (5, 10, 10),
				Device.OnPlatform (10, 20, 20),
				0
			);

			var financialRowLayout = financialRowLabel;
			var gestureRecognizer = new TapGestureRecognizer ();
			gestureRecognizer.Tapped += async (sender, e) => {
				if (!this.AcquireTapLock ()) {
					return;
				}
				await Navigation.PushAsync(new FinancialInfoCreateEdit());
				this.ReleaseTapLock ();
			};
			financialRowLayout.GestureRecognizers.Add (gestureRecognizer);

			return financialRowLayout;
		}

        StackLayout AddFinancialSettingsCreateEditStackLayout()
        {
            var financialRow = new StackLayout { Orientation = StackOrientation.Horizontal };

            Label financialSettings = new Label
            {
                Text = Catalog.GetString("Settings_FinancialSettings_label", "FinancialSettings label/Financial Settings"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };

            financialRow.Children.Add(financialSettings);    //we add an item to a layout by adding it to the Children collection

            var financialRowLabel = new StackLayout { Orientation = StackOrientation.Horizontal };
            financialRowLabel.Children.Add(financialRow);
            financialRowLabel.Children.Add(SingleSeperator());
            financialRowLabel.Padding = new Thickness
            (
                Device.OnPlatform(10, 20, 20),
                Device.OnPlatform(5, 10, 10),
                Device.OnPlatform(10, 20, 20),
                0
            );

            var financialRowLayout = financialRowLabel;
            var gestureRecognizer = new TapGestureRecognizer();

            //click to open the create/edit pages
            gestureRecognizer.Tapped += async (sender, e) =>
            {
                if (!this.AcquireTapLock())
                {
                    return;
                }
                var financialInfoCreateEdit = new FinancialInfoCreateEdit();
                await Navigation.PushModalAsync(new NavigationPage(financialInfoCreateEdit));
                this.ReleaseTapLock();
            };

            financialRowLayout.GestureRecognizers.Add(gestureRecognizer);
            return financialRowLayout;
        }

		StackLayout AddTaxProfileStackLayout(CountryEnum country)
		{
			var taxProfileRow = new StackLayout{ Orientation = StackOrientation.Horizontal };    

			Label taxProfile = new Label 
			{
				Text = Catalog.GetString ("Settings_TaxProfile_label"),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				FontSize = Font.SystemFontOfSize (18).FontSize
			};
			taxProfileRow.Children.Add (taxProfile);

			var taxProfileRowLabel = new StackLayout{ Orientation = StackOrientation.Horizontal };
			taxProfileRowLabel.Children.Add (taxProfileRow);
            taxProfileRowLabel.Children.Add (SingleSeperator()); 
			taxProfileRowLabel.Padding = new Thickness
			(
				Device.OnPlatform (10, 20, 20), 
				Device.OnPlatform (5, 10, 10),
				Device.OnPlatform (10, 20, 20),
				0
			);
			var taxProfileRowLayout = taxProfileRowLabel;
			var gestureRecognizer = new TapGestureRecognizer ();

			//click to open the create/edit pages
			gestureRecognizer.Tapped += async (sender, e) =>
			{
#if OTHER_APP_VERSION // TaxProfileCreateEdit exists nowhere in the tree; the lists TaxProfileListCA (CA) and TaxRateList (the other countries) are built in its place
				await Navigation.PushModalAsync(new NavigationPage(new TaxProfileCreateEdit(country)));
#else
				await Navigation.PushModalAsync(new NavigationPage(country == CountryEnum.CA ? (Page)new TaxProfile.TaxProfileListCA(new BDL.Model.TaxProfiles(), true) : new TaxProfile.TaxRateList(null, true)));
#endif
			};

			taxProfileRowLayout.GestureRecognizers.Add (gestureRecognizer);
			return taxProfileRowLayout;
		}
	}
}
