using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.View.Contacts;
using Sage.BelviVan.VelbeLix.View.Controls.TableCells;
using Vernacular;
using Xamarin.Forms;
using System.Diagnostics.Contracts;
using System.Linq.Expressions;
using Sage.BelviVan.VelbeLix.View.TaxProfile;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    public partial class SalesInvoiceCreateEdit : CreateEditPage, ITapLock
    {
        /// <summary>
        /// Sets the delegate to be called after cancellation of save and reset of the invoice
        /// </summary>
        /// <param name="salesInvoiceCancelDelegate">delegate for cancellation on edit</param>
        public void SetSalesInvoiceCancel(SalesInvoiceCancel salesInvoiceCancelDelegate)
        {
            _salesInvoiceCancelDelegate = salesInvoiceCancelDelegate;
        }

        /// <summary>
        /// Overriden method when the object gets visible to the user.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            //Subscribe to events
            if (_viewModel.SyncCompletedModelEvent == null)
            {
                //Event fired after sync has completed.
                _viewModel.SyncCompletedModelEvent += new EventHandler<EventArgs>(SyncCompletedEvent);
            }

            if (ContactDataAccess.ContactListEvent == null)
            {
                //Event fired on an add of a new contact.
                ContactDataAccess.ContactListEvent += new EventHandler<EventArgs>(ContactUpdated);
            }

            if (_isInitialLoad)
            {
                _isInitialLoad = false;//Set to false ensuring that it only sync's master data once.
                //Sync Master Data
                await _viewModel.SyncSalesInvoiceMasterData();
            }

            //Initial validation of required fields
            IsValid();

            //Message center subscription for cell updates
            //Fired when Contact is selected
            MessagingCenter.Subscribe<ContactCellWithGrouping, string>(this, "ContactId", (sender, arg) =>
            {
#if OTHER_APP_VERSION // NavigateToContactDetail (View/SalesInvoices/SalesInvoiceCreateEdit.CorrectionReasonAndContactList.cs) calls members that exist nowhere in the tree (ContactDataAccess.CheckContactIfValid, PushCompatAsync); ShowContactDetail in View/SalesInvoices/SalesInvoiceCreateEdit.ContactCheckAndSave.cs is built in its place
                NavigateToContactDetail(arg);
#else
                ShowContactDetail(arg);
#endif
            });

            //Automatically initialise data on screen load for contacts.
            if (_viewModel.TotalContacts == null || _viewModel.TotalContacts.Count == 0)
                _viewModel.GetContacts();

            _viewModel.IsClicked = false;
            _deviceDetails.HideDialog();
        }

        /// <summary>
        /// Click event which calls the select contact popup and sets the contact on the new AR Invoice.
        /// </summary>
        /// <returns>Task<object></returns>
        protected async override Task SelectContact()
        {
            //Attempt to gain access to the tap lock
            if (this.AcquireTapLock())
            {
                //Create contact list with new contact and contacts added.
#if OTHER_APP_VERSION // Contact.ContactFlag exists nowhere in the tree; ContactsList takes the contact types of ContactTypeEnum
                var contactsListPage = App.Instance.CultureSettings.GetAllContacts ? new ContactsList((int)Contact.ContactFlag.NewContactAndCustomersAndSuppliers, allowContactCreation: true) : new ContactsList((int)Contact.ContactFlag.ANewContactAndCustomers, allowContactCreation: true);
#else
                var contactsListPage = App.Instance.CultureSettings.GetAllContacts ? new ContactsList((int)ContactTypeEnum.All, true, false) : new ContactsList((int)ContactTypeEnum.Customer, true, false);
#endif

                contactsListPage.ContactSelected += (senders, args) => SetContactForInvoice(args);

                //Set a delegate so that new contact can be set
                contactsListPage.SetContactSaveDelegate(GetCreatedContact);

                await Navigation.PushAsync(contactsListPage);

                this.ReleaseTapLock();
            }
        }

        /// <summary>
        /// Called when a new contact has been saved from the contact list.
        /// </summary>
        /// <param name="contact">The saved contact</param>
        private async void GetCreatedContact(Contact contact)
        {
            await Navigation.PopAsync();
            ContactUpdatedDelegate(contact);
        }

        /// <summary>
        /// Opens the tax profile list so that a tax profile can be selected for the invoice.
        /// </summary>
        /// <returns></returns>
        private async Task SelectTaxProfile()
        {
            if (_viewModel.IsClicked) return;
            _viewModel.IsClicked = true;
            var taxProfile = _viewModel.SalesInvoice.TaxProfile;
            var taxProfileListPage = new TaxProfileListCA(taxProfile, false);
            taxProfileListPage.TaxProfileSelectedEvent += (senders, args) => SetTaxProfileForCA(args);

            //Set a delegate so that a new tax profile can be set
            taxProfileListPage.SetTaxProfileSaveDelegate(GetTaxProfile);

            await Navigation.PushAsync(taxProfileListPage);
        }

        /// <summary>
        /// method that binds the line item data
        /// </summary>
        /// <returns></returns>
        protected async override Task AddNewLineItem()
        {
            if (_viewModel.IsClicked) return;
            _viewModel.IsClicked = true;
            //Insert new line item into the line item list
            var newLineItem = new LineItem();
            //Create taxprifile object
            TaxRate taxRate = null;
            switch (_countryCode)
            {
                case CountryEnum.CA:
                    newLineItem.ProfileId = _viewModel.SalesInvoice.TaxProfile.Id;
                    break;
                case CountryEnum.ES:
                    newLineItem.IsSurchargeBilled = _viewModel.SalesInvoice.Contact != null && _viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge != null && (bool)_viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge;
                    break;
                case CountryEnum.US:
                case CountryEnum.FR:
                    taxRate = _viewModel.SalesInvoice.Contact?.TaxRate;
                    break;
            }

            // Used while saving an sales invoice offline, so that the item added in line item page gets added
            // to the list immediately.
            if (_isEdit)
            {
                newLineItem.IsNew = true;
            }

            ItemAdd lineItemPage = new ItemAdd(newLineItem, taxRate, _viewModel.InvoiceCreateDateTime);
            lineItemPage.ItemAdded += (senders, args) =>
            {
                _viewModel.SalesInvoice.LineItems.Add(newLineItem);
                InitalizeView();
            };

            await Navigation.PushModalAsync(new NavigationPage(lineItemPage));
            _viewModel.IsClicked = false;
        }

        /// <summary>
        /// Displays the add, modify, delete action sheet and controls the navigation and removal of items from the
        /// list and detail view using the cell data.
        /// </summary>
        /// <returns></returns>
        protected async override Task DisplayItemActionSheet(LineItem lineItem)
        {
            string action =
            await DisplayActionSheet(Catalog.GetString("SalesInvoiceCreateEdit_InvoiceItemTitle"),
                Catalog.GetString("Cancel"),
                null,
                new string[] { Catalog.GetString("SalesInvoiceCreateEdit_EditItem"), Catalog.GetString("DeleteConfirmation_Alert_Message") });
            if (action == null || action == Catalog.GetString("Cancel"))
                return;

            if (action == Catalog.GetString("SalesInvoiceCreateEdit_EditItem"))
            {
                ItemAdd lineItemPage = new ItemAdd(lineItem, _viewModel.SalesInvoice.Contact?.TaxRate, _viewModel.InvoiceCreateDateTime);
                lineItemPage.ItemAdded += (senders, args) =>
                {
                    int index = _viewModel.SalesInvoice.LineItems.IndexOf(lineItem);
                    _viewModel.SalesInvoice.LineItems[index] = args.ItemAdded;
                    InitalizeView();
                };
                await Navigation.PushModalAsync(new NavigationPage(lineItemPage));
            }

            if (action == Catalog.GetString("DeleteConfirmation_Alert_Message"))
            {
                bool isDelete = await DisplayAlert(Catalog.GetString("DeleteConfirmation_Alert_Message"), $"{Catalog.GetString("DeleteConfirmation_Alert_Message")} {lineItem.Description}?", Catalog.GetString("DeleteItemButton"), Catalog.GetString("Cancel"));
                if (isDelete)
                {
                    _viewModel.SalesInvoice.TotalTax -= lineItem.TaxAmount;
                    _viewModel.SalesInvoice.TotalNet -= lineItem.Total() - lineItem.Discount;
                    _viewModel.SalesInvoice.TotalDiscount -= lineItem.Discount;

                    if (!_isEdit)
                    {
                        _viewModel.SalesInvoice.LineItems.Remove(lineItem);
                    }
                    else
                    {
                        lineItem.IsDeleted = true;
                    }
                    InitalizeView();
                }
            }
        }

        /// <summary>
        /// Handles the cancel button event logic.
        /// </summary>
        /// <returns></returns>
        protected async override Task CancelClicked(object sender, EventArgs e)
        {
            if (this.AcquireTapLock())
            {
                _deviceDetails.HideKeyboard();
                RefreshLineItemsOnCancel();
                if (_tempSalesInvoice != null)
                {
                    _viewModel.SalesInvoice = _tempSalesInvoice;
                }
                if (_salesInvoiceCancelDelegate != null)
                {
                    //Invoke the delegate method
                    _salesInvoiceCancelDelegate.Invoke();
                }
                await Navigation.PopModalAsync();

                this.ReleaseTapLock();
            }
        }

#if OTHER_APP_VERSION // SyncCompletedEvent is built from its other copy, in View/SalesInvoices/SalesInvoiceCreateEdit.cs
        /// <summary>
        /// Handles the sync event fired from View model.
        /// </summary>
        private async void SyncCompletedEvent(object sender, EventArgs e)
        {
            await Task.Run(async () =>
            {
                return await EntitiesSyncHelper.DataSync(new Contact(), false, false);
            });
        }
#endif
    }
}
