/*
 * Builds the contact form's tax rate row, its VAT number row and its main address rows with the
 * country picker, adding each to a layout that the caller passes in. The entries use two-way
 * bindings to paths under Contact, so edits go straight into the bound model, and most text
 * changes rerun IsFormValid. The country in App.Country decides which VAT field is bound, which
 * address properties the entries write to and the order of the rows. The tax rate and country
 * pickers keep the model in step by looking up the chosen item by its display name.
 */
namespace Sage.BelviVan.VelbeLix.View.Contacts
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    
    using Sage.BelviVan.VelbeLix.BDL.Helpers;
    using Sage.BelviVan.VelbeLix.BDL.Model;
    using Sage.BelviVan.VelbeLix.Controls;
    using Sage.BelviVan.VelbeLix.Managers;
    using Sage.BelviVan.VelbeLix.Support.Common;
    using Sage.BelviVan.VelbeLix.View.Controls;
    using Sage.BelviVan.VelbeLix.ViewModel;
    
    using Xamarin.Forms;
    
    using Vernacular;

    internal partial class ContactCreateEdit : CreateEditPage
    {
        #region Methods
        /// <summary>
        /// Adds a row that shows the contact's tax rate and opens a modal picker when tapped. The
        /// chosen rate is written to Contact.TaxRate and Contact.TaxRateId.
        /// </summary>
        private void AddTaxRateField(StackLayout layout)
        {
            // The code below reads TaxRate.Id and TaxRate.Name without null checks, so an empty
            // TaxRate stands in when the contact has none.
            _contactViewModel.Contact.TaxRate = _contactViewModel.Contact.TaxRate ?? new TaxRate();
            var lblVatRate = new Label
            {
                Text = Catalog.GetString("vatrateLabel"),
                TextColor = BrandingManager.Grey(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                YAlign = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            labelTaxRateAmount = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.End,
                FontSize = Font.SystemFontOfSize(17).FontSize
            };
            // Only a saved contact with a real rate (Id > 0) shows a name. New contacts, and rates
            // with Id 0, show the placeholder.
            if (_contactViewModel.IsExistingContact && _contactViewModel.Contact.TaxRate.Id > 0)
            {
                labelTaxRateAmount.Text = _contactViewModel.Contact.TaxRate.Name;
            }
            else
                labelTaxRateAmount.Text = Catalog.GetString("PleaseSelectPlaceholder");

            Image constructImage;
            Image moreImage = new Image
            {
                Source = GetAllInvoiceIconString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 30
            };
            constructImage = moreImage;

            var sstlTaxRate = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children = { labelTaxRateAmount, constructImage }
            };

            // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order. On
            // Android this gives padding 20 left, 10 top, 20 right and 20 bottom.
            var taxRateLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children = { lblVatRate, sstlTaxRate },
                Padding =
                    new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(8, 10, 0), Device.OnPlatform(10, 20, 0), Device.OnPlatform(10, 20, 0))
            };

            // When the contact type row is visible, a grey separator line goes above this row.
            if (_contactViewModel.IsContactTypeVisible)
            {
                // The row is kept in a field so that other members of the class can reach it after
                // this method returns.
                _taxRateLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Vertical,
                    Children = { GreyLine(), taxRateLayout }
                };
            }
            else
            {
                _taxRateLayout = taxRateLayout;
            }

            layout.Children.Add(_taxRateLayout);

            // The tap recognizer goes only on the right-hand value and icon group, not on the "VAT
            // rate" caption.
            var tapGestureRecognizer = new TapGestureRecognizer();

            tapGestureRecognizer.Tapped += async (sender, e) =>
            {
                // If no tax rates are loaded, a tap does nothing.
                if (_contactViewModel.TaxRates.Count > 0)
                {
                    // The picker lists only the rates that allow sales tax, and the current name
                    // is passed in as the starting value.
                    var pickerView = new PickerView(_contactViewModel.TaxRates.Where(s => s.AllowSalesTax).ToList(), _contactViewModel.Contact.TaxRate.Name, true);
                    pickerView.OnClosed += (o, args) =>
                    {
                        // Any close that is not a Button other than "Clear" takes the reset
                        // branch. That includes a close raised by something that is not a Button.
                        if (o is Button && (string)((Button)o).CommandParameter != "Clear")
                        {
                            // The picked name is looked up in the full TaxRates list, not the
                            // filtered one. If no rate matches, TaxRate becomes null and TaxRateId
                            // null.
                            _contactViewModel.Contact.TaxRate = _contactViewModel.TaxRates.FirstOrDefault(p => p.Name == (string)pickerView.Value);
                            labelTaxRateAmount.Text = _contactViewModel.Contact.TaxRate != null ? _contactViewModel.Contact.TaxRate.Name : Catalog.GetString("PleaseSelectPlaceholder");
                            _contactViewModel.Contact.TaxRateId = _contactViewModel.Contact.TaxRate != null ? _contactViewModel.Contact.TaxRate.Id : null;
                            // This derives the label again from the model, so a rate whose Name is
                            // empty also falls back to the placeholder.
                            DisplaySelectedTaxRateAmount();
                            UpdateTaxRateVisibility();
                        }
                        else
                        {
                            labelTaxRateAmount.Text = Catalog.GetString("PleaseSelectPlaceholder");
                            // The reset puts back an empty TaxRate instead of null, which keeps
                            // TaxRate.Name safe to read the next time the picker opens.
                            _contactViewModel.Contact.TaxRate = new TaxRate();
                            _contactViewModel.Contact.TaxRateId = null;
                            DisplaySelectedTaxRateAmount();
                            UpdateTaxRateVisibility();
                        }
                    };
                    Application.Current.MainPage.Navigation.PushModalAsync(pickerView);

                }
            };

            sstlTaxRate.GestureRecognizers.Add(tapGestureRecognizer);

            // Applies the initial visibility once the row is in the layout.
            UpdateTaxRateVisibility();

        }

        /// <summary>
        /// Shows the tax rate's name, or the placeholder when there is no rate or its name is
        /// empty.
        /// </summary>
        private void DisplaySelectedTaxRateAmount()
        {
            labelTaxRateAmount.Text = _contactViewModel.Contact.TaxRate != null && !string.IsNullOrEmpty(_contactViewModel.Contact.TaxRate.Name)
                ? _contactViewModel.Contact.TaxRate.Name
                : Catalog.GetString("PleaseSelectPlaceholder");
        }

        /// <summary>
        /// Adds the VAT number row for the current country, if the account settings allow VAT
        /// fields. GB, CA and ES bind Contact.TaxReference, while FR binds Contact.TaxNumber. US
        /// and DE get no row.
        /// </summary>
        private void AddVatField(StackLayout layout)
        {
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.CA:
                case CountryEnum.ES:
                    if (AccountSettingsHelper.ShouldShowVatFields())
                    {
                        layout.Children.Add(GetVatLayout(Catalog.GetString("VatNumber"), "Contact.TaxReference"));
                    }
                    break;
                case CountryEnum.FR:
                    if (AccountSettingsHelper.ShouldShowVatFields())
                    {
                        layout.Children.Add(GetVatLayout(Catalog.GetString("VatNumber"), "Contact.TaxNumber"));
                    }
                    break;
                case CountryEnum.US:
                case CountryEnum.DE:
                    break;
                // Any country without a case here throws, so each new CountryEnum value needs its
                // own case.
                default:
                    throw new NotSupportedException("Country not supported");
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "GetDefaultStackLayout is responsible for disposing."), SuppressMessage(
             "Microsoft.Design",
             "CA1026:DefaultParametersShouldNotBeUsed",
             Justification = "Default parameters are simply easier to use.")]
        private StackLayout GetVatLayout(string label, string path, bool isRequiredField = false)
        {
            // The label takes 45% of the page width and the entry 55%. For example, with _width
            // 360 they get 162 and 198.
            var lblRegNum = new Label
            {
                Text = label,
                TextColor = BrandingManager.Grey(),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                XAlign = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 0.45 * _width
            };

            var entTaxReference = new BorderlessEntry
            {
                HeightRequest = 35,
                WidthRequest = 0.55 * _width,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Default
            };

            // Two-way binding writes typed text straight into the model property named by path,
            // resolved against the entry's binding context.
            entTaxReference.SetBinding(Entry.TextProperty, path, BindingMode.TwoWay, null, null);
            entTaxReference.TextChanged += (sender, args) => { IsFormValid(); };

            var vatTaxReferenceLayout = new StackLayout
            {
                Children = { lblRegNum, entTaxReference },
                Padding =
                    new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), Device.OnPlatform(10, 20, 0), Device.OnPlatform(0, 5, 0)),
                Orientation = StackOrientation.Horizontal
            };

            // The row is start-aligned on iOS and centred on Android and Windows Phone.
            vatTaxReferenceLayout.HorizontalOptions = Device.OnPlatform(LayoutOptions.StartAndExpand, LayoutOptions.CenterAndExpand, LayoutOptions.CenterAndExpand);
            return vatTaxReferenceLayout;
        }

        /// <summary>
        ///   Adds the main address rows and the country picker to the screen.
        ///   The bound fields and the order of the rows depend on the country.
        /// </summary>
        private void AddMainAddressDetails(StackLayout layout)
        {
            // The placeholder marks the field as required when the contact is being created from a
            // sales invoice and the culture settings require an address on invoices.
            var entStreet1 = new AutoCapsEntry { Placeholder = (_contactViewModel.RootPage == ModelEntityEnum.SalesInvoice && App.Instance.CultureSettings.AddressRequiredForInvoice ? Catalog.GetString("Contact_CreateEdit_Street1_Required") : Catalog.GetString("street1")), HeightRequest = 35 };
            // GB, US, DE and FR bind the named address fields (Street1, Street2, Town). Every
            // other country uses the generic Line1, Line2 and Line3.
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.DE:
                case CountryEnum.FR:
                    entStreet1.SetBinding(Entry.TextProperty, "Contact.MainAddress.Street1", BindingMode.TwoWay, null, null);
                    break;
                default:
                    entStreet1.SetBinding(Entry.TextProperty, "Contact.MainAddress.Line1", BindingMode.TwoWay, null, null);
                    break;
            }
            entStreet1.TextChanged += (sender, args) => { IsFormValid(); };
            // The street entry is kept in a field so that other members of the class can reach it.
            _address1 = entStreet1;
            layout.Children.Add(GetDefaultStackLayout(entStreet1));

            var entStreet2 = new AutoCapsEntry { Placeholder = Catalog.GetString("street2"), HeightRequest = 35 };
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.DE:
                case CountryEnum.FR:
                    entStreet2.SetBinding(Entry.TextProperty, "Contact.MainAddress.Street2", BindingMode.TwoWay, null, null);
                    break;
                default:
                    entStreet2.SetBinding(Entry.TextProperty, "Contact.MainAddress.Line2", BindingMode.TwoWay, null, null);
                    break;
            }
            entStreet2.TextChanged += (sender, args) => { IsFormValid(); };
            layout.Children.Add(GetDefaultStackLayout(entStreet2));

            var entTown = new AutoCapsEntry { Placeholder = (_contactViewModel.RootPage == ModelEntityEnum.SalesInvoice && App.Instance.CultureSettings.AddressRequiredForInvoice ? Catalog.GetString("Contact_CreateEdit_Towncity_Required") : Catalog.GetString("towncity")), HeightRequest = 35 };
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.DE:
                case CountryEnum.FR:
                    entTown.SetBinding(Entry.TextProperty, "Contact.MainAddress.Town", BindingMode.TwoWay, null, null);
                    break;
                default:
                    entTown.SetBinding(Entry.TextProperty, "Contact.MainAddress.Line3", BindingMode.TwoWay, null, null);
                    break;
            }
            entTown.TextChanged += (sender, args) => { IsFormValid(); };
            // The town entry is also kept, in _address2.
            _address2 = entTown;
            // The county and postcode entries are half the width less 25. With _width 360 that is
            // 155.
            var entCounty = new AutoCapsEntry { Placeholder = Catalog.GetString("county"), WidthRequest = (0.50 * _width) - 25, VerticalOptions = LayoutOptions.CenterAndExpand };
            // DE is not in this list, so its county would bind Line4. DE never adds the county
            // row, though.
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.FR:
                    entCounty.SetBinding(Entry.TextProperty, "Contact.MainAddress.County", BindingMode.TwoWay, null, null);
                    break;
                default:
                    entCounty.SetBinding(Entry.TextProperty, "Contact.MainAddress.Line4", BindingMode.TwoWay, null, null);
                    break;
            }
            entCounty.TextChanged += (sender, args) => { IsFormValid(); };
            var entPostalCode = new AllCapsEntry
            {
                Placeholder =
                (_contactViewModel.RootPage == ModelEntityEnum.SalesInvoice && App.Instance.CultureSettings.AddressRequiredForInvoice ? Catalog.GetString("Contact_CreateEdit_Postcode_Required") : 
                    Catalog.GetString("postcode")),
                WidthRequest = (0.50 * _width) - 25,
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Every country binds Postcode directly. Its changes go to a named handler instead of
            // the IsFormValid lambda used by the other entries.
            entPostalCode.SetBinding(Entry.TextProperty, "Contact.MainAddress.Postcode", BindingMode.TwoWay, null, null);
            entPostalCode.TextChanged += OnPostalCode_TextChanged;
            // Row order follows the local address style. DE shows postcode then town with no
            // county, FR shows postcode, town and county, and the rest show town, county and
            // postcode.
            switch (App.Country)
            {
                case CountryEnum.DE:
                    layout.Children.Add(GetDefaultStackLayout(entPostalCode));
                    layout.Children.Add(GetDefaultStackLayout(entTown));
                    break;
                case CountryEnum.FR:
                    layout.Children.Add(GetDefaultStackLayout(entPostalCode));
                    layout.Children.Add(GetDefaultStackLayout(entTown));
                    layout.Children.Add(GetDefaultStackLayout(entCounty));
                    break;
                default:
                    layout.Children.Add(GetDefaultStackLayout(entTown));
                    layout.Children.Add(GetDefaultStackLayout(entCounty));
                    layout.Children.Add(GetDefaultStackLayout(entPostalCode));
                    break;
            }

            var lblCountry = new Label
            {
                Text = Catalog.GetString("Country"),
                TextColor = BrandingManager.Grey(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                VerticalOptions = LayoutOptions.Center,
                YAlign = TextAlignment.Center
            };

            var countries = APIObject.Countries;
            // A Country object is created when the address has none, because the code below reads
            // and writes Country.Id.
            if (_contactViewModel.Contact.MainAddress.Country == null)
            {
                _contactViewModel.Contact.MainAddress.Country = new Country();
            }
            // The picker items are country names in the same order as APIObject.Countries.
            // Selections are mapped back to a country by name, so with duplicate names the first
            // match wins.
            var pickerCountry = InitializePicker(Catalog.GetString("Country"), 0.6 * _width, countries.Select(s => s.Name).ToList());
            // With no countries loaded, the picker is disabled.
            pickerCountry.IsEnabled = countries.Count > 0;

            // For a saved contact with a country, the item whose name matches that country's Id is
            // selected. If the Id is not in the list, nothing is selected.
            if (_contactViewModel.IsExistingContact && _contactViewModel.Contact.MainAddress.Country.Id > 0)
            {
                if (countries.FirstOrDefault(s => s.Id == _contactViewModel.Contact.MainAddress.Country.Id) != null)
                    pickerCountry.SelectedIndex = pickerCountry.Items.IndexOf(countries.FirstOrDefault(s => s.Id == _contactViewModel.Contact.MainAddress.Country.Id).Name);
            }
            else
            {
                // New contacts default to the culture's country name. IndexOf gives -1 when the
                // name is not in the list, which leaves nothing selected.
                pickerCountry.SelectedIndex = pickerCountry.Items.IndexOf(App.Instance.CultureSettings.CountryName);
                if (pickerCountry.SelectedIndex >= 0 && countries.FirstOrDefault(s => s.Name == pickerCountry.Items[pickerCountry.SelectedIndex]) != null)
                {
                    // The default country's Id is written into the model at once, so it is saved
                    // even if the user never touches the picker.
                    _contactViewModel.Contact.MainAddress.Country.Id = countries.FirstOrDefault(s => s.Name == pickerCountry.Items[pickerCountry.SelectedIndex]).Id;
                }
            }

            // The handler is attached after the initial selection, so setting SelectedIndex above
            // does not run it or IsFormValid.
            pickerCountry.SelectedIndexChanged += (sender, e) =>
            {
                // The form is rechecked before the new country Id is copied into the model.
                IsFormValid();
                _contactViewModel.Contact.MainAddress.Country.Id = countries.FirstOrDefault(s => s.Name == pickerCountry.Items[pickerCountry.SelectedIndex]).Id;
            };
            pickerCountry.HorizontalOptions = LayoutOptions.FillAndExpand;

            Image constructImage;
            Image moreImage = new Image
            {
                Source = GetAllInvoiceIconString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30
            };
            constructImage = moreImage;

            StackLayout ssrSeeAllOptions = new StackLayout
            {
                Children = { constructImage },
                Padding = new Thickness(0, 4, 0, 4),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            ssrSeeAllOptions.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => pickerCountry.Focus()) });

            var sstlCountry = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0,
                Children = { pickerCountry }
            };

            // The country row has a fixed height of 40, with horizontal padding of 10 on iOS and
            // 20 on Android.
            var countryLayout = new StackLayout
            {
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0, Device.OnPlatform(10, 20, 0), 0),
                Children = { lblCountry, sstlCountry }
            };

            layout.Children.Add(countryLayout);
        }
        #endregion
    }
}
