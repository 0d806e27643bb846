using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.ViewModel;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Vernacular;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace Sage.BelviVan.VelbeLix.View.Contacts
{
    partial class ContactCreateEdit : CreateEditPage
    {
        StackLayout GetDefaultStackLayout(Xamarin.Forms.View children1, Xamarin.Forms.View children2)
        {
            StackLayout horizontalLayout2 = new StackLayout
            {
                Children = { children1, children2 },
                Padding = new Thickness(Device.OnPlatform(0, 0, 0), Device.OnPlatform(0, 10, 0), Device.OnPlatform(5, 0, 0), Device.OnPlatform(0, 3, 0)),
                Orientation = StackOrientation.Horizontal,
				HorizontalOptions = Device.OnPlatform(LayoutOptions.StartAndExpand, LayoutOptions.CenterAndExpand, LayoutOptions.CenterAndExpand)                
            };

            StackLayout verticalLayout = new StackLayout
            {
                Children = { horizontalLayout2, GreyLine() },
                Padding = new Thickness(Device.OnPlatform(10, 0, 0), 0, Device.OnPlatform(0, 0, 0), 0),
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            return verticalLayout;
        }

		StackLayout GetDefaultStackLayout(Xamarin.Forms.View children1, Xamarin.Forms.View children2, Xamarin.Forms.View children3)
        {
            StackLayout horizontalLayout2 = new StackLayout
            {
                Children = { children1, children2, children3 },
                Padding = new Thickness(Device.OnPlatform(0, 10, 0), Device.OnPlatform(0, 10, 0), Device.OnPlatform(5, 20, 0), Device.OnPlatform(0, 0, 0)),
                Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.StartAndExpand
            };

            StackLayout verticalLayout = new StackLayout
            {
                Children = { horizontalLayout2, GreyLine() },
                Padding = new Thickness(10, 0, Device.OnPlatform(0, 10, 0), 0),
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            return verticalLayout;
        }

        StackLayout GetDefaultStackLayoutWithoutSpacer(Xamarin.Forms.View children1, Xamarin.Forms.View children2)
        {
            StackLayout horizontalLayout2 = new StackLayout
            {
                Children = { children1, children2 },
                Padding = new Thickness(10, Device.OnPlatform(5, 10, 0), Device.OnPlatform(5, 10, 0), Device.OnPlatform(0, 3, 0)),
                Orientation = StackOrientation.Horizontal,
				HorizontalOptions = Device.OnPlatform(LayoutOptions.StartAndExpand, LayoutOptions.CenterAndExpand, LayoutOptions.CenterAndExpand)
            };
            return horizontalLayout2;
        }

        StackLayout BuildSectionHeader(string value)
        {
            Label header = new Label
            {
                Text = value,
                TextColor = Color.Black,         
                HeightRequest = 30,
                WidthRequest = 300,
                XAlign = TextAlignment.Start,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(14).FontSize,
                FontAttributes = FontAttributes.Bold,
            };
        
            StackLayout verticalLayoutHeader = new StackLayout
            {
                BackgroundColor = BrandingManager.SectionBackGround(),
                Children = { header },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0, 0, 0)
            };
        
            return verticalLayoutHeader;
        }

		void CopyMainAddressToDeliveryAddress()
		{
			if (App.Country == CountryEnum.DE && _contactViewModel.Contact.ContactType.Id == (int)ContactTypeEnum.Supplier)
				return;

			_contactViewModel.Contact.DeliveryAddress.Street1 = _contactViewModel.Contact.MainAddress.Street1;
			_contactViewModel.Contact.DeliveryAddress.Street2 = _contactViewModel.Contact.MainAddress.Street2;
			_contactViewModel.Contact.DeliveryAddress.Line1 = _contactViewModel.Contact.MainAddress.Line1;
			_contactViewModel.Contact.DeliveryAddress.Line2 = _contactViewModel.Contact.MainAddress.Line2;
			_contactViewModel.Contact.DeliveryAddress.Line3 = _contactViewModel.Contact.MainAddress.Line3;
			_contactViewModel.Contact.DeliveryAddress.Line4 = _contactViewModel.Contact.MainAddress.Line4;
			_contactViewModel.Contact.DeliveryAddress.County = _contactViewModel.Contact.MainAddress.County;
			_contactViewModel.Contact.DeliveryAddress.Postcode = _contactViewModel.Contact.MainAddress.Postcode;
			_contactViewModel.Contact.DeliveryAddress.Town = _contactViewModel.Contact.MainAddress.Town;
			_contactViewModel.Contact.DeliveryAddress.ViaType = _contactViewModel.Contact.MainAddress.ViaType;
			_contactViewModel.Contact.DeliveryAddress.ViaName = _contactViewModel.Contact.MainAddress.ViaName;
			_contactViewModel.Contact.DeliveryAddress.ViaNumber = _contactViewModel.Contact.MainAddress.ViaNumber;
			_contactViewModel.Contact.DeliveryAddress.Floor = _contactViewModel.Contact.MainAddress.Floor;
			_contactViewModel.Contact.DeliveryAddress.Door = _contactViewModel.Contact.MainAddress.Door;
			_contactViewModel.Contact.DeliveryAddress.Staircase = _contactViewModel.Contact.MainAddress.Staircase;
			_contactViewModel.Contact.DeliveryAddress.City = _contactViewModel.Contact.MainAddress.City;
			_contactViewModel.Contact.DeliveryAddress.Province = _contactViewModel.Contact.MainAddress.Province;
			_contactViewModel.Contact.DeliveryAddress.Country = _contactViewModel.Contact.MainAddress.Country;
		}

        BoxView Seperator()
        {
            return new BoxView
            {
                Color = BrandingManager.LightGrey(),
                HeightRequest = 32,
            };
        }
        
        StackLayout GreyLine()
        {
            BoxView greyLine = new BoxView
            {
                Color = BrandingManager.VeryLightGrey(),
                HeightRequest = 1,
            };
        
            StackLayout horizontalLayout = new StackLayout
            {
                Children = { greyLine },
                Padding = new Thickness(Device.OnPlatform(0, 10, 0), Device.OnPlatform(0, 5, 0), Device.OnPlatform(0, 10, 0), 0),
            };
        
            return horizontalLayout;
        }

        void AddTaxTypeLayout(StackLayout layout)
		{
			Label taxTypeLabel = new Label()
			{
				Text = Catalog.GetString("Contact_CreateEdit_TaxType_Label"),
				TextColor = BrandingManager.Grey(),
				VerticalOptions = LayoutOptions.CenterAndExpand,
				YAlign = TextAlignment.Center,
				FontSize = Font.SystemFontOfSize(16).FontSize,
			};

			var taxTypePicker = InitializePicker(string.Empty, 0.6 * _width, _contactViewModel.TaxTypes);
			if (_contactViewModel.IsNewContact)
			{
				_contactViewModel.Contact.IsTaxEligible = true;
				taxTypePicker.SelectedIndex = 0;
			}
			else
				taxTypePicker.SelectedIndex = _contactViewModel.Contact.IsTaxEligible == true ? 0 : 1;

			taxTypePicker.SelectedIndexChanged += (sender, e) =>
				{
					IsFormValid();
					taxIdFinalLayout.IsVisible = taxTypePicker.SelectedIndex == 0;

					_contactViewModel.Contact.IsTaxEligible = taxIdFinalLayout.IsVisible;
				};

			var dividerImage = new Image
			{
				Source = GetAllInvoiceIconString(),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 30
			};

			var divider = new StackLayout
			{
				Children = { dividerImage },
				Padding = new Thickness(0, 4, 0, 4),
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

			divider.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { taxTypePicker.Focus(); }) });

			var horizontalTaxTypeLayout = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Spacing = 0
			};

			horizontalTaxTypeLayout.Children.Add(taxTypePicker);

			var taxTypeStackLayout = new StackLayout();
			taxTypeStackLayout.HeightRequest = 45;
			taxTypeStackLayout.Orientation = StackOrientation.Horizontal;
			taxTypeStackLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
			taxTypeStackLayout.Children.Add(taxTypeLabel);
			taxTypeStackLayout.Children.Add(horizontalTaxTypeLayout);
			taxTypeStackLayout.Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0, Device.OnPlatform(5, 10, 0), Device.OnPlatform(0, 5, 0));

			layout.Children.Add(taxTypeStackLayout);
        }

        void AddTaxIdLayout(StackLayout layout)
		{
			var taxIdLabel = new Label()
			{
				Text = Catalog.GetString("VatNumber"),
				TextColor = BrandingManager.Grey(),
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = Font.SystemFontOfSize(16).FontSize,
				XAlign = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				WidthRequest = 0.45 * _width
			};

			var taxIdEntry = new BorderlessEntry()
			{
				HeightRequest = 35,
				WidthRequest = 0.55 * _width,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Keyboard = Keyboard.Default,
			};

			taxIdEntry.SetBinding(Entry.TextProperty, "Contact.TaxReference", BindingMode.TwoWay);

			taxIdEntry.TextChanged += (sender, args) => { IsFormValid(); };

			StackLayout horizontalTaxIdLayout = new StackLayout
			{
				Children = { taxIdLabel, taxIdEntry },
				Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), Device.OnPlatform(10, 20, 0), 0),
				Orientation = StackOrientation.Horizontal
			};
			horizontalTaxIdLayout.HorizontalOptions = Device.OnPlatform(LayoutOptions.StartAndExpand, LayoutOptions.CenterAndExpand, LayoutOptions.CenterAndExpand);

			taxIdFinalLayout = new StackLayout
			{
				Children = { horizontalTaxIdLayout, GreyLine() },
				Spacing = 2,
				Orientation = StackOrientation.Vertical,
				IsVisible = (_contactViewModel.Contact.IsTaxEligible.HasValue && _contactViewModel.Contact.IsTaxEligible.Value) ? true : false
			};

			layout.Children.Add(taxIdFinalLayout);
		}

		void AddSurchargeToggle(StackLayout layout)
		{
			var cashchargeLabel = new Label()
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = BrandingManager.TextDarkGrey(),
				Text = Catalog.GetString("Contact_CreateEdit_EquivalenceSurcharge_Label", "Equivalence billed with Surcharge"),
				FontSize = Font.SystemFontOfSize(16).FontSize,
				FontAttributes = FontAttributes.Bold,
				WidthRequest = 0.8 * _width
			};
			_surchargeSwitcher = new Switch { HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, IsEnabled = true, IsToggled = (_contactViewModel.Contact.IsEquivalenceBilledSurcharge.HasValue && _contactViewModel.Contact.IsEquivalenceBilledSurcharge.Value) ? true : false };
			_surchargeSwitcher.Toggled += SurchargeSwitcher_Toggled;

			var cashchargeStackLayout = new StackLayout()
			{
				Padding = new Thickness(Device.OnPlatform(10, 20, 0), 10, Device.OnPlatform(10, 20, 0), Device.OnPlatform(0, 10, 0)),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { cashchargeLabel, _surchargeSwitcher }
			};

			_switchSurchargeFinalLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Children = { GreyLine(), cashchargeStackLayout },
				IsEnabled = _contactViewModel.IsNewContact
			};

			layout.Children.Add(_switchSurchargeFinalLayout);
		}

		void SurchargeSwitcher_Toggled(object sender, ToggledEventArgs e)
		{
			_isEquivalenceSurchargeUpdated = !_isEquivalenceSurchargeUpdated;
			_contactViewModel.Contact.IsEquivalenceBilledSurcharge = e.Value;
		}

#if false // SyncInvoiceForSurchargeCheck is built from its other copy, in View/Contacts/ContactCreateEdit.CountrySaveAndDelete.cs
		async Task SyncInvoiceForSurchargeCheck()
		{
			var salesInvoices = await Using<ISalesInvoiceService>()
				.Find(CommonSearchPredicates.ByContactId(_contactViewModel.Contact.Id));

			foreach (var salesInvoice in salesInvoices)
			{
				// load in with related data
				var syncedInvoice = await Using<ISalesInvoiceService>().FindOne(CommonSearchPredicates.ByRemoteId(salesInvoice.RemoteId));

				if (syncedInvoice == null)
					continue;
				if (HasSurchargeDiscrepancy(syncedInvoice))
					await SyncSalesInvoiceCatalog.SyncInvoice(syncedInvoice, agentCall: null);
			}
		}
#endif

		bool HasSurchargeDiscrepancy(SalesInvoice salesInvoice)
		{
			var any = salesInvoice.LineItems.Any(li => li.IsSurchargeBilled);

			var anyNot = salesInvoice.LineItems.Any(li => li.IsSurchargeBilled == false);

			return anyNot && _surchargeSwitcher.IsToggled || any && _surchargeSwitcher.IsToggled == false;
		}

		T Using<T>() where T : class
		{
			return Xamarin.Forms.DependencyService.Get<T>();
		}

		async Task TaskGetInvoices()
		{
			_associatedInvoices = (await Using<ISalesInvoiceService>().All()).Where(s => s.ContactId == _contactViewModel.Contact.Id).ToList();
		}

        void AddCashChargeToggle(StackLayout layout)
        {
            var cashchargeLabel = new Label()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = BrandingManager.TextDarkGrey(),
                Text = Catalog.GetString("Contact_CreateEdit_CashCriteria_Label", "Cash Criteria"),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 0.8 * _width
            };
            var cashChargeSwitcher = new Switch { HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, IsToggled = (_contactViewModel.Contact.IsCashCriteria.HasValue && _contactViewModel.Contact.IsCashCriteria.Value) ? true : false };
            cashChargeSwitcher.Toggled += cashChargeSwitcher_Toggled;

            var cashchargeStackLayout = new StackLayout()
            {
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), 10, Device.OnPlatform(10, 20, 0), Device.OnPlatform(0, 10, 0)),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { cashchargeLabel, cashChargeSwitcher }
            };

            _switchCashchargeFinalLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { GreyLine(), cashchargeStackLayout },
				IsVisible = false
            };

            layout.Children.Add(_switchCashchargeFinalLayout);
        }

        void cashChargeSwitcher_Toggled(object sender, ToggledEventArgs e)
        {
			// update only if changed
			if (!_contactViewModel.Contact.IsCashCriteria.HasValue || _contactViewModel.Contact.IsCashCriteria != e.Value)
				_contactViewModel.Contact.IsCashCriteria = e.Value;
        }
    }
}
