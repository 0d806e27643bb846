/*
 * Builds a sales invoice filter for a chosen status, giving it a localized name and a date range
 * spanning the stored sales invoices. The constructor sets the Filter base fields and the two
 * invoice fields together. The Overdue, Outstanding and default branches differ only in the
 * catalog key used for Name.
 */
using System;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Support.Common;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class InvoiceFilter : Filter
    {
        /// <summary>
        /// Leaves every property at its default, with DateRange null and Name null.
        /// </summary>
        public InvoiceFilter()
        {

        }

        /// <summary>
        /// Every branch groups the filter under FilterGroupEnum.Status and types it as a sales
        /// invoice filter, whatever invoiceType is passed. Each construction makes two data-access
        /// calls, one for the start date and one for the end date.
        /// </summary>
        public InvoiceFilter(BelviVanEnum belviVanEnum, InvoiceTypeEnum invoiceType)
        {
            DateRange dateRange;
            switch (belviVanEnum)
            {
                case BelviVanEnum.Overdue:
                    Name = Catalog.GetString("OverdueHeader_Andr");
                    FilterType = FilterTypeEnum.SalesInvoice;
                    // Each bound falls back on its own. With no stored start date, DateFrom is
                    // today minus 30 days. With no stored end date, DateTo is today. Both
                    // fallbacks are at midnight through DateTime.Now.Date.
                    dateRange = new DateRange
                        {
                            DateFrom = SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice() ?? DateTime.Now.Date.AddDays(-30),
                            DateTo = SalesInvoiceDataAccess.GetEndInvoiceDateSalesInvoice() ?? DateTime.Now.Date,
                        };
                    DateRange = dateRange;
                    InvoiceType = invoiceType;
                    InvoiceStatus = belviVanEnum;
                    FilterGroup = FilterGroupEnum.Status;

                    break;
                case BelviVanEnum.Outstanding:
                    Name = Catalog.GetString("Filter_Invoices_Option_Outstanding");
                    FilterType = FilterTypeEnum.SalesInvoice;
                    dateRange = new DateRange
                    {
                        DateFrom = SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice() ?? DateTime.Now.Date.AddDays(-30),
                        DateTo = SalesInvoiceDataAccess.GetEndInvoiceDateSalesInvoice() ?? DateTime.Now.Date,
                    };
                    DateRange = dateRange;
                    InvoiceType = invoiceType;
                    InvoiceStatus = belviVanEnum;
                    FilterGroup = FilterGroupEnum.Status;
                    break;
                // Any other status, including an undefined enum value, is named with the
                // "Filter_Option_All" string. InvoiceStatus still keeps the value that was passed
                // in.
                default:

                    Name = Catalog.GetString("Filter_Option_All");
                    FilterType = FilterTypeEnum.SalesInvoice;
                    dateRange = new DateRange
                    {
                        DateFrom = SalesInvoiceDataAccess.GetStartInvoiceDateSalesInvoice() ?? DateTime.Now.Date.AddDays(-30),
                        DateTo = SalesInvoiceDataAccess.GetEndInvoiceDateSalesInvoice() ?? DateTime.Now.Date,
                    };
                    DateRange = dateRange;
                    InvoiceType = invoiceType;
                    InvoiceStatus = belviVanEnum;
                    FilterGroup = FilterGroupEnum.Status;
                    break;
            }
        }

        public BelviVanEnum InvoiceStatus { get; set; }

        public InvoiceTypeEnum InvoiceType { get; set; }
    }
}
