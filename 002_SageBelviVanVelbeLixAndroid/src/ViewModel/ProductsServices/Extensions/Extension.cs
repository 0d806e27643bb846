using System;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.ViewModel.ProductsServices;

/// <summary>
/// Extension for ProductServiceViewModel
/// </summary>
namespace Sage.BelviVan.VelbeLix.ViewModel.ProductsServices.Extensions
{

    /// <summary>
    /// Per-country behaviour for ProductsServiceViewModel. Get one from CreateExtension, then call
    /// Attach before SyncMasterData, since ES.SyncMasterData reads ViewModel.
    /// </summary>
    public abstract class Extension
    {
        protected ProductsServiceViewModel ViewModel;

        public static Extension CreateExtension()
        {
            switch (App.Country)
            {
                case Support.Common.CountryEnum.CA:
                    return new CA();

                case Support.Common.CountryEnum.DE:
                    return new DE();

                case Support.Common.CountryEnum.ES:
                    return new ES();

                case Support.Common.CountryEnum.FR:
                    return new FR();

                case Support.Common.CountryEnum.GB:
                    return new GB();

                case Support.Common.CountryEnum.US:
                    return new US();

                // Any country without a case here throws, so a new country needs both a subclass
                // and a case.
                default:
                    throw new NotSupportedException("Country not supported");
            }
        }

        /// <summary>
        /// Attach the specified ViewModel.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        public void Attach(ProductsServiceViewModel viewModel)
        {
            // Replaces any earlier view model; null is not rejected.
            this.ViewModel = viewModel;
        }

        /// <summary>
        /// Syncs the master data.
        /// </summary>
        /// <returns>The master data.</returns>
        /// <param name="isFromCreateEdit">If set to <c>true</c> is from create edit.</param>
        public abstract Task SyncMasterData(bool isFromCreateEdit);
    } // End of Extension
} // End  of namespace Sage.BelviVan.VelbeLix.ViewModel.ProductsServices.Extensions
