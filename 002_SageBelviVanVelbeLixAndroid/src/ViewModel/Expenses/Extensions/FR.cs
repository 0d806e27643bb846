/*
 * Syncs only bank accounts as master data for expenses, after filling in the expense's contact
 * when it has an Id but no name. Completion is reported through both handlers taken from the
 * attached view model.
 */
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Support.Common;
using System;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.Helpers;

namespace Sage.BelviVan.VelbeLix.ViewModel.Expenses.Extensions
{
    public class FR : Extension
    {
        public override async Task SyncMasterData()
        {
            List<ModelEntityEnum> entitiesToSync = new List<ModelEntityEnum>();

            entitiesToSync.Add(ModelEntityEnum.BankAccounts);
             
            //Sync Contact (customer) used in Expenses List.
            if (string.IsNullOrEmpty(ViewModel.Expenses.Contact.Name) && ViewModel.Expenses.Contact.Id > 0)
            {
                await EntitiesSyncHelper.Sync(ViewModel.Expenses.Contact);
            }
            // Both the list and the create/edit handlers receive the result. Removing the second
            // handler would leave the create/edit view without a completion signal from this sync.
            EventHandler<EventArgs>[] syncEvents = { this.ViewModel.SyncCompletedModelEvent, this.ViewModel.SyncCompletedCreateEditModelEvent };
            await EntitiesSyncHelper.SyncMasterEntity(entitiesToSync, syncEvents);
        }
    }
}
