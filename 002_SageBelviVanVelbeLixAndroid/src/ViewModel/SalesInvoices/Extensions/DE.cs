using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices.Extensions
{
    /// <summary>
    /// Contains specific functionality for Germany
    /// </summary>
    public class DE : Extension
    {
        public DE()
        {
         
        }

        /// <summary>
        /// Syncs the sales invoice master data.
        /// </summary>
        public async override Task SyncSalesInvoiceMasterData()
        {
            // SyncOneObject(false) is cast to InvoiceNumber; when it yields null, the view model's
            // InvoiceNumber is set to null instead of throwing.
            InvoiceNumber invoiceNumberObj = new Sage.BelviVan.VelbeLix.BDL.Model.InvoiceNumber();
            invoiceNumberObj = (InvoiceNumber)await invoiceNumberObj.SyncOneObject(false);
            InvoiceNumber invoice = invoiceNumberObj;
            this.ViewModel.InvoiceNumber = invoice?.InvoiceNumberValue;

            // Financial info is synced only after the invoice number has been read, and is scoped
            // to the SalesInvoice entity.
            await EntitiesSyncHelper.SyncFinancialInfo(ModelEntityEnum.SalesInvoice);
        } // End of SyncSalesInvoiceMasterData method

        /// <summary>
        /// Gets the email body message.
        /// </summary>
        /// <param name="subjectName">Subject name.</param>
        /// <returns>The email body message.</returns>
        protected override string GetEmailBodyMessage(string subjectName)
        {
            string bodyMessage = string.Empty;

            // {0} - Company or Contact name, {1} - InvoiceNumber, {2} - TotalSalesInvoiceAmount
            bodyMessage = string.Format(Catalog.GetString("Email_MessageBody", "{0} - Company or Contact name, {1} - InvoiceNumber, {2} - TotalSalesInvoiceAmount /{0} has sent you a bill {1} for {2} EUR (see attachment)."), subjectName, ViewModel.SalesInvoice.FormatedSalesInvoiceNumber, ViewModel.SalesInvoice.Total);

            // The localized text goes into one paragraph of a minimal HTML document, so the mail
            // is sent as HTML rather than plain text.
            StringBuilder messageBodyBuilder = new StringBuilder("<html><body>");
            messageBodyBuilder.AppendFormat("<p>{0}</p>", bodyMessage);
            messageBodyBuilder.Append("</body></html>");

            bodyMessage = messageBodyBuilder.ToString();
            return bodyMessage;
        } // End of GetEmailBodyMessage method

        /// <summary>
        /// Syncs the master data on addition of item.
        /// </summary>
        public async override Task SyncItemAddMasterData()
        {
            // Get a list of all the required model entities so we can sync the info
            List<ModelEntityEnum> modelList = new List<ModelEntityEnum>();
            // Completion of these syncs is reported through ViewModel.SyncCompletedModelEvent, so
            // Attach must have been called before this method runs.
            modelList.Add(ModelEntityEnum.Product);
            modelList.Add(ModelEntityEnum.Service);
            modelList.Add(ModelEntityEnum.IncomeTypes);
            modelList.Add(ModelEntityEnum.TaxRate);
         
            // Sync the master entity details
            await EntitiesSyncHelper.SyncMasterEntity(modelList, this.ViewModel.SyncCompletedModelEvent);
        } // End of SyncItemAddMasterData method
    } // End of class DE
} // End of namespace Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices.Extensions
