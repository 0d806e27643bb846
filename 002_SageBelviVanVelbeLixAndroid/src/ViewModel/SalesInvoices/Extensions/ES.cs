/*
 * Supplies the ES-specific behaviour of the sales invoice view model. Each sync method builds a
 * list of master-data entity kinds and passes it, with the view model's completion event, to the
 * shared sync helper. The filter methods mark which filter entries start visible and add a group
 * of invoice-type entries whose date ranges come from the search filter or from stored invoices.
 * The email CC value comes from the stored user, and the user is synced once if its email is
 * missing. All of these methods read or write the ViewModel member, so it must be set before any
 * of them runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Businesses;
using Sage.BelviVan.VelbeLix.Support.Common;
using Xamarin.Forms;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices.Extensions
{
    public class ES : Extension
    {
        /// <summary>
        /// Requests a sync of bank accounts and payment methods, handing the helper the view
        /// model's completion event to raise.
        /// </summary>
        public override async Task SyncMasterData()
        {
            List<ModelEntityEnum> failedEntity = new List<ModelEntityEnum>();
            failedEntity.Add(ModelEntityEnum.BankAccounts);
            failedEntity.Add(ModelEntityEnum.PaymentMethods);

            await Helpers.EntitiesSyncHelper.SyncMasterEntity(failedEntity, ViewModel.SyncCompletedModelEvent);
        }

        /// <summary>
        /// Corrective reasons and invoice settings are always requested, and Business is added only
        /// under the VAT check below.
        /// </summary>
        public override async Task SyncSalesInvoiceMasterData()
        {
            List<ModelEntityEnum> failedEntity = new List<ModelEntityEnum>();

            //Failed Entity List
            failedEntity.Add(ModelEntityEnum.CorrectiveReason);
            failedEntity.Add(ModelEntityEnum.InvoiceSettings);

            //if VAT business number is empty
            var business = BusinessDataAccess.GetBusiness();
            // Business is added only when the stored business has no VAT number or an empty
            // identifier, so one that already holds an identifier is not synced again here.
            if (business.VatNumber == null || string.IsNullOrEmpty(business.VatNumber.Identifier))
            {
                failedEntity.Add(ModelEntityEnum.Business);
            }

            await Helpers.EntitiesSyncHelper.SyncMasterEntity(failedEntity, ViewModel.SyncCompletedModelEvent);
        }

        /// <summary>
        /// Requests products, services and tax rates; unlike the GB variant, the list has no ledger
        /// accounts.
        /// </summary>
        public override async Task SyncItemAddMasterData()
        {
            List<ModelEntityEnum> failedEntity = new List<ModelEntityEnum>();

            //Failed Entity List
            failedEntity.Add(ModelEntityEnum.Product);
            failedEntity.Add(ModelEntityEnum.Service);
            failedEntity.Add(ModelEntityEnum.TaxRate);

            await Helpers.EntitiesSyncHelper.SyncMasterEntity(failedEntity, ViewModel.SyncCompletedModelEvent);
        }

        /// <summary>
        /// This method will specify the active filters for Business sales invoice
        /// </summary>
        public override void GetFilter()
        {
            // FilterList is replaced with a fresh list each call, so visibility flags set on an
            // earlier list are discarded before the two matching entries are marked.
            this.ViewModel.FilterList = InitializeFilter();

            // Shows the first entry whose InvoiceStatus equals the search filter's. If none
            // matches, FirstOrDefault yields null, IndexOf returns -1 and the indexer throws.
            this.ViewModel.FilterList[this.ViewModel.FilterList.IndexOf(this.ViewModel.FilterList.FirstOrDefault(x => x.InvoiceStatus == this.ViewModel.SearchFilter.InvoiceStatus))].IsVisible = true;

            // Single needs exactly one item-type entry with the search filter's InvoiceType; zero
            // or several matches throw InvalidOperationException.
            this.ViewModel.FilterList[this.ViewModel.FilterList.IndexOf(this.ViewModel.FilterList.Single(x => x.InvoiceType == this.ViewModel.SearchFilter.InvoiceType && x.FilterGroup == FilterGroupEnum.ItemType))].IsVisible = true;
        }

        protected override async Task<string> GetEmailCCField()
        {
            var ccValue = string.Empty;
            var currentUser = UserDataAccess.GetUser();

            // A missing user or email triggers one user sync and a re-read. The second check
            // covers a sync that still yields no email, in which case the empty string is
            // returned.
            if (currentUser == null || string.IsNullOrEmpty(currentUser.Email))
            {
                await Helpers.EntitiesSyncHelper.Sync(new User());
                currentUser = UserDataAccess.GetUser();
            }

            if (currentUser != null && !string.IsNullOrEmpty(currentUser.Email))
            {
                ccValue = currentUser.Email;
            }

            return ccValue;
        }

        protected override void UpdateFilter(List<InvoiceFilter> filterList)
        {
            // Finds the "All" option by comparing with its localized name, so the match depends on
            // the name having been built from the same catalog string; a miss gives index -1 and
            // throws.
            var allInvoiceOption = filterList.IndexOf(filterList.FirstOrDefault(f => f.Name.Equals(Catalog.GetString("Filter_Option_All"))));
            filterList[allInvoiceOption].HasHeader = true;

            // Inserting at Count - 1 places the three entries just before the existing last entry.
            // For example, with 5 entries they take indexes 4–6 and the old last moves to 7. Each
            // date range uses the search filter's range when it has one, otherwise the earliest
            // and latest stored sales invoice dates, and a null falls back to 30 days before today
            // and today.
            filterList.InsertRange(filterList.Count - 1, new List<InvoiceFilter>
            {
                new InvoiceFilter
                {
                    // Only this first entry of the group has a header, titled with the iOS or
                    // Android string and null on any other platform.
                    Name =
                        Catalog.GetString("Filter_Invoices_Option_AllType",
                            "Invoice type all/View All"),
                    FilterType = FilterTypeEnum.SalesInvoice,
                    HasHeader = true,
                    HeaderTitle =
                        Device.OnPlatform(Catalog.GetString("Filter_InvoiceTypeHeader_Title_IOS"),
                            Catalog.GetString("Filter_InvoiceTypeHeader_Title_Andr"), null),
                    DateRange = new DateRange
                    {
                        DateFrom = (this.ViewModel.SearchFilter.DateRange == null
                            ? SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice()
                            : this.ViewModel.SearchFilter.DateRange.DateFrom) ?? DateTime.Now.Date.AddDays(-30),
                        DateTo = (this.ViewModel.SearchFilter.DateRange == null
                            ? SalesInvoiceDataAccess.GetEndInvoiceDateSalesInvoice()
                            : this.ViewModel.SearchFilter.DateRange.DateTo) ?? DateTime.Now.Date
                    },
                    InvoiceType = InvoiceTypeEnum.All,
                    FilterGroup = FilterGroupEnum.ItemType
                },
                new InvoiceFilter
                {
                    Name = Catalog.GetString("Filter_Invoices_Option_SalesInvoice", "Invoice type Sales/Sales"),
                    FilterType = FilterTypeEnum.SalesInvoice,
                    DateRange = new DateRange
                    {
                        DateFrom = (this.ViewModel.SearchFilter.DateRange == null
                            ? SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice()
                            : this.ViewModel.SearchFilter.DateRange.DateFrom) ?? DateTime.Now.Date.AddDays(-30),
                        DateTo = (this.ViewModel.SearchFilter.DateRange == null
                            ? SalesInvoiceDataAccess.GetEndInvoiceDateSalesInvoice()
                            : this.ViewModel.SearchFilter.DateRange.DateTo) ?? DateTime.Now.Date
                    },
                    InvoiceType = InvoiceTypeEnum.SalesInvoice,
                    FilterGroup = FilterGroupEnum.ItemType
                },
                new InvoiceFilter
                {
                    Name =
                        Catalog.GetString("Filter_Invoices_Option_CorrectiveInvoice",
                            "Invoice type Sales/Corrective"),
                    FilterType = FilterTypeEnum.SalesInvoice,
                    DateRange = new DateRange
                    {
                        DateFrom = (this.ViewModel.SearchFilter.DateRange == null
                            ? SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice()
                            : this.ViewModel.SearchFilter.DateRange.DateFrom) ?? DateTime.Now.Date.AddDays(-30),
                        DateTo = (this.ViewModel.SearchFilter.DateRange == null
                            ? SalesInvoiceDataAccess.GetEndInvoiceDateSalesInvoice()
                            : this.ViewModel.SearchFilter.DateRange.DateTo) ?? DateTime.Now.Date
                    },
                    InvoiceType = InvoiceTypeEnum.CorrectiveInvoice,
                    FilterGroup = FilterGroupEnum.ItemType
                }
            });
        }
    }
}
