using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Vernacular;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.ViewModel.ProductsServices;

/// <summary>
/// The United states extension for ProductServiceViewModel
/// </summary>
namespace Sage.BelviVan.VelbeLix.ViewModel.ProductsServices.Extensions
{
    public class US : Extension
    {
        public US()
        {
        }

        /// <summary>
        /// Syncs the master data.
        /// </summary>
        /// <returns>The master data.</returns>
        /// <param name="isFromCreateEdit">If set to <c>true</c> is from create edit.</param>
        public async override Task SyncMasterData(bool isFromCreateEdit)
        {
            List<ModelEntityEnum> modelList = new List<ModelEntityEnum>();
            modelList.Add(ModelEntityEnum.LedgerAccountTypes);
            modelList.Add(ModelEntityEnum.IncomeTypes);
            modelList.Add(ModelEntityEnum.PeriodType);
            
            if (string.IsNullOrEmpty(this.ViewModel.ProductService.FormattedSaleType) && (isFromCreateEdit))
            {
                modelList.Add(ModelEntityEnum.LedgerAccount);
            }

            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                modelList.Add(ModelEntityEnum.TaxRate);
            }

            await EntitiesSyncHelper.SyncMasterEntity(modelList,
                                                      this.ViewModel.SyncCompletedModelEvent,
                                                      this.ViewModel.SyncCompletedModelEvent);
        } // End of SyncMasterData method

    } // End of class US
} // End of namespace Sage.BelviVan.VelbeLix.ViewModel.ProductsServices.Extensions
