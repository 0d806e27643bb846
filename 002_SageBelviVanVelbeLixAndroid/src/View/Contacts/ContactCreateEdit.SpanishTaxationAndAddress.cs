/*
 * Builds the Spanish-specific parts of the contact create/edit form in Xamarin.Forms: a
 * taxation-type picker row and the main and delivery address blocks. Each address row comes from a
 * helper that either binds an entry's text to a path string such as "Contact.MainAddress.City",
 * resolved against the page's binding context, or wires a picker to one of the view model's lookup
 * lists. Every edit or picker change calls IsFormValid, so the form's validity is rechecked after
 * each change. The main and delivery address methods call the same row helpers in the same order
 * and differ only in the target layout and binding paths. The delivery block lives in
 * _deliveryAddressLayout, paired with a "same as main" switch that is wired to switcher_Toggled.
 */
using System;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Contacts
{
    partial class ContactCreateEdit : CreateEditPage
    {
        /// <summary>
        /// Appends a grey separator and then a label-plus-picker row to layout. The picker is
        /// filled with the names from TaxationTypeList. It preselects the contact's existing VAT
        /// identifier type, or for a new one selects the entry with Id 1 and writes it back to the
        /// contact.
        /// </summary>
        private void AddTaxationType(StackLayout layout)
        {
            //Title label
            Label taxationTypeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                Text = Catalog.GetString("Taxation_Type")
            };

            // The picker holds only names, so moving between a picker index and a list entry is
            // always done by name; if two entries share a name, lookups resolve to the first. The
            // width request is 130 on iOS and 150 on the other platforms (OnPlatform order is iOS,
            // Android, WinPhone).
            Picker taxationTypePicker = InitializePicker(Catalog.GetString("PleaseSelectPlaceholder"), Device.OnPlatform(130, 150, 150), _contactViewModel.TaxationTypeList.Select(x => x.Name).ToList());

            // An IdentifierType with an Id above zero counts as already chosen; a null type, or an
            // Id of zero or below, falls to the default branch.
            if (_contactViewModel.Contact.VatNumber.IdentifierType != null && _contactViewModel.Contact.VatNumber.IdentifierType.Id > 0) // load the existing supplier.
            {
                // itemIndex holds the matching list entry itself, not a position; its Name is then
                // looked up in the picker's items. If no entry has that Id, the picker keeps its
                // initial unselected state.
                var itemIndex = _contactViewModel.TaxationTypeList.FirstOrDefault(s => s.Id == _contactViewModel.Contact.VatNumber.IdentifierType.Id);

                if (itemIndex != null)
                    taxationTypePicker.SelectedIndex = taxationTypePicker.Items.IndexOf(itemIndex.Name);
            }
            else // is new supplier.
            {
                // For a new contact the entry with Id 1 is preselected. For example, with list
                // [{Id 2,"B"},{Id 1,"A"}] the picker items are ["B","A"], and SelectedIndex
                // becomes 1.
                var itemIndex = _contactViewModel.TaxationTypeList.FirstOrDefault(s => s.Id == 1);
                if (itemIndex != null)
                    taxationTypePicker.SelectedIndex = taxationTypePicker.Items.IndexOf(itemIndex.Name);

                // Storing the default on the contact keeps the model in line with the preselected
                // picker even if the user never touches it; if no entry has Id 1, IdentifierType
                // becomes null.
                _contactViewModel.Contact.VatNumber.IdentifierType = _contactViewModel.TaxationTypeList.FirstOrDefault(s => s.Id == 1);
            }



            // The handler is attached only after the initial SelectedIndex is set, so the
            // preselection above does not fire it. On each user change it maps the chosen name
            // back to its list entry, stores it on the contact and revalidates the form.
            taxationTypePicker.SelectedIndexChanged += (sender, e) =>
            {
                _contactViewModel.Contact.VatNumber.IdentifierType = _contactViewModel.TaxationTypeList.FirstOrDefault(s => s.Name == taxationTypePicker.Items[taxationTypePicker.SelectedIndex]);
                IsFormValid();
            };

            var chevronImage = new Image
            {
                Source = Device.OnPlatform(
                    Catalog.GetString("AllInvoiceIcon_IOS"),
                    Catalog.GetString("AllInvoiceIcon_Andr"),
                    Catalog.GetString("AllInvoiceIcon_Win")),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30,
            };

            StackLayout pickerChevronStackLayout = new StackLayout
            {
                Children =
                        {
                            chevronImage
                        },
                Padding = new Thickness(0, 4, 0, 4),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            var chevronTapGestureRecognizer = new TapGestureRecognizer();
            chevronTapGestureRecognizer.Tapped += (sender, e) =>
            {
                taxationTypePicker.Focus();
            };
            pickerChevronStackLayout.GestureRecognizers.Add(chevronTapGestureRecognizer);

            // Wraps the picker in an end-aligned horizontal layout with zero spacing, so it sits
            // at the right edge of the row opposite the start-aligned label.
            StackLayout pickerStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0d,
                Children =
                                        {
                                            taxationTypePicker
                                        }
            };

            // Horizontal padding is 10 on iOS and 20 on Android and WinPhone; the vertical padding
            // is zero.
            StackLayout subLayout = new StackLayout
            {
                Children =
                            {
                                taxationTypeLabel,
                                pickerStackLayout
                            },
                Padding = new Thickness(Device.OnPlatform(10, 20, 20), 0,
                        Device.OnPlatform(10, 20, 20), 0),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White
            };


            // The separator is added before the row, so it appears above it in layout.
            layout.Children.Add(GreyLine());
            layout.Children.Add(subLayout);
        }

        /// <summary>
        /// Used to add methods to a stacklayout to include main address details for spanish
        /// </summary>
        /// <param name="layout"></param>
        private void AddMainAddressDetailsES(StackLayout layout)
        {
            // Rows are appended in a fixed order. Road type and country take the Address object
            // itself, while the other rows take binding path strings that point into
            // Contact.MainAddress.
            RoadTypeStackLayout(layout, _contactViewModel.Contact.MainAddress);

            StreetNameStackLayout(layout, "Contact.MainAddress.ViaName");

            StreetNumberAndFloorStackLayout(layout, "Contact.MainAddress.ViaNumber", "Contact.MainAddress.Floor");

            StaircaseAndDoorStackLayout(layout, "Contact.MainAddress.Staircase", "Contact.MainAddress.Door");

            CityStackLayout(layout, "Contact.MainAddress.City");

            ProvinceStackLayout(layout, "Contact.MainAddress.Province");

            PostCodeStackLayout(layout, "Contact.MainAddress.Postcode");

            CountryLayout(layout, _contactViewModel.Contact.MainAddress);
        }

        /// <summary>
        /// Used to add methods to a stacklayout to include delivery address details for spanish
        /// </summary>
        /// <param name="layout"></param>
        private void AddDeliveryAddressDetailsES(StackLayout layout)
        {

            // Separates the delivery block from whatever layout already holds.
            layout.Children.Add(GreyLine());


            var deliveryAddressLbl = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = BrandingManager.TextDarkGrey(),
                Text = Catalog.GetString("Contact_DeliveryAddress_As_Main"),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 0.8 * _width

            };

            // The switch starts on for a new contact, or when Compare reports that the main and
            // delivery addresses match; otherwise it starts off.
            var switcher = new Switch
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsToggled =
                    _contactViewModel.IsNewContact ||
                    _contactViewModel.Compare(_contactViewModel.Contact.MainAddress,
                        _contactViewModel.Contact.DeliveryAddress)
            };
            // IsToggled is set in the initializer before this subscription, so its initial value
            // does not raise Toggled.
            switcher.Toggled += switcher_Toggled;
            // Padding is 10/20/0 left and right for iOS/Android/WinPhone, 10 on top, and 10 at the
            // bottom only on Android.
            var switcherLayout = new StackLayout
            {
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                    {
                        deliveryAddressLbl, switcher
                    },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), 10, Device.OnPlatform(10, 20, 0),
                Device.OnPlatform(0, 10, 0))

            };

            layout.Children.Add(switcherLayout);

            // Kept in a field rather than a local, and replaced by a new layout each time this
            // method runs.
            _deliveryAddressLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            // Passing true makes the picker's change handler write the chosen road type to
            // Contact.DeliveryAddress rather than MainAddress.
            RoadTypeStackLayout(_deliveryAddressLayout, _contactViewModel.Contact.DeliveryAddress, true);

            StreetNameStackLayout(_deliveryAddressLayout, "Contact.DeliveryAddress.ViaName");

            StreetNumberAndFloorStackLayout(_deliveryAddressLayout, "Contact.DeliveryAddress.ViaNumber", "Contact.DeliveryAddress.Floor");

            StaircaseAndDoorStackLayout(_deliveryAddressLayout, "Contact.DeliveryAddress.Staircase", "Contact.DeliveryAddress.Door");

            CityStackLayout(_deliveryAddressLayout, "Contact.DeliveryAddress.City");

            ProvinceStackLayout(_deliveryAddressLayout, "Contact.DeliveryAddress.Province");

            PostCodeStackLayout(_deliveryAddressLayout, "Contact.DeliveryAddress.Postcode");

            CountryLayout(_deliveryAddressLayout, _contactViewModel.Contact.DeliveryAddress);

            // The delivery rows are added to the page even when hidden, so they exist if the block
            // is shown later.
            layout.Children.Add(_deliveryAddressLayout);
            if (switcher.IsToggled)
            {
                // A chained assignment: IsDeliveryAddressProvided is set to false and the same
                // value hides the block. This happens only when the switch starts on; when it
                // starts off, both are left as they were.
                _deliveryAddressLayout.IsVisible = _contactViewModel.IsDeliveryAddressProvided = false;
            }
        }


        /// <summary>
        /// Used to add roadtype to stacklayout
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="address"></param>
        /// <param name="isDeliveryAddress"></param>
        private void RoadTypeStackLayout(StackLayout layout, Address address, bool isDeliveryAddress = false)
        {

            //add the label for the roadtype
            var roadTypeLabel = new Label
            {
                XAlign = TextAlignment.Start,
                Text = _contactViewModel.RootPage == ModelEntityEnum.SalesInvoice ? Catalog.GetString("Setting_Address_Via_Type") : Catalog.GetString("Contact_CreateEdit_Address_Via_Type"),
                TextColor = BrandingManager.Black(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                VerticalOptions = LayoutOptions.Center,
                YAlign = TextAlignment.Center,
                WidthRequest = Device.OnPlatform(0.45, 0.47, 0.47) * _width
            };

            // Adds 10 units of left padding on Android and WinPhone only; iOS gets none.
            var roadTypeLabelContentView = new ContentView
            {
                Padding = new Thickness(Device.OnPlatform(0, 10, 10), 0, 0, 0),
                Content = roadTypeLabel
            };

            //Picker for road types
            Picker viaTypepPicker = InitializePicker(Catalog.GetString("PleaseSelectPlaceholder"), 150, _contactViewModel.ViaTypeList.Select(s => s.Name));



            // Requires address.ViaType to be non-null. An Id above zero means a road type is
            // already stored and should be preselected.
            if (address.ViaType.Id > 0)
            {
                //get the name of the selected roadtype
                string selectedRoadType = string.Empty;
                //get the roadtype object by comparing it to the id
                var itemIdex = _contactViewModel.ViaTypeList.FirstOrDefault(s => s.Id == address.ViaType.Id);

                if (itemIdex != null)
                    selectedRoadType = itemIdex.Name;

                // If no list entry has the stored Id, selectedRoadType stays empty and the index
                // is set to -1, leaving the picker unselected.
                viaTypepPicker.SelectedIndex = !string.IsNullOrEmpty(selectedRoadType) ? viaTypepPicker.Items.IndexOf(selectedRoadType) : -1;
            }

            viaTypepPicker.SelectedIndexChanged += (sender, e) =>
            {
                // Guards against a cleared selection: at -1 no item is read, the address is left
                // unchanged and validation is not rerun.
                if (viaTypepPicker.SelectedIndex > -1)
                {
                    //set the value of the selecteditem to the actual main address object on contact.
                    address.ViaType = _contactViewModel.ViaTypeList.FirstOrDefault(
                        s => s.Name == viaTypepPicker.Items[viaTypepPicker.SelectedIndex]);

                    // isDeliveryAddress decides which of the contact's two addresses gets the
                    // selected road type.
                    if (isDeliveryAddress)
                    {
                        _contactViewModel.Contact.DeliveryAddress.ViaType = address.ViaType;
                    }
                    else
                    {
                        _contactViewModel.Contact.MainAddress.ViaType = address.ViaType;
                    }

                    IsFormValid();
                }
            };

            // The label and the picker are handed together to GetDefaultStackLayout, which builds
            // the row that is appended.
            layout.Children.Add(GetDefaultStackLayout(roadTypeLabelContentView, viaTypepPicker));
        }

        /// <summary>
        /// Used to add the street name to a stacklayout
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="bindingPath"></param>
        private void StreetNameStackLayout(StackLayout layout, string bindingPath)
        {
            // The placeholder key depends on RootPage: the Setting_ text when the form is opened
            // from a sales invoice, the Contact_ text otherwise.
            AutoCapsEntry streetNameEntry = new AutoCapsEntry
            {
                HeightRequest = 35,
                Placeholder = _contactViewModel.RootPage == ModelEntityEnum.SalesInvoice ? Catalog.GetString("Setting_StreetName_Placeholder") : Catalog.GetString("Contact_CreateEdit_StreetName_Placeholder")
            };

            // The path string is resolved against the page's binding context, so the same helper
            // serves both the main and the delivery address.
            streetNameEntry.SetBinding(Entry.TextProperty, bindingPath);
            // Revalidates on every text change, including each keystroke.
            streetNameEntry.TextChanged += (sender, args) =>
            {
                IsFormValid();
            };

            layout.Children.Add(GetDefaultStackLayout(streetNameEntry));
        }

        /// <summary>
        /// Used to add the street and floor row to a stack layout
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="bindingPath1"></param>
        /// <param name="bindingPath2"></param>
        private void StreetNumberAndFloorStackLayout(StackLayout layout, string bindingPath1, string bindingPath2)
        {


            // Width is 45% of _width on iOS and 47% on the other platforms, while the floor entry
            // below is always 45%. For example, a _width of 400 gives 180 on iOS and 188 on
            // Android.
            AutoCapsEntry streetNumberEntry = new AutoCapsEntry
            {
                Placeholder = _contactViewModel.RootPage == ModelEntityEnum.SalesInvoice ? Catalog.GetString("Setting_Street_Number_Placeholder") : Catalog.GetString("Contact_CreateEdit_Street_Number_Placeholder"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = Device.OnPlatform(0.45, 0.47, 0.47) * _width,
                HeightRequest = 35d
            };

            // bindingPath1 feeds the street number and bindingPath2 the floor; the caller must
            // pass them in that order.
            streetNumberEntry.SetBinding(Entry.TextProperty, bindingPath1);
            streetNumberEntry.TextChanged += (sender, args) =>
            {
                IsFormValid();
            };

            // The floor placeholder uses the same key whatever RootPage is.
            AutoCapsEntry floorEntry = new AutoCapsEntry
            {
                Placeholder = Catalog.GetString("Contact_CreateEdit_Floor_Placeholder"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 0.45 * _width,
                HeightRequest = 35d
            };

            floorEntry.SetBinding(Entry.TextProperty, bindingPath2);
            floorEntry.TextChanged += (sender, args) =>
            {
                IsFormValid();
            };

            // Both entries go into one shared row.
            layout.Children.Add(GetDefaultStackLayout(streetNumberEntry, floorEntry));
        }

        /// <summary>
        /// Used to add the staircase and doorOws into a stacklayouyt
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="bindingPath1"></param>
        /// <param name="bindingPath2"></param>
        private void StaircaseAndDoorStackLayout(StackLayout layout, string bindingPath1, string bindingPath2)
        {



            // Sized like the street-number entry: 45% of _width on iOS and 47% elsewhere.
            AutoCapsEntry staircaseEntry = new AutoCapsEntry
            {
                Placeholder = Catalog.GetString("Contact_CreateEdit_Staircase_Placeholder"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = Device.OnPlatform(0.45, 0.47, 0.47) * _width,
                HeightRequest = 35d
            };

            // bindingPath1 binds the staircase and bindingPath2 the door, matching the order used
            // by both callers.
            staircaseEntry.SetBinding(Entry.TextProperty, bindingPath1);
            staircaseEntry.TextChanged += (sender, args) =>
            {
                IsFormValid();
            };

            AutoCapsEntry doorEntry = new AutoCapsEntry
            {
                Placeholder = Catalog.GetString("Contact_CreateEdit_Door_Placeholder", "Setting business information door placeholder text"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 0.45 * _width,
                HeightRequest = 35d
            };

            // Like the other entries, each text change reruns IsFormValid.
            doorEntry.SetBinding(Entry.TextProperty, bindingPath2);
            doorEntry.TextChanged += (sender, args) =>
            {
                IsFormValid();
            };

            // Staircase and door share one row.
            layout.Children.Add(GetDefaultStackLayout(staircaseEntry, doorEntry));
        }

        /// <summary>
        /// Used to add city to a stacklayout
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="bindingPath"></param>
        private void CityStackLayout(StackLayout layout, string bindingPath)
        {
            // Uses the "towncity" key unless the form is opened from a sales invoice.
            AutoCapsEntry cityEntry = new AutoCapsEntry
            {
                Placeholder = _contactViewModel.RootPage == ModelEntityEnum.SalesInvoice ? Catalog.GetString("Settings_BusinessInfo_Required_TownCity_Placeholder") : Catalog.GetString("towncity"),
                HeightRequest = 35
            };

            // Binds the city text two ways through the given path.
            cityEntry.SetBinding(Entry.TextProperty, bindingPath);
            cityEntry.TextChanged += (sender, args) =>
            {
                IsFormValid();
            };

            layout.Children.Add(GetDefaultStackLayout(cityEntry));
        }

        /// <summary>
        /// Used to add province to a stacklayout
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="bindingPath"></param>
        private void ProvinceStackLayout(StackLayout layout, string bindingPath)
        {
            // The placeholder key switches on RootPage in the same way as for the city.
            AutoCapsEntry provinceEntry = new AutoCapsEntry
            {
                Placeholder = _contactViewModel.RootPage == ModelEntityEnum.SalesInvoice ? Catalog.GetString("Settings_BusinessInfo_Required_Province_Placeholder") : Catalog.GetString("Contact_CreateEdit_Province_Placeholder"),
                HeightRequest = 35
            };

            // Binds the province through the given path.
            provinceEntry.SetBinding(Entry.TextProperty, bindingPath);
            provinceEntry.TextChanged += (sender, args) =>
            {
                IsFormValid();
            };

            layout.Children.Add(GetDefaultStackLayout(provinceEntry));
        }

        /// <summary>
        /// Used to add post code to stacklayout
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="bindingPath"></param>
        private void PostCodeStackLayout(StackLayout layout, string bindingPath)
        {
            // Keyboard.Numeric only selects the on-screen keyboard type; nothing here rejects
            // non-digit text.
            var postCodeEntry = new AllCapsEntry
            {
                Placeholder = _contactViewModel.RootPage == ModelEntityEnum.SalesInvoice ? Catalog.GetString("Settings_BusinessInfo_Required_PostCode_Placeholder") : Catalog.GetString("Contact_CreateEdit_Postcode_Placeholder"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 35,
                Keyboard = Keyboard.Numeric
            };

            // Binds the postcode through the given path, and every text change rechecks the form.
            postCodeEntry.SetBinding(Entry.TextProperty, bindingPath);
            postCodeEntry.TextChanged += (sender, args) =>
            {
                IsFormValid();
            };

            layout.Children.Add(GetDefaultStackLayout(postCodeEntry));
        }
    }
}
