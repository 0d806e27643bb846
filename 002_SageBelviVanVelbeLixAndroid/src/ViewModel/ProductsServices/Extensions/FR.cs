using System.Collections.Generic;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.ViewModel.ProductsServices;

/// <summary>
/// The France extension for ProductServiceViewModel
/// </summary>
namespace Sage.BelviVan.VelbeLix.ViewModel.ProductsServices.Extensions
{
    public class FR : Extension
    {
        public FR()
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

            modelList.Add(ModelEntityEnum.PeriodType);

            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                modelList.Add(ModelEntityEnum.TaxRate);
            }

            await EntitiesSyncHelper.SyncMasterEntity(modelList,
                                                      this.ViewModel.SyncCompletedModelEvent,
                                                      this.ViewModel.SyncCompletedModelEvent);
        } // End od SyncMasterData method

    } // End of class FR
} // End of namespace Sage.BelviVan.VelbeLix.ViewModel.ProductsServices.Extensions
