/*
 * Overrides three sync hooks of the Extension base. Each builds its own list of model entities and
 * awaits EntitiesSyncHelper.SyncMasterEntity with it, passing the view model's
 * SyncCompletedModelEvent along. The three methods share no state and need no particular order
 * among themselves.
 */
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices.Extensions
{
    public class FR : Extension
    {
        /// <summary>
        /// Master-data sync here requests bank accounts and ledger accounts. The task finishes only
        /// once the awaited SyncMasterEntity task does.
        /// </summary>
        public async override Task SyncMasterData()
        {
            List<ModelEntityEnum> entitiesToSync = new List<ModelEntityEnum>();
            entitiesToSync.Add(ModelEntityEnum.BankAccounts);
            entitiesToSync.Add(ModelEntityEnum.LedgerAccount);

            await EntitiesSyncHelper.SyncMasterEntity(entitiesToSync, this.ViewModel.SyncCompletedModelEvent);
        }

        public async override Task SyncSalesInvoiceMasterData()
        {
            List<ModelEntityEnum> entitiesToSync = new List<ModelEntityEnum>();
            entitiesToSync.Add(ModelEntityEnum.InvoiceSettings);

            await EntitiesSyncHelper.SyncMasterEntity(entitiesToSync, this.ViewModel.SyncCompletedModelEvent);
        }

        /// <summary>
        /// Item-add sync requests products and services but no tax rates, unlike US.
        /// </summary>
        public async override Task SyncItemAddMasterData()
        {
            List<ModelEntityEnum> entitiesToSync = new List<ModelEntityEnum>();
            entitiesToSync.Add(ModelEntityEnum.Product);
            entitiesToSync.Add(ModelEntityEnum.Service);

            await EntitiesSyncHelper.SyncMasterEntity(entitiesToSync, this.ViewModel.SyncCompletedModelEvent);
        }
    }
}
