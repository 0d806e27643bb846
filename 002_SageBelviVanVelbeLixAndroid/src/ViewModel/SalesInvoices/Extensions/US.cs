/*
 * Overrides two sync hooks of the Extension base, each awaiting
 * EntitiesSyncHelper.SyncMasterEntity with the view model's SyncCompletedModelEvent.
 * SyncMasterData is not overridden, so the base version runs for it.
 */
using Sage.BelviVan.VelbeLix.Helpers;
using System.Threading.Tasks;

namespace Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices.Extensions
{
    public class US : Extension
    {
        public override async Task SyncSalesInvoiceMasterData()
        {
            // Passes null instead of an entity list; SyncMasterEntity decides what that means.
            await EntitiesSyncHelper.SyncMasterEntity(null, this.ViewModel.SyncCompletedModelEvent);
        }

        public async override Task SyncItemAddMasterData()
        {
            var entitiesToSync = new System.Collections.Generic.List<Support.Common.ModelEntityEnum>();
            entitiesToSync.Add(Support.Common.ModelEntityEnum.Product);
            entitiesToSync.Add(Support.Common.ModelEntityEnum.Service);
            entitiesToSync.Add(Support.Common.ModelEntityEnum.TaxRate);

            await EntitiesSyncHelper.SyncMasterEntity(entitiesToSync, this.ViewModel.SyncCompletedModelEvent);
        }
    }
}
