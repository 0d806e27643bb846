/*
 * Shows one contact on a Xamarin.Forms detail page: phone, mobile and email rows, country-specific
 * tax fields, main and delivery addresses, and either German financial details or an editable
 * notes box, with toolbar actions to edit or delete. Of the three constructors, the view-model and
 * id constructors start SyncData, which syncs the contact with the server, saves it locally,
 * reloads it and rebuilds the page; the constructor that takes a Contact only displays it.
 * BuildView lays out the rows from _viewModel, so any change to the contact needs a rebuild before
 * the static-text rows reflect it. _isDeleting stops the edit action once a delete has started,
 * and _notesEntry carries typed notes into the edit page and into the save made when the page
 * disappears. If the server reports the contact as deleted, an alert offers a local delete or a
 * restore through the edit page, which reports back through ContactUpdatedDelegate.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.View.Contacts;
using Sage.BelviVan.VelbeLix.ViewModel;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Contacts
{
    using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
    using Sage.BelviVan.VelbeLix.Support.DependencyService;
    using Sage.BelviVan.VelbeLix.Support.Common;
    using Support.DependencyService;
    using Vernacular;
    /// <summary>
    /// Implements ITapLock so the edit action in the view-model constructor can refuse a second tap
    /// while the edit page is being pushed.
    /// </summary>
    internal class ContactDetail : DetailPage, ITapLock
    {
        /// <summary>
        /// Binding context for every bound label; UpdateContactEvent replaces it and several
        /// callbacks reassign its Contact, so builders must read it at build time rather than cache
        /// it.
        /// </summary>
        private ContactViewModel _viewModel;
        private IDeviceDetails _ideviceDetails;
        /// <summary>
        /// Becomes true once a delete is under way so the edit toolbar action returns early; only a
        /// general failure of the server delete sets it back to false.
        /// </summary>
        private bool _isDeleting;
        /// <summary>
        /// Built only by BuildContactItemCellForSigleItem, which BuildView calls outside Germany,
        /// so it stays null for German contacts and OnDisappearing checks for null.
        /// </summary>
        private Editor _notesEntry;
        /// <summary>
        /// Optional caller callback; it is invoked only from ContactUpdatedDelegate and only when
        /// the page was opened by id.
        /// </summary>
        private ContactRestored _contactRestoreDelegate;
        /// <summary>
        /// Optional caller callback, invoked from OnDeleteClicked with the contact removed from the
        /// local store.
        /// </summary>
        private ContactDeleted _contactDeleteDelegate;
        /// <summary>
        /// Set only by the id constructor and 0 otherwise, so the restore callback can fire only on
        /// pages opened by id.
        /// </summary>
        private readonly int _id;

        /// <summary>
        /// A non-null dataContext is expected to be a ContactViewModel; a null one gives a fresh
        /// view model. This is the only constructor with both edit and delete actions and the only
        /// one listening for external edits.
        /// </summary>
        public ContactDetail(object dataContext)
        {
            this._ideviceDetails = App.Instance.DeviceDetails;
            this._viewModel = dataContext != null ? dataContext as ContactViewModel : new ContactViewModel();
            // Reloads the contact from the local store by id, so the page starts from stored data
            // rather than from the object passed in.
            this._viewModel.Contact = ContactDataAccess.GetContact(this._viewModel.Contact.Id);
            // _apiObject is the object SyncData sends to the server and then saves locally.
            this._apiObject = this._viewModel.Contact;
            this.Title = Catalog.GetString("Contact_Details");
            var toolbarEditImage = Device.OnPlatform<string>(String.Empty, Catalog.GetString("EditIcon_Andr"), Catalog.GetString("EditIcon_Win"));
            var toolbarEditText = Device.OnPlatform<string>(Catalog.GetString("EditLabel"), Catalog.GetString("EditContactLabel"), String.Empty);
            this.ToolbarItems.Add(new ToolbarItem(toolbarEditText, toolbarEditImage, async () =>
            {
                // Ignores the edit tap once a delete has started, so the edit page cannot open on
                // a contact that is being removed.
                if (this._isDeleting)
                {
                    return;
                }

                // The notes editor exists only outside Germany; copying its text first keeps notes
                // typed on this page when the edit page opens.
                if (App.Country != CountryEnum.DE)
                {
                    this._viewModel.Contact.Notes = this._notesEntry.Text;
                }

                // The lock is released after the modal push finishes, so rapid taps cannot stack
                // several edit pages.
                if (this.AcquireTapLock())
                {
                    var contactevents = new ContactCreateEdit(this._viewModel);
                    // The edit page calls back here: delete pops this page, save reloads the
                    // contact and cancel hides the keyboard.
                    contactevents.SetContactDeleteDelegate(this.ContactDeleteDelegate);
                    contactevents.SetContactSaveDelegate(this.ContactUpdatedDelegate);
                    contactevents.SetContactCancelDelegate(this.ContactCancelDelegate);
                    await this.Navigation.PushModalAsync(new NavigationPage(contactevents));
                    this.ReleaseTapLock();
                }
            }));
            this.ToolbarItems.Add(new ToolbarItem(Catalog.GetString("DeleteItemButton"), Catalog.GetString("ToolBar_Delete_Icon_Andr"), () =>
                                                                                                                      {
                                                                                                                          this.GetDeleteConfirmation(this._viewModel.Contact);
                                                                                                                      }));
            // The binding context must be set before the view is built, so the bound labels
            // resolve against this view model.
            this.BindingContext = this._viewModel;
            this.InitalizeView();
            // Keeps the page in step when a contact is edited elsewhere; UpdateContactEvent swaps
            // in a freshly loaded view model.
            ContactDataAccess.ContactEditEventHandler += this.UpdateContactEvent;
            // SyncData is async void, so the constructor returns at once; the page first shows
            // local data and is rebuilt after the sync finishes.
            this.SyncData();
        }

        /// <summary>
        /// Opens a contact by id; modelEnum only affects the title, and isReadOnly hides the edit
        /// action. This constructor adds no delete action.
        /// </summary>
        public ContactDetail(int id, ModelEntityEnum modelEnum, bool isReadOnly)
        {
            this._ideviceDetails = App.Instance.DeviceDetails;
            this._viewModel = new ContactViewModel();
            this._id = id;
            this._viewModel.GetContact(id);
            // A contact missing from the local store comes back with Id 0; restoring the requested
            // id lets the sync and later lookups use it.
            if (this._viewModel.Contact.Id == 0)
            {
                this._viewModel.Contact.Id = id;
            }

            this.BindingContext = this._viewModel;
            this._apiObject = this._viewModel.Contact;
            // Shows the supplier title only when opened from expenditures and the culture settings
            // use supplier contacts; every other case uses the contact title.
            this.Title = ((modelEnum == ModelEntityEnum.Expenditures) && App.Instance.CultureSettings.UseSupplierContact) ? Catalog.GetString("supplier_details") : Catalog.GetString("Contact_Details");
            if (!isReadOnly)
            {
                var toolbarEditText = Device.OnPlatform<string>(Catalog.GetString("EditLabel"), Catalog.GetString("EditContactLabel"), Catalog.GetString("EditContactLabel"));
                var toolbarEditImage = Device.OnPlatform<string>(String.Empty, Catalog.GetString("EditIcon_Andr"), Catalog.GetString("EditIcon_Win"));
                this.ToolbarItems.Add(
                    new ToolbarItem(
                        toolbarEditText,
                        toolbarEditImage,
                        () =>
                        {
                            // Unlike the view-model constructor, this action takes no tap lock and
                            // registers only the delete callback, so saving or cancelling on the
                            // edit page does not reload this page.
                            var editPage = new ContactCreateEdit(this._viewModel);
                            editPage.SetContactDeleteDelegate(this.ContactDeleteDelegate);
                            this.Navigation.PushModalAsync(new NavigationPage(editPage));
                        }));
            }

            this.InitalizeView();
            this.SyncData();
        }

        /// <summary>
        /// Shows the given contact as it is: no toolbar actions, no sync and no local reload.
        /// isReadOnly is not used here.
        /// </summary>
        public ContactDetail(Contact contact, bool isReadOnly)
        {
            this._ideviceDetails = App.Instance.DeviceDetails;
            this._viewModel = new ContactViewModel();
            this._viewModel.Contact = contact;
            this.BindingContext = this._viewModel;
            this._apiObject = this._viewModel.Contact;
            this.Title = Catalog.GetString("Contact_Details");
            this.InitalizeView();
        }

        /// <summary>
        /// Lock state required by ITapLock for the acquire and release calls in the edit action.
        /// </summary>
        public TapLock TapLock { get; set; }

        /// <summary>
        /// Syncs the page's object with the server behind a progress dialog, then saves and reloads
        /// it locally and rebuilds the view. On ObjectDeletedException the restore-or-delete alert
        /// sets IsContactDeletedFromWeb before returning, so the local save below is skipped. Any
        /// other exception only hides the dialog, and the page carries on with local data.
        /// </summary>
        protected async void SyncData()
        {
            this._ideviceDetails.showDialog();

            try
            {
                await EntitiesSyncHelper.Sync(this._apiObject);
            }
            catch (ObjectDeletedException)
            {
                this._ideviceDetails.HideDialog();
                this.GetContactRestoreAlertAndriod();
            }
            catch (Exception)
            {
                this._ideviceDetails.HideDialog();
            }

            if (!this._viewModel.IsContactDeletedFromWeb)
            {
                // Stores the synced object locally and reloads the view model by its id, so the
                // rebuilt view shows the stored record.
                ContactDataAccess.SaveContact((Contact)this._apiObject);
                var contactobj = (Contact)this._apiObject;
                this._viewModel.GetContact(contactobj.Id);
            }

            // With no object left to show, the page pops itself off the navigation stack.
            if (this._apiObject == null)
            {
                this._ideviceDetails.HideDialog();
                await this.Navigation.PopAsync();
            }

            this.InitalizeView();
            this._ideviceDetails.HideDialog();
        }

        /// <summary>
        /// Saves notes edited in the editor when the page goes away. Only a change in text marks
        /// the contact dirty, and the save runs on a background task that is not awaited, so
        /// leaving the page does not wait for it.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                if (this._notesEntry != null && this._viewModel.Contact.Notes != this._notesEntry.Text)
                {
                    this._viewModel.Contact.IsDirty = true;
                    this._viewModel.Contact.Notes = this._notesEntry.Text;
                    Task.Run(async () => await this._viewModel.Contact.Save());
                }
            }
            catch (Exception)
            {
            }

            // These flags are cleared on every disappearance, even when the notes save throws,
            // because the exception is swallowed above.
            this._viewModel.IsClicked = false;
            App.Instance.IsContactClicked = false;
        }

        /// <summary>
        /// One-unit-high light grey divider, inset 10 units on each side, placed between rows.
        /// </summary>
        protected StackLayout GreyLine()
        {
            StackLayout stackLayout;
            var greyLine = new BoxView { Color = BrandingManager.VeryLightGrey(), HeightRequest = 1 };
            stackLayout = new StackLayout { Children = { greyLine }, Padding = new Thickness(10, 0, 10, 0) };
            return stackLayout;
        }

        /// <summary>
        /// Clears the layout before adding rows, so repeated rebuilds from SyncData or the save
        /// callback do not duplicate content. Row order: header, contact information, country tax
        /// rows, main address, US tax rate, delivery address, then German financial details or
        /// notes.
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            layout.Children.Clear();
            layout.BackgroundColor = BrandingManager.White();
            var contactTypeLbl = new Label { TextColor = BrandingManager.HeadingGreen(), FontSize = Font.SystemFontOfSize(14).FontSize, FontAttributes = FontAttributes.Bold };
            contactTypeLbl.SetBinding(Label.TextProperty, "Contact.ContactType.Name");
            layout.Children.Add(this.GetHeaderView());
            // The section header appears only when at least one of telephone, mobile or email will
            // produce a row below.
            if (this.IsContactInfoPresent())
            {
                layout.Children.Add(this.BuildSectionHeader(Device.OnPlatform<string>(Catalog.GetString("contactinformation_IOS"), Catalog.GetString("contactinformation_Andr"), Catalog.GetString("contactinformation_Win"))));
            }

            // Each phone row is followed by a divider; the email row is not.
            if (!string.IsNullOrEmpty(this._viewModel.Contact.Telephone))
            {
                var tele = this.BuildContactItemCellFoPhone("Phone", this._viewModel.Contact.Telephone);
                layout.Children.Add(tele);
                layout.Children.Add(this.GreyLine());
            }

            if (!string.IsNullOrEmpty(this._viewModel.Contact.Mobile))
            {
                var mobile = this.BuildContactItemCellFoPhone("Mobile", this._viewModel.Contact.Mobile);
                layout.Children.Add(mobile);
                layout.Children.Add(this.GreyLine());
            }

            if (!string.IsNullOrEmpty(this._viewModel.Contact.Email))
            {
                var emailStackLayout = this.BuildContactItemCellFoEmail();
                // The whole email row is tappable and runs the view model's email command.
                emailStackLayout.GestureRecognizers.Add(new TapGestureRecognizer { Command = this._viewModel.EmailClickCommand });
                layout.Children.Add(emailStackLayout);
            }

            // Tax rows by country: GB shows TaxReference and FR shows TaxNumber, each only when
            // non-empty; ES always shows its tax block; US, CA and every other country add nothing
            // here.
            switch (App.Country)
            {
                case CountryEnum.US:
                    {
                    }

                    break;
                case CountryEnum.CA:
                    break;
                case CountryEnum.GB:
                    {
                        if (!string.IsNullOrEmpty(this._viewModel.Contact.TaxReference))
                        {
                            layout.Children.Add(this.GreyLine());
                            layout.Children.Add(this.BuildContactItemCell("VatNumber", this._viewModel.Contact.TaxReference));
                        }
                    }

                    break;
                case CountryEnum.FR:
                    {
                        if (!string.IsNullOrEmpty(this._viewModel.Contact.TaxNumber))
                        {
                            layout.Children.Add(this.GreyLine());
                            layout.Children.Add(this.BuildContactItemCell("VatNumber", this._viewModel.Contact.TaxNumber));
                        }
                    }

                    break;
                case CountryEnum.ES:
                    {
                        layout.Children.Add(this.GreyLine());
                        layout.Children.Add(this.BuildContactTaxInfoForES());
                    }

                    break;
                default:
                    break;
            }

            layout.Children.Add(this.BuildSectionHeader(Device.OnPlatform<string>(Catalog.GetString("mainaddrs_IOS"), Catalog.GetString("mainaddrs_Andr"), Catalog.GetString("mainaddrs_Win"))));
            layout.Children.Add(this.BuildContactItemCellForAdd());
            // The tax rate section appears only for US contacts that have a tax rate.
            if ((this._viewModel.Contact.TaxRate != null) && (App.Country == CountryEnum.US))
            {
                layout.Children.Add(this.BuildSectionHeader(Catalog.GetString("vatrateLabel").ToUpper()));
                layout.Children.Add(this.BuildContactItemTaxRate(this._viewModel.Contact.TaxRate.Name));
            }

            // The delivery address is shown only when Compare treats it as different from the main
            // address and its street, county and country name are all filled in; a delivery
            // address equal to the main one is left out.
            if (!this._viewModel.Compare(this._viewModel.Contact.MainAddress, this._viewModel.Contact.DeliveryAddress)
                && !string.IsNullOrEmpty(this._viewModel.Contact.DeliveryStreetAddress)
                && !string.IsNullOrEmpty(this._viewModel.Contact.DeliveryCountyAddress) &&
                this._viewModel.Contact.DeliveryAddress.Country != null
                && !string.IsNullOrEmpty(this._viewModel.Contact.DeliveryAddress.Country.Name))
            {
                layout.Children.Add(this.BuildSectionHeader(Device.OnPlatform<string>(Catalog.GetString("deliveryaddrs_IOS"), Catalog.GetString("deliveryaddrs_Andr"), Catalog.GetString("deliveryaddrs_Win"))));
                layout.Children.Add(this.BuildContactItemCellForDeliveryAddress());
            }

            //// Additional Tax info for Germany starts here.
            if (App.Country == CountryEnum.DE)
            {
                {
                    // German contacts always get the financial header, even when no tax number is
                    // shown below it.
                    layout.Children.Add(this.BuildSectionHeader(Catalog.GetString("Settings_FinancialInfo_label")));
                    if (!string.IsNullOrEmpty(this._viewModel.Contact.TaxAuthNumber))
                    {
                        layout.Children.Add(this.BuildContactItemCell(Catalog.GetString("Settings_FinancialCreateEdit_TAX_Number", "Tax Number/Tax Id Number"), this._viewModel.Contact.TaxAuthNumber));
                        layout.Children.Add(this.GreyLine());
                    }

                    // Reading IsTaxEligible.Value requires the flag to be set for German contacts;
                    // TaxTypes[0] is shown for eligible contacts and TaxTypes[1] otherwise.
                    layout.Children.Add(this.BuildContactItemCell(Catalog.GetString("Contact_CreateEdit_TaxType_Label"), this._viewModel.Contact.IsTaxEligible.Value ? this._viewModel.TaxTypes[0] : this._viewModel.TaxTypes[1]));
                    if (this._viewModel.Contact.IsTaxEligible.Value)
                    {
                        // The VAT number appears only for tax-eligible contacts that have a
                        // non-empty TaxReference.
                        if (!string.IsNullOrEmpty(this._viewModel.Contact.TaxReference))
                        {
                            layout.Children.Add(this.GreyLine());
                            layout.Children.Add(this.BuildContactItemCell(Catalog.GetString("VatNumber"), this._viewModel.Contact.TaxReference));
                        }
                    }
                }
            }
            else
            {
                // Outside Germany, notes get an editable box instead of a label; building it
                // assigns _notesEntry, which the edit action and OnDisappearing read.
                layout.Children.Add(this.BuildSectionHeader(Device.OnPlatform<string>(Catalog.GetString("NotesLabel"), Catalog.GetString("NotesLabel_Andr"), Catalog.GetString("Contact_NotesLabel_Win"))));
                layout.Children.Add(this.BuildContactItemCellForSigleItem(this._viewModel.Contact.Notes));
            }
        }

        /// <summary>
        /// Called by the page that opens this one; a null delegate is allowed and is skipped.
        /// </summary>
        public void SetContactRestoreDelegate(ContactRestored contactRestoreDelegate)
        {
            this._contactRestoreDelegate = contactRestoreDelegate;
        }

        /// <summary>
        /// Called by the page that opens this one; OnDeleteClicked checks the delegate for null
        /// before calling it.
        /// </summary>
        public void SetContactDeleteDelegate(ContactDeleted contactDeletedDelegate)
        {
            this._contactDeleteDelegate = contactDeletedDelegate;
        }

        /// <summary>
        /// Replaces the view model with one freshly loaded by the current contact id and rebinds
        /// it. The layout is not rebuilt, so only bound labels update; rows built with fixed text
        /// keep their old values.
        /// </summary>
        private void UpdateContactEvent(object sender, EventArgs eventArgs)
        {
            var id = this._viewModel.Contact.Id;
            this._viewModel = new ContactViewModel();
            this._viewModel.Contact = this._viewModel.GetContact(id);
            this.BindingContext = this._viewModel;
            this.Title = Catalog.GetString("Contact_Details");
        }

        // Restore Event for Android and Windows
        private void GetContactRestoreAlertAndriod()
        {
            // The flag is set before the alert is shown, so SyncData, which runs on after this
            // returns, skips saving the deleted contact locally.
            this._viewModel.IsContactDeletedFromWeb = true;
            // The OK button deletes and the Cancel button restores.
            var Alert = new AlertConfig
            {
                Message = Catalog.GetString("Deleted_Contact_Message"),
                OkText = Catalog.GetString("Delete_Contact_Button"),
                CancelText = Catalog.GetString("Restore_Contact_Button"),
                OnOk = this.OnDeleteClicked,
                OnCancel = this.OnRestoreClicked,
            };
            var currentPageDependency = Xamarin.Forms.DependencyService.Get<IUserDialogServices>(DependencyFetchTarget.GlobalInstance);
            currentPageDependency.Alert(Alert);
        }

        /// <summary>
        /// Removes the contact from the local store only, with no server call, tells the caller
        /// through the delete callback, and leaves the page.
        /// </summary>
        private async void OnDeleteClicked()
        {
            ContactDataAccess.DeleteContact(this._viewModel.Contact.Id);
            this._viewModel.IsContactDeletedFromWeb = false;
            if (this._contactDeleteDelegate != null)
            {
                this._contactDeleteDelegate(this._viewModel.Contact);
            }
            await this.Navigation.PopAsync();
        }

        /// <summary>
        /// Leaves IsContactDeletedFromWeb set and opens the edit page; saving there reports back
        /// through ContactUpdatedDelegate.
        /// </summary>
        private async void OnRestoreClicked()
        {
            this._viewModel.IsContactDeletedFromWeb = true;
            var contactevents = new ContactCreateEdit(this._viewModel);
            contactevents.SetContactSaveDelegate(this.ContactUpdatedDelegate);
            await this.Navigation.PushModalAsync(new NavigationPage(contactevents));
        }

        // Restore Confirmation Dialog for IOS
        private async void GetContactRestoreAlertIOS()
        {
            this._viewModel.IsContactDeletedFromWeb = true;
            var result = await this.DisplayAlert(
                                                 string.Empty,
                                                 Catalog.GetString("Deleted_Contact_Message"),
                                                 Catalog.GetString("Restore_Contact_Button"),
                                                 Catalog.GetString("Delete_Contact_Button"));
            if (!result)
            {
                this.OnDeleteClicked();
            }
            else
            {
                this.OnRestoreClicked();
            }
        }

        /// <summary>
        /// Shows contact type, primary and secondary fields; the name lines are bound for text, but
        /// whether they are visible is fixed from the values at build time.
        /// </summary>
        private StackLayout GetHeaderView()
        {
            StackLayout layout;
            var contactTypeLbl = new Label { TextColor = BrandingManager.Green(), FontSize = Font.SystemFontOfSize(16).FontSize, FontAttributes = FontAttributes.Bold };
            contactTypeLbl.SetBinding(Label.TextProperty, "Contact.ContactType.Name");
            var lblNameLbl = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.Black, FontSize = Font.SystemFontOfSize(25).FontSize, IsVisible = !string.IsNullOrEmpty(this._viewModel.Contact.PrimaryField) };
            lblNameLbl.SetBinding(Label.TextProperty, "Contact.PrimaryField");
            var lblConctactLabel = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.Gray, FontSize = Font.SystemFontOfSize(19).FontSize, IsVisible = !string.IsNullOrEmpty(this._viewModel.Contact.SecondaryField) };
            lblConctactLabel.SetBinding(Label.TextProperty, "Contact.SecondaryField");
            layout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { contactTypeLbl, lblNameLbl, lblConctactLabel }, Padding = new Thickness(20, 15, 20, 15), Spacing = 0 };
            return layout;
        }

        /// <summary>
        /// A single black value line with no caption, used for the US tax rate name.
        /// </summary>
        private StackLayout BuildContactItemTaxRate(string value)
        {
            StackLayout layout;
            layout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Start, Children = { new Label { Text = value, TextColor = Color.Black, FontSize = Font.SystemFontOfSize(18).FontSize } }, Padding = new Thickness(20, 10, 10, 10), Spacing = 0 };
            return layout;
        }

        /// <summary>
        /// The label is passed through Catalog.GetString, so callers supply a catalog key; the
        /// value is shown unchanged.
        /// </summary>
        private StackLayout BuildContactItemCell(string label, string value)
        {
            StackLayout layout;
            layout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Start, Children = { new Label { Text = Catalog.GetString(label), TextColor = Color.Gray, FontSize = Font.SystemFontOfSize(16).FontSize }, new Label { Text = value, TextColor = Color.Black, FontSize = Font.SystemFontOfSize(18).FontSize } }, Padding = new Thickness(20, 10, 10, 10), Spacing = 0 };
            return layout;
        }

        /// <summary>
        /// Identifier type and identifier are bound from the contact's VatNumber. The third line
        /// shows the surcharge text when that flag is true, otherwise the cash criteria text when
        /// that flag is true, and it is hidden when neither is true; with both true, only the
        /// surcharge text is shown.
        /// </summary>
        private StackLayout BuildContactTaxInfoForES()
        {
            StackLayout layout;
            var identifierTypeLabel = new Label { TextColor = Color.Gray, FontSize = Font.SystemFontOfSize(16).FontSize };
            identifierTypeLabel.SetBinding(Label.TextProperty, "Contact.VatNumber.IdentifierType.Name");
            var identifierLabel = new Label { TextColor = Color.Black, FontSize = Font.SystemFontOfSize(18).FontSize };
            identifierLabel.SetBinding(Label.TextProperty, "Contact.VatNumber.Identifier");
            var surchargeOrCashCriteriaLabel = new Label { TextColor = Color.Gray, FontSize = Font.SystemFontOfSize(16).FontSize, IsVisible = this._viewModel.Contact.IsEquivalenceBilledSurcharge.HasValue && this._viewModel.Contact.IsEquivalenceBilledSurcharge.Value || this._viewModel.Contact.IsCashCriteria.HasValue && this._viewModel.Contact.IsCashCriteria.Value };
            if (this._viewModel.Contact.IsEquivalenceBilledSurcharge.HasValue && this._viewModel.Contact.IsEquivalenceBilledSurcharge.Value)
            {
                surchargeOrCashCriteriaLabel.Text = Catalog.GetString("Contact_CreateEdit_EquivalenceSurcharge_Label", "Equivalence billed with Surcharge");
            }
            else if (this._viewModel.Contact.IsCashCriteria.HasValue)
            {
                if (this._viewModel.Contact.IsCashCriteria.Value)
                {
                    surchargeOrCashCriteriaLabel.Text = Catalog.GetString("Contact_CreateEdit_CashCriteria_Label", "Cash Criteria");
                }
            }

            layout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Start, Children = { identifierTypeLabel, identifierLabel, surchargeOrCashCriteriaLabel }, Padding = new Thickness(Device.OnPlatform<int>(20, 20, 20), 5, Device.OnPlatform<int>(20, 20, 20), 5), Spacing = 0 };
            return layout;
        }

        /// <summary>
        /// Creates the notes editor and keeps it in _notesEntry. Its width is the screen width less
        /// 50, and its left padding is 20 on iOS and 10 elsewhere.
        /// </summary>
        private StackLayout BuildContactItemCellForSigleItem(string value)
        {
            StackLayout layout;
            this._notesEntry = new CustomEditor { HeightRequest = 85, WidthRequest = this._ideviceDetails.ScreenWidth() - 50, Text = value, VerticalOptions = LayoutOptions.FillAndExpand };
            layout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Start, Children = { this._notesEntry }, Padding = new Thickness(Device.OnPlatform<int>(20, 10, 10), 10, 10, 10), Spacing = 0 };
            return layout;
        }

        /// <summary>
        /// Email caption and address on the left, with an email icon pushed to the right edge by
        /// EndAndExpand.
        /// </summary>
        private StackLayout BuildContactItemCellFoEmail()
        {
            StackLayout mailLayout;
            var emailLabel = new Label { TextColor = Color.Black, FontSize = Font.SystemFontOfSize(18).FontSize, LineBreakMode = LineBreakMode.TailTruncation };
            emailLabel.SetBinding(Label.TextProperty, "Contact.Email");
            mailLayout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Start, Children = { new Label { Text = Catalog.GetString("Email"), TextColor = Color.Gray, FontSize = Font.SystemFontOfSize(16).FontSize }, emailLabel } };
            var emailImg = new Image { Source = Device.OnPlatform<string>(Catalog.GetString("EmailIcon_IOS"), Catalog.GetString("EmailIcon_Andr"), Catalog.GetString("EmailIcon_Win")), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
            return new StackLayout { Orientation = StackOrientation.Horizontal, Children = { mailLayout, emailImg }, Padding = new Thickness(20, 10, 20, 10) };
        }

        /// <summary>
        /// Each tap command captures the number it was built with, so the Phone and Mobile rows
        /// call or text their own numbers.
        /// </summary>
        private StackLayout BuildContactItemCellFoPhone(string label, string phoneNo)
        {
            StackLayout phlayout;
            var phLabel = new Label { Text = phoneNo, TextColor = Color.Black, FontSize = Font.SystemFontOfSize(18).FontSize, LineBreakMode = LineBreakMode.TailTruncation };
            phlayout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Start, Children = { new Label { Text = Catalog.GetString(label), TextColor = Color.Gray, FontSize = Font.SystemFontOfSize(16).FontSize }, phLabel } };
            var phoneImg = new Image { Source = Device.OnPlatform<string>(Catalog.GetString("CallIcon_IOS"), Catalog.GetString("CallIcon_Andr"), Catalog.GetString("CallIcon_Win")) };
            phoneImg.GestureRecognizers.Add(new TapGestureRecognizer
            { Command = new Command(() => this.OnCallClicked(phoneNo)) });
            var msgImg = new Image { Source = Device.OnPlatform<string>(Catalog.GetString("ChatIcon_IOS"), Catalog.GetString("ChatIcon_Andr"), Catalog.GetString("ChatIcon_Win")) };
            msgImg.GestureRecognizers.Add(new TapGestureRecognizer
            { Command = new Command(() => this.OnMessageClicked(phoneNo)) });
            var phSepImg = new BoxView { Color = BrandingManager.SpacerGrey(), HeightRequest = Device.OnPlatform(50, 50, 50), WidthRequest = 1, VerticalOptions = LayoutOptions.Center };
            // The call and message icons are hidden on devices without telephony; the number
            // itself is still shown.
            var sepLayout = new StackLayout { IsVisible = this._ideviceDetails.HasTelephonyFeature(), Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand, Children = { phoneImg, phSepImg, msgImg } };
            return new StackLayout { Orientation = StackOrientation.Horizontal, Children = { phlayout, sepLayout }, Padding = new Thickness(20, 10, 20, 10) };
        }

        /// <summary>
        /// Asks before dialling, titled with "Call" plus the contact's name; an empty number does
        /// nothing.
        /// </summary>
        private async void OnCallClicked(string phoneNo)
        {
            if (!string.IsNullOrEmpty(phoneNo))
            {
                var message = string.Format(Catalog.GetString("Call") + " {0}", this._viewModel.Contact.Name);
                var result = await this.DisplayAlert(message, phoneNo, Catalog.GetString("Call"), Catalog.GetString("Cancel"));
                if (result)
                {
                    this._ideviceDetails.Call(phoneNo);
                }
            }
        }

        /// <summary>
        /// Hands the number to the device's SMS feature; an empty number does nothing.
        /// </summary>
        private void OnMessageClicked(string phoneNo)
        {
            if (!string.IsNullOrEmpty(phoneNo))
            {
                this._ideviceDetails.SendSMS(phoneNo);
            }
        }

        /// <summary>
        /// Street and county lines are added only when they are non-empty after trimming, so both
        /// fields must be non-null. The country line is always added, and the map icon is hidden
        /// when street and county are both blank; for example, a street of only spaces is treated
        /// as blank.
        /// </summary>
        private StackLayout BuildContactItemCellForAdd()
        {
            StackLayout layout;
            var addressLine1 = new Label { TextColor = BrandingManager.TextDarkGrey(), FontSize = Font.SystemFontOfSize(18).FontSize, Text = this._viewModel.Contact.StreetAddress, LineBreakMode = LineBreakMode.TailTruncation };
            addressLine1.SetBinding(Label.TextProperty, "Contact.StreetAddress");
            var addressLine3 = new Label { TextColor = BrandingManager.TextDarkGrey(), FontSize = Font.SystemFontOfSize(18).FontSize };
            // Without a main address or country, the label gets an empty-path binding instead of
            // the country name.
            if ((this._viewModel.Contact.MainAddress != null) && (this._viewModel.Contact.MainAddress.Country != null))
            {
                addressLine3.SetBinding(Label.TextProperty, "Contact.MainAddress.Country.Name");
            }
            else
            {
                addressLine3.SetBinding(Label.TextProperty, string.Empty);
            }

            var addressLine2 = new Label { TextColor = BrandingManager.TextDarkGrey(), FontSize = Font.SystemFontOfSize(18).FontSize, LineBreakMode = LineBreakMode.TailTruncation };
            addressLine2.SetBinding(Label.TextProperty, "Contact.CountyAddress");
            var labelStack = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(0, 0, 0, 0) };
            var isStreetadd = false;
            var isCountyadd = false;
            isStreetadd = string.IsNullOrEmpty(this._viewModel.Contact.StreetAddress.Trim());
            isCountyadd = string.IsNullOrEmpty(this._viewModel.Contact.CountyAddress.Trim());
            if (!isStreetadd)
            {
                labelStack.Children.Add(addressLine1);
            }

            if (!isCountyadd)
            {
                labelStack.Children.Add(addressLine2);
            }

            labelStack.Children.Add(addressLine3);

            var mapImage = new Image { Source = Device.OnPlatform<string>(Catalog.GetString("MapIcon_IOS"), Catalog.GetString("MapIcon_Andr"), Catalog.GetString("MapIcon_Win")), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
            if (isStreetadd && isCountyadd)
            {
                mapImage.IsVisible = false;
            }

            mapImage.GestureRecognizers.Add(new TapGestureRecognizer { Command = this._viewModel.MapClickCommand });
            layout = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { labelStack, mapImage }, Padding = new Thickness(20, 10, 20, 10) };
            return layout;
        }

        /// <summary>
        /// Same layout as the main address but bound to the delivery fields, with a separate map
        /// command for the delivery address.
        /// </summary>
        private StackLayout BuildContactItemCellForDeliveryAddress()
        {
            StackLayout layout;
            // The initial Text comes from the main street address, but the binding on the next
            // line replaces it with the delivery street.
            var addressLine1 = new Label { TextColor = BrandingManager.TextDarkGrey(), FontSize = Font.SystemFontOfSize(18).FontSize, Text = this._viewModel.Contact.StreetAddress, LineBreakMode = LineBreakMode.TailTruncation };
            addressLine1.SetBinding(Label.TextProperty, "Contact.DeliveryStreetAddress");
            var addressLine3 = new Label { TextColor = BrandingManager.TextDarkGrey(), FontSize = Font.SystemFontOfSize(18).FontSize };
            if (this._viewModel.Contact.DeliveryAddress?.Country != null)
            {
                addressLine3.SetBinding(Label.TextProperty, "Contact.DeliveryAddress.Country.Name");
            }
            else
            {
                addressLine3.SetBinding(Label.TextProperty, string.Empty);
            }

            var addressLine2 = new Label { TextColor = BrandingManager.TextDarkGrey(), FontSize = Font.SystemFontOfSize(18).FontSize, LineBreakMode = LineBreakMode.TailTruncation };
            addressLine2.SetBinding(Label.TextProperty, "Contact.DeliveryCountyAddress");
            var labelStack = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(0, 0, 0, 0) };
            var isStreetadd = false;
            var isCountyadd = false;
            isStreetadd = string.IsNullOrEmpty(this._viewModel.Contact.DeliveryStreetAddress.Trim());
            isCountyadd = string.IsNullOrEmpty(this._viewModel.Contact.DeliveryCountyAddress.Trim());
            if (!isStreetadd)
            {
                labelStack.Children.Add(addressLine1);
            }

            if (!isCountyadd)
            {
                labelStack.Children.Add(addressLine2);
            }

            labelStack.Children.Add(addressLine3);

            var mapImage = new Image { Source = Device.OnPlatform<string>(Catalog.GetString("MapIcon_IOS"), Catalog.GetString("MapIcon_Andr"), Catalog.GetString("MapIcon_Win")), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
            if (isStreetadd && isCountyadd)
            {
                mapImage.IsVisible = false;
            }

            mapImage.GestureRecognizers.Add(new TapGestureRecognizer { Command = this._viewModel.MapDeliveryClickCommand });
            layout = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { labelStack, mapImage }, Padding = new Thickness(20, 10, 20, 10) };
            return layout;
        }

        /// <summary>
        /// A plain read-only label cell for a single value.
        /// </summary>
        private StackLayout BuildContactItemCellForNote(string value)
        {
            StackLayout layout;
            layout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Start, Children = { new Label { Text = value, TextColor = Color.Black, FontSize = Font.SystemFontOfSize(18).FontSize } }, Padding = new Thickness(20, 10, 10, 10), Spacing = 0 };
            return layout;
        }

        /// <summary>
        /// Grey-backed bold section title; the label is 25 units high on iOS and 34 on other
        /// platforms.
        /// </summary>
        private StackLayout BuildSectionHeader(string value)
        {
            StackLayout layout;
            var splitCell = new Label
            {
                Text = value,
                TextColor = Color.Black,
                HeightRequest = Device.OnPlatform(25, 34, 34),
                WidthRequest = 300,
                XAlign = TextAlignment.Start,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(14).FontSize,
                FontAttributes = FontAttributes.Bold
            };
            layout = new StackLayout { BackgroundColor = BrandingManager.SectionBackGround(), Children = { splitCell }, Padding = new Thickness(20, 0, 0, 0) };
            return layout;
        }

        /// <summary>
        /// Passed to the edit page as its delete callback; the pop is not awaited.
        /// </summary>
        private void ContactDeleteDelegate()
        {
            this.Navigation.PopAsync();
        }

        // Contact Delegates
        private async void ContactUpdatedDelegate(Contact contactObject)
        {
            this._viewModel.Contact = this._viewModel.GetContact(contactObject.Id);
            this._viewModel.IsClicked = false;
            if ((this._contactRestoreDelegate != null) && (this._id > 0))
            {
                this._contactRestoreDelegate(this._id, this._viewModel.Contact.Id);
                await this.Navigation.PopAsync();
            }
            else
            {
                this.InitalizeView();
            }

            this._ideviceDetails.HideDialog();
        }

        /// <summary>
        /// Clears the click flag and hides the keyboard when the edit page is cancelled.
        /// </summary>
        private void ContactCancelDelegate()
        {
            this._viewModel.IsClicked = false;
            Xamarin.Forms.DependencyService.Get<IDeviceDetails>().HideKeyboard();
        }

        /// <summary>
        /// Uses the same three fields that BuildView checks before adding the phone, mobile and
        /// email rows.
        /// </summary>
        private bool IsContactInfoPresent()
        {
            var InfoPresent = false;
            if (!string.IsNullOrEmpty(this._viewModel.Contact.Telephone) || !string.IsNullOrEmpty(this._viewModel.Contact.Mobile) || !string.IsNullOrEmpty(this._viewModel.Contact.Email))
            {
                InfoPresent = true;
            }

            return InfoPresent;
        }

        /// <summary>
        /// Offline, only a message is shown and nothing is deleted. A contact already deleted on
        /// the server is removed locally without confirmation.
        /// </summary>
        private async void GetDeleteConfirmation(Contact contact)
        {
            if (!this.HasInternet)
            {
                this.GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
            }
            else
            {
                if (this._viewModel.IsContactDeletedFromWeb)
                {
                    this._isDeleting = true;
                    ContactDataAccess.DeleteContact(contact.Id);
                    await this.Navigation.PopAsync();
                    return;
                }

                var result =
                    await
                    this.DisplayAlert(
                        Catalog.GetString("Contact_DeleteContactConfirmationTitle_Alert_Message"),
                        Catalog.Format(Catalog.GetString("Contact_DeleteContactConfirmation_Alert_Message", "{0} - Contact Name"), contact.Name),
                        Catalog.GetString("Contact_DeleteContactConfirmationDelete_Alert_Message"),
                        Catalog.GetString("Cancel"));
                if (result)
                {
                    // _isDeleting is set before the server call, so the edit action stays blocked
                    // while the delete is awaited.
                    this._ideviceDetails.showDialog();
                    this._isDeleting = true;
                    try
                    {
                        await contact.Delete();
                        ContactDataAccess.DeleteContact(contact.Id);
                        this._ideviceDetails.HideDialog();
                        await this.Navigation.PopAsync();
                    }
                    catch (DeleteException)
                    {
                        // A DeleteException still removes the contact locally and closes the page,
                        // the same result as a successful delete.
                        ContactDataAccess.DeleteContact(contact.Id);
                        this._ideviceDetails.HideDialog();
                        this.Navigation.PopAsync();
                    }
                    catch (Exception)
                    {
                        // Any other failure keeps the local contact, lets editing resume and shows
                        // a failure alert.
                        this._ideviceDetails.HideDialog();
                        this._isDeleting = false;
                        this.DisplayAlert(
                            Catalog.GetString("Contact_DeleteContactFailureTitle_Alert_Message"),
                            Catalog.GetString("Contact_DeleteContactFailure_Alert_Message"),
                            Catalog.GetString("OKButton"));
                    }
                }
            }
        }

        /// <summary>
        /// Carries the contact that was removed from the local store.
        /// </summary>
        internal delegate void ContactDeleted(Contact contact);

        /// <summary>
        /// Carries the id the page was opened with and the id of the contact after the restore was
        /// saved.
        /// </summary>
        internal delegate void ContactRestored(int oldContactId, int newContactId);
    }
}
