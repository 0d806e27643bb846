/*
 * Base for country-specific sales invoice behaviour, shared by the country subclasses.
 * CreateExtension picks a subclass from App.Country, and Attach binds it to a
 * SalesInvoiceViewModel. Every other member reads or writes that view model, so Attach must come
 * before them. The shared code syncs master data, builds the status and date-range filter list,
 * loads an invoice by id, and downloads the invoice PDF to hand it to the device's email sender.
 * Subclasses shape these through the abstract sync methods and the virtual hooks for filters,
 * invoice loading, email body and CC field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Services;
using Sage.BelviVan.VelbeLix.View.SalesInvoices;
using Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices.Extensions
{
  public abstract class Extension
  {
    /// <summary>
    /// Set only by Attach and null until then; any member that dereferences it before Attach throws
    /// NullReferenceException.
    /// </summary>
    protected SalesInvoiceViewModel ViewModel;

    public static Extension CreateExtension()
    {
      switch (App.Country)
      {
        case CountryEnum.CA:
          return new CA();
        case CountryEnum.DE:
          return new DE();
        case CountryEnum.ES:
          return new ES();
        case CountryEnum.FR:
          return new FR();
        case CountryEnum.GB:
          return new GB();
        case CountryEnum.US:
          return new US();
        default:
          // Any App.Country outside the six listed cases has no extension and throws
          // NotSupportedException.
          throw new NotSupportedException("Country not supported");
      }
    }

    public void Attach(SalesInvoiceViewModel viewModel)
    {
      ViewModel = viewModel;
    }

    /// <summary>
    /// The base sync covers bank accounts only; a subclass override can change this list.
    /// </summary>
    public virtual async Task SyncMasterData()
    {
      var entities = new List<ModelEntityEnum>();
      entities.Add(ModelEntityEnum.BankAccounts);
      await EntitiesSyncHelper.SyncMasterEntity(entities, ViewModel.SyncCompletedModelEvent);
    }

    public abstract Task SyncSalesInvoiceMasterData();
    public abstract Task SyncItemAddMasterData();

    public virtual void GetFilter()
    {
      ViewModel.FilterList = InitializeFilter();
      // Rebuilds the list, then marks visible the entry whose InvoiceStatus equals the current
      // search filter's status. If no entry matches, FirstOrDefault yields null, IndexOf returns
      // -1, and the indexer throws ArgumentOutOfRangeException.
      ViewModel.FilterList[ViewModel.FilterList.IndexOf(ViewModel.FilterList.FirstOrDefault(x => x.InvoiceStatus == ViewModel.SearchFilter.InvoiceStatus))].
        IsVisible = true;
    }

    /// <summary>
    /// Builds five entries: four in the Status group (All, Overdue, Outstanding, Paid) and one in
    /// the DateRange group. Each entry takes its dates the same way. With no DateRange on the
    /// search filter, it uses the earliest and latest stored invoice dates; otherwise it uses the
    /// filter's own dates. Any null result falls back to today minus 30 days for DateFrom and today
    /// for DateTo.
    /// </summary>
    protected List<InvoiceFilter> InitializeFilter()
    {
      var filterList = new List<InvoiceFilter>
      {
        new InvoiceFilter
        {
          Name = Catalog.GetString("Filter_Option_All"),
          FilterType = FilterTypeEnum.SalesInvoice,
          HasHeader = false,
          HeaderTitle = Device.OnPlatform(Catalog.GetString("Filter_StatusHeader_Title_IOS"), Catalog.GetString("Filter_StatusHeader_Title_Andr"), null),
          DateRange = new DateRange
          {
            DateFrom =
              (ViewModel.SearchFilter.DateRange == null ? SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice() : ViewModel.SearchFilter.DateRange.DateFrom) ??
              DateTime.Now.Date.AddDays(-30),
            DateTo = (ViewModel.SearchFilter.DateRange == null ? SalesInvoiceDataAccess.GetEndInvoiceDateSalesInvoice() : ViewModel.SearchFilter.DateRange.DateTo) ?? DateTime.Now.Date
          },
          InvoiceType = InvoiceTypeEnum.All,
          InvoiceStatus = BelviVanEnum.All,
          FilterGroup = FilterGroupEnum.Status
        },
        new InvoiceFilter
        {
          Name = Catalog.GetString("OverdueHeader_Andr"),
          FilterType = FilterTypeEnum.SalesInvoice,
          DateRange = new DateRange
          {
            DateFrom = (ViewModel.SearchFilter.DateRange == null ? SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice() : ViewModel.SearchFilter.DateRange.DateFrom) ?? DateTime.Now.Date.AddDays(-30),
            DateTo = (ViewModel.SearchFilter.DateRange == null ? SalesInvoiceDataAccess.GetEndInvoiceDateSalesInvoice() : ViewModel.SearchFilter.DateRange.DateTo) ?? DateTime.Now.Date
          },
          InvoiceType = InvoiceTypeEnum.All,
          InvoiceStatus = BelviVanEnum.Overdue,
          FilterGroup = FilterGroupEnum.Status
        },
        new InvoiceFilter
        {
          Name = Catalog.GetString("Filter_Invoices_Option_Outstanding"),
          FilterType = FilterTypeEnum.SalesInvoice,
          DateRange = new DateRange
          {
            DateFrom =
              (ViewModel.SearchFilter.DateRange == null ? SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice() : ViewModel.SearchFilter.DateRange.DateFrom) ??
              DateTime.Now.Date.AddDays(-30),
            DateTo = (ViewModel.SearchFilter.DateRange == null ? SalesInvoiceDataAccess.GetEndInvoiceDateSalesInvoice() : ViewModel.SearchFilter.DateRange.DateTo) ?? DateTime.Now.Date
          },
          InvoiceType = InvoiceTypeEnum.All,
          InvoiceStatus = BelviVanEnum.Outstanding,
          FilterGroup = FilterGroupEnum.Status
        },
        new InvoiceFilter
        {
          Name = Catalog.GetString("Filter_Invoices_Option_Paid"),
          FilterType = FilterTypeEnum.SalesInvoice,
          DateRange = new DateRange
          {
            DateFrom =
              (ViewModel.SearchFilter.DateRange == null ? SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice() : ViewModel.SearchFilter.DateRange.DateFrom) ??
              DateTime.Now.Date.AddDays(-30),
            DateTo = (ViewModel.SearchFilter.DateRange == null ? SalesInvoiceDataAccess.GetEndInvoiceDateSalesInvoice() : ViewModel.SearchFilter.DateRange.DateTo) ?? DateTime.Now.Date
          },
          InvoiceType = InvoiceTypeEnum.All,
          InvoiceStatus = BelviVanEnum.Paid,
          FilterGroup = FilterGroupEnum.Status
        },
        new InvoiceFilter
        {
          Name = Catalog.GetString("Filter_Invoices_Option_DateRange"),
          IsDateRange = true,
          HasHeader = true,
          HasDetails = true,
          HeaderTitle = Device.OnPlatform(Catalog.GetString("Filter_DateRange_Title_IOS"), Catalog.GetString("Filter_DateRange_Title_Andr"), null),
          DateRange = new DateRange
          {
            DateFrom =
              (ViewModel.SearchFilter.DateRange == null ? SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice() : ViewModel.SearchFilter.DateRange.DateFrom) ??
              DateTime.Now.Date.AddDays(-30),
            DateTo = (ViewModel.SearchFilter.DateRange == null ? SalesInvoiceDataAccess.GetEndInvoiceDateSalesInvoice() : ViewModel.SearchFilter.DateRange.DateTo) ?? DateTime.Now.Date
          },
          FilterType = FilterTypeEnum.SalesInvoice,
          InvoiceType = InvoiceTypeEnum.All,
          FilterGroup = FilterGroupEnum.DateRange
        }
      };

      // Runs after all five entries exist, so a subclass can change or extend the list before
      // GetFilter searches it.
      UpdateFilter(filterList);

      return filterList;
    }

    protected virtual void UpdateFilter(List<InvoiceFilter> filterList) {}

    /// <summary>
    /// Returns false when no invoice is loaded. Otherwise it returns true only when the PDF
    /// download yields a non-empty file path, and in that case it also hands the email to the
    /// device.
    /// </summary>
    public async Task<bool> EmailInvoicePdfClick()
    {
      if (ViewModel.SalesInvoice == null)
        return false;

      var salesInvoice = ViewModel.SalesInvoice;
      var pdfFound = false;

      // Get subject line
      var contactName = string.Empty;

      // The subject prefers the company name and falls back to the contact name when the company
      // name is null or empty.
      if (!string.IsNullOrEmpty(salesInvoice.FormattedCompanyName))
        contactName = salesInvoice.FormattedCompanyName;

      if (contactName.Length == 0)
        contactName = salesInvoice.FormattedContactName;

      var emailSubjectLine = string.Format(Catalog.GetString("Email_Subject_Line"), contactName);
      var body = GetEmailBodyMessage(contactName);

      var cc = await GetEmailCCField();

      var status = salesInvoice.Status.StatusSymbol;
      // The status symbol is compared with the upper-cased name of PaymentStatusEnum.Part_Paid.
      // Part-paid invoices use the plain path, and every other status uses the with_outstanding
      // path. For example, invoice Id 42 that is not part paid gives
      // "sales_invoices/42/with_outstanding", joined to BaseUrl with a slash.
      var formattedStatus = status == Enum.GetName(typeof (PaymentStatusEnum), PaymentStatusEnum.Part_Paid).ToUpperInvariant()
        ? "sales_invoices/{0}"
        : "sales_invoices/{0}/with_outstanding";
      var pdfActionUrl = string.Format(formattedStatus, salesInvoice.Id);
      var fullPdfActionUrl = string.Format("{0}/{1}", salesInvoice.BaseUrl, pdfActionUrl);
      var externalPath = DependencyService.Get<IDeviceDetails>().GetExternalStoragePath();
      // The PDF is stored as BelviVanInvoice.pdf under the device's external storage path. A null
      // or empty result means no email is sent.
      var pdfExternalLocation = await NetworkUtilities.GetAsyncPdfFromAPI(externalPath, fullPdfActionUrl, "BelviVanInvoice.pdf");
      if (!string.IsNullOrEmpty(pdfExternalLocation))
      {
        pdfFound = true;
        // The recipient is the invoice contact's email. The CC value and body come from the
        // overridable hooks below.
        ViewModel.IdeviceDetails.SendEmailAttachment(salesInvoice.Contact.Email, cc, emailSubjectLine, body, pdfExternalLocation);
      }

      return pdfFound;
    }

    /// <summary>
    /// Plain load with no related-record lookup; subclasses such as CA extend it.
    /// </summary>
    public virtual void GetSalesInvoiceById(int id)
    {
      ViewModel.SalesInvoice = SalesInvoiceDataAccess.GetSalesInvoice(id);
    }

    /// <summary>
    /// The default body is empty; subclasses override it to add country-specific text built from
    /// the subject name.
    /// </summary>
    protected virtual string GetEmailBodyMessage(string subjectName)
    {
      return string.Empty;
    }

    /// <summary>
    /// The default CC is empty, returned through a completed task; overrides may fetch a value
    /// asynchronously.
    /// </summary>
    protected virtual async Task<string> GetEmailCCField()
    {
      return await Task.Run(() => string.Empty);
    }
  }
}
