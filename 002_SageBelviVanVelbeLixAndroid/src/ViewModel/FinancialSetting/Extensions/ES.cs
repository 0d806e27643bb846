/*
 * Syncs financial settings as a plain master entity, notifying only the list-completion handler of
 * the attached view model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.ViewModel.FinancialSetting.Extensions
{
    public class ES : Extension
    {
        public override async Task SyncMasterData()
        {
            List<ModelEntityEnum> entitiesToSync = new List<ModelEntityEnum>();
            entitiesToSync.Add(ModelEntityEnum.FinancialSettings);

            EventHandler<EventArgs>[] syncEvents = { this.ViewModel.SyncCompletedModelEvent };
            await EntitiesSyncHelper.SyncMasterEntity(entitiesToSync, syncEvents);
        }
    }
}
