/*
 * Builds the country row of the contact create/edit form and handles page appearance, saving,
 * deleting and tax-rate selection for a contact. Every method works through the shared
 * _contactViewModel, and the _deviceDetails busy dialog is shown and hidden around the
 * long-running steps. SaveContact checks the form, the internet connection and the email in turn.
 * It then normalises the delivery address and any restored contact, runs the Spanish surcharge
 * check, and only then calls Save. Both SaveContact and ConfirmDelete read the _restore_Contact
 * flag, which makes them act on the local copy instead of on the server record.
 */
namespace Sage.BelviVan.VelbeLix.View.Contacts
{
    using BDL.Data.Tables;
    using BDL.Model;
    using BDL.Model.Contacts;
    using BDL.Model.SalesInvoices;
    using Sage.BelviVan.VelbeLix.Helpers;
    using Managers;
    using Support.Common;
    using Support.Services;
    using Support.Services.Analytics;
    using Support.Services.Analytics.AdEvents;
    using Vernacular;
    using ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    internal partial class ContactCreateEdit : CreateEditPage
    {
        /// <summary>
        /// Adds a horizontal row with a label and a picker of country names to the given layout,
        /// and keeps address.Country.Id in sync with the selection. The picker items follow the
        /// order of APIObject.Countries, and a selected name is mapped back by name, so duplicate
        /// names resolve to the first matching country.
        /// </summary>
        private void CountryLayout(StackLayout layout, Address address)
        {
            var c = new Label
            {
                Text = Catalog.GetString("Country"),
                TextColor = BrandingManager.Grey(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                VerticalOptions = LayoutOptions.Center,
                YAlign = TextAlignment.Center,
            };

            var countries = APIObject.Countries;

            // A Country instance must exist because the code below and the picker handler assign
            // its Id.
            if (address.Country == null)
                address.Country = new Country();

            var pickerCountry = InitializePicker(Catalog.GetString("Country"), 0.6 * _width, countries.Select(s => s.Name).ToList());        
            // With an empty country list the picker is disabled, so it cannot raise a selection
            // change.
            pickerCountry.IsEnabled = countries.Count > 0;

            // An existing contact with a positive country Id is preselected by looking up that
            // Id's name. If the Id is not in the list, no index is set here.
            if (_contactViewModel.IsExistingContact && (address.Country.Id != null && address.Country.Id > 0))
            {
                if (countries.FirstOrDefault(s => s.Id == address.Country.Id) != null)
                {
                    pickerCountry.SelectedIndex = pickerCountry.Items.IndexOf(countries.FirstOrDefault(s => s.Id == address.Country.Id).Name);
                }
            }
            else
            {
                // hard coding of countries is not going to work, there is no way of knowing which which onpremise store is setup with a country, hence fallback onto invoice country which in turn default to where country
                pickerCountry.SelectedIndex = pickerCountry.Items.IndexOf(App.Instance.CultureSettings.CountryName);

                // For example, if the culture name is the third item, SelectedIndex becomes 2 and
                // the Id of the first country with that name is written to the address.
                if (pickerCountry.SelectedIndex >= 0 && countries.FirstOrDefault(s => s.Name == pickerCountry.Items[pickerCountry.SelectedIndex]) != null)
                {
                    // regional issues setting country
                    address.Country.Id = countries.FirstOrDefault(s => s.Name == pickerCountry.Items[pickerCountry.SelectedIndex])
                                                  .Id;
                }
            }

            // Each user selection revalidates the form and then copies the chosen country's Id
            // into the address.
            pickerCountry.SelectedIndexChanged += (sender, e) =>
            {
                                        IsFormValid();
                // regional issues setting country
                address.Country.Id = countries.FirstOrDefault(s => s.Name == pickerCountry.Items[pickerCountry.SelectedIndex])
                                              .Id;
            };
            
            pickerCountry.HorizontalOptions = LayoutOptions.FillAndExpand;
            var imagepickerarrow = new Image
            {
                Source = GetAllInvoiceIconString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30,
            };

            // Tapping this container focuses the country picker.
            var contentpicker = new StackLayout
            {
                Children = { imagepickerarrow },
                Padding = new Thickness(0, 4, 0, 4),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            contentpicker.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    pickerCountry.Focus();
                }),
            });

            var l = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0
            };

            l.Children.Add(pickerCountry);

            // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order, so
            // the side padding is 10 on iOS, 20 on Android and 0 elsewhere.
            var w = new StackLayout
            {
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { c, l },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0, Device.OnPlatform(10, 20, 0), 0)
            };

            layout.Children.Add(w);
        }        
        
        /// <summary>
        /// Shows the busy dialog on every appearance but hides it here only when this is not the
        /// first load. On the first load the dialog stays up while SyncMasterData is awaited.
        /// </summary>
        protected override async void OnAppearing()
        {
            _deviceDetails.showDialog();

            base.OnAppearing();

            // The handler is attached only when no handler is set yet, so appearing again does not
            // add a duplicate subscription.
            if (_contactViewModel.SyncCompletedEvent == null) _contactViewModel.SyncCompletedEvent += SyncCompletedEvent;
            
            if (_isInitialLoad)
            {
                _isInitialLoad = false;
                await _contactViewModel.SyncMasterData();
            }
            else
                _deviceDetails.HideDialog();

            IsFormValid();
            // IsClicked is cleared once the page has settled, after validation.
            _contactViewModel.IsClicked = false;
        }
        
        /// <summary>
        /// Saves the contact only when the form is valid, the device is online and any non-empty
        /// email matches the configured pattern. On success it passes the reloaded contact to the
        /// save delegate and closes the modal; on failure it shows an alert.
        /// </summary>
        private async void SaveContact()
        {
            IsFormValid();
            if (_isformValid)
            {
                
                bool _isEmailInvalid = false;

                if (!this.HasInternet)
                {
                    GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                }
                else
                {
                    if (!String.IsNullOrEmpty(_contactViewModel.Contact.Email))
                    {
                        // The pattern comes from global settings, and an empty email skips this
                        // check entirely. Regex.Match succeeds on a partial match unless the
                        // pattern itself is anchored.
                        var regex = new Regex(App.Instance.GlobalSettings.ContactEmailRegEx);
                        var match = regex.Match(_contactViewModel.Contact.Email);
                        if (!match.Success) _isEmailInvalid = true;
                    }


                    if (_isEmailInvalid)
                    {
                        await DisplayAlert("", Catalog.GetString("Contact_CreateContactValidationSave_Alert_Message"),
                            Catalog.GetString("OKButton"));
                    }
                    else
                    {
                        // A hidden delivery section means the delivery address should mirror the
                        // main address, so it is copied before saving.
                        if (_deliveryAddressLayout != null && !_deliveryAddressLayout.IsVisible)
                        {
                            CopyMainAddressToDeliveryAddress();
                        }

                        // Check if deleted from webm and if so then we need to clear the local id
                        if (_restore_Contact)
                        {
                            ContactDataAccess.DeleteContact(_contactViewModel.Contact.Id);
                            // With the Id set to 0, Save runs against a contact that no longer has
                            // its old local record.
                            _contactViewModel.Contact.Id = 0;
                        }

                        // Check if there are any pending sales invoices were equivalence surcharge is not updated / added
                        if (App.Country == CountryEnum.ES && _isEquivalenceSurchargeUpdated)
                        {
                            await SyncInvoiceForSurchargeCheck();
                        }
                        
                        _deviceDetails.showDialog();
                        // A null result marks a failed save, and IsContactDeletedFromWeb is reset
                        // in either case.
                        var result = await _contactViewModel.Contact.Save();
                        _contactViewModel.IsContactDeletedFromWeb = false;
                        _deviceDetails.HideDialog();
                        if (result != null)
                        {
                            //For Analytics
                            // Only trigger for new Contact
                            if (!_contactViewModel.Contact.IsDirty)
                                AdEventLogger.LogAdEvent(UniqueAdEvent<FirstContactEvent>.Instance);

                            var contact = (Contact) result;
                            // The delegate receives the contact as read back from local storage
                            // using the Id of the saved result, not the in-memory object.
                            if (_contactSaveDelegate != null) _contactSaveDelegate(ContactDataAccess.GetContact(contact.Id));
                            await Navigation.PopModalAsync();
                        }
                        else
                        {
                            // IsDirty picks the update or the create failure text, and
                            // GetAlertMessage builds the final alert text from it.
                            var message = _contactViewModel.Contact.IsDirty
                                              ? Catalog.GetString("Contact_UpdateContactFailure_Alert_Message")
                                              : Catalog.GetString("Contact_CreateContactFailure_Alert_Message");
                            await
                                DisplayAlert("", _contactViewModel.Contact.GetAlertMessage(message),
                                    Catalog.GetString("OKButton"));
                        }
                    }
                }
            }
            else
            {
                GenericDialog(string.Empty, Catalog.GetString("Required_Multiple_Field_Error_Title"));
            }
        }

        /// <summary>
        /// Reads the locally stored sales invoices for the current contact Id.
        /// </summary>
        private List<SalesInvoice> GetInvoiceAssociatedByContactID()
        { 
            return SalesInvoiceDataAccess.GetSalesInvoiceByContactId(_contactViewModel.Contact.Id);
        }


        /// <summary>
        /// Asks for confirmation and then deletes the contact. A restored contact is removed only
        /// from the device. Otherwise the server delete runs first, and the local record is removed
        /// only if that call does not throw.
        /// </summary>
        private async void ConfirmDelete(Contact contact)
        {
            if (this.HasInternet)
            {
                var delete = await DisplayAlert(Catalog.GetString("Contact_DeleteContactConfirmationTitle_Alert_Message"),
                                          Catalog.Format(Catalog.GetString("Contact_DeleteContactConfirmation_Alert_Message", "{0} - Contact Name"), contact.Name),
                                          Catalog.GetString("Contact_DeleteContactConfirmationDelete_Alert_Message"),
                                          Catalog.GetString("Cancel"));
                if (delete)
                {
                    _deviceDetails.showDialog();

                    if (_restore_Contact)
                    {
                        // Deleting on the device not on web 
                        ContactDataAccess.DeleteContact( contact.Id );

                        if( _contactDeleteDelegate != null ) _contactDeleteDelegate();
                        _deviceDetails.HideDialog();
                        await Navigation.PopModalAsync();
                    }
                    else
                    {
                        try
                        {
                            // If Delete throws, the local deletion, navigation and delegate call
                            // are skipped, and the catch block hides the dialog and shows the
                            // failure alert.
                            await contact.Delete();
                            ContactDataAccess.DeleteContact(contact.Id);
                            // In this branch the modal is closed before the delete delegate runs,
                            // which is the reverse of the local-only branch.
                            await Navigation.PopModalAsync();
                            if (_contactDeleteDelegate != null) _contactDeleteDelegate();
                            _deviceDetails.HideDialog();
                        }
                        catch (Exception)
                        {
                            _deviceDetails.HideDialog();
                            DisplayAlert(Catalog.GetString("Contact_DeleteContactFailureTitle_Alert_Message"),
                                Catalog.GetString("Contact_DeleteContactFailure_Alert_Message"),
                                Catalog.GetString("OKButton"));
                        }
                    }
                }
            }
            else
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
            }
        }

        /// <summary>
        /// The tapped list item is cast directly to TaxRate.
        /// </summary>
        private void TaxRateItemTapped(object senders, ItemTappedEventArgs args) { OnTaxRateSelected((TaxRate) args.Item); }
        /// <summary>
        /// Applies the tax rate and then pops one page off the navigation stack.
        /// </summary>
        private async void SelectTaxRateAndReturn(TaxRate taxRate)
        {
            OnTaxRateSelected(taxRate);
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Syncs sales invoices, then awaits TaskGetInvoices and counts the entries of
        /// _associatedInvoices for which HasSurchargeDiscrepancy is true. The list is reset first
        /// so that old entries are not counted.
        /// </summary>
        private async Task SyncInvoiceForSurchargeCheck()
        {
            var _associatedInvoicesCount = 0;
            var checkSurchargeMessage = string.Empty;
            _associatedInvoices = new List<SalesInvoice>();
            _deviceDetails.showDialog();
            await EntitiesSyncHelper.DataSync(new SalesInvoice(), false, false);
            await TaskGetInvoices();
            _deviceDetails.HideDialog();
            _associatedInvoicesCount = _associatedInvoices.Count(HasSurchargeDiscrepancy);

            if (_associatedInvoicesCount > 0)
            {
                // If the switch is on, the message refers to invoices without surcharge; if it is
                // off, to invoices with it. For example, two discrepant invoices with the switch
                // on give the text "There is 2 pending sales invoice (s) without Surcharge
                // Equivalence." under the default string.
                if (_surchargeSwitcher.IsToggled)
                {
                    checkSurchargeMessage = Catalog.Format(Catalog.GetString("Contact_WithoutSurchargeUpdate_AlertMessage",
                        "There is {0} pending sales invoice (s) without Surcharge Equivalence. Maybe you should check it out."),
                        _associatedInvoicesCount);
                }
                else
                {
                    checkSurchargeMessage = Catalog.Format(Catalog.GetString("Contact_WithSurchargeUpdate_AlertMessage",
                        "There is {0} pending sales invoice (s) with Surcharge Equivalence. Maybe you should check it out."),
                        _associatedInvoicesCount);
                }
                await DisplayAlert("", checkSurchargeMessage, Catalog.GetString("OKButton"));
            }
        }
    }
}
