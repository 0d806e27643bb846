/*
 * Refreshes financial settings through SyncFinancialInfo. It then syncs the tax office only if
 * that entity is still among the unsynced ones. Only the list handler is notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.ViewModel.FinancialSetting.Extensions
{
    public class DE : Extension
    {
        public override async Task SyncMasterData()
        {
            await EntitiesSyncHelper.SyncFinancialInfo(ModelEntityEnum.FinancialSettings);

            List<ModelEntityEnum> entitiesToSync = new List<ModelEntityEnum>();
            entitiesToSync.Add(ModelEntityEnum.TaxOffice);

            // The intersection drops anything already synced. If the tax office has been synced
            // before, this yields an empty list, which is still passed on.
            List<ModelEntityEnum> unSyncedEntities = MasterEntityDataAccess.GetUnSyncedEntities().Intersect(entitiesToSync).ToList();

            EventHandler<EventArgs>[] syncEvents = { this.ViewModel.SyncCompletedModelEvent };
            await EntitiesSyncHelper.SyncMasterEntity(unSyncedEntities, syncEvents);
        }
    }
}
