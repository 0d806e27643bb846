using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Services;
using Sage.BelviVan.VelbeLix.Support.Services.Analytics;
using Sage.BelviVan.VelbeLix.Support.Services.Analytics.AdEvents;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    public partial class SalesInvoiceCreateEdit : CreateEditPage, ITapLock
    {
        private async void ShowContactDetail(string contactId)
        {
            if (!this.AcquireTapLock())
                return;

            if (!string.IsNullOrEmpty(contactId) && int.Parse(contactId) != 0)
            {
                var contactDetail = new Contacts.ContactDetail(int.Parse(contactId), ModelEntityEnum.SalesInvoice, true);
                contactDetail.SetContactRestoreDelegate(ContactRestoredDelegate);
                contactDetail.SetContactDeleteDelegate(ContactDeletedDelegate);
                await Navigation.PushAsync(contactDetail);
            }

            this.ReleaseTapLock();
        }

        private async void OnItemSelected(object sender, ItemTappedEventArgs args)
        {
            _contact = (Contact)args.Item;

            if (_contact.Name == Catalog.GetString("SalesInvoice_CreateEdit_CreateNewContact"))
            {
#if OTHER_APP_VERSION // CreateNewContact (View/SalesInvoices/SalesInvoiceCreateEdit.CorrectionReasonAndContactList.cs) calls a class and a member that exist nowhere in the tree (MvxContactViewType, IsContactRecordExists); NavigateToContacts below is built in its place
                await CreateNewContact();
#else
                await NavigateToContacts();
#endif
                return;
            }

            try
            {
                await EntitiesSyncHelper.Sync(_contact);
            }
            catch (ObjectDeletedException)
            {
                //Display alert message for Contact Deleted-
                GetContactRestoreAlertAndriod();
                return;
            }
            catch (Exception)
            {
                //Catch all exceptions here
                return;
            }

            if (App.Instance.CultureSettings.AddressRequiredForInvoice)
            {
                await ValidateRequiredAddressFields();
                return;
            }
            _contact = ContactDataAccess.GetContact(_contact.Id);
            GetSelectedContact(_contact);
        }

        private async Task<bool> ValidateRequiredAddressFields()
        {
            switch (_countryCode)
            {
                case CountryEnum.ZA:
                    if (_contact.MainAddress == null || String.IsNullOrEmpty(_contact.MainAddress.Street1) ||
                        String.IsNullOrEmpty(_contact.MainAddress.Town) || String.IsNullOrEmpty(_contact.MainAddress.Postcode) ||
                        _contact.MainAddress.Country == null || String.IsNullOrEmpty(_contact.MainAddress.Country.Name))
                        return await IsContactAddressUpdated(); 
                    break;
                case CountryEnum.ES:
                    if (_contact.MainAddress == null ||
                        _contact.MainAddress.ViaType == null || String.IsNullOrEmpty(_contact.MainAddress.ViaType.Name) ||
                        String.IsNullOrEmpty(_contact.MainAddress.ViaName) || String.IsNullOrEmpty(_contact.MainAddress.ViaNumber) ||
                        String.IsNullOrEmpty(_contact.MainAddress.City) || String.IsNullOrEmpty(_contact.MainAddress.Province)
                        || String.IsNullOrEmpty(_contact.MainAddress.Postcode) ||
                        _contact.MainAddress.Country == null || _contact.MainAddress.Country.Id == 0)
                    {
                        return await IsContactAddressUpdated(); 
                    }
                    break;
                case CountryEnum.FR:
                    if (_contact.MainAddress == null || String.IsNullOrEmpty(_contact.MainAddress.Street1) ||
                        String.IsNullOrEmpty(_contact.MainAddress.Town) || String.IsNullOrEmpty(_contact.MainAddress.Postcode) ||
                        _contact.MainAddress.Country == null || _contact.MainAddress.Country.Id == 0)
                        return await IsContactAddressUpdated(); 
                    break;
            }

            GetSelectedContact(_contact);
            return false;
        }

        private async Task<bool> IsContactAddressUpdated()
        {
            var edit = await DisplayAlert(Catalog.GetString("SalesInvoice_CreateEdit_AddressAlertTitle"), Catalog.GetString("SalesInvoice_CreateEdit_AddressAlertMessage"),
                Catalog.GetString("EditContactLabel"), Catalog.GetString("Cancel"));

            if (edit)
            {
                var contactModel = new ContactViewModel { Contact = _contact, RootPage = VelbeLix.Support.Common.ModelEntityEnum.SalesInvoice };
                var ContactCreateEdit = new Contacts.ContactCreateEdit(contactModel);
                ContactCreateEdit.SetContactSaveDelegate(ContactUpdatedDelegate);
                _contactListView.IsVisible = false;
                _addEditInvoiceFormLayout.IsVisible = true;

                await Navigation.PushModalAsync(new NavigationPage(ContactCreateEdit));
                return true;
            }
            _customerIsValid = false;
            IsValid();
            return false;
        }
        //Alert message Functions for Android

        async void GetContactRestoreAlertAndriod()
        {
            //Set the View model to the Contact 
            _contactViewModel = new ContactViewModel { Contact = _contact };

            // Display the alert dialog with two buttons
            _contactViewModel.IsContactDeletedFromWeb = true;

            var response = await DisplayAlert(
                string.Empty, // dialog title string resource
                Catalog.GetString("Deleted_Contact_Message"),  // dialog question string resource
                Catalog.GetString("Restore_Contact_Button"), // 1st button's title
                Catalog.GetString("Delete_Contact_Button")); // 2nd button's title

            if (response == false)
            {
                // we delete the Contact

                OnDeleteClicked();
                return;
            }

            OnRestoreClicked();
        }

        //Restore -----clicked
        async void OnRestoreClicked()
        {
            _viewModel.TotalContacts.Remove(_viewModel.TotalContacts.SingleOrDefault(a => a.Id == _contact.Id));
            //Set the Contact to Restored mode
            _contactViewModel = new ContactViewModel { Contact = _contact };
            _contactViewModel.IsContactDeletedFromWeb = true;

            // Udpate the view model
            var contactCreateEdit = new Contacts.ContactCreateEdit(_contactViewModel);
            contactCreateEdit.SetContactSaveDelegate(ContactUpdatedDelegate);
            await Navigation.PushModalAsync(new NavigationPage(contactCreateEdit));
        }

        private async Task NavigateToContacts()
        {
            _contactViewModel = new ContactViewModel
            {
                Contact = new Contact(),
                RootPage = ModelEntityEnum.SalesInvoice,
            };

            //Sets the Contact Name in case the Contact model is invalid 
            if (App.Country == CountryEnum.US)
            {
                _contactViewModel.Contact.CompanyName = !string.IsNullOrEmpty(_contactName.Text) ? _contactName.Text : string.Empty;
            }
            else
            {
                if (App.Instance.CultureSettings.UseFirstNameField)
                    _contactViewModel.Contact.FirstName = !string.IsNullOrEmpty(_contactName.Text) ? _contactName.Text : string.Empty;
                else
                    _contactViewModel.Contact.Name = !string.IsNullOrEmpty(_contactName.Text) ? _contactName.Text : string.Empty;
            }

            var contactCreateEdit = new Contacts.ContactCreateEdit(_contactViewModel);
            contactCreateEdit.SetContactSaveDelegate(ContactUpdatedDelegate);
            contactCreateEdit.SetContactCancelDelegate(ContactCancelDelegate);
            _contactListView.IsVisible = false;
            _addEditInvoiceFormLayout.IsVisible = true;
            await Navigation.PushModalAsync(new NavigationPage(contactCreateEdit));
        }

        private async Task OnSaveClick()
        {
            var model = await _viewModel.SalesInvoice.Save();
            _deviceDetails.HideDialog();

            if (model != null)
            {
                if (!_viewModel.SalesInvoice.IsDirty) 
                    AdEventLogger.LogAdEvent(UniqueAdEvent<FirstInvoiceEvent>.Instance);

                if (_salesInvoiceSaved != null) 
                    _salesInvoiceSaved(SalesInvoiceDataAccess.GetSalesInvoice(((SalesInvoice)model).Id));
                await Navigation.PopModalAsync();
            }
            else
            {
                await DisplayAlert(Catalog.GetString("SalesInvoicesTitle"), Catalog.GetString("SalesInvoice_CreateFailure"), Catalog.GetString("OKButton"));
                _isSaveClicked = false;
            }
        }


    }
}
