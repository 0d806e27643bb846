/*
 * Syncs the master data an expenses view model needs. It first awaits a financial-info sync for
 * expenditures, then the expense's contact if needed, then five entities with both completion
 * handlers. Each step awaits the previous one, and Attach must run first because ViewModel is read
 * without a null check.
 */
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Support.Common;
using System;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.Helpers;

namespace Sage.BelviVan.VelbeLix.ViewModel.Expenses.Extensions
{
    public class DE : Extension
    {
        public override async Task SyncMasterData()
        {
            List<ModelEntityEnum> entitiesToSync = new List<ModelEntityEnum>();
            entitiesToSync.Add(ModelEntityEnum.BankAccounts);
            entitiesToSync.Add(ModelEntityEnum.FinancialSettings);
            entitiesToSync.Add(ModelEntityEnum.LedgerAccount);
            entitiesToSync.Add(ModelEntityEnum.ExpenseTypes);
            entitiesToSync.Add(ModelEntityEnum.TaxRate);
            await EntitiesSyncHelper.SyncFinancialInfo(ModelEntityEnum.Expenditures);
           
            // A contact whose Id is above zero but whose name is still empty is fetched alone. An
            // Id of 0, or a name already filled in, skips this call.
            if (string.IsNullOrEmpty(ViewModel.Expenses.Contact.Name) && ViewModel.Expenses.Contact.Id > 0)
            {
                await EntitiesSyncHelper.Sync(ViewModel.Expenses.Contact);
            }

            EventHandler<EventArgs>[] syncEvents = { this.ViewModel.SyncCompletedModelEvent, this.ViewModel.SyncCompletedCreateEditModelEvent };
            await EntitiesSyncHelper.SyncMasterEntity(entitiesToSync, syncEvents);
        }
    }
}
