/*
 * Puts the ledger accounts for expenditure into the attached category view model's CategoryList.
 * After syncing ledger account types and ledger accounts, it reloads that list. ViewModel must be
 * attached first, or both methods fail on a null reference.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.ViewModel.Categories.Extensions
{
    public class LedgerAccountCategories : Extension
    {
        public override void GetCategory()
        {
            ViewModel.CategoryList = LedgerAccountDataAccess.GetLedgerAccountsForExpenditure().ToList();
        }

        public override async Task SyncCategory()
        {
            // the ledger accounts for expenditure are picked by their ledger account type
            var entitiesToSync = new List<ModelEntityEnum> { ModelEntityEnum.LedgerAccountTypes, ModelEntityEnum.LedgerAccount };
            await EntitiesSyncHelper.SyncMasterEntity(entitiesToSync);
            // Runs after the awaited sync, so the reload sees the synced rows.
            GetCategory();
        }
    }
}
