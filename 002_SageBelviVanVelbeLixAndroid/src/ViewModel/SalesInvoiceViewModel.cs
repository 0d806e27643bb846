/*
 * Drives the sales invoice pages. GetFilter and the detail load go through the country extension,
 * while the list is read from local data, filtered by status and type, sorted, and wrapped in cell
 * view models. Refresh syncs invoices and then reloads the list. The call, message and email
 * commands act on the current invoice's contact. Contacts and products load into Total lists that
 * callers narrow into the bound Lst lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.ProductServices;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices;
using Xamarin.Forms;
using Extension = Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices.Extensions.Extension;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    /// <summary>
    /// The sales invoices: the filtered list, one invoice with its detail, and what its create/edit, line item,
    /// payment and correction reason pages pick from. Country specific work goes to the extension.
    /// </summary>
    public class SalesInvoiceViewModel : Notifier
    {
        /// <summary>
        /// Created from App.Country before the constructor body runs. The Attach call in the
        /// constructor links it to this view model, and every delegated method below needs that
        /// link.
        /// </summary>
        private readonly Extension _extension = Extension.CreateExtension();
        public EventHandler<EventArgs> SyncCompletedModelEvent;
        private SalesInvoice _salesInvoice;
        private List<InvoiceFilter> _filterList;
        private List<SalesInvoiceListCellViewModel> _lstSalesInvoices;
        private string _searchText;
        private bool _isSearchable;
        private string _isNoResult;
        private List<Contact> _lstContacts;
        private List<ProductService> _lstProductService;
        private List<CorrectionReason> _correctionReasonList;
        private Carriage _carriage;
        private bool _isVatFieldVisible;
        private bool _isCorrectiveInvoice;

        public SalesInvoiceViewModel()
        {
            IdeviceDetails = App.Instance.DeviceDetails;
            // The handlers read SalesInvoice when invoked, so an invoice must be loaded before the
            // detail page fires them.
            CallClickCommand = new Command(CallClick);
            MessageClickCommand = new Command(MessageClick);
            EmailClickCommand = new Command(EmailClick);
            _extension.Attach(this);
        }

        public IDeviceDetails IdeviceDetails { get; private set; }

        public bool IsClicked { get; set; }

        public SalesInvoice SalesInvoice {
            get { return _salesInvoice; }
            set {
                _salesInvoice = value;
                OnPropertyChanged("SalesInvoice");
            }
        }

        #region List

        /// <summary>
        /// Must be set before GetSalesInvoice runs, because the status and type filters read it
        /// even when the date range is ignored.
        /// </summary>
        public InvoiceFilter SearchFilter { get; set; }

        public BelviVanEnum RootPage { get; set; }

        public bool IgnoreDateRangeSetting { get; set; }

        public List<SalesInvoice> TotalSalesInvoices { get; set; }

        public List<SalesInvoiceListCellViewModel> LstSalesInvoices {
            get { return _lstSalesInvoices; }
            set {
                _lstSalesInvoices = value;
                OnPropertyChanged("LstSalesInvoices");
            }
        }

        public List<InvoiceFilter> FilterList {
            get { return _filterList; }
            set {
                _filterList = value;
                OnPropertyChanged("FilterList");
            }
        }

        public string SearchText {
            get { return _searchText; }
            set {
                _searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        public bool IsSearchable {
            get { return _isSearchable; }
            set {
                _isSearchable = value;
                OnPropertyChanged("IsSearchable");
            }
        }

        public string IsNoResult {
            get { return _isNoResult; }
            set {
                _isNoResult = value;
                OnPropertyChanged("IsNoResult");
            }
        }

        public void GetFilter()
        {
            _extension.GetFilter();
        }

        /// <summary>
        /// Loads the invoices of the search filter (status, ES invoice type, and the date range unless it is ignored), the newest first.
        /// </summary>
        public async Task GetSalesInvoice()
        {
            // Ignoring the setting, or having no DateRange, passes null for both ends of the
            // range.
            var dateRange = IgnoreDateRangeSetting ? null : SearchFilter.DateRange;
            // Querying, filtering and sorting all run on a worker thread. Invoices sort by highest
            // CreationDate first, with ties broken by higher Id: two invoices with the same
            // CreationDate and Ids 7 and 9 list as 9, then 7.
            TotalSalesInvoices = await Task.Run(() => SalesInvoiceDataAccess.GetSalesInvoicesForList(dateRange == null ? null : dateRange.DateFrom, dateRange == null ? null : dateRange.DateTo)
                .Where(x => IsInStatusFilter(x) && IsInTypeFilter(x))
                .OrderByDescending(x => x.CreationDate)
                .ThenByDescending(x => x.Id)
                .ToList());
            // TotalSalesInvoices keeps the raw invoices and LstSalesInvoices the wrapped ones, in
            // the same order. Setting LstSalesInvoices notifies the list view.
            LstSalesInvoices = TotalSalesInvoices.Select(x => new SalesInvoiceListCellViewModel(x)).ToList();
        }

        private bool IsInStatusFilter(SalesInvoice invoice)
        {
            // A missing status becomes an empty symbol, so that invoice fails the Paid and
            // Outstanding filters but can still be Overdue.
            var status = invoice.Status == null ? string.Empty : invoice.Status.StatusSymbol;
            switch (SearchFilter.InvoiceStatus)
            {
                case BelviVanEnum.Overdue:
                    // Overdue needs a status other than Paid, a positive amount in either
                    // outstanding field, and a due date before today. A missing due date counts as
                    // today, so it never qualifies. For example, an Unpaid invoice with 50
                    // outstanding that was due yesterday counts, but one due today does not.
                    return status != SalesInvoice.InvoiceStatus_Paid && (invoice.OutstandingAmount > 0 || invoice.Outstanding > 0) &&
                           (string.IsNullOrEmpty(invoice.DueDate) ? DateTime.Now.Date : invoice.DueDate.GetDateTimeByLocale().Date) < DateTime.Now.Date;
                case BelviVanEnum.Outstanding:
                    // Outstanding is decided by status alone; the amounts are not checked.
                    return status == SalesInvoice.InvoiceStatus_PartPaid || status == SalesInvoice.InvoiceStatus_Unpaid;
                case BelviVanEnum.Paid:
                    return status == SalesInvoice.InvoiceStatus_Paid;
                default:
                    // Any other filter value lets every invoice through.
                    return true;
            }
        }

        private bool IsInTypeFilter(SalesInvoice invoice)
        {
            switch (SearchFilter.InvoiceType)
            {
                case InvoiceTypeEnum.SalesInvoice:
                    return !invoice.IsCorrectiveInvoice;
                case InvoiceTypeEnum.CorrectiveInvoice:
                    return invoice.IsCorrectiveInvoice;
                // Any other type value keeps both regular and corrective invoices.
                default:
                    return true;
            }
        }

        public async Task SyncSalesInvoice()
        {
            // Only syncs; nothing is reloaded, so callers load the list afterwards.
            await EntitiesSyncHelper.SyncEntity<SalesInvoice>();
        }

        public override async void ExecuteRefreshCommand()
        {
            // As an async void override, its caller cannot await it or observe its exceptions. The
            // list reloads only after the sync passed to SyncDataOnce completes.
            await SyncDataOnce(EntitiesSyncHelper.SyncEntity<SalesInvoice>(true));

            await GetSalesInvoice();
        }

        #endregion

        #region Detail

        public ICommand CallClickCommand { get; set; }

        public ICommand MessageClickCommand { get; set; }

        public ICommand EmailClickCommand { get; set; }

        public string StatusString {
            // A new helper is built from the current SalesInvoice on every read, so StatusString
            // and Color are never cached.
            get { return new SalesInvoiceViewModelHelper(SalesInvoice).StatusString; }
        }

        public Color Color {
            get { return new SalesInvoiceViewModelHelper(SalesInvoice).Color; }
        }

        public void GetSalesInvoiceById(int id)
        {
            _extension.GetSalesInvoiceById(id);
            // The due date fields are filled only if SalesInvoice is non-null after the extension
            // call and has a DueDate string. Otherwise DueDateTime and FormattedDueDate keep their
            // old values.
            if (SalesInvoice != null && !string.IsNullOrEmpty(SalesInvoice.DueDate))
            {
                // DueDate is a locale-formatted string; it is parsed to a DateTime and then
                // formatted again for display.
                SalesInvoice.DueDateTime = SalesInvoice.DueDate.GetDateTimeByLocale();
                SalesInvoice.FormattedDueDate = SalesInvoice.DueDateTime.FormatCurrentDateForDisplay();
            }
        }

        public string GetTaxCodeName(int? taxCodeId)
        {
            // Returns an empty string unless both a tax code id and the invoice's tax profile are
            // present. SalesInvoice itself must not be null.
            return taxCodeId.HasValue && SalesInvoice.TaxProfile != null ? TaxCodeDataAccess.GetTaxCodeNameByProfileId(SalesInvoice.TaxProfile.Id, taxCodeId.Value) : string.Empty;
        }

        public Task<bool> EmailInvoicePdfClick()
        {
            return _extension.EmailInvoicePdfClick();
        }

        private void CallClick()
        {
            var phoneNumber = GetContactPhoneNumber();
            if (!string.IsNullOrEmpty(phoneNumber))
            {
                IdeviceDetails.Call(phoneNumber);
            }
        }

        private void MessageClick()
        {
            var phoneNumber = GetContactPhoneNumber();
            if (!string.IsNullOrEmpty(phoneNumber))
            {
                IdeviceDetails.SendSMS(phoneNumber);
            }
        }

        private void EmailClick()
        {
            // Does nothing when there is no contact or the contact has no email.
            if (SalesInvoice.Contact != null && !string.IsNullOrEmpty(SalesInvoice.Contact.Email))
            {
                IdeviceDetails.SendEmail(SalesInvoice.Contact.Email);
            }
        }

        private string GetContactPhoneNumber()
        {
            var contact = SalesInvoice.Contact;
            if (contact == null)
            {
                return null;
            }

            // Prefers the mobile number: a contact with an empty Mobile and a Telephone value gets
            // the telephone. If both are empty, the result is empty and the callers do nothing.
            return !string.IsNullOrEmpty(contact.Mobile) ? contact.Mobile : contact.Telephone;
        }

        #endregion

        #region Create / edit

        public List<Contact> TotalContacts { get; set; }

        public List<Contact> LstContacts {
            get { return _lstContacts; }
            set {
                _lstContacts = value;
                OnPropertyChanged("LstContacts");
            }
        }

        public DateTime InvoiceCreateDateTime { get; set; }

        public DateTime InvoiceDueDateTime { get; set; }

        public TaxProfiles TaxProfile { get; set; }

        public Carriage Carriage {
            get { return _carriage; }
            set {
                _carriage = value;
                OnPropertyChanged("Carriage");
            }
        }

        public bool IsVatFieldVisible {
            get { return _isVatFieldVisible; }
            set {
                _isVatFieldVisible = value;
                OnPropertyChanged("IsVatFieldVisible");
            }
        }

        public bool IsCorrectiveInvoice {
            get { return _isCorrectiveInvoice; }
            set {
                _isCorrectiveInvoice = value;
                OnPropertyChanged("IsCorrectiveInvoice");
            }
        }

        /// <summary>
        /// The invoice's number (DE: the next artefact number the server hands out).
        /// </summary>
        public string InvoiceNumber {
            // Reads and writes pass through to SalesInvoice. With no invoice loaded, a written
            // value is dropped, but the change notice still fires.
            get { return SalesInvoice == null ? null : SalesInvoice.InvoiceNumber; }
            set {
                if (SalesInvoice != null)
                {
                    SalesInvoice.InvoiceNumber = value;
                }

                OnPropertyChanged("InvoiceNumber");
            }
        }

        /// <summary>
        /// Loads the contacts an invoice can be made out to: all of them where the culture allows, else the customers.
        /// </summary>
        public void GetContacts()
        {
            // The culture's GetAllContacts flag decides between all contacts and customers only.
            // Only TotalContacts is set here; the bound LstContacts is left unchanged.
            TotalContacts = (App.Instance.CultureSettings.GetAllContacts
                ? ContactDataAccess.GetContactForList((int)ContactTypeEnum.All)
                : ContactDataAccess.GetContactForListBycontactTypeId((int)ContactTypeEnum.Customer)).ToList();
        }

        public Contact GetContact(int contactId)
        {
            return ContactDataAccess.GetContact(contactId);
        }

        public async Task SyncMasterData()
        {
            // Each of the three sync methods only awaits the extension, which decides per country
            // which entities to sync.
            await _extension.SyncMasterData();
        }

        public async Task SyncSalesInvoiceMasterData()
        {
            await _extension.SyncSalesInvoiceMasterData();
        }

        #endregion

        #region Line items

        public List<ProductService> TotalProductServices { get; set; }

        public List<ProductService> LstProductService {
            get { return _lstProductService; }
            set {
                _lstProductService = value;
                OnPropertyChanged("LstProductService");
            }
        }

        public async Task GetProductService()
        {
            // Loads on a worker thread into TotalProductServices only; the bound LstProductService
            // is not touched here.
            TotalProductServices = await Task.Run(() => ProductDataAccess.GetProductServices(1));
        }

        public async Task SyncItemAddMasterData()
        {
            await _extension.SyncItemAddMasterData();
        }

        #endregion

        #region Correction reasons

        public List<CorrectionReason> CorrectionReasonList {
            get { return _correctionReasonList; }
            set {
                _correctionReasonList = value;
                OnPropertyChanged("CorrectionReasonList");
            }
        }

        public void GetCorrectionReasonList()
        {
            // Replacing the list raises the change notice, so a bound picker refreshes.
            CorrectionReasonList = CorrectionReasonDataAccess.GetCorrectionReason();
        }

        #endregion
    }
}
