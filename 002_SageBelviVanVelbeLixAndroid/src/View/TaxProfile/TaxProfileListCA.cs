/*
 * Shows a list of tax profiles from a TaxProfileViewModel in one of two modes. In select mode a
 * tap raises TaxProfileSelectedEvent and pops the page. In edit mode, cells send their id as a
 * MessagingCenter string, which opens an edit/delete action sheet. The constructor loads local
 * profiles, syncs when online, binds the view model and calls InitalizeView. The list and an
 * empty-state message switch visibility through bound view-model flags. Saves and deletes reload
 * the list and re-check whether the create toolbar button may appear.
 */
using System;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Controls.TableCells;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;
using TaxProfiles = Sage.BelviVan.VelbeLix.BDL.Model.TaxProfiles;
using TaxProfileDataAccess = Sage.BelviVan.VelbeLix.BDL.Data.Tables.TaxProfileDataAccess;

namespace Sage.BelviVan.VelbeLix.View.TaxProfile
{
    /// <summary>
    /// ITapLock supplies the TapLock used by AcquireTapLock and ReleaseTapLock, so that rapid
    /// repeated taps run a handler at most once at a time.
    /// </summary>
    public class TaxProfileListCA : BasePage, ITapLock
    {
        private readonly TaxProfileViewModel _taxProfileViewModel;
        private LightGreenLabel _emptyMessageLabel;
        private StackLayout _taxProfileLayout;
        /// <summary>
        /// True picks the edit-mode cell template and disables select-and-pop. Every reload after
        /// construction passes it to GetTaxProfiles.
        /// </summary>
        private readonly bool _isEdit;
        private DataTemplate _cellDataTemplate;

        /// <summary>
        /// The first load passes false whatever isEdit is. The sync runs only when HasInternet;
        /// otherwise a no-connection dialog is shown and only local data is listed.
        /// </summary>
        public TaxProfileListCA(TaxProfiles taxProfiles, bool isEdit = false)
        {
            _isEdit = isEdit;
            Title = Catalog.GetString("Settings_TaxProfile_label");
            AddToolBarItem();
            _taxProfileViewModel = new TaxProfileViewModel { TaxProfile = taxProfiles };
            _taxProfileViewModel.GetTaxProfiles(false);
            if (HasInternet)
            {
				_taxProfileViewModel.SyncTaxProfile ();

			}
            else
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
            }
            
            // The binding context is set before InitalizeView, so the bindings made while the view
            // is built have the view model to resolve against.
            BindingContext = _taxProfileViewModel;

            InitalizeView();
        }

        public delegate void NewTaxProfileSavedDelegate(int id);

        public event TaxProfileSelectedHandler TaxProfileSelectedEvent;

		public TapLock TapLock { get; set; }

        public delegate void TaxProfileSelectedHandler(object sender, ItemTappedEventArgs args);

        /// <summary>
        /// Builds the empty-state block at full screen height. Its visibility is bound to
        /// IsEmptyData, and the label text comes from IsNoResult.
        /// </summary>
        private StackLayout ShowEmptyMessage()
        {
            _emptyMessageLabel = new LightGreenLabel (false) {
				HeightRequest =  App.Instance.DeviceDetails.ScreenHeight(),
				YAlign = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand};
			_emptyMessageLabel.SetBinding (Label.TextProperty, "IsNoResult");
            var emptyMessageLayout = new StackLayout
            {
                HeightRequest = App.Instance.DeviceDetails.ScreenHeight()
            };
            emptyMessageLayout.SetBinding(IsVisibleProperty, "IsEmptyData");
            emptyMessageLayout.Children.Add(_emptyMessageLabel);
            return emptyMessageLayout;
        }

		/// <summary>
		/// Handles an id string sent by an edit-mode cell. Convert.ToInt32 turns it into the
		/// profile id, for example "12" becomes 12.
		/// </summary>
		private async void Itemtappedevent(string taxProfileId)
		{
			var action = await DisplayActionSheet (null,null,null,Catalog.GetString ("TaxProfile_EditTaxProfile_Label"),Catalog.GetString ("TaxProfile_DeleteTaxProfile_Label"));
			if (action == Catalog.GetString ("TaxProfile_EditTaxProfile_Label")) {
				
				// Creates a TaxProfiles object when the view model has none, so the id can be
				// assigned before the edit page reads it.
				_taxProfileViewModel.TaxProfile = _taxProfileViewModel.TaxProfile ?? new BDL.Model.TaxProfiles ();
				_taxProfileViewModel.TaxProfile.Id = Convert.ToInt32 (taxProfileId);
				var taxProfileCreateEditCa = new TaxProfileCreateEditCA(_taxProfileViewModel);
				// The edit page reports saves back through SaveTaxProfileDelegateMethod, so the
				// list refreshes after editing.
				taxProfileCreateEditCa.SetSaveTaxProfileDelegate (SaveTaxProfileDelegateMethod);
				await Navigation.PushModalAsync (new NavigationPage (taxProfileCreateEditCa));
			} else if (action == Catalog.GetString ("TaxProfile_DeleteTaxProfile_Label")) {
				DeleteTaxProfileConfirmation (Convert.ToInt32 (taxProfileId));
			}
		}

        private void DeleteTaxProfile()
        {
            _taxProfileViewModel.GetTaxProfiles(_isEdit);
            AddToolBarItem();
        }

		/// <summary>
		/// A delegate registered with SetTaxProfileSaveDelegate takes over completely. Without one,
		/// the list and toolbar are reloaded here.
		/// </summary>
		public void SaveTaxProfileDelegateMethod(int id)
		{
			if (_taxProfileSavedDelegate != null) {
				_taxProfileSavedDelegate.Invoke (id);
			} else {
				_taxProfileViewModel.GetTaxProfiles (_isEdit);
				AddToolBarItem ();
			}
		}
		/// <summary>
		/// Deletion needs a connection. After the user confirms, the remote delete runs first and
		/// the local row is removed afterwards, so a remote failure keeps the local row.
		/// </summary>
		private async void DeleteTaxProfileConfirmation(int taxProfileId)
        {
            if (HasInternet)
            {
                _taxProfileViewModel.TaxProfile = _taxProfileViewModel.TaxProfile ?? new BDL.Model.TaxProfiles();
                _taxProfileViewModel.TaxProfile.Id = taxProfileId;
				var result = await DisplayAlert(Catalog.GetString("TaxProfile_DeleteTaxProfile_Label"), string.Format("{0}", Catalog.GetString("TaxProfile_DeleteConfirmation_Alert_Message")), Catalog.GetString("DeleteItemButton"), Catalog.GetString("Cancel"));
						if (!result)
							return;
                try
                {
                    // The progress dialog shown here is hidden on the success path and in both
                    // catch blocks.
                    DependencyService.Get<IDeviceDetails>().showDialog();
                    await _taxProfileViewModel.TaxProfile.Delete();
					TaxProfileDataAccess.DeleteTaxProfile (_taxProfileViewModel.TaxProfile.Id);
                    _taxProfileViewModel.GetTaxProfiles(_isEdit);
                    AddToolBarItem();
                    DependencyService.Get<IDeviceDetails>().HideDialog();
                }
                catch (ObjectDeletedException)
                {
                    DependencyService.Get<IDeviceDetails>().HideDialog();

                    if (_taxProfileViewModel.TaxProfile != null)
                    {
                        TaxProfileDataAccess.DeleteTaxProfile(_taxProfileViewModel.TaxProfile.Id);
                    }
                    _taxProfileViewModel.GetTaxProfiles(_isEdit);
                }
                catch (Exception)
                {
                    DependencyService.Get<IDeviceDetails>().HideDialog();
                    if (_taxProfileViewModel.TaxProfile != null)
                    {
                        DisplayAlert(Catalog.GetString("TaxProfile_DeleteFailureTitle_Alert_Message"), _taxProfileViewModel.TaxProfile.GetAlertMessage(Catalog.GetString("TaxProfileDeleteFailure")), Catalog.GetString("OKButton"));
                    }
                }
            }
            else
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
            }
        }

        /// <summary>
        /// Clears the layout and adds the empty-state block, then the list block. Visibility of the
        /// list block follows IsViewVisible.
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            layout.Children.Clear();
            layout.VerticalOptions = LayoutOptions.FillAndExpand;
            layout.Children.Add(ShowEmptyMessage());
            _taxProfileLayout = new StackLayout() {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            ListView taxProfileList = GetList();
            _taxProfileLayout.Children.Add(taxProfileList);
            layout.Children.Add(_taxProfileLayout);
            _taxProfileLayout.SetBinding (IsVisibleProperty, "IsViewVisible");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Listens for "TaxProfileId" messages from TaxProfileCellCA only while the page is
            // visible. OnDisappearing removes this subscription.
            MessagingCenter.Subscribe<TaxProfileCellCA, string>(this, "TaxProfileId", (sender, arg) => { Itemtappedevent(arg); });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<TaxProfileCellCA, string>(this, "TaxProfileId");
        }
        /// <summary>
        /// The tap lock is held until the modal push finishes, which blocks a second create page
        /// from a double tap.
        /// </summary>
        protected async Task OnCreateClicked()
        {
            if (this.AcquireTapLock())
            {
                var taxProfileCreateEditCa = new TaxProfileCreateEditCA();
                taxProfileCreateEditCa.SetSaveTaxProfileDelegate(SaveTaxProfileDelegateMethod);
                await Navigation.PushModalAsync(new NavigationPage(taxProfileCreateEditCa));
                this.ReleaseTapLock();
            }
        }

        protected ListView GetList()
        {
            var list = new CustomListView();
            list.ItemTapped += async (sender, e) => await ItemTapped(e);
            list.SetBinding(ListView.ItemsSourceProperty, "TaxProfilesList");
            // Device.OnPlatform takes iOS, Android and WinPhone values in that order: 55 on iOS
            // and 64 elsewhere.
            list.RowHeight = Device.OnPlatform(55, 64, 64);
			// Only the edit-mode template is TaxProfileCellCA, the sender type whose messages
			// OnAppearing subscribes to.
			_cellDataTemplate = _isEdit ? new DataTemplate (typeof(TaxProfileCellCA)) : new DataTemplate (typeof(TaxProfileListCellCA));
            list.ItemTemplate = _cellDataTemplate;
            return list;
        }

        /// <summary>
        /// In edit mode the ListView tap only takes and releases the lock, because edit actions
        /// come through cell messages.
        /// </summary>
        protected async Task ItemTapped(ItemTappedEventArgs args)
        {
            if (this.AcquireTapLock())
            {
                if (!_isEdit)
                {
                    // The handler is copied to a local first, so an unsubscribe between the null
                    // check and the call cannot cause a null invocation.
                    var eventHandler = TaxProfileSelectedEvent;
                    if (eventHandler != null)
                        eventHandler(this, args);

                    await Navigation.PopAsync();
                }
                this.ReleaseTapLock();
            }
        }

        /// <summary>
        /// The create button appears only when at least one tax location exists. Without tax
        /// locations, all toolbar items are removed.
        /// </summary>
        private void AddToolBarItem()
        {
			string createButton = String.Empty;
			// The iOS icon is used on iOS, and the Android icon on both Android and the third
			// platform.
			createButton = Device.OnPlatform(Catalog.GetString("AddIcon_IOS"),Catalog.GetString("AddIcon_Andr"), Catalog.GetString ("AddIcon_Andr"));
            var taxLocation = BDL.Data.Tables.TaxLocationDataAccess.GetTaxLocations();
            if (taxLocation.Count > 0)
            {
                // The count check keeps repeated calls from adding a second create button.
                if (ToolbarItems.Count == 0)
                    ToolbarItems.Add(new ToolbarItem(string.Empty, createButton, async () => await OnCreateClicked(), ToolbarItemOrder.Default, 0));
            }
            else
            {
                ToolbarItems.Clear();
            }
        }

        /// <summary>
        /// Null until SetTaxProfileSaveDelegate is called. While null, SaveTaxProfileDelegateMethod
        /// refreshes this page itself.
        /// </summary>
        TaxProfileListCA.NewTaxProfileSavedDelegate _taxProfileSavedDelegate;

        public void SetTaxProfileSaveDelegate(NewTaxProfileSavedDelegate taxProfileSavedDelegate)
        {
            _taxProfileSavedDelegate = taxProfileSavedDelegate;
        }
    }
}
