/*
 * Builds the product/service sync list from the current state. Service subscriptions are always
 * synced, ledger accounts only in create/edit when the sale type is unresolved, and tax rates only
 * when VAT fields are shown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.ViewModel.ProductsServices.Extensions
{
    public class CA : Extension
    {
        public override async Task SyncMasterData(bool isFromCreateEdit)
        {
            List<ModelEntityEnum> entitiesToSync = new List<ModelEntityEnum>();
            entitiesToSync.Add(ModelEntityEnum.ServiceSubscriptions);

            // isFromCreateEdit gates this. A list view with an empty FormattedSaleType does not
            // pull ledger accounts.
            if (string.IsNullOrEmpty(ViewModel.ProductService.FormattedSaleType) && isFromCreateEdit)
            {
                entitiesToSync.Add(ModelEntityEnum.LedgerAccount);
            }

            // This setting is read at each call, so a change to it is picked up on the next sync.
            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                entitiesToSync.Add(ModelEntityEnum.TaxRate);
            }

            EventHandler<EventArgs>[] syncEvents = { this.ViewModel.SyncCompletedModelEvent, this.ViewModel.SyncCompletedModelEvent };
            await EntitiesSyncHelper.SyncMasterEntity(entitiesToSync, syncEvents);
        }
    }
}
