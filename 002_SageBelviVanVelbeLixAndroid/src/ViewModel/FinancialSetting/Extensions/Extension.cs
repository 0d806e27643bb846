/*
 * Selects the financial-setting sync for the current country; unlisted countries get this base
 * class itself. Its default SyncMasterData syncs nothing and just reports completion. Attach must
 * precede that call.
 */
using System;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.ViewModel.FinancialSetting.Extensions
{
    public class Extension
    {
        protected FinancialSettingViewModel ViewModel;

        public static Extension CreateExtension()
        {
            switch (App.Country)
            {
                case CountryEnum.DE:
                    return new DE();
                case CountryEnum.ES:
                    return new ES();
                default:
                    return new Extension();
            }
        }

        public void Attach(FinancialSettingViewModel viewModel)
        {
            this.ViewModel = viewModel;
        }

        public virtual async Task SyncMasterData()
        {
            await Task.Run(() =>
            {
                // Copying the delegate to a local keeps the null check and the invocation on the
                // same value.
                EventHandler<EventArgs> syncCompleted = this.ViewModel.SyncCompletedModelEvent;
                if (syncCompleted != null)
                {
                    // Runs on a thread-pool thread because of Task.Run, so handlers must not
                    // assume the UI thread. The sender is false and the args are null.
                    syncCompleted(false, null);
                }
            });
        }
    }
}
