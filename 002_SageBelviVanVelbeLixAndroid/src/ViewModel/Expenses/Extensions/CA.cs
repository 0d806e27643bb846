/*
 * For CA expenses, the master data to sync is listed as bank accounts, tax profiles, tax codes,
 * tax locations and payment methods. It is synced together with the view model's two
 * sync-completed events, which are passed along to the sync helper.
 */
namespace Sage.BelviVan.VelbeLix.ViewModel.Expenses.Extensions
{
    using System.Collections.Generic;    
    using System.Threading.Tasks;
    using Helpers;
    using Support.Common;

    public class CA : Extension
    {
        public CA()
        {
        }

        public override async Task SyncMasterData()
        {
            List<ModelEntityEnum> listOfModelEntities = new List<ModelEntityEnum>();

            listOfModelEntities.Add(ModelEntityEnum.BankAccounts);
            listOfModelEntities.Add(ModelEntityEnum.TaxProfiles);
            listOfModelEntities.Add(ModelEntityEnum.TaxCodes);
            listOfModelEntities.Add(ModelEntityEnum.TaxLocations);
            listOfModelEntities.Add(ModelEntityEnum.PaymentMethods);

            // A contact known only by a positive Id but with no name is synced on its own first,
            // and that call is awaited before the master data sync starts.
            if (string.IsNullOrEmpty(this.ViewModel.Expenses.Contact.Name) && this.ViewModel.Expenses.Contact.Id > 0)
            {
                await EntitiesSyncHelper.Sync(this.ViewModel.Expenses.Contact);
            }

            await EntitiesSyncHelper.SyncMasterEntity(listOfModelEntities, this.ViewModel.SyncCompletedModelEvent, this.ViewModel.SyncCompletedCreateEditModelEvent);
        }
    }
}
