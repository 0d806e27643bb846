/*
 * Chooses which master entities the product-and-service view model syncs for the United Kingdom,
 * then requests them all in one sync call. The list depends on whether the call comes from
 * create/edit and on which fields of the view model's ProductService and Service are still empty.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Vernacular;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.ViewModel.ProductsServices;

/// <summary>
/// The United Kingdom extension for ProductServiceViewModel
/// </summary>
namespace Sage.BelviVan.VelbeLix.ViewModel.ProductsServices.Extensions
{
    public class GB : Extension
    {
        public GB()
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

            modelList.Add(ModelEntityEnum.CurrentVatScheme);
            modelList.Add(ModelEntityEnum.ServiceSubscriptions);

            // Outside create/edit, IncomeTypes is always fetched. Inside it, IncomeTypes is
            // fetched only while FormattedSaleType is null or empty, so editing an item whose sale
            // type is already set skips it.
            if ((string.IsNullOrEmpty(this.ViewModel.ProductService.FormattedSaleType) && (isFromCreateEdit)) || (!isFromCreateEdit))
            {
                modelList.Add(ModelEntityEnum.IncomeTypes);
            }

            // The type is compared with the localized text of "Service", so ProductServiceType
            // must hold the translated label for this test to match.
            if ((this.ViewModel.ProductService.ProductServiceType == Catalog.GetString("Service") && string.IsNullOrEmpty(this.ViewModel.Service.PeriodTypeString) && (isFromCreateEdit))
                || (!isFromCreateEdit))
            {
                modelList.Add(ModelEntityEnum.PeriodType);
            }

            if (string.IsNullOrEmpty(this.ViewModel.ProductService.FormattedSaleType) && (isFromCreateEdit))
            {
                modelList.Add(ModelEntityEnum.LedgerAccount);
            }

            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                modelList.Add(ModelEntityEnum.TaxRate);
            }

            // The same SyncCompletedModelEvent is passed for both callback parameters.
            await EntitiesSyncHelper.SyncMasterEntity(modelList,
                                                      this.ViewModel.SyncCompletedModelEvent,
                                                      this.ViewModel.SyncCompletedModelEvent);            
        } // End od SyncMasterData method

    } // End of class GB
} // End of namespace Sage.BelviVan.VelbeLix.ViewModel.ProductsServices.Extensions
