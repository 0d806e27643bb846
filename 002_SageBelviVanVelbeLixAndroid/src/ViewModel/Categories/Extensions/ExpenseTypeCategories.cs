/*
 * Loads expense types and a grouped form of them into the attached category view model. After a
 * master data sync of ledger account types and expense types, it reloads both. Attach must run
 * first, since both methods use ViewModel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.ViewModel.Categories.Extensions
{
    public class ExpenseTypeCategories : Extension
    {
        public override void GetCategory()
        {
            ViewModel.ExpenseTypesList = ExpenseTypeDataAccess.GetExpenseTypes().ToList();
            ViewModel.ExpenseTypesGrouped = ViewModel.GetGroupedExpenseList();
        }

        public override async Task SyncCategory()
        {
            // the groups are the ledger account types of the expense types
            var entitiesToSync = new List<ModelEntityEnum> { ModelEntityEnum.LedgerAccountTypes, ModelEntityEnum.ExpenseTypes };
            await EntitiesSyncHelper.SyncMasterEntity(entitiesToSync);
            // Reloads from local data only after the awaited sync finishes, so the lists reflect
            // the synced entities.
            GetCategory();
        }
    }
}
