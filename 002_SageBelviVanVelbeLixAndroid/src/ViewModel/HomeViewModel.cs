/*
 * Shows counts and currency amounts for due and overdue sales invoices on a home screen.
 * GetSalesDetails reads the stored summary and BindData turns it into four bindable values.
 * SyncSales first syncs the summary entity and then rereads it. ExecuteRefreshCommand runs that
 * sync through SyncDataOnce with device dialog show and hide actions. Each setter skips both the
 * write and the notice when the value is unchanged.
 */
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Managers;
using System.Threading.Tasks;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class HomeViewModel : Notifier
    {
        private int _unpaidInvoiceCount;
        private string _unpaidInvoiceAmount;
        private bool _isNotConnected;
        private int _overdueInvoiceCount;
        private string _overdueInvoiceAmount;
        public bool IsClicked { get; set; }

        public int UnpaidInvoiceCount
        {
            get { return _unpaidInvoiceCount; }
            set
            {
                // An unchanged value returns early, so bindings see no notice for repeated loads
                // of the same data.
                if (_unpaidInvoiceCount == value)
                    return;
                _unpaidInvoiceCount = value;
                OnPropertyChanged("UnpaidInvoiceCount");
            }
        }

        public string UnpaidInvoiceAmount
        {
            get { return _unpaidInvoiceAmount; }
            set
            {
                // For strings, == compares content, so reformatting the same amount raises no
                // notice.
                if (_unpaidInvoiceAmount == value)
                    return;
                _unpaidInvoiceAmount = value;
                OnPropertyChanged("UnpaidInvoiceAmount");
            }
        }

        public bool IsNotConnected
        {
            get { return _isNotConnected; }
            set
            {
                if (_isNotConnected == value)
                    return; ;
                _isNotConnected = value;
                OnPropertyChanged("IsNotConnected");
            }
        }

        public int OverdueInvoiceCount
        {
            get { return _overdueInvoiceCount; }
            set
            {
                if (_overdueInvoiceCount == value)
                    return;
                _overdueInvoiceCount = value;
                OnPropertyChanged("OverdueInvoiceCount");
            }
        }

        public string OverdueInvoiceAmount
        {
            get { return _overdueInvoiceAmount; }
            set
            {
                if (_overdueInvoiceAmount == value)
                    return;
                _overdueInvoiceAmount = value;
                OnPropertyChanged("OverdueInvoiceAmount");
            }
        }

        /// <summary>
        /// Reads only what is stored locally; nothing is synced here.
        /// </summary>
        public void GetSalesDetails()
        {
            var summary = SalesInvoiceSummaryDataAccess.GetSalesInvoiceSummary();
            BindData(summary);
        }

        public async Task SyncSales()
        {
            // The sync is awaited first, so the reload below sees its result.
            await EntitiesSyncHelper.SyncOneEntity<BDL.Model.SalesInvoiceSummary>(false);
            GetSalesDetails();
        }

        public override async void ExecuteRefreshCommand()
        {
            // Both actions come from the platform IDeviceDetails service and are passed on for
            // SyncDataOnce to use.
            System.Action showDialog = Xamarin.Forms.DependencyService.Get<IDeviceDetails>().showDialog;
            System.Action hideDialog = Xamarin.Forms.DependencyService.Get<IDeviceDetails>().HideDialog;
            // SyncSales() runs while the arguments are built, so SyncDataOnce receives a task that
            // has already started. As an async void override, callers cannot await this method.
            await SyncDataOnce(HasInternet, showDialog, hideDialog, SyncSales());
        }
        #region private methods

        /// <summary>
        /// A missing DueTotal or Overdue part gives a count of 0 and a formatted zero amount. For
        /// example, a null DueTotal with Overdue.Count 3 gives UnpaidInvoiceCount 0 and
        /// OverdueInvoiceCount 3. A null summary throws.
        /// </summary>
        private void BindData(BDL.Model.SalesInvoiceSummary summary)
        {
            UnpaidInvoiceCount = summary.DueTotal != null ? summary.DueTotal.Count : 0;

            UnpaidInvoiceAmount = summary.DueTotal != null
                                    ? CultureUtilities.FormatCurrencyCulture(summary.DueTotal.Amount)
                                    : CultureUtilities.FormatCurrencyCulture(0);

            OverdueInvoiceCount = summary.Overdue != null ? summary.Overdue.Count : 0;
            OverdueInvoiceAmount = summary.Overdue != null
                                    ? CultureUtilities.FormatCurrencyCulture(summary.Overdue.Amount)
                                    : CultureUtilities.FormatCurrencyCulture(0);
        }

        #endregion
    }
}
