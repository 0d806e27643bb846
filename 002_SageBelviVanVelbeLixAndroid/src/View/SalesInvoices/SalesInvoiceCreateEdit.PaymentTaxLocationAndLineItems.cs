using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix;
using Sage.BelviVan.VelbeLix.Support;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;
using System.Collections.Generic;
using Vernacular;
using Sage.BelviVan.VelbeLix.ViewModel;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.View.Controls.DataEntryControls;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
	public partial class SalesInvoiceCreateEdit : CreateEditPage, ITapLock
	{
		#region PaymentMethod
		
		void AddPaymentMethod(StackLayout layout)
        {
			
			var paymentMethodLabel = new Label
			{
				Text = Catalog.GetString("paymentmethodLabel"),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				YAlign = TextAlignment.Center,
                XAlign = TextAlignment.Start,
				FontSize = Font.SystemFontOfSize((Device.OnPlatform(16, 18, 18))).FontSize
			};

			var pickerPaymentMethod = InitializePicker(Catalog.GetString("RequiredPlaceholder"), _paymentMethods.Select(s => s.Name)); //Select PaymentMethod
            pickerPaymentMethod.WidthRequest = Device.OnPlatform(_width * 0.35, _width * 0.4, _width * 0.4);
			pickerPaymentMethod.SelectedIndex = -1;

			if (_paymentMethods != null && _paymentMethods.Count > 0)
			{
				_viewModel.SalesInvoice.PaymentMethodId = _viewModel.SalesInvoice.PaymentMethodId ?? _viewModel.SalesInvoice.InvoiceSettings?.PaymentMethod?.Id;
				if (_viewModel.SalesInvoice.PaymentMethodId != null)
				{
					var paymentMethod = _paymentMethods.FirstOrDefault(s => s.Id == _viewModel.SalesInvoice.PaymentMethodId.Value);
					if (paymentMethod != null)
					{
						pickerPaymentMethod.SelectedIndex = pickerPaymentMethod.Items.IndexOf(paymentMethod.Name);
					}
				}
			}

			pickerPaymentMethod.SelectedIndexChanged += pickerPaymentMethod_SelectedIndexChanged;

			var dropDownImage = new Image
			{
				Source = GetAllInvoiceIconString(),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 30
			};

			var dropDownImageStack = new StackLayout
			{
				Children = {
					dropDownImage
				},
				Padding = new Thickness(0, 4, 0, 4),
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

			//Tap Gesture
			var viewTap = new TapGestureRecognizer();
			viewTap.Tapped += (sender, e) =>
			{
				pickerPaymentMethod.Focus();
			};
			dropDownImageStack.GestureRecognizers.Add(viewTap);

			var pickerStackLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Spacing = 0,
				Children =
				{
					pickerPaymentMethod
				}
			};

			var mainStackLayout = new StackLayout
			{
				Children = { paymentMethodLabel, pickerStackLayout },
				HeightRequest = Device.OnPlatform(40, 60, 60),
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				Padding = new Thickness(10, Device.OnPlatform(0, 10, 10), 0, 0)
			};

			layout.Children.Add(mainStackLayout);
		}

		/// <summary>
        /// Initialized Picker 
        /// </summary>
        /// <param name="title">title</param>
        /// <param name="list">list</param>
        /// <returns>picker</returns>
        Picker InitializePicker(string title, IEnumerable<string> list)
        {
            var picker = new CustomPicker()
            {
                Title = title,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsEnabled = list.Any()
            };

            foreach (var item in list)
            {
                picker.Items.Add(item);
            }

            picker.SelectedIndex = 0;

            return picker;
        }

		/// <summary>
        /// Gets the platform specific arrow icon
        /// </summary>
        /// <returns>return image file with path</returns>
        private string GetAllInvoiceIconString()
        {
            return Device.OnPlatform(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("AllInvoiceIcon_Andr"), Catalog.GetString("AllInvoiceIcon_Win"));
        }

		/// <summary>
		/// Pickers the payment method selected index changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event argument</param>
		void pickerPaymentMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			Picker pickerPaymentMethod = sender as Picker;
			_viewModel.SalesInvoice.PaymentMethodId = _paymentMethods.FirstOrDefault(s => pickerPaymentMethod != null && s.Name == pickerPaymentMethod.Items[pickerPaymentMethod.SelectedIndex])?.Id;
		}

		#endregion PaymentMethod

		#region TaxLocation
		/// <summary>
        /// Add TaxLocation
        /// </summary>
        /// <param name="layout">tax location</param>
        void AddTaxLocation(StackLayout layout)
        {
            var TaxLocationLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                TextColor = BrandingManager.TextDarkGrey(),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 0.4 * _width,
				Text = Catalog.GetString("TaxProfile_label")
            };

            var placeHolderText = Catalog.GetString((_countryCode == CountryEnum.CA) ? "PleaseSelectPlaceholder" : "RequiredPlaceholder");
            _taxLocationValueLabel = new Label
            {
                Text = (_viewModel.SalesInvoice.TaxProfile.TaxLocation != null && !string.IsNullOrEmpty(_viewModel.SalesInvoice.TaxProfile.TaxLocation.Name)) ? _viewModel.SalesInvoice.TaxProfile.TaxLocation.Name : placeHolderText,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.End,
                TextColor = Color.FromHex("#9a9b9c"),
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };

            var dropDownImage = new Image
            {
                Source = Device.OnPlatform(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("AllContactIcon_Andr"), Catalog.GetString("AllContactIcon_Win")),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30
            };

            //Drop down list view
            var dropDownListViewStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    Children = {
                        dropDownImage
                    }
                };

            //Tap Gesture
            var dropDownTap = new TapGestureRecognizer();
            dropDownTap.Tapped += async (sender, e) =>
            {
                await NavigateToTaxLocation();
            };

            var mainStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { TaxLocationLabel, _taxLocationValueLabel, dropDownListViewStack },
                HeightRequest = Device.OnPlatform(40, 48, 48),
                Padding = new Thickness(Device.OnPlatform(10, 10, 0), Device.OnPlatform(5, 10, 0), 10, Device.OnPlatform(3, 0, 0))
            };

            mainStackLayout.GestureRecognizers.Add(dropDownTap);

            layout.Children.Add(mainStackLayout);
        }
        /// <summary>
        /// used to navigate to the select tax profile for sales invoice
        /// </summary>
        /// <returns>nothing</returns>
        async Task NavigateToTaxLocation()
        {
#if OTHER_APP_VERSION // SelectTaxProfileForSalesInvoice exists nowhere in the tree; SelectTaxProfile in View/SalesInvoices/SalesInvoiceCreateEdit.PageOverrides.cs is built in its place
            await Navigation.PushAsync(new SelectTaxProfileForSalesInvoice(GetTaxProfile) { TaxProfiles = _taxProfiles });
#else
            await SelectTaxProfile();
#endif
        }
        /// <summary>
        /// Selects the tax profile CA.
        /// </summary>
        /// <param name="args">tax profile</param>
        private void SetTaxProfileForCA(ItemTappedEventArgs args)
        {
            var selectedTaxProfile = (TaxProfiles)args.Item;
            _viewModel.TaxProfile = selectedTaxProfile;
            _taxLocationValueLabel.Text = selectedTaxProfile.TaxLocation.Name;
            _viewModel.SalesInvoice.TaxProfile = selectedTaxProfile;
            if (_viewModel.SalesInvoice.LineItems != null && _viewModel.SalesInvoice.LineItems.Count > 0)
            {
                CalculateLineItemTax();
                CalculateTotals();
                InitalizeView();
            }
        }
        #endregion TaxLocation

		#region References
		
		void AddReference(StackLayout layout)
		{
			var referenceLabel = new Label
			{
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                TextColor = BrandingManager.TextDarkGrey(),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 0.4 * _width,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = Catalog.GetString("referenceLabel")
			};

			var referenceValue = new AutoCapsEntry
			{
                WidthRequest = 0.6 * _width,
                TextColor = Color.FromHex("#9a9b9c")
			};

			referenceValue.SetBinding(Entry.TextProperty, "SalesInvoice.Reference", BindingMode.TwoWay);


			var mainStackLayout = new StackLayout
			{
                HeightRequest = 44,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children = { referenceLabel, referenceValue },
                Padding = new Thickness(Device.OnPlatform(10, 10, 10), Device.OnPlatform(0, 10, 10), Device.OnPlatform(10, 10, 10), 0)
			};

			layout.Children.Add(mainStackLayout);
		}

		#endregion

		#region TaxProfile
		/// <summary>
        /// Get Tax Profile and navigate to SalesInvoicePage CA Only
        /// </summary>
        /// <param name="taxProfileId">Tax Profile</param>
        void GetTaxProfile(int taxProfileId)
        {
            Navigation.PopAsync();
            TaxProfileForInvoiceUpdatedDelegate(taxProfileId);
        }

        void TaxProfileForInvoiceUpdatedDelegate(int taxProfileId)
        {
            _viewModel.SalesInvoice.TaxProfile = TaxProfileDataAccess.GetTaxProfiles(taxProfileId);
            _viewModel.SalesInvoice.TaxProfileId = Convert.ToString(_viewModel.SalesInvoice.TaxProfile.Id);
            _taxProfiles = TaxProfileDataAccess.GetTaxProfiles();
            _taxLocationValueLabel.Text = _viewModel.SalesInvoice.TaxProfile.TaxLocation.Name;
            CalculateLineItemTax();
            InitalizeView();
        }
		#endregion TaxProfile
		void dueDate_DateSelected(object sender, DateChangedEventArgs e)
		{
            _viewModel.InvoiceDueDateTime = e.NewDate;
		}

		#region Add_LineItems
		/// <summary>
		/// Adds the items header row and the line items.
		/// </summary>
		/// <param name="layout">Layout.</param>
		void AddItem(StackLayout layout)
		{

            //Add Items Title Label
            var addItemTitle = new Label { TextColor = BrandingManager.HeadingGreen(), Text = Catalog.GetString("AddItemTitle"), HorizontalOptions = LayoutOptions.Start, FontSize = Font.SystemFontOfSize(18).FontSize, VerticalOptions = LayoutOptions.CenterAndExpand };
			//Add Items Required Label
			var requiredLabel = new Label { Text = Catalog.GetString("RequiredLabel"), HorizontalOptions = LayoutOptions.Start, TextColor = Color.FromHex("#9a9b9c"), VerticalOptions = LayoutOptions.CenterAndExpand };

			var headerStackLayout = new StackLayout
			{
				Children = { addItemTitle, requiredLabel },
                WidthRequest = 0.8 * _width,
				Orientation = StackOrientation.Horizontal
			};

			if (_viewModel.SalesInvoice.LineItems == null || _viewModel.SalesInvoice.LineItems.Count <= 0)
			{
				_linesIsValid = false;
			}

			if (_viewModel.SalesInvoice.LineItems != null && _viewModel.SalesInvoice.LineItems.Count > 0)
			{
				var count = _viewModel.SalesInvoice.LineItems.Count(lineItem => lineItem.IsDeleted);
				if (count == _viewModel.SalesInvoice.LineItems.Count)
				{
					_linesIsValid = false;
				}
			}

			//Add Line Items button present in the header row
			AddLineItems(layout, requiredLabel);

			// Add a Image(+ Add Line Items ) button at the end of row(first row)
			var addLineItemsImageButton = new Image
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 0.1 * _width,
				Source = Device.OnPlatform(Catalog.GetString("RoundAddFillButton"), Catalog.GetString("AddIcon_Andr"), Catalog.GetString("AddIcon_Win"))
			};

			//Overall stack layout to hold the first row
			var itemsColumnStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				Children = { headerStackLayout, addLineItemsImageButton },   // Add items and "+ Add Line Items" button
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(Device.OnPlatform(0, 10, 10), Device.OnPlatform(5, 10, 10), 10, Device.OnPlatform(5, 0, 0))
			};
			
			//Tap Gesture
			var addLineItemsImageButtonTap = new TapGestureRecognizer();
			addLineItemsImageButtonTap.Tapped += async (sender, e) =>
			{
				await AddNewLineItemToInvoice();
			};
			itemsColumnStack.GestureRecognizers.Add(addLineItemsImageButtonTap);

			layout.Children.Add(itemsColumnStack);    // Overall stacklayout to layout
			
		}

		/// <summary>
		/// used to navigate to the add line item
		/// </summary>
		async Task AddNewLineItemToInvoice()
		{
#if OTHER_APP_VERSION // AddNewLineItemToInvoice: this body calls a class that exists nowhere in the tree (AddLineItemToInvoice); AddNewLineItem in View/SalesInvoices/SalesInvoiceCreateEdit.PageOverrides.cs is built in its place
			var linesvisualElements = Layout.Children.Where(element => element.StyleId == "Lines");
			await Navigation.PushAsync(new AddLineItemToInvoice { IsEnabled = false, LinesVisualElements = linesvisualElements }, true);
#else
			await AddNewLineItem();
#endif
		}

		/// <summary>
        /// Adds the line items.
        /// </summary>
        /// <param name="layout">Layout.</param>
        void AddLineItems(StackLayout layout, Label requiredLabel)
        {
            if (_viewModel.SalesInvoice.LineItems == null) return;
            _viewModel.SalesInvoice.LineItems.RemoveAll(x => string.IsNullOrEmpty(x.Description));
            _viewModel.SalesInvoice.LineItems.RemoveAll(x => x.IsNew && x.IsDeleted);

            foreach (var lineItem in _viewModel.SalesInvoice.LineItems.Where(x => !x.IsDeleted))
            {
                requiredLabel.Text = string.Empty;
                
                // Image to hold the next icon
                var arrowImage = new Image
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    WidthRequest = Device.OnPlatform(0.05 * _width, 0.1 * _width, 0.1 * _width),
                    Source = Device.OnPlatform(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("SalesInvoiceCreateEdit_OverFlowIcon"), Catalog.GetString("SalesInvoiceCreateEdit_OverFlowIcon"))
                };

                var rightStackLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    Children = 
                    {
                        arrowImage
                    }
                };
        
                //Tap Gesture
                var viewTap = new TapGestureRecognizer();
                viewTap.Tapped += async (s, e) =>
                {
#if OTHER_APP_VERSION // AddLineItemToInvoice exists nowhere in the tree; DisplayItemActionSheet in View/SalesInvoices/SalesInvoiceCreateEdit.PageOverrides.cs is built in its place
                    await Navigation.PushAsync(new AddLineItemToInvoice(lineItem) { IsEnabled = true });
#else
                    await DisplayItemActionSheet(lineItem);
#endif
                };
                var lineItemView = new StackLayout
                {
                    Children = 
                    {
                        new LineItemView(lineItem, GetTaxRates()), // Line items
                        rightStackLayout
                    },
                    Orientation = StackOrientation.Horizontal,
                    Padding= new Thickness(Device.OnPlatform(10, 10, 10), Device.OnPlatform(10, 0, 0), Device.OnPlatform(10, 10, 10), 0 ),
                    Spacing = 0
                };

                lineItemView.GestureRecognizers.Add(viewTap);

                layout.Children.Add(lineItemView);
                layout.Children.Add(SingleSeperator());

                _linesIsValid = true;
            }
        }

        IReadOnlyList<TaxRate> GetTaxRates()
        {
            var countryCode = App.Country;
            if ( countryCode != CountryEnum.US )
            {
                return null;
            }

            var taxRates = TaxRateApiUtilies.GetTaxRates(_viewModel.InvoiceCreateDateTime);

            if (taxRates == null || taxRates.Count == 0)
            {
                DisplayAlert(Catalog.GetString("DataError"), Catalog.GetString("MissingTaxRate"), Catalog.GetString("OKButton"));
            }

            return taxRates;
        }
		#endregion Add_LineItems
	}
}
