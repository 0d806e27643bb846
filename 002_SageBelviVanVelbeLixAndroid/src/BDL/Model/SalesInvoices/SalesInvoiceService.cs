using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;

[assembly: Xamarin.Forms.Dependency(typeof(Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.SalesInvoiceService))]

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices
{
    /// <summary>
    /// The sales invoices held in the device's database
    /// </summary>
    public interface ISalesInvoiceService
    {
        Task<List<SalesInvoice>> All();

        List<SalesInvoice> GetSalesInvoiceByContact(string contactId);
    }

    public class SalesInvoiceService : ISalesInvoiceService
    {
        /// <summary>
        /// Every sales invoice of the local table, with its line items
        /// </summary>
        public Task<List<SalesInvoice>> All()
        {
            // Reads only the invoice ids first, then loads each invoice by id. Ids for which
            // GetSalesInvoice returns null are dropped. The whole query runs on a thread-pool
            // task.
            return Task.Run(() => DataAccessComponent.PerformQuery(
                    DataAccessComponent.Sql(DataAccessComponent.Select("Id"), DataAccessComponent.From("SalesInvoices")),
                    reader => DataAccessHelper.CheckDbNullInt(reader["Id"]))
                .Select(SalesInvoiceDataAccess.GetSalesInvoice)
                .Where(s => s != null)
                .ToList());
        }

        /// <summary>
        /// The sales invoices of a contact (without their line items)
        /// </summary>
        public List<SalesInvoice> GetSalesInvoiceByContact(string contactId)
        {
            // int.Parse throws on a null or non-numeric contact id. No invoice list is returned in
            // that case.
            return SalesInvoiceDataAccess.GetSalesInvoiceByContactId(int.Parse(contactId));
        }
    }
}
