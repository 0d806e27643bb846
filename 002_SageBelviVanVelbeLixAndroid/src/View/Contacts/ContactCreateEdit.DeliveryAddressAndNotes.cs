/*
 * Builds the delivery-address and notes sections of the contact create/edit form and the
 * validation hooks they share. AddDeliveryAddressDetails adds a switch row, a set of address
 * entries two-way bound to Contact.DeliveryAddress paths chosen by App.Country, and a country
 * picker filled from APIObject.Countries. The picker's selection is seeded from the contact's
 * stored country id or the culture's country name, and that choice is written back to the model.
 * Every entry, the picker and the notes editor call IsFormValid on change, which stores the view
 * model's required-field check in _isformValid. The methods share page state: _contactViewModel,
 * _width, _addressSwitcher, _deliveryAddressLayout and _maxPostalCodeLength.
 */
namespace Sage.BelviVan.VelbeLix.View.Contacts
{
    using System;
    using System.Linq;
    using Sage.BelviVan.VelbeLix.Controls;
    using Managers;
    using ViewModel;
    using Support.Common;
    using Xamarin.Forms;
    using System.Collections.Generic;
    using Sage.BelviVan.VelbeLix.BDL.Model;
    using Vernacular;


    internal partial class ContactCreateEdit : CreateEditPage
    {
        /// <summary>
        /// Appends the delivery section to the given layout, but adds nothing for some German
        /// contacts. The country picker is the only part that writes to the model directly rather
        /// than through bindings.
        /// </summary>
        private void AddDeliveryAddressDetails(StackLayout layout)
        {
            // An existing German supplier gets no delivery section at all. The method returns
            // before anything is added, so _addressSwitcher and _deliveryAddressLayout are not
            // assigned by this call in that case.
            if (App.Country == CountryEnum.DE) {
                if (_contactViewModel.IsExistingContact) {
                    if (_contactViewModel.Contact.ContactType.Id == (int)ContactTypeEnum.Supplier) {
                        return;
                    }
                }
            }

            // Separator placed above the switch row.
            layout.Children.Add(GreyLine());

            var deliverySwitcherLabelContainer = new StackLayout
            {
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), 10,  Device.OnPlatform(10, 20, 0), Device.OnPlatform(0, 10, 0)),
                Children =
				{ 
					new Label 
                        { 
                            HorizontalOptions = LayoutOptions.StartAndExpand, 
                            TextColor = BrandingManager.TextDarkGrey(),
                            Text = Catalog.GetString("Contact_DeliveryAddress_As_Main"), 
                            FontSize = Font.SystemFontOfSize(16).FontSize,
                            FontAttributes = FontAttributes.Bold, 
                            WidthRequest = 0.8 * _width 
                        },
                    (_addressSwitcher = new Switch
                        {
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            IsToggled = _contactViewModel.IsNewContact || _contactViewModel.Compare(_contactViewModel.Contact.MainAddress, _contactViewModel.Contact.DeliveryAddress)
                        })
				}
            };
            // The handler is attached after IsToggled is set in the initializer, so that initial
            // value does not raise Toggled.
            _addressSwitcher.Toggled += switcher_Toggled;
            layout.Children.Add(deliverySwitcherLabelContainer);
            // The switch row is shown only while IsDeliveryAddressRequired on the binding context
            // is true.
            deliverySwitcherLabelContainer.SetBinding(IsVisibleProperty, "IsDeliveryAddressRequired");

            var delStreetEntry = new AutoCapsEntry
            {
                Placeholder = Catalog.GetString("street1"),
                HeightRequest = 35,
            };
            // GB, US, DE and FR bind to named address fields; every other country binds to the
            // generic Line1 to Line4 fields. The entries that follow use the same split.
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.DE:
                case CountryEnum.FR:  
                    delStreetEntry.SetBinding(Entry.TextProperty, "Contact.DeliveryAddress.Street1", BindingMode.TwoWay);
                    break;
                default:
                    delStreetEntry.SetBinding(Entry.TextProperty, "Contact.DeliveryAddress.Line1", BindingMode.TwoWay);
                    break;
            }
            // Each keystroke re-runs the required-field check.
            delStreetEntry.TextChanged += (sender, args) => IsFormValid();

            var delStreetEntry2 = new AutoCapsEntry
            {
                Placeholder = Catalog.GetString("street2"),
                HeightRequest = 35,
            };
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.DE:
                case CountryEnum.FR:    
                    delStreetEntry2.SetBinding(Entry.TextProperty, "Contact.DeliveryAddress.Street2", BindingMode.TwoWay);
                    break;
                default:
                    delStreetEntry2.SetBinding(Entry.TextProperty, "Contact.DeliveryAddress.Line2", BindingMode.TwoWay);
                    break;
            }
            delStreetEntry2.TextChanged += (sender, args) => IsFormValid();

            var delTownEntry = new AutoCapsEntry
            {
                Placeholder = Catalog.GetString("towncity"),
                HeightRequest = 35,
            };
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.DE:
                case CountryEnum.FR:
                    delTownEntry.SetBinding(Entry.TextProperty, "Contact.DeliveryAddress.Town", BindingMode.TwoWay);
                    break;
                default:
                    delTownEntry.SetBinding(Entry.TextProperty, "Contact.DeliveryAddress.Line3", BindingMode.TwoWay);
                    break; 
            }
            
            delTownEntry.TextChanged += (sender, args) => IsFormValid();

            var delCountyEntry = new AutoCapsEntry
            {
                Placeholder = Catalog.GetString("county"),
                HeightRequest = 35,
                WidthRequest = 0.5 * _width - 25
            };
            // DE is not in this list, so its county entry binds to Line4. The DE layout below
            // never adds this entry, however.
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:    
                case CountryEnum.FR:
                    delCountyEntry.SetBinding(Entry.TextProperty, "Contact.DeliveryAddress.County", BindingMode.TwoWay);
                    break;
                default:
                    delCountyEntry.SetBinding(Entry.TextProperty, "Contact.DeliveryAddress.Line4", BindingMode.TwoWay);
                    break; 
            }
            
            delCountyEntry.TextChanged += (sender, args) => IsFormValid();

            var delPostCode = new AllCapsEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = Catalog.GetString("postcode"),
                HeightRequest = 35,
                WidthRequest = 0.5 * _width - 25
            };
            delPostCode.SetBinding(Entry.TextProperty, "Contact.DeliveryAddress.Postcode", BindingMode.TwoWay);
            // The postcode uses its own handler so it can trim length before validating.
            delPostCode.TextChanged += OnPostalCode_TextChanged;

            var bg = new Label { Text = Catalog.GetString("Country"), TextColor = BrandingManager.Grey(), FontSize = Font.SystemFontOfSize(16).FontSize, VerticalOptions = LayoutOptions.CenterAndExpand, YAlign = TextAlignment.Center };
            var countries = APIObject.Countries;
            // Guarantees a Country object, so the Id reads and writes below do not hit null.
            if (_contactViewModel.Contact.DeliveryAddress.Country == null)
                _contactViewModel.Contact.DeliveryAddress.Country = new Country();

            // Picker items are the country names in APIObject.Countries order. Name lookups then
            // map an item back to a country; with duplicate names the first match wins.
            var deliveryPickerCountry = InitializePicker(Catalog.GetString("Country"), 0.6 * _width, countries.Select(s => s.Name).ToList());
            // An empty country list leaves the picker disabled.
            deliveryPickerCountry.IsEnabled = countries.Count > 0;

            if (_contactViewModel.IsExistingContact)
            {
                var cc = _contactViewModel.Contact.DeliveryAddress.Country.Id;
                // With a positive stored id, the country with that id is selected by name. If no
                // country has that id, First throws and the catch falls back to the culture's
                // country name. In that fallback the model's Id is left unchanged.
                if (cc > 0) {
                    try
                    {
                        deliveryPickerCountry.SelectedIndex = deliveryPickerCountry.Items.IndexOf(countries.Where(s => s.Id == _contactViewModel.Contact.DeliveryAddress.Country.Id).First().Name);
                    }
                    catch (Exception)
                    {
                        // IndexOf returns -1 when the culture's name is not in the list, which
                        // leaves nothing selected.
                        deliveryPickerCountry.SelectedIndex = deliveryPickerCountry.Items.IndexOf(App.Instance.CultureSettings.CountryName);
                    }
                }
                else
                {
                    // Without a stored country, the culture's country is preselected. Its Id is
                    // written back so the model holds a country even if the user never opens the
                    // picker. For example, a culture name found at index 3 copies the Id of the
                    // first country with that name.
                    deliveryPickerCountry.SelectedIndex = deliveryPickerCountry.Items.IndexOf(App.Instance.CultureSettings.CountryName);
                    if (deliveryPickerCountry.SelectedIndex >= 0 && countries.FirstOrDefault(s => s.Name == deliveryPickerCountry.Items[deliveryPickerCountry.SelectedIndex]) != null)
                        _contactViewModel.Contact.DeliveryAddress.Country.Id = countries.FirstOrDefault(s => s.Name == deliveryPickerCountry.Items[deliveryPickerCountry.SelectedIndex]).Id;
                }
            }
            else
            {
                deliveryPickerCountry.SelectedIndex = deliveryPickerCountry.Items.IndexOf(App.Instance.CultureSettings.CountryName);
                if (deliveryPickerCountry.SelectedIndex >= 0 && countries.FirstOrDefault(s => s.Name == deliveryPickerCountry.Items[deliveryPickerCountry.SelectedIndex]) != null)
                    _contactViewModel.Contact.DeliveryAddress.Country.Id = countries.FirstOrDefault(s => s.Name == deliveryPickerCountry.Items[deliveryPickerCountry.SelectedIndex]).Id;
            }
            // On a new selection, IsFormValid runs before the Country object is replaced, so that
            // check sees the previous country. The model then receives the actual Country instance
            // from the list, not just an id.
            deliveryPickerCountry.SelectedIndexChanged += (sender, e) =>
            {
                IsFormValid();
                _contactViewModel.Contact.DeliveryAddress.Country = countries.FirstOrDefault(s => s.Name == deliveryPickerCountry.Items[deliveryPickerCountry.SelectedIndex]);
            };

            var allInvoiceIcon = new Image
            {
                Source = GetAllInvoiceIconString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30,
            };

            var iconLayout = new StackLayout
            {
                Children = { allInvoiceIcon },
                Padding = new Thickness(0, 4, 0, 4),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            iconLayout.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => deliveryPickerCountry.Focus()) });

            var deliveryCountryPickerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0,
                Children = { deliveryPickerCountry }
            };

            var labelCountryLayout = new StackLayout
            {
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { bg, deliveryCountryPickerLayout },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0, Device.OnPlatform(10, 20, 0), Device.OnPlatform(0, 10, 0))
            };

            _deliveryAddressLayout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };

            // Field order depends on the country. DE shows street, street 2, postcode and town
            // with no county. FR shows the same four plus county. Every other country shows
            // street, street 2, town, county and postcode. Each ends with the country row.
            switch (App.Country)
            {
                case CountryEnum.DE:
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delStreetEntry));
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delStreetEntry2));
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delPostCode));
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delTownEntry));
                    _deliveryAddressLayout.Children.Add(labelCountryLayout);
                    break;
                case CountryEnum.FR:  
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delStreetEntry));
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delStreetEntry2));
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delPostCode));
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delTownEntry));
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delCountyEntry));
                    _deliveryAddressLayout.Children.Add(labelCountryLayout);
                    break;
                default:
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delStreetEntry));
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delStreetEntry2));
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delTownEntry));
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delCountyEntry));
                    _deliveryAddressLayout.Children.Add(GetDefaultStackLayout(delPostCode));
                    _deliveryAddressLayout.Children.Add(labelCountryLayout);
                    break;
            }

            layout.Children.Add(_deliveryAddressLayout);
            // If the switch starts on, the entries start hidden and IsDeliveryAddressProvided is
            // cleared, so the view model treats the delivery address as not supplied.
            if (_addressSwitcher.IsToggled)
            {
                _deliveryAddressLayout.IsVisible = false;
                _contactViewModel.IsDeliveryAddressProvided = false;
            }
        }

        /// <summary>
        /// Adds a multi-line notes editor, two-way bound to Contact.Notes, as the final block of
        /// the form.
        /// </summary>
        private void AddNotesOptional(StackLayout layout)
        {
            var noteEditor = new CustomEditor
            {
                HeightRequest = 85,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            noteEditor.SetBinding(Editor.TextProperty, "Contact.Notes", BindingMode.TwoWay);
            noteEditor.TextChanged += noteEditor_TextChanged;

            // Uses the wrapper without a trailing grey line, because this is the last block.
            layout.Children.Add(GetDefaultLastStackLayout(noteEditor));
        }

        /// <summary>
        /// For CA and DE only, text longer than _maxPostalCodeLength loses its final character.
        /// Setting Text raises TextChanged again and re-enters this handler, so pasted overlong
        /// text is trimmed one character per pass until it fits. For example, with a maximum of 5,
        /// "123456" becomes "12345".
        /// </summary>
        void OnPostalCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (App.Country == CountryEnum.CA || App.Country == CountryEnum.DE)
            {
                var text = sender as Entry;
                string strTemp = text.Text;
                if (!string.IsNullOrEmpty(strTemp))
                {
                    if (strTemp.Length > _maxPostalCodeLength)
                    {
                        strTemp = strTemp.Remove(strTemp.Length - 1);
                        text.Text = strTemp;
                    }
                }
            }

            // Validation runs for every country, whether or not any trimming happened.
            IsFormValid();
        }

        private void noteEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            IsFormValid();
        }

        /// <summary>
        /// Wraps a control in an inner padded layout with a grey line beneath, and indents the pair
        /// by 10 on the left. Device.OnPlatform takes iOS, Android and Windows Phone values in that
        /// order, so the top, right and bottom padding is 10 or 3 on Android and 0 on iOS.
        /// </summary>
        private StackLayout GetDefaultStackLayout(View item)
        {

            var itemStackLayout = new StackLayout
                {
                    Children = { item },
                    Padding = new Thickness(0, Device.OnPlatform(0, 10, 0), 5, Device.OnPlatform(0, 3, 0)),

                };

            var itemLayout = new StackLayout
                {
                    Children = { itemStackLayout, GreyLine() },
                    Padding = new Thickness(10, 0, Device.OnPlatform(0, 10, 0), 0),
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                };

            return itemLayout;

        }

        /// <summary>
        /// Same wrapping as GetDefaultStackLayout, but without the grey separator line and the zero
        /// spacing.
        /// </summary>
        private StackLayout GetDefaultLastStackLayout(View item)
        {  

            var itemStackLayout = new StackLayout
            {
                Children = { item },
                Padding = new Thickness(0, Device.OnPlatform(0, 10, 0), 5, Device.OnPlatform(0, 3, 0)),
            };

            var itemLayout = new StackLayout
            {
                Children = { itemStackLayout },
                Padding = new Thickness(10, 0, Device.OnPlatform(0, 10, 0), 0),
                Orientation = StackOrientation.Vertical
            };

            return itemLayout;

        }

        /// <summary>
        /// Creates a CustomPicker and adds the strings as items in enumeration order, so item
        /// indexes follow the order of the source list. An empty list gives a picker with no items.
        /// </summary>
        private Picker InitializePicker(string title, double width, IEnumerable<string> list)
        {
            var picker = new CustomPicker
            {
                Title = title,
                WidthRequest = width,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            foreach (var item in list)
            {
                picker.Items.Add(item);
            }
            return picker;
        }

        /// <summary>
        /// Caches the view model's required-field result in _isformValid and also returns it. The
        /// change handlers in this part ignore the returned value.
        /// </summary>
        private bool IsFormValid()
        {
            _isformValid = _contactViewModel.CheckRequiredFields();
            return _isformValid;
        }

        /// <summary>
        /// Builds a 1-wide, 35-high very-light-grey divider, centred both ways.
        /// </summary>
        private Xamarin.Forms.BoxView verticalSpacerLine()
        {
            var spaceLine = new BoxView();
            spaceLine.Color = BrandingManager.VeryLightGrey();
            spaceLine.HeightRequest = 35;
            spaceLine.WidthRequest = 1;
            spaceLine.VerticalOptions = LayoutOptions.Center;
            spaceLine.HorizontalOptions = LayoutOptions.Center;
            return spaceLine;
        }
    }
}
