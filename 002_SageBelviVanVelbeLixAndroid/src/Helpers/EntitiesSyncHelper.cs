/*
 * Keeps the app's locally stored entity data in step with the server by choosing which entity
 * kinds to sync and turning each one into a model object whose own sync methods do the work. At
 * startup InitialMasterEnity records the master entity kinds for the current country. Later,
 * GetUnSyncedMasterEntity narrows that record to the kinds still marked unsynced, and
 * SyncMasterEntity runs one sync per kind at the same time. GetModelByModelEntityEnum makes the
 * model objects, and SyncEntity routes each one to Sync, SyncOneObject or DataSync. DataSync and
 * Sync turn the network activity indicator on and off around the call and send a MessagingCenter
 * message when it finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.Support.Common;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Helpers
{
    public static class EntitiesSyncHelper
    {
        /// <summary>
        /// Builds the master entity list as six kinds shared by every country plus the extra kinds
        /// for App.Country, then hands it to MasterEntityDataAccess. A country not matched by the
        /// switch gets only the six shared kinds. For example, GB ends up with 13 kinds and US with
        /// 10. Every kind added here has a case in GetModelByModelEntityEnum.
        /// </summary>
        public static void InitialMasterEnity()
        {
            List<ModelEntityEnum> masterEntities = new List<ModelEntityEnum>
                                                 {
                                                     ModelEntityEnum.Country,
                                                     ModelEntityEnum.LedgerAccount,
                                                     ModelEntityEnum.TaxRate,
                                                     ModelEntityEnum.PaymentStatus,
                                                     ModelEntityEnum.AccountTypes,
                                                     ModelEntityEnum.BankAccounts,
                                                 };
            // Several country lists name the same kinds, such as IncomeTypes and ExpenseTypes.
            // None of them repeats a kind from the shared six, so the combined list has no
            // duplicates.
            switch (App.Country)
            {
                case CountryEnum.GB:
                    masterEntities.AddRange(new[]
                                           {
                                               ModelEntityEnum.BusinessProfile,
                                               ModelEntityEnum.CurrentVatScheme,
                                               ModelEntityEnum.PeriodType,
                                               ModelEntityEnum.IncomeTypes,
                                               ModelEntityEnum.ExpenseTypes,
                                               ModelEntityEnum.ExpenseMethods,
                                               ModelEntityEnum.FinancialSettings,
                                           });
                    break;

                case CountryEnum.ES:
                    masterEntities.AddRange(new[]
                                           {
                                               ModelEntityEnum.PeriodType,
                                               ModelEntityEnum.ContactTypes,
                                               ModelEntityEnum.LedgerAccountTypes,
                                               ModelEntityEnum.IdentifierType,
                                               ModelEntityEnum.ViaType,
                                               ModelEntityEnum.IncomeTypes,
                                               ModelEntityEnum.ExpenseTypes,
                                               ModelEntityEnum.CorrectiveReason,
                                           });
                    break;

                case CountryEnum.DE:
                    masterEntities.AddRange(new[]
                                           {
                                               ModelEntityEnum.LedgerAccountTypes,
                                               ModelEntityEnum.IncomeTypes,
                                               ModelEntityEnum.ContactTypes,
                                               ModelEntityEnum.ExpenseTypes,
                                               ModelEntityEnum.TaxOffice,
                                               ModelEntityEnum.FinancialSettings,
                                           });
                    break;

                case CountryEnum.CA:
                    masterEntities.AddRange(new[]
                                           {
                                               ModelEntityEnum.ContactTypes,
                                               ModelEntityEnum.LedgerAccountTypes,
                                               ModelEntityEnum.PaymentMethods,
                                               ModelEntityEnum.ServiceSubscriptions,
                                               ModelEntityEnum.TaxProfiles,
                                               ModelEntityEnum.TaxCodes,
                                               ModelEntityEnum.TaxLocations,
                                           });
                    break;

                case CountryEnum.US:
                    masterEntities.AddRange(new[]
                                           {
                                               ModelEntityEnum.IncomeTypes,
                                               ModelEntityEnum.PeriodType,
                                               ModelEntityEnum.LedgerAccountTypes,
                                               ModelEntityEnum.ExpenseTypes,
                                           });
                    break;

                case CountryEnum.FR:
                    masterEntities.AddRange(new[]
                                           {
                                               ModelEntityEnum.PeriodType,
                                               ModelEntityEnum.FinancialSettings,
                                               ModelEntityEnum.PaymentMethods,
                                               ModelEntityEnum.ExpenseTypes,
                                           });
                    break;
            }

            MasterEntityDataAccess.SaveMasterEntity(masterEntities);
        }

        /// <summary>
        /// Does nothing, and shows no dialog, when no master entity is pending. Otherwise it shows
        /// a dialog, syncs the pending kinds and then hides the dialog.
        /// </summary>
        public static async Task SyncUnSyncedMasterData()
        {
            List<ModelEntityEnum> unSyncedEntities = GetUnSyncedMasterEntity();
            if (unSyncedEntities.Any())
            {
                // BeginInvokeOnMainThread only queues the show call, so the sync below may start
                // before the dialog actually appears.
                Device.BeginInvokeOnMainThread(
                    () =>
                        DependencyService.Get<Support.DependencyService.IDeviceDetails>().showDialog());
                await SyncMasterEntity(unSyncedEntities);
                // This line is reached even when an entity fails, because the list overload of
                // SyncMasterEntity catches every exception.
                Device.BeginInvokeOnMainThread(
                    () =>
                        DependencyService.Get<Support.DependencyService.IDeviceDetails>().HideDialog());
            }
        }

        /// <summary>
        /// Intersect keeps the saved master kinds that also appear in the unsynced set, in
        /// master-list order and without duplicates. For example, a master list of Country,
        /// TaxRate, BankAccounts and an unsynced set of BankAccounts, User, Country gives Country,
        /// BankAccounts. Kinds that are unsynced but not master kinds, like User here, are left
        /// out.
        /// </summary>
        public static List<ModelEntityEnum> GetUnSyncedMasterEntity()
        {
            var unSyncedEntities = MasterEntityDataAccess.GetUnSyncedEntities();
            var masterEntities = MasterEntityDataAccess.GetMasterEntity();

            return masterEntities.Intersect(unSyncedEntities).ToList();
        }

        /// <summary>
        /// Starts one SyncEntity task per kind and awaits them together, so the kinds sync at the
        /// same time and in no fixed order. ToArray runs the lazy Select inside the try, so an
        /// error while building the models is also swallowed. Callers learn nothing about failures
        /// and must check the unsynced state again themselves.
        /// </summary>
        public static async Task SyncMasterEntity(List<ModelEntityEnum> modelEntityEnums)
        {
            try
            {
                await Task.WhenAll(modelEntityEnums.Select(x => SyncEntity(GetModelByModelEntityEnum(x))).ToArray());
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs the plain overload and then tells every callback whether any requested kind is
        /// still marked unsynced afterwards.
        /// </summary>
        public static async Task SyncMasterEntity(
            List<ModelEntityEnum> modelEntityEnums,
            params EventHandler<EventArgs>[] syncCompletedEvents)
        {
            var isSync = false;

            // A null or empty list skips the sync completely, and the callbacks then receive
            // false.
            if (modelEntityEnums != null && modelEntityEnums.Any())
            {
                await SyncMasterEntity(modelEntityEnums);

                var unSyncedEntities = MasterEntityDataAccess.GetUnSyncedEntities();

                // Despite its name, isSync is true when at least one requested kind is still in
                // the unsynced set after the sync. For example, syncing TaxRate and Country while
                // TaxRate stays unsynced gives true.
                isSync = modelEntityEnums.Intersect(unSyncedEntities).Any();
            }

            // notify completion callbacks
            if (syncCompletedEvents != null)
            {
                // Null entries among the params callbacks are skipped. The others run one after
                // another on the current thread.
                foreach (var completedEvent in syncCompletedEvents)
                {
                    if (completedEvent != null)
                    {
                        // The boolean is passed as the sender argument, boxed as an object, and
                        // the EventArgs argument is always null. Handlers must cast the sender to
                        // bool to read the result.
                        completedEvent(isSync, null);
                    }
                }
            }
        }

        public static async Task SyncFinancialInfo(ModelEntityEnum rootPage)
        {
            // First thing to do is keep a reference to the current settings
            // so that we can check later if we need to re-sync tax/coa etc
            var originalFinancialSettings = FinancialSettingsDataAccess.GetFinancialSettings();

            // Lets sync financial settings
            var financialSettingSyncTask = new List<Task>();
            // Sync is used rather than DataSync, so the FinancialSettings object goes through the
            // entity's plain Sync method.
            financialSettingSyncTask.Add(Sync(new FinancialSettings()));
            await Task.WhenAll(financialSettingSyncTask.ToArray());

            // After taking the new info to match the original info,
            // is we need to resync anything
            var financialSettings = FinancialSettingsDataAccess.GetFinancialSettings();
            // A new TaxScheme that is null never triggers a resync, whatever the original held.
            var resyncTaxOrCoa = false;

            if (financialSettings.TaxScheme != null)
            {
                // If original tax scheme is null or if the tax scheme differs or chart of account has been changed
                // the re-sync
                if (originalFinancialSettings.TaxScheme == null
                    || originalFinancialSettings.ChartOfAccount != financialSettings.ChartOfAccount
                    || originalFinancialSettings.TaxScheme.Id != financialSettings.TaxScheme.Id)
                {
                    // For example, an original tax scheme Id of 3 and a new Id of 5 sets this
                    // flag. The ledger accounts, expense types and income types are then all
                    // re-fetched in full, whatever page asked for the sync.
                    resyncTaxOrCoa = true;
                }
            }

            if (resyncTaxOrCoa)
            {
                // The list still holds the settings task, which has already completed. Awaiting it
                // again in the final WhenAll does no harm.
                financialSettingSyncTask.Add(DataSync(new LedgerAccount(), true, true));
                financialSettingSyncTask.Add(DataSync(new ExpenseTypes(), true, true));
                financialSettingSyncTask.Add(DataSync(new IncomeTypes(), true, true));
            }
            else
            {
                // When no resync is needed, only the list tied to the calling page is refreshed.
                // Any rootPage not listed refreshes nothing more.
                switch (rootPage)
                {
                    case ModelEntityEnum.Expenditures:
                        financialSettingSyncTask.Add(DataSync(new ExpenseTypes(), true, true));
                        break;

                    case ModelEntityEnum.Product:
                    case ModelEntityEnum.SalesInvoice:
                    case ModelEntityEnum.Service:
                        financialSettingSyncTask.Add(DataSync(new IncomeTypes(), true, true));
                        break;
                }
            }

            await Task.WhenAll(financialSettingSyncTask.ToArray());
        }

        /// <summary>
        /// Returns whatever the entity's own DataSync returns. isForcedSync and isGetAll are passed
        /// straight through, so their meaning lies in that method.
        /// </summary>
        public static async Task<bool> DataSync(
            APIObject entity,
            bool isForcedSync = false,
            bool isGetAll = false)
        {
            bool returnResult;

            // The indicator calls go through the main thread because they touch the UI.
            Device.BeginInvokeOnMainThread(
                () => App.Instance.DeviceDetails.showNetworkActivityIndicator(true));

            var result = await entity.DataSync(isForcedSync, isGetAll);

            Device.BeginInvokeOnMainThread(
                () =>
                    {
                        // Subscribers pick this message by the entity's SyncCompletionKey. It is
                        // sent only after the data call has completed, and it is queued on the
                        // main thread together with hiding the indicator.
                        Xamarin.Forms.MessagingCenter.Send<APIObject>(entity, entity.SyncCompletionKey());
                        App.Instance.DeviceDetails.showNetworkActivityIndicator(false);
                    });
            returnResult = result;

            return returnResult;
        }

        /// <summary>
        /// Does the same as DataSync but calls the entity's Sync method and returns no result.
        /// </summary>
        public static async Task Sync(APIObject entity)
        {
            Device.BeginInvokeOnMainThread(() => App.Instance.DeviceDetails.showNetworkActivityIndicator(true));
            await entity.Sync();

            Device.BeginInvokeOnMainThread(
                () =>
                    {
                        Xamarin.Forms.MessagingCenter.Send<APIObject>(entity, entity.SyncCompletionKey());
                        App.Instance.DeviceDetails.showNetworkActivityIndicator(false);
                    });
        }

        /// <summary>
        /// Chooses how to sync a model from the int returned by GetEntityId, compared against
        /// ModelEntityEnum values. Address and Business use Sync. SalesInvoice, CurrentVatScheme,
        /// Expenditures and SalesInvoicePayment use a forced SyncOneObject. Every other kind uses a
        /// forced, get-all DataSync.
        /// </summary>
        private static async Task SyncEntity(APIObject entity)
        {
            try
            {
                var entityEnum = entity.GetEntityId();
                switch (entityEnum)
                {
                    case (int)ModelEntityEnum.Address:
                    case (int)ModelEntityEnum.Business:
                        await Sync(entity);
                        break;

                    case (int)ModelEntityEnum.SalesInvoice:
                    case (int)ModelEntityEnum.CurrentVatScheme:
                    case (int)ModelEntityEnum.Expenditures:
                    case (int)ModelEntityEnum.SalesInvoicePayment:
                        await entity.SyncOneObject(true);
                        break;

                    default:
                        {
                            await DataSync(entity, true, true);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// This generic form catches nothing, unlike the private SyncEntity, so errors from
        /// DataSync reach the caller. Both flags default to false, while the master-entity route
        /// always passes true and true.
        /// </summary>
        public static async Task SyncEntity<T>(bool force = false, bool getAll = false)
            where T : APIObject, new()
        {
            await DataSync(new T(), force, getAll);
        }

        /// <summary>
        /// Calls SyncOneObject directly, so it shows no network indicator and sends no completion
        /// message.
        /// </summary>
        public static async Task SyncOneEntity<T>(bool force = false)
            where T : APIObject, new()
        {
            var entity = new T();
            await entity.SyncOneObject(force);
        }

        /// <summary>
        /// Returns a new, empty model of the matching type. An enum value with no case returns
        /// null.
        /// </summary>
        private static APIObject GetModelByModelEntityEnum(ModelEntityEnum modelEntityEnum)
        {
            APIObject model;
            switch (modelEntityEnum)
            {
                case ModelEntityEnum.AccountTypes:
                    model = new AccountTypes();
                    break;
                case ModelEntityEnum.LedgerAccount:
                    model = new LedgerAccount();
                    break;
                case ModelEntityEnum.ExpenseMethods:
                    model = new ExpenseMethods();
                    break;
                case ModelEntityEnum.ExpenseTypes:
                    model = new ExpenseTypes();
                    break;
                case ModelEntityEnum.PeriodType:
                    model = new PeriodType();
                    break;
                case ModelEntityEnum.BankAccounts:
                    model = new BankAccounts();
                    break;
                case ModelEntityEnum.Country:
                    model = new Country();
                    break;
                case ModelEntityEnum.ContactTypes:
                    model = new ContactTypes();
                    break;
                case ModelEntityEnum.TaxRate:
                    model = new TaxRate();
                    break;
                case ModelEntityEnum.TaxProfiles:
                    model = new TaxProfiles();
                    break;
                case ModelEntityEnum.BusinessProfile:
                    model = new BusinessProfile();
                    break;
                case ModelEntityEnum.PaymentStatus:
                    model = new PaymentStatus();
                    break;
                case ModelEntityEnum.PaymentMethods:
                    model = new PaymentMethods();
                    break;
                case ModelEntityEnum.IncomeMethods:
                    model = new IncomeMethods();
                    break;
                case ModelEntityEnum.IncomeTypes:
                    model = new IncomeTypes();
                    break;
                case ModelEntityEnum.CurrentVatScheme:
                    model = new CurrentVatScheme();
                    break;
                case ModelEntityEnum.LedgerAccountTypes:
                    model = new LedgerAccountTypes();
                    break;
                case ModelEntityEnum.SalesInvoiceSummary:
                    model = new SalesInvoiceSummary();
                    break;
                case ModelEntityEnum.SalesInvoicePayment:
                    model = new BDL.Model.SalesInvoicePayments.SalesInvoicePayment();
                    break;
                case ModelEntityEnum.ServiceSubscriptions:
                    model = new ServiceSubscriptions();
                    break;
                case ModelEntityEnum.Contact:
                    model = new Contact();
                    break;
                case ModelEntityEnum.Address:
                    model = new Address();
                    break;
                case ModelEntityEnum.Expenditures:
                    model = new Expenditures();
                    break;
                case ModelEntityEnum.Product:
                    model = new BDL.Model.Products.Product();
                    break;
                case ModelEntityEnum.Service:
                    model = new BDL.Model.Services.Service();
                    break;
                case ModelEntityEnum.SalesInvoice:
                    model = new BDL.Model.SalesInvoices.SalesInvoice();
                    break;
                case ModelEntityEnum.LineItem:
                    model = new BDL.Model.LineItems.LineItem();
                    break;
                case ModelEntityEnum.User:
                    model = new User();
                    break;
                case ModelEntityEnum.Business:
                    model = new BDL.Model.Businesses.Business();
                    break;
                case ModelEntityEnum.FinancialSettings:
                    model = new FinancialSettings();
                    break;
                case ModelEntityEnum.TaxLocations:
                    model = new TaxLocations();
                    break;
                case ModelEntityEnum.TaxCodes:
                    model = new TaxCodes();
                    break;
                case ModelEntityEnum.TaxOffice:
                    model = new TaxOffice();
                    break;
                case ModelEntityEnum.ViaType:
                    model = new ViaType();
                    break;
                case ModelEntityEnum.IdentifierType:
                    model = new IdentifierType();
                    break;
                // This enum member maps to a class with a different name, CorrectionReason.
                case ModelEntityEnum.CorrectiveReason:
                    model = new CorrectionReason();
                    break;
                // Callers receive null here. SyncEntity then fails on GetEntityId and its catch
                // swallows the exception.
                default:
                    model = null;
                    break;
            }

            return model;
        }
    }
}
