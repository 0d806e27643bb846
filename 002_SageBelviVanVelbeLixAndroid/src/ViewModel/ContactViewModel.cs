/*
 * View model behind the contact list and contact detail screens. It reads contacts from the local
 * data access layer on a background task, drops those marked not editable, then sorts them and
 * groups them by first letter into ContactsGrouped for binding. The detail side works on Contact,
 * with commands that open email or a map through the device details service. Required-field
 * checks, address comparison and contact-type visibility are handed to the Extension object
 * attached in the constructor. Sync methods go through EntitiesSyncHelper, and pull-to-refresh
 * reloads the list once the sync finishes.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.View.Base;
using Sage.BelviVan.VelbeLix.ViewModel.Contacts.Extensions;
using Xamarin.Forms;
using Extension = Sage.BelviVan.VelbeLix.ViewModel.Contacts.Extensions.Extension;

#endregion

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class ContactViewModel : Notifier
    {
        /// <summary>
        /// Made for each view model and attached to it in the constructor; the address,
        /// required-field, master-entity and visibility members below all forward to it.
        /// </summary>
        private readonly Extension _extension = Extension.CreateExtension();
        private readonly IDeviceDetails _ideviceDetails;
        private bool _isDeliveryAddressRequired;
        /// <summary>
        /// Public field passed through to SyncMasterEntity by SyncMasterData; it stays null unless
        /// a caller assigns a handler first.
        /// </summary>
        public EventHandler<EventArgs> SyncCompletedEvent;
        private bool _isGroupContactVisible;
        private bool _isSearchContactVisible;
        private List<Contact> _lstContact;
        private Contact _contact;
        private string _isNoResult;
        private bool _isSearchable;
        private ObservableCollection<GroupPage<string, Contact>> _contactsGrouped;
        private IReadOnlyList<Contact> _lstSearchContact;

        /// <summary>
        /// Takes its device services from App.Instance, so the application object must exist before
        /// any ContactViewModel is built.
        /// </summary>
        public ContactViewModel()
        {
            _ideviceDetails = App.Instance.DeviceDetails;
            EmailClickCommand = new Command(EmailClick);
            MapClickCommand = new Command(MapClick);
            MapDeliveryClickCommand = new Command(MapDeliveryClick);
            _extension.Attach(this);
        }

        public bool IsContactDeletedFromWeb { get; set; }

        public int ContactTypeId { get; set; }

        /// <summary>
        /// Raises no change notification, unlike the other properties; screens see the list through
        /// ContactsGrouped, which is rebuilt from it.
        /// </summary>
        public List<Contact> LstContact {
            get { return _lstContact; }
            set { _lstContact = value; }
        }

        public Contact Contact {
            get { return _contact; }
            set {
                _contact = value;
                OnPropertyChanged("Contact");
            }
        }

        public bool IsDeliveryAddressRequired {
            get { return _isDeliveryAddressRequired; }
            set {
                _isDeliveryAddressRequired = value;
                OnPropertyChanged("IsDeliveryAddressRequired");
            }
        }

        public string IsNoResult {
            get { return _isNoResult; }
            set {
                _isNoResult = value;
                OnPropertyChanged("IsNoResult");
            }
        }

        public bool IsSearchable {
            get { return _isSearchable; }
            set {
                _isSearchable = value;
                OnPropertyChanged("IsSearchable");
            }
        }

        public bool IsBusy { get; set; }

        public ObservableCollection<GroupPage<string, Contact>> ContactsGrouped {
            get { return _contactsGrouped; }
            set {
                _contactsGrouped = value;
                OnPropertyChanged("ContactsGrouped");
            }
        }

        public ModelEntityEnum RootPage { get; set; }

        public IReadOnlyList<Contact> LstSearchContact {
            get { return _lstSearchContact; }
            set {
                _lstSearchContact = value;
                OnPropertyChanged("LstSearchContact");
            }
        }

        public bool IsGroupContactVisible {
            get { return _isGroupContactVisible; }
            set {
                _isGroupContactVisible = value;
                OnPropertyChanged("IsGroupContactVisible");
            }
        }

        public bool IsSearchContactVisible {
            get { return _isSearchContactVisible; }
            set {
                _isSearchContactVisible = value;
                OnPropertyChanged("IsSearchContactVisible");
            }
        }

        public int ContactId { get; set; }
        public bool IsClicked { get; set; }

        /// <summary>
        ///     The tab holding the first empty required field on Save (0 details, 1 addresses), -1 when none.
        /// </summary>
        public int TabIndex { get; set; }

        public List<TaxRate> TaxRateList { get; set; }

        /// <summary>
        ///     The tax rates a US contact can be given, from the local table.
        /// </summary>
        public List<TaxRate> TaxRates {
            // Queries the tax rate table on every read and returns a new list each time, so
            // callers should cache it if they read it often.
            get { return TaxRateDataAccess.GetTaxRatesUS().ToList(); }
        }

        /// <summary>
        /// A fresh list on each read with two localized labels, the eligible option first and the
        /// not-eligible option second.
        /// </summary>
        public List<string> TaxTypes {
            get {
                return new List<string> {
                    Vernacular.Catalog.GetString("Contact_CreateEdit_EligibleTax_Label",
                        "Tax Eligible option/Eligible Tax"),
                    Vernacular.Catalog.GetString("Contact_CreateEdit_NotEligibleTax_Label",
                        "No tax option/Not authorized tax (small business or individual)")
                };
            }
        }

        public List<ViaType> ViaTypeList { get; set; }
        public List<IdentifierType> TaxationTypeList { get; set; }

        /// <summary>
        /// True both when no contact is loaded and when the loaded one has Id 0, meaning it has not
        /// been saved yet.
        /// </summary>
        public bool IsNewContact {
            get { return Contact == null || Contact.Id == 0; }
        }

        public bool IsExistingContact {
            get { return !IsNewContact; }
        }

        /// <summary>
        /// Depends on RootPage, which only SetRootPage sets to one of these two values.
        /// </summary>
        public bool IsFromInvoiceOrExpense {
            get { return RootPage == ModelEntityEnum.SalesInvoice || RootPage == ModelEntityEnum.Expenditures; }
        }

        public bool IsDeliveryAddressProvided { get; set; }

        public bool IsContactTypeVisible {
            get { return _extension.IsContactTypeVisible(); }
        }

        #region Commands

        public ICommand EmailClickCommand { get; set; }
        public ICommand MapClickCommand { get; set; }
        public ICommand MapDeliveryClickCommand { get; set; }

        #endregion

        /// <summary>
        ///     Loads all the contact in an observable collection.
        /// </summary>
        public Task GetContacts()
        {
            return GetData();
        }

        /// <summary>
        /// async void, so the caller cannot await it and does not see its exceptions; GetContacts
        /// already regroups, and the list is then grouped again here.
        /// </summary>
        public async void GetRefreshData()
        {
            await GetContacts();
            GetContactGroup(LstContact);
        }

        public Contact GetContact(int id)
        {
            // Also stores the result in Contact, so bound detail views update through its change
            // notification.
            Contact = ContactDataAccess.GetContact(id);
            return Contact;
        }

        public async void SyncContact()
        {
            await EntitiesSyncHelper.SyncEntity<Contact>();
        }

        /// <summary>
        ///     Group the contact based on the primary field. If the first letter is special character then group them together
        ///     under '#'
        /// </summary>
        /// <param name="value">The string to check against.</param>
        /// <returns>The corresponding group string it belongs</returns>
        private string GetGroupKey(string value)
        {
            // Null, empty or whitespace names all go into the '#' group.
            if (string.IsNullOrWhiteSpace(value))
            {
                return "#";
            }
            // The ranges cover the printable ASCII that is not a letter: space, digits and
            // punctuation up to '@', then '[' to '`', then '{' to '~'. So "3M" gives "#" and
            // "acme" gives "A". Characters outside ASCII, and control characters, keep their own
            // upper-cased key.
            var firstChar = value.ToUpper()[0];
            if ((firstChar >= '\x0020' && firstChar <= '@') || (firstChar >= '[' && firstChar <= '`') ||
                (firstChar >= '{' && firstChar <= '~'))
            {
                firstChar = '#';
            }

            return firstChar.ToString();
        }

        public void GetContactGroup(List<Contact> data)
        {
            // The second OrderBy is stable, so contacts end up sorted by PrimaryField with ties
            // kept in SecondaryField order. The group clause keeps keys in order of first
            // appearance, so groups follow that sort. A null PrimaryField sorts first, which puts
            // '#' at the top.
            IEnumerable<GroupPage<string, Contact>> contactGroups = from contact in data.OrderBy(c => c.SecondaryField).OrderBy(c => c.PrimaryField)
                group contact by GetGroupKey(contact.PrimaryField)
                into contactGroup
                    select new GroupPage<string, Contact>(contactGroup.Key, contactGroup);
            // Replaces the whole collection instead of editing it in place, so the list view
            // rebinds once through the property change.
            ContactsGrouped = new ObservableCollection<GroupPage<string, Contact>>(contactGroups);
        }

        /// <summary>
        ///     Compares if two addresses are equal or not.
        /// </summary>
        /// <param name="mainAddress">The main address.</param>
        /// <param name="deliveryAddress">The delivery address.</param>
        /// <returns>True if both the addresses are equal otherwise false.</returns>
        public bool Compare(Address mainAddress, Address deliveryAddress)
        {
            return _extension.CompareAddress(mainAddress, deliveryAddress);
        }

        /// <summary>
        ///     This is executed when pull to refresh is triggered.
        /// </summary>
        public override async void ExecuteRefreshCommand()
        {
            // Waits for the contact sync, started with argument true and run through the base
            // class helper, and only then reloads, so the list reflects the synced data.
            await SyncDataOnce(EntitiesSyncHelper.SyncEntity<Contact>(true));

            await GetData();
        }

        /// <summary>
        ///     This method is used to sync all master data that are in thw whitelist
        /// </summary>
        /// <returns>void</returns>
        public async Task SyncMasterData()
        {
            // The Extension decides which master entities are synced; SyncCompletedEvent is passed
            // along for the helper to use.
            List<ModelEntityEnum> masterEntities = _extension.GetMasterEntities();
            await EntitiesSyncHelper.SyncMasterEntity(masterEntities, SyncCompletedEvent);
        }

        public void GetViaType()
        {
            ViaTypeList = ViaTypeDataAccess.GetViaType().ToList();
        }

        public void GetTaxationType()
        {
            TaxationTypeList = IdentifierTypeDataAccess.GetIdentifierType().ToList();
        }

        /// <summary>
        /// When both flags are true, invoice wins; when neither is set, RootPage keeps its previous
        /// value.
        /// </summary>
        public void SetRootPage(bool isFromInvoice, bool isFromExpense)
        {
            if (isFromInvoice)
            {
                RootPage = ModelEntityEnum.SalesInvoice;
            }
            else if (isFromExpense)
            {
                RootPage = ModelEntityEnum.Expenditures;
            }
        }

        /// <summary>
        ///     Checks if the contact being viewed/edited has all the required fields.
        /// </summary>
        /// <returns>True if has all required fields else false.</returns>
        public bool CheckRequiredFields()
        {
            return _extension.CheckRequiredFields();
        }

        /// <summary>
        ///     Sets the data in the list box for binding from database for contact.
        /// </summary>
        private async Task GetData()
        {
            // The database read runs on the thread pool, and the filtering and grouping that
            // follow resume after the await.
            IReadOnlyList<Contact> lst = await Task.Run(() =>
            {
                // With the culture's GetAllContacts setting, ContactTypeId is passed through as it
                // is, even when it is 0.
                if (App.Instance.CultureSettings.GetAllContacts)
                {
                    return ContactDataAccess.GetContactForList(ContactTypeId);
                }
                // Without that setting, 0 means every contact type (null filter) and any other
                // value filters by that type.
                return ContactTypeId == 0
                    ? ContactDataAccess.GetContactForList(null)
                    : ContactDataAccess.GetContactForListBycontactTypeId(ContactTypeId);
            });
            // Keeps contacts whose IsEditable is null or true and drops only those explicitly set
            // to false.
            LstContact = lst.Where(c => c.IsEditable == null || c.IsEditable.Value).ToList();
            GetContactGroup(LstContact);
        }

        /// <summary>
        ///     Handles the Click event of the Email link.
        /// </summary>
        private void EmailClick()
        {
            // Needs Contact to be set; an empty or missing email does nothing, and otherwise the
            // device opens a message to that address with a null second argument.
            if (!string.IsNullOrEmpty(Contact.Email))
            {
                _ideviceDetails.SendEmail(Contact.Email, null);
            }
        }

        /// <summary>
        ///     Handles the Click event of the Map To Address link.
        /// </summary>
        private void MapClick()
        {
            // The Extension formats the main address into a string; a null or empty result skips
            // opening the map.
            string address = _extension.GetAddressString(Contact.MainAddress);
            if (!string.IsNullOrEmpty(address))
            {
                _ideviceDetails.ShowMap(address);
            }
        }

        /// <summary>
        ///     Handles the Click event of the Map To Delivery Address link.
        /// </summary>
        private void MapDeliveryClick()
        {
            // Same as MapClick but for the delivery address, which may be empty when no separate
            // delivery address was entered.
            string address = _extension.GetAddressString(Contact.DeliveryAddress);
            if (!string.IsNullOrEmpty(address))
            {
                _ideviceDetails.ShowMap(address);
            }
        }
    }
}
