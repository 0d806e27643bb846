/*
 * Shows the stored tax rates and serves two purposes, chosen by the isEdit flag: picking a rate (a
 * tap raises TaxRateSelectedEvent and pops the page) or managing rates (editable cells, an add
 * button, and edit, view and delete flows). The list view binds to TaxRateList on a shared
 * TaxRateViewModel, and GetTaxRates is called again after each save, cancel, delete and sync
 * completion to refresh it. App.Instance.IsItemTapped works as an app-wide flag against pushing a
 * page twice; it is cleared on construction, on appearing and on cancel. Messaging subscriptions
 * are added in OnAppearing and removed in OnDisappearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.TableCells;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.TaxProfile
{
    public class TaxRateList : ListPage, ITapLock
    {
        /// <summary>
        /// Backs both the list binding and the delete flow. DeleteTaxRateConfirmation replaces its
        /// TaxRate with the rate being deleted.
        /// </summary>
        private readonly TaxRateViewModel _taxRateViewModel;
        /// <summary>
        /// Chooses the cell template and what a row tap does. True gives management mode, false
        /// gives selection mode.
        /// </summary>
        private readonly bool _isEdit;
        public delegate void NewTaxRateSavedDelegate(TaxRate taxRate);

        /// <summary>
        /// When set, a saved rate is handed to this callback instead of reloading the list here.
        /// </summary>
        private NewTaxRateSavedDelegate _taxRateSavedDelegate;

        public delegate void TaxRateSelectedHandler(object sender, ItemTappedEventArgs args);

        /// <summary>
        /// Raised only in selection mode, just before the page pops itself.
        /// </summary>
        public event TaxRateSelectedHandler TaxRateSelectedEvent;

        #region Constrcutor
        
        /// <summary>
        /// Defaults to selection mode.
        /// </summary>
        public TaxRateList(TaxRate taxRate) : this(taxRate, false)
        {

        }
        public TaxRateList(TaxRate taxRate, bool isEdit)
        {
            _taxRateViewModel = new TaxRateViewModel { TaxRate = taxRate };
            _isEdit = isEdit;

            // Ensures that the user can select an item from the list when it is loaded - allows us to continue using the TapLock code
            App.Instance.IsItemTapped = false;

            Title = Catalog.GetString("TaxRates_Title");

            // Loads the rates before the view is built, because BuildView picks between the list
            // and the empty message from the count it sees at that moment.
            _taxRateViewModel.GetTaxRates();
            BindingContext = _taxRateViewModel;
            AddMenuItems();
            InitalizeView();
        }
        #endregion
        
        #region Overrides And Event Handlers
        protected override void RegisterAPIObjects(List<APIObject> registeredObjects)
        {
            registeredObjects.Add(new TaxRate());
        }

        protected override DataTemplate GetTemplate()
        {
            // The editable cell posts a "TaxRateId" message, which the OnAppearing subscription
            // turns into the action sheet in Itemtappedevent.
            return _isEdit
                ? new DataTemplate(typeof(TaxRateListEditableCell))
                : new DataTemplate(typeof(TaxRateListCell));
        }

        protected override void BuildView(StackLayout layout)
        {
            layout.VerticalOptions = LayoutOptions.FillAndExpand;

            // With the null-conditional operator, a null list compares as false, so a null list
            // and an empty list both show the empty message.
            if (_taxRateViewModel.TaxRateList?.Count > 0)
            {
                layout.Children.Add(GetList());
            }
            else
            {
                layout.Children.Add(AddEmptyMessage());
            }

        }

        protected override ListView GetList()
        {
            var list = new CustomListView();
            // Each tap is routed through ItemTapped, which uses the tap lock to drop taps that
            // arrive while one is still being handled.
            list.ItemTapped += async (sender, e) => await ItemTapped(e);
            list.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "TaxRateList");
            list.HasUnevenRows = false;
            // Every row gets this fixed height because HasUnevenRows is false.
            list.RowHeight = 55;
            list.ItemTemplate = GetTemplate();
            return list;

        }
        /// <summary>
        /// Event that is called when the user selects a tax rate from the list
        /// </summary>
        /// <param name="args"></param>
        protected override async Task ItemTapped(ItemTappedEventArgs args)
        {
            // If it is not acquired i.e. another tap is in process do nothing
            if (!this.AcquireTapLock()) return;

            // In management mode, only iOS acts on a row tap here; on other platforms this branch
            // does nothing and the cell's message path handles it. A combined tax opens its detail
            // page on the navigation stack. A non-combined editable rate opens the edit form
            // modally inside a NavigationPage. Any other rate does nothing.
            if (_isEdit)
            {
               
                if (Device.OS == TargetPlatform.iOS)
                {
                    var taxRateViewModel = new TaxRateViewModel();
                    taxRateViewModel.TaxRate = (TaxRate)args.Item;

                    if (taxRateViewModel.TaxRate.IsCombinedTax)
                    {
                        var taxRateDetail = new CombinedTaxRateDetail(taxRateViewModel);
                        taxRateDetail.SetDeleteTaxRateDelegate(DeleteTaxRateDelegate);
                        await Navigation.PushAsync(taxRateDetail);

                    }
                    else if (taxRateViewModel.TaxRate.IsEditable)
                    {


                        var taxRateCreateEdit = new TaxRateCreateEdit(taxRateViewModel);
                        taxRateCreateEdit.SetSaveDelegateTaxRate(SaveDelegateMethod);
                        taxRateCreateEdit.SetCancelDelegateTaxRate(SetCancelDelegate);
                        taxRateCreateEdit.SetDeleteTaxRateDelegate(DeleteTaxRateDelegate);

                        await Navigation.PushModalAsync(new NavigationPage(taxRateCreateEdit));
                    }
                    
                }
            }
            else
            {
                // Selection mode: subscribers receive the tapped item through args.Item before the
                // page pops back to the caller.
                TaxRateSelectedEvent?.Invoke(this, args);
                await Navigation.PopAsync();
            }

            // Runs after the awaited navigation finishes, so a second tap stays ignored until the
            // push or pop completes.
            this.ReleaseTapLock();
		}


		protected LightGreenLabel AddEmptyMessage()
		{
			// The label's height is the screen height minus 80, and with centred vertical
			// alignment the message sits roughly mid-screen.
			var empty = new LightGreenLabel(false) {
				HeightRequest = App.Instance.DeviceDetails.ScreenHeight() - 80,
				YAlign = TextAlignment.Center
			};
			empty.Text = Catalog.GetString("TaxRate_List_EmptyMessage");
			return empty;
		}

        /// <summary>
        /// Passed to TaxRateCreateEdit as its save callback. If SetTaxRateSaveDelegate supplied an
        /// outside handler, that handler alone receives the saved rate; otherwise the list reloads
        /// here.
        /// </summary>
        public void SaveDelegateMethod(TaxRate taxRate)
        {
            if (_taxRateSavedDelegate != null)
            {
                _taxRateSavedDelegate(taxRate);
            }
            else
            {
                _taxRateViewModel.GetTaxRates();
            }            
        }

        /// <summary>
        /// Clears the flag that AddNewItem set, so rows and the add button respond again after the
        /// edit form is dismissed.
        /// </summary>
        private void SetCancelDelegate()
        {
            //Items can be selected from the list after the user cancels from an edit action
            App.Instance.IsItemTapped = false;
            _taxRateViewModel.GetTaxRates();
        }

        #endregion

        #region Methods 

        private void AddMenuItems()
        {
            // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order, so
            // the Android icon is reused for the third platform.
            var path = Device.OnPlatform(Catalog.GetString("AddIcon_IOS"), Catalog.GetString("AddIcon_Andr"), Catalog.GetString("AddIcon_Andr"));
            this.ToolbarItems.Add(new ToolbarItem(Catalog.GetString("TaxCreateEdit_AddTaxRate_label"), path, AddNewItem));
        }


        /// <summary>
        /// Sets the flag before pushing, so repeated taps on the add button open only one form. The
        /// flag is cleared by SetCancelDelegate, by OnAppearing and by the constructor.
        /// </summary>
        private async void AddNewItem()
        {//prevent the page being pushed on multiple times.
            if (App.Instance.IsItemTapped) return;
            App.Instance.IsItemTapped = true;
            var taxRateCreateEdit = new TaxRateCreateEdit();
            taxRateCreateEdit.SetSaveDelegateTaxRate(SaveDelegateMethod);
            taxRateCreateEdit.SetCancelDelegateTaxRate(SetCancelDelegate);
            //Somehow the action sheet destroys the modality of TaxRateCreateEdit so we utilize the NavigationPage 
            await Navigation.PushModalAsync(new NavigationPage(taxRateCreateEdit));

        }

        /// <summary>
        /// Handles a tapped editable cell: it finds the rate by its parsed id and builds the
        /// options. For example, a combined, deletable rate gets [View, Delete], and an editable
        /// rate that cannot be deleted gets only [Edit]. If no rate matches the id, or no options
        /// apply, nothing is shown. The choice is matched against the same localised strings, so
        /// dismissing the sheet matches no branch.
        /// </summary>
        private async void Itemtappedevent(string taxRateId)
        {
            var taxRateViewModel = new TaxRateViewModel();
            taxRateViewModel.TaxRate = _taxRateViewModel.TaxRateList.FirstOrDefault(s => s.Id == Convert.ToInt32(taxRateId));

            if (taxRateViewModel.TaxRate == null)
            {
                return;
            }
            var optionsList = new List<string>();

            //Code to add the view or edit option
            if (taxRateViewModel.TaxRate.IsCombinedTax || taxRateViewModel.TaxRate.IsEditable)
            {
                optionsList.Add(taxRateViewModel.TaxRate.IsCombinedTax
                    ? Catalog.GetString("TaxRate_View_Label")
                    : Catalog.GetString("TaxRate_Edit_Label"));
            }

            if (taxRateViewModel.TaxRate.IsDeletable)
            {
                optionsList.Add(Catalog.GetString("TaxRate_Delete_Label"));
            }

            // If the list of options is greater than 0, we display the action sheet.
            if (optionsList.Count > 0)
            {

                var selection = await DisplayActionSheet(null, null, null, optionsList.ToArray());

                //Code to call when editing a TaxRate
                if (selection == Catalog.GetString("TaxRate_Edit_Label"))
                {
                    taxRateViewModel.TaxRate.Id = Convert.ToInt32(taxRateId);
                    var taxRateCreateEdit = new TaxRateCreateEdit(taxRateViewModel);
                    taxRateCreateEdit.SetSaveDelegateTaxRate(SaveDelegateMethod);
                    taxRateCreateEdit.SetCancelDelegateTaxRate(SetCancelDelegate);
                    //Somehow the action sheet destroys the modality of TaxRateCreateEdit so we utilize the NavigationPage 
                    await Navigation.PushModalAsync(new NavigationPage(taxRateCreateEdit));
                }

                //Code to call for deleting a TaxRate
                else if (selection == Catalog.GetString("TaxRate_Delete_Label"))
                {
                    // Not awaited; the confirmation runs on its own as an async void method.
                    DeleteTaxRateConfirmation(Convert.ToInt32(taxRateId));
                }


                //Code to call for viewing a TaxRate
                else if (selection == Catalog.GetString("TaxRate_View_Label"))
                {

                    var taxRateDetail = new CombinedTaxRateDetail(taxRateViewModel);
                    taxRateDetail.SetDeleteTaxRateDelegate(DeleteTaxRateDelegate);
                    await Navigation.PushAsync(taxRateDetail);

                }
            }
        }

        //Displays delete confirmation
        private async void DeleteTaxRateConfirmation(int taxRateId)
        {
            try
            {

                // If there is internet connection
                if (HasInternet)
                {
                    // A fresh TaxRate that carries only the id becomes the view model's current
                    // rate, so the remote delete and both catch handlers work on that id.
                    _taxRateViewModel.TaxRate = new TaxRate();
                    _taxRateViewModel.TaxRate.Id = taxRateId;

                    var confirmationRes = await DisplayAlert(Catalog.GetString("TaxRate_Delete_Label"), $"{Catalog.GetString("TaxRate_DeleteConfirmation_Alert_Message")}", Catalog.GetString("DeleteItemButton"), Catalog.GetString("Cancel"));

                    //If selects "No"
                    if (!confirmationRes)
                    {
                        return;
                    }

                    // Deleting process
                    DependencyService.Get<IDeviceDetails>().showDialog();
                    await _taxRateViewModel.TaxRate.Delete();
                    TaxRateDataAccess.DeleteTaxRate(_taxRateViewModel.TaxRate.Id.Value);
                    _taxRateViewModel.GetTaxRates();
                    DependencyService.Get<IDeviceDetails>().HideDialog();
                }
                else
                {
                    GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                }
            }
            catch (ObjectDeletedException)
            {
                // An ObjectDeletedException is treated as the rate already being gone remotely:
                // the local row is still removed and the list refreshed.
                DependencyService.Get<IDeviceDetails>().HideDialog();
                if (_taxRateViewModel.TaxRate != null)
                {
                    TaxRateDataAccess.DeleteTaxRate(_taxRateViewModel.TaxRate.Id.Value);
                }
                _taxRateViewModel.GetTaxRates();
            }
            catch (Exception)
            {
                // For any other failure, the progress dialog is hidden and an alert shows the
                // failure text built by the rate itself. The alert is not awaited.
                DependencyService.Get<IDeviceDetails>().HideDialog();
                if (_taxRateViewModel.TaxRate != null)
                    DisplayAlert(Catalog.GetString("TaxRate_DeleteFailureTitle_Alert_Message"),
                        _taxRateViewModel.TaxRate.GetAlertMessage(Catalog.GetString("TaxRateDeleteFailure")),
                        Catalog.GetString("OKButton"));
            }



        }

        /// <summary>
        /// Handed to CombinedTaxRateDetail and TaxRateCreateEdit, so a delete made on those pages
        /// refreshes this list.
        /// </summary>
        private void DeleteTaxRateDelegate()
        {
            _taxRateViewModel.GetTaxRates();
        }
        #endregion


        #region Subscription
        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Instance.IsItemTapped = false;

            // Starts a sync each time the page appears. The "TaxRateSyncCompleted" message below
            // reloads the list when the sync finishes.
            _taxRateViewModel.SyncTaxRate();

            MessagingCenter.Subscribe<APIObject>(this, "TaxRateSyncCompleted", (sender) =>
            {
                _taxRateViewModel.GetTaxRates();
            });

            //The passed argument should be the tax rate id
            MessagingCenter.Subscribe<TaxRateListEditableCell, string>(this, "TaxRateId", (sender, arg) => {
                Itemtappedevent(arg);
            });


        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Both subscriptions are removed here because OnAppearing adds them again on every
            // appearance; without this, handlers would pile up and run more than once.
            MessagingCenter.Unsubscribe<APIObject>(this, "TaxRateSyncCompleted");
            MessagingCenter.Unsubscribe<TaxRateListEditableCell, string>(this, "TaxRateId");
        }
        #endregion

        /// <summary>
        /// Must be set before the user saves a rate, since SaveDelegateMethod reads the field at
        /// save time.
        /// </summary>
        public void SetTaxRateSaveDelegate(NewTaxRateSavedDelegate taxRateSavedDelegate)
        {
            _taxRateSavedDelegate = taxRateSavedDelegate;
        }

        /// <summary>
        /// Storage required by ITapLock, used through AcquireTapLock and ReleaseTapLock in
        /// ItemTapped.
        /// </summary>
        public TapLock TapLock { get; set; }
    }
}
