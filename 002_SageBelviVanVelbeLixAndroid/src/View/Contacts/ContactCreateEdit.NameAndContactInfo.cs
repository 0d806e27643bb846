/*
 * Builds the name, contact-information and contact-type sections of the contact create/edit form,
 * appending rows to a StackLayout that the caller passes in. Most entries are two-way bound to the
 * view model's Contact, and each text or picker change calls IsFormValid so the form is
 * revalidated as the user types. Layout and rules depend on App.Country: US puts a required
 * company row first, CA adds a last-name row, and FR, DE and GB limit changing the type of an
 * existing contact. For new contacts the name row also offers an address-book import, whose result
 * comes back through an app-level event handler.
 */
using System;
using System.Linq;
using Android.Runtime;
using Android.Widget;
using Sage.BelviVan.VelbeLix.BDL;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.ViewModel;
using Xamarin.Forms;
using Vernacular;
using Sage.BelviVan.VelbeLix.View.Controls;
using Android.Locations;
using Android.Provider;


namespace Sage.BelviVan.VelbeLix.View.Contacts
{
    internal partial class ContactCreateEdit : CreateEditPage
    {
        /// <summary>
        /// Switch on means the separate delivery address is not wanted, so the panel is hidden. The
        /// view model flag is copied from the panel's IsVisible, not computed again from e.Value,
        /// so the flag always matches what the user sees.
        /// </summary>
        void switcher_Toggled(object sender, ToggledEventArgs e)
        {
            _deliveryAddressLayout.IsVisible = !e.Value;
            _contactViewModel.IsDeliveryAddressProvided = _deliveryAddressLayout.IsVisible;
        }

        private void AddNameSection(StackLayout layout)
        {
            // The placeholder and the binding path below both depend on UseFirstNameField, so this
            // one entry edits either Contact.FirstName or Contact.Name. It is 0.8 of _width so the
            // import button fits beside it on the same row.
            _descEntryName = new AutoCapsEntry
            {
                Placeholder = App.Instance.CultureSettings.UseFirstNameField ? Catalog.GetString("Contact_CreateContactEdit_FirstName_Placeholder") : Catalog.GetString("NameRequired"),
                HeightRequest = 35,
                WidthRequest = 0.8 * _width,
            };

            _descEntryName.SetBinding(AutoCapsEntry.TextProperty,
                App.Instance.CultureSettings.UseFirstNameField ? "Contact.FirstName" : "Contact.Name", BindingMode.TwoWay);
            _descEntryName.TextChanged += (sender, args) => IsFormValid();
            // Only new contacts get the import button next to the name; existing contacts get the
            // plain entry row in the else branch.
            if (_contactViewModel.IsNewContact)
            {
                var addbutton =
                    new Image
                    {
                        Source =
                            Device.OnPlatform(Catalog.GetString("AddIconCircle_IOS"),
                                Catalog.GetString("AddIconCircle_Andr"), Catalog.GetString("AddIconCircle_Win")),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.EndAndExpand
                    };

                addbutton.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        // The handler is attached only when the event has no subscriber at all, so
                        // repeated taps do not stack duplicate subscriptions. If some other
                        // handler is already attached, this one is not added.
                        if (App.Instance.ImportContactEventHandler == null)
                        {
                            App.Instance.ImportContactEventHandler += ContactReceivedFromAddressBook;
                        }
                        // This starts the device-side import; the chosen contact arrives later
                        // through ImportContactEventHandler, not as a return value.
                        App.Instance.DeviceDetails.ImportContact();
                    })
                });

                var descriptionEntryWithButton = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        _descEntryName,
                        addbutton
                    }
                };
                layout.Children.Add(GetDefaultStackLayout(descriptionEntryWithButton));
            }
            else
            {
                layout.Children.Add(GetDefaultStackLayout(_descEntryName));
            }

            // Only CA shows a separate last-name row, bound to Contact.LastName.
            if (App.Country == CountryEnum.CA)
            {
                var entry = new AutoCapsEntry
                {
                    Placeholder = Catalog.GetString("Contact_CreateContactEdit_LastName_Placeholder"),
                    HeightRequest = 35,
                };
                entry.SetBinding(AutoCapsEntry.TextProperty, "Contact.LastName", BindingMode.TwoWay);
                entry.TextChanged += (sender, args) => IsFormValid();
                layout.Children.Add(GetDefaultStackLayout(entry));
            }

            // For US the placeholder marks the company name as required; other countries show the
            // plain label.
            var compName = App.Country == CountryEnum.US ? Catalog.GetString("CompanyName_Required") : Catalog.GetString("CompanyName");

            var companyEntry = new AutoCapsEntry
            {
                Placeholder = compName,
                HeightRequest = 35,
            };


            // No BindingMode is passed here, so this binding uses TextProperty's default mode,
            // unlike the other entries, which ask for TwoWay explicitly.
            companyEntry.SetBinding(AutoCapsEntry.TextProperty, "Contact.CompanyName");
            companyEntry.TextChanged += (sender, args) => IsFormValid();

            // For US the company row is inserted at index 0 of the whole layout, above the name
            // row and any rows the caller added earlier. Other countries append it after the name
            // rows.
            if (App.Country == CountryEnum.US)
            {
                layout.Children.Insert(0, GetDefaultStackLayout(companyEntry));
            }
            else
            {
                layout.Children.Add(GetDefaultStackLayout(companyEntry));
            }
        }

        /// <summary>
        /// Adds three label-plus-entry rows: phone, mobile and email. In each row the label takes
        /// 0.3 and the entry 0.6 of _width, and each entry is two-way bound to its Contact field
        /// and revalidates the form on change.
        /// </summary>
        private void AddContactInfo(StackLayout layout)
        {

            var telephoneLabel = new Label
            {
                Text = Catalog.GetString("Phone"),
                TextColor = BrandingManager.Grey(),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                XAlign = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 0.3 * _width
            };

            // Keyboard.Telephone brings up a numeric dial pad, but it does not limit what text can
            // be bound into Contact.Telephone.
            var telephoneEntry = new BorderlessEntry
            {
                HeightRequest = 35,
                WidthRequest = 0.6 * _width,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Telephone
            };

            telephoneEntry.SetBinding(BorderlessEntry.TextProperty, "Contact.Telephone", BindingMode.TwoWay);
            telephoneEntry.TextChanged += (sender, args) => IsFormValid();
            layout.Children.Add(GetDefaultStackLayout(telephoneLabel, telephoneEntry));

            var mobileLabel = new Label
            {
                Text = Catalog.GetString("Mobile"),
                TextColor = BrandingManager.Grey(),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                XAlign = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 0.3 * _width
            };

            var mobileEntry = new BorderlessEntry
            {
                HeightRequest = 35,
                WidthRequest = 0.6 * _width,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Keyboard = Keyboard.Telephone
            };

            mobileEntry.SetBinding(BorderlessEntry.TextProperty, "Contact.Mobile", BindingMode.TwoWay);
            mobileEntry.TextChanged += (sender, args) => IsFormValid();
            layout.Children.Add(GetDefaultStackLayout(mobileLabel, mobileEntry));

            var emailLabel = new Label
            {
                Text = Catalog.GetString("Email"),
                TextColor = BrandingManager.Grey(),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                XAlign = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 0.3 * _width
            };

            var emailEntry = new BorderlessEntry
            {
                HeightRequest = 35,
                WidthRequest = 0.6 * _width,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Keyboard = Keyboard.Email
            };

            emailEntry.SetBinding(BorderlessEntry.TextProperty, "Contact.Email", BindingMode.TwoWay);
            emailEntry.TextChanged += (sender, args) => IsFormValid();
            layout.Children.Add(GetDefaultStackLayout(emailLabel, emailEntry));
        }
        /// <summary>
        /// Picks the platform-specific icon name from the catalog; the icon serves as the tap
        /// target that opens the contact-type picker.
        /// </summary>
        private string GetAllInvoiceIconString()
        {
            return Device.OnPlatform(Catalog.GetString("AllInvoiceIcon_IOS"),
                Catalog.GetString("AllInvoiceIcon_Andr"), Catalog.GetString("AllInvoiceIcon_Win"));
        }
        /// <summary>
        /// Contact types are loaded once, and their names fill the picker. A selection is mapped
        /// back to an Id by looking up the name with FirstOrDefault, so if two types share a name
        /// the first one wins.
        /// </summary>
        private void AddContactType(StackLayout layout)
        {
            var contactTypes = ContactTypeDataAccess.GetContactType();

            var lblContactType = new Label
            {
                Text = Catalog.GetString("contacttyperequired"),
                TextColor = BrandingManager.Grey(),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Font.SystemFontOfSize(16).FontSize,
            };

            var entryContactType = new BorderlessEntry
            {
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            // OneWay, read-only display of the type name, used in place of the picker for existing
            // contacts in DE and GB.
            entryContactType.SetBinding(BorderlessEntry.TextProperty, "Contact.ContactType.Name", BindingMode.OneWay);
            entryContactType.IsEnabled = false;

            var pickerContactType = InitializePicker(Catalog.GetString("contacttyperequired"), Device.OnPlatform(130, 150, 150), contactTypes.Select(s => s.Name).ToList());

            // An existing contact with a positive type Id preselects the matching name. If that Id
            // is not in the loaded list, the picker stays unselected.
            if (_contactViewModel.IsExistingContact && _contactViewModel.Contact.ContactType.Id != null &&
                _contactViewModel.Contact.ContactType.Id > 0)
            {
                if (contactTypes.FirstOrDefault(s => s.Id == _contactViewModel.Contact.ContactType.Id) != null)
                {
                    pickerContactType.SelectedIndex =
                        pickerContactType.Items.IndexOf(
                            contactTypes.FirstOrDefault(s => s.Id == _contactViewModel.Contact.ContactType.Id).Name);
                }
            }
            else
            {
                // New contacts default to type Id 1, except in CA when the page was not opened
                // from a sales invoice, where ContactTypeEnum.All is used. For example, CA opened
                // from SalesInvoice still gets 1.
                int defaultContactTypeId = 1;

                if (App.Country == CountryEnum.CA && _contactViewModel.RootPage != ModelEntityEnum.SalesInvoice)
                {
                    defaultContactTypeId = (int)ContactTypeEnum.All;
                }

                if (contactTypes.FirstOrDefault(x => x.Id == defaultContactTypeId) != null)
                {
                    pickerContactType.SelectedIndex =
                        pickerContactType.Items.IndexOf(
                            contactTypes.FirstOrDefault(x => x.Id == defaultContactTypeId).Name);
                }

                // The default is written back to the contact only if it was found in the list;
                // otherwise ContactType.Id keeps whatever value it had. The existing-contact
                // branch skips this because the contact already holds its Id.
                if (pickerContactType.SelectedIndex >= 0)
                {
                    _contactViewModel.Contact.ContactType.Id =
                        contactTypes.FirstOrDefault(s => s.Name == pickerContactType.Items[pickerContactType.SelectedIndex])
                            .Id;
                }
            }

            // The handler is attached after the initial SelectedIndex is set above, so that
            // preselection does not fire it or trigger the visibility updates.
            pickerContactType.SelectedIndexChanged += (sender, e) =>
            {
                IsFormValid();

                _contactViewModel.Contact.ContactType.Id = contactTypes.FirstOrDefault(s => s.Name == pickerContactType.Items[pickerContactType.SelectedIndex]).Id;
                // After the Id changes, the rows that depend on type are refreshed: tax rate
                // always, then surcharge/cash criteria for ES, or the delivery address for all
                // other countries.
                UpdateTaxRateVisibility();

                if (App.Country == CountryEnum.ES)
                {
                    UpdateSurchargeCashCriteriaVisibility();
                }
                else
                {
                    UpdateDeliveryAddressVisibility();
                }

            };

            // Tapping the icon's layout focuses the picker, which opens its selection list.
            var allInvoiceIcon = new Image
            {
                Source = GetAllInvoiceIconString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30
            };

            var allInvoiceIconLayout = new StackLayout
            {
                Children = { allInvoiceIcon },
                Padding = new Thickness(0, 4, 0, 4),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            allInvoiceIconLayout.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => pickerContactType.Focus())
            });

            //Add picker
            var entryContactTypeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0
            };

            // New contacts always get the editable picker. Existing contacts in DE and GB get the
            // read-only entry instead, and all other countries keep the picker.
            if (_contactViewModel.IsNewContact)
            {
                entryContactTypeLayout.Children.Add(pickerContactType);
            }
            else
            {
                //If it's existing contact show that contact's type as non editable label. FR can be changed.
                if (_contactViewModel.IsExistingContact && (App.Country == CountryEnum.DE || App.Country == CountryEnum.GB))
                {
                    entryContactTypeLayout.Children.Add(entryContactType);
                }
                else
                {
                    entryContactTypeLayout.Children.Add(pickerContactType);
                }
            }

            // For FR existing contacts, the picker is enabled and the icon shown only when
            // Contact.IsTypeChangeable is true. For DE and GB existing contacts, both are always
            // turned off. Other countries keep the defaults.
            switch (App.Country)
            {
                case CountryEnum.FR:
                    if (_contactViewModel.IsExistingContact)
                    {
                        pickerContactType.IsEnabled = _contactViewModel.Contact.IsTypeChangeable;
                        allInvoiceIcon.IsVisible = _contactViewModel.Contact.IsTypeChangeable;
                    }
                    break;
                case CountryEnum.DE:
                case CountryEnum.GB:
                    if (_contactViewModel.IsExistingContact)
                    {
                        pickerContactType.IsEnabled = false;
                        allInvoiceIcon.IsVisible = false;
                    }
                    break;
            }

            // With no contact types loaded, the picker cannot be used.
            if (contactTypes == null || contactTypes.Count <= 0)
            {
                pickerContactType.IsEnabled = false;
            }


            var propertyLayout = new StackLayout();

            propertyLayout.HeightRequest = 40;
            propertyLayout.Orientation = StackOrientation.Horizontal;
            propertyLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
            propertyLayout.Children.Add(lblContactType);
            propertyLayout.Children.Add(entryContactTypeLayout);
            // Device.OnPlatform takes iOS, Android and Windows values in that order. Left and
            // right padding are 10, 20 and 0, and only Android gets bottom padding of 10.
            propertyLayout.Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0, Device.OnPlatform(10, 20, 0),
                Device.OnPlatform(0, 10, 0));

            layout.Children.Add(propertyLayout);
        }
    }
}
