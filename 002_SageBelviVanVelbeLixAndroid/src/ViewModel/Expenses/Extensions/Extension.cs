/*
 * Chooses one expenses sync strategy per country and binds it to a view model. Callers use
 * CreateExtension, then Attach, then SyncMasterData; subclasses read the attached ViewModel
 * directly.
 */
using System;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.ViewModel.Expenses.Extensions
{
    public abstract class Extension
    {
        protected ExpensesViewModel ViewModel;

        /// <summary>
        /// Abstract, so every country returned below must supply its own entity list and sync
        /// order.
        /// </summary>
        public abstract Task SyncMasterData();

        public static Extension CreateExtension()
        {
            switch (App.Country)
            {
                case CountryEnum.CA:
                    return new CA();
                case CountryEnum.DE:
                    return new DE();
                case CountryEnum.ES:
                    return new ES();
                case CountryEnum.FR:
                    return new FR();
                case CountryEnum.GB:
                    return new GB();
                case CountryEnum.US:
                    return new US();
                default:
                    // Unlike the financial-setting factory, an unlisted country has no fallback
                    // here and stops the caller with an exception.
                    throw new NotSupportedException("Country not supported");
            }
        }

        public void Attach(ExpensesViewModel viewModel)
        {
            this.ViewModel = viewModel;
        }
    }
}
