/*
 * Defines the GB variant of the sales invoice extension, which overrides only two sync methods and
 * inherits all other behaviour from Extension. Each method sends a fixed list of master-data
 * entity kinds to the shared sync helper, together with the view model's completion event.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Businesses;
using Sage.BelviVan.VelbeLix.Support.Common;
using Xamarin.Forms;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices.Extensions
{
    public class GB : Extension
    {
        /// <summary>
        /// Unlike the ES variant, this sends the same three kinds every time and checks no stored
        /// data first.
        /// </summary>
        public override async Task SyncSalesInvoiceMasterData()
        {
            var failedEntity = new List<ModelEntityEnum>();

            //Failed Entity List
            failedEntity.Add(ModelEntityEnum.CurrentVatScheme);
            failedEntity.Add(ModelEntityEnum.FinancialSettings);
            failedEntity.Add(ModelEntityEnum.BusinessProfile);

            await Helpers.EntitiesSyncHelper.SyncMasterEntity(failedEntity, ViewModel.SyncCompletedModelEvent);
        }

        public override async Task SyncItemAddMasterData()
        {
            var failedEntity = new List<ModelEntityEnum>();

            //Failed Entity List
            failedEntity.Add(ModelEntityEnum.Product);
            failedEntity.Add(ModelEntityEnum.Service);
            // Ledger accounts are included with products, services and tax rates, which the ES
            // item list does not request.
            failedEntity.Add(ModelEntityEnum.LedgerAccount);
            failedEntity.Add(ModelEntityEnum.TaxRate);

            await Helpers.EntitiesSyncHelper.SyncMasterEntity(failedEntity, ViewModel.SyncCompletedModelEvent);
        }
    }
}
