using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Vernacular;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.ViewModel.ProductsServices;

/// <summary>
/// The Germany extension for ProductServiceViewModel
/// </summary>
namespace Sage.BelviVan.VelbeLix.ViewModel.ProductsServices.Extensions
{
    public class DE : Extension
    {
        public DE()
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
            modelList.Add(ModelEntityEnum.FinancialSettings);
            modelList.Add(ModelEntityEnum.LedgerAccount);
            modelList.Add(ModelEntityEnum.IncomeTypes);

            await EntitiesSyncHelper.SyncFinancialInfo(ModelEntityEnum.Product);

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
        } // End od SyncMasterData method

    } // End of class DE
} // End of namespace Sage.BelviVan.VelbeLix.ViewModel.ProductsServices.Extensions
