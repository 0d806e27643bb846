/*
 * Shows a searchable contact list that is grouped by key, and serves both as a plain contacts
 * browser and as a picker for invoices and expenses. OnAppearing loads contacts into the shared
 * ContactViewModel and runs a sync on the first appearance only. It then listens for sync and
 * data-access updates, and ShowOrHideList switches between the grouped list, the search list and
 * an empty-state label. A tap either opens the contact's detail page or, when a ContactSelected
 * handler is attached, syncs the contact, checks its address and passes it back before popping the
 * page. Deleted-on-server contacts can be deleted locally or restored through the edit form.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Sage.BelviVan.VelbeLix.View.Base;
using Sage.BelviVan.VelbeLix.View.Controls.TableCells;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Contacts
{
    /// <summary>
    /// ITapLock lets AcquireTapLock/ReleaseTapLock guard taps and the create button so a double tap
    /// cannot push two pages.
    /// </summary>
    public class ContactsList : ListPage, ITapLock
    {
        private ContactViewModel _viewModel;

        /// <summary>
        /// Snapshot of ContactSelected taken on each tap; AssignContactAndPop calls it later, after
        /// edit or restore forms return.
        /// </summary>
        private ContactSelectedHandler _contactSelected;

        private CustomSearchBar _searchBar;
        private StackLayout _contactListLayout;
        private StackLayout _contactsearchListLayout;

        /// <summary>
        /// Set true by InitializePage so the first OnAppearing calls SyncContact exactly once;
        /// OnDisappearing clears it.
        /// </summary>
        private bool _isInitialLoad = false;
		/// <summary>
		/// Until this is true, an empty list keeps the loading dialog up instead of showing the
		/// empty message; the sync message, ContactUpdated and OnDisappearing set it.
		/// </summary>
		private bool _isSyncCompleted = false;

        private LightGreenLabel _emptyMessageLabel;
        private string _pageTitle;
        private readonly bool _isFromInvoice;
        private readonly bool _isFromExpense;
		private NewContactSavedDelegate _contactSaveDelegate;
        /// <summary>
        /// Becomes true once a new contact is handed to the outside save delegate, after which
        /// OnAppearing no longer subscribes to the ContactId message.
        /// </summary>
        private bool _isSubscribed;
        /// <summary>
        /// The contact last tapped in picker mode; the address check, delete and restore paths all
        /// act on it.
        /// </summary>
        private Contact _contact;

        public ContactsList(int contactTypeId)
        {
            InitializePage(contactTypeId, false);
        }

        /// <summary>
        /// The readonly flags are assigned after InitializePage, which only needs isFromExpense,
        /// and only for choosing the title.
        /// </summary>
        public ContactsList(int contactTypeId, bool isFromInvoice, bool isFromExpense)
        {
            InitializePage(contactTypeId, isFromExpense);
            _isFromInvoice = isFromInvoice;
            _isFromExpense = isFromExpense;
        }

        public delegate void ContactSelectedHandler(object sender, Contact args);

        public delegate void NewContactSavedDelegate(Contact contact);

        public event ContactSelectedHandler ContactSelected;

        public TapLock TapLock { get; set; }

        /// <summary>
        /// Clearing a non-empty search text raises TextChanged, so FilterContact runs with empty
        /// text and brings back the grouped list before the search bar is hidden.
        /// </summary>
        protected override void OnPassCodeExtraEventHandler(object sender, EventArgs eventArgs)
        {
            if (!string.IsNullOrEmpty(_searchBar.Text))
            {
                _searchBar.Text = string.Empty;
            }

            _viewModel.IsSearchable = false;
        }

        /// <summary>
        /// Order matters: the loading dialog shows first and contacts are awaited before any
        /// visibility decision, so the final block sees the loaded count.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            App.Instance.DeviceDetails.showDialog();

			await _viewModel.GetContacts();

			// Registered after the await, so a sync finishing earlier is not seen here; the count
			// check at the end covers that case.
			MessagingCenter.Subscribe<APIObject>(this, "ContactSyncCompleted", sender => 
			{
				_isSyncCompleted = true;
				ShowOrHideList(_viewModel.LstContact.Count > 0);
			});

            // Setting the text to empty and back fires TextChanged twice, which reruns
            // FilterContact against the freshly loaded list and keeps the previous search.
            if (!string.IsNullOrEmpty(_searchBar.Text))
            {
                var savedText = _searchBar.Text;

                _searchBar.Text = string.Empty;
                _searchBar.Text = savedText;
            }

            // Attaches only when the event has no handlers at all, so returning to the page does
            // not add ContactUpdated a second time.
            if (ContactDataAccess.ContactListEvent == null)
            {
                ContactDataAccess.ContactListEvent += ContactUpdated;
            }

            if (_isInitialLoad)
            {
                _isInitialLoad = false;
                _viewModel.SyncContact();
            }

            // In picker mode a ContactId message from a cell opens that contact's detail page.
            if (!_isSubscribed)
            {
                if (_isFromExpense || _isFromInvoice)
                {
                    MessagingCenter.Subscribe<ContactCellWithGrouping, string>(this, "ContactId", (sender, arg) =>
                    {
                        NavigateToContactDetail(arg);
                    });
                }
            }

			// With no contacts and no finished sync, nothing is changed and the loading dialog
			// stays until a sync message or ContactUpdated arrives.
			if (_viewModel.LstContact.Count > 0)
			{
				ShowOrHideList(true);
			}
			else
			{
				if (_isSyncCompleted)
				{
					ShowOrHideList(false);
				}
			}
        }

        /// <summary>
        /// Every call hides the loading dialog. With data and an active, visible search, the
        /// grouped list stays hidden so the search results remain on top.
        /// </summary>
        private void ShowOrHideList(bool hasData)
        {
            App.Instance.DeviceDetails.HideDialog();
            if (hasData)
            {
                _emptyMessageLabel.IsVisible = false;
                if (!string.IsNullOrEmpty(_searchBar.Text) && _contactsearchListLayout.IsVisible)
                {
                    _contactListLayout.IsVisible = false;
                }
                else
                {
                    _contactListLayout.IsVisible = true;
                }
            }
            else
            {
                _emptyMessageLabel.IsVisible = true;
                _contactListLayout.IsVisible = false;
                _contactsearchListLayout.IsVisible = false;
                // Device.OnPlatform picks its arguments in iOS, Android, Windows order, so each
                // platform gets its own add-contact hint.
                _viewModel.IsNoResult = Device.OnPlatform(Catalog.GetString("ADD_CONTACT_IOS"), Catalog.GetString("ADD_CONTACT_Andr"), Catalog.GetString("ADD_CONTACT_Win"));
            }
        }

        /// <summary>
        /// Undoes what OnAppearing set up: the data-access handler and both MessagingCenter
        /// subscriptions.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (ContactDataAccess.ContactListEvent != null)
            {
                ContactDataAccess.ContactListEvent -= ContactUpdated;
            }

            _viewModel.IsBusy = true;

            MessagingCenter.Unsubscribe<ContactCellWithGrouping, string>(this, "ContactId");
            _isInitialLoad = false;
			// Marks the sync as done so a later OnAppearing with an empty list shows the empty
			// message right away instead of waiting.
			_isSyncCompleted = true;
            MessagingCenter.Unsubscribe<APIObject>(this, "ContactSyncCompleted");
        }

        protected override Command RefreshCommand()
        {
            return _viewModel.RefreshCommand;
        }

        /// <summary>
        /// The tap lock is released only after the modal push is awaited; when the lock is held the
        /// click does nothing.
        /// </summary>
        protected override async Task OnCreateClicked()
        {
            if (this.AcquireTapLock())
            {
                ContactCreateEdit createForm;
                if (_isFromInvoice || _isFromExpense)
                {
                    createForm = new ContactCreateEdit(_isFromInvoice, _isFromExpense);
                }
                else
                {
                    createForm = new ContactCreateEdit();
                }

                // The form reports the saved contact to ContactSavedDelegate, which decides
                // between handing it to the caller and opening its detail page.
                createForm.SetContactSaveDelegate(ContactSavedDelegate);
                await Navigation.PushModalAsync(new NavigationPage(createForm));
                this.ReleaseTapLock();
            }
        }

        protected override void RegisterAPIObjects(List<APIObject> registeredObjects)
        {
            registeredObjects.Add(new Contact());
        }
        
        protected override DataTemplate GetTemplate()
        {
            return new DataTemplate(typeof(ContactCell));
        }
        /// <summary>
        /// Stacks the search bar, empty label, grouped list and search list in that order. The
        /// bindings resolve against the ContactViewModel set as BindingContext in InitializePage.
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            layout.VerticalOptions = LayoutOptions.FillAndExpand;
            AddSearchBar(layout);
            // The empty label's height is the screen height minus 80, which keeps its centred text
            // in the middle of the free area below the toolbar.
            _emptyMessageLabel = new LightGreenLabel(false)
            {
                HeightRequest = App.Instance.DeviceDetails.ScreenHeight() - 80,
                YAlign = TextAlignment.Center,
            };

            _emptyMessageLabel.SetBinding(Label.TextProperty, "IsNoResult");

            layout.Children.Add(_emptyMessageLabel);

            // create stacklayout to hold page content - group contact list

            _contactListLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            var listView = GetList();
            _contactListLayout.Children.Add(listView);

            layout.Children.Add(_contactListLayout);

            // create stacklayout to hold page content - search contact list

            _contactsearchListLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            var listViewSearch = GetSearchList();
            _contactsearchListLayout.Children.Add(listViewSearch);

            layout.Children.Add(_contactsearchListLayout);

            // The search bar starts visible on iOS only; on other platforms it appears when the
            // toolbar search icon is pressed.
            _viewModel.IsSearchable = Device.OnPlatform(true, false, false);
            _contactsearchListLayout.SetBinding(IsVisibleProperty, "IsSearchContactVisible");
        }
        
        /// <summary>
        /// Each group header and short-name index entry shows the group's Key. Rows are fixed at 55
        /// on iOS and 64 on Android and Windows.
        /// </summary>
        protected override ListView GetList()
        {
            var itemsView = new CustomListView();
            itemsView.ItemTapped += async (sender, e) =>
            {
                await ItemTapped(e);
                // Clearing the selection after the tap lets the same row be tapped again.
                itemsView.SelectedItem = null;
            };
            itemsView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ContactsGrouped");
            itemsView.SetBinding(VisualElement.IsVisibleProperty, "IsGroupContactVisible");
            itemsView.IsGroupingEnabled = true;
            itemsView.GroupDisplayBinding = new Binding("Key");
            itemsView.GroupShortNameBinding = new Binding("Key");
            itemsView.GroupHeaderTemplate = new DataTemplate(typeof(HeaderCell));
            itemsView.HasUnevenRows = false;

            itemsView.RowHeight = Device.OnPlatform<int>(55, 64, 64);
            var dataTemplate = new DataTemplate(typeof(ContactCellWithGrouping));
            itemsView.ItemTemplate = dataTemplate;
            return itemsView;
        }

        /// <summary>
        /// Flat, ungrouped list bound to LstSearchContact; FilterContact fills it and shows it
        /// while search text is present.
        /// </summary>
        protected ListView GetSearchList()
        {
            var itemsView = new CustomListView();
            itemsView.ItemTapped += async (sender, e) =>
            {
                await ItemTapped(e);
                itemsView.SelectedItem = null;
            };
            itemsView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "LstSearchContact");
            itemsView.SetBinding(VisualElement.IsVisibleProperty, "IsSearchContactVisible");
            itemsView.HasUnevenRows = false;

            itemsView.RowHeight = Device.OnPlatform(55, 64, 64);
            var dataTemplate = new DataTemplate(typeof(ContactCellWithGrouping));
            itemsView.ItemTemplate = dataTemplate;
            return itemsView;
        }

        /// <summary>
        /// With no ContactSelected handler the page acts as a browser and pushes the detail page.
        /// With a handler it syncs the contact first, so a contact deleted elsewhere raises
        /// ObjectDeletedException and leads to the delete-or-restore alert.
        /// </summary>
        protected override async Task ItemTapped(ItemTappedEventArgs args)
        {
            if (this.AcquireTapLock())
            {
                _contactSelected = ContactSelected;
                if (_contactSelected == null)
                {
                    var viewModel = new ContactViewModel { Contact = (Contact) args.Item };
                    var newDetail = new ContactDetail(viewModel);
                    await Navigation.PushAsync(newDetail);
                }
                else
                {
                    _contact = (Contact) args.Item; 
                    try
                    {
                        await EntitiesSyncHelper.Sync(_contact);
                        await ValidateContactAddress();
                    }
                    catch (ObjectDeletedException)
                    {
                        GetContactRestoreAlertAndriod();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex, string.Empty);
                    }
                }

                this.ReleaseTapLock();
            }
        }

        /// <summary>
        /// Returns true unless the country setting requires an address for invoices and the page
        /// was opened from an invoice. GB checks four text fields; FR checks three text fields plus
        /// the country Id; ES checks six text fields plus the country Id. For other countries both
        /// arrays stay null when passed to ValidatorHelper.
        /// </summary>
        private bool IsContactAddressValid()
        {
            if (!App.Instance.CultureSettings.AddressRequiredForInvoice || !_isFromInvoice)
            {
                return true;
            }

            string[] stringArray = null;
            int?[] intArray = null;
            switch (App.Country)
            {
                case CountryEnum.GB:
                    stringArray = new[]
                                  {
                                      _contact.MainAddress?.Street1,
                                      _contact.MainAddress?.Town,
                                      _contact.MainAddress?.Postcode,
                                      _contact.MainAddress?.Country?.Name
                                  };
                    break;
                case CountryEnum.FR:
									stringArray = new[]
									{
										_contact.MainAddress?.Street1,
										_contact.MainAddress?.Town,
										_contact.MainAddress?.Postcode
									};
									intArray = new[]
									{
										_contact.MainAddress?.Country?.Id
									};
									break;
					case CountryEnum.ES:
                    stringArray = new[]
                                  {
                                      _contact.MainAddress?.ViaType?.Name,
                                      _contact.MainAddress?.ViaName,
                                      _contact.MainAddress?.ViaNumber,
                                      _contact.MainAddress?.City,
                                      _contact.MainAddress?.Province,
                                      _contact.MainAddress?.Postcode
                                  };
                    intArray = new[]
                               {
                                   _contact.MainAddress?.Country?.Id
                               };
                    break;
            }

            return ValidatorHelper.AllStringFieldsPresent(stringArray) && ValidatorHelper.AllIntFieldsPresent(intArray);
        }

        /// <summary>
        /// A valid contact is handed back at once. Otherwise the user either edits it, with
        /// RootPage set to SalesInvoice and the save returning through AssignContactAndPop, or
        /// cancels, which pops this page without a selection.
        /// </summary>
        private async Task ValidateContactAddress()
        {
            if (IsContactAddressValid())
            {
                AssignContactAndPop(_contact);
            }
            else
            {
                var edit = await DisplayAlert(Catalog.GetString("SalesInvoice_CreateEdit_AddressAlertTitle"), Catalog.GetString("SalesInvoice_CreateEdit_AddressAlertMessage"), Catalog.GetString("EditContactLabel"), Catalog.GetString("Cancel"));
                if (edit)
                {
                    _viewModel.Contact = _contact;
                    _viewModel.RootPage = ModelEntityEnum.SalesInvoice;
                    var createEdit = new ContactCreateEdit(_viewModel);
                    createEdit.SetContactSaveDelegate(AssignContactAndPop);
                    await
                        Navigation.PushModalAsync(new NavigationPage(createEdit));
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
        }

        /// <summary>
        /// The first button restores and the second deletes; DisplayAlert returns true for the
        /// first.
        /// </summary>
        private async void GetContactRestoreAlertIOS()
        {
            _viewModel.IsContactDeletedFromWeb = true;

            bool isRestoreClicked = await DisplayAlert(string.Empty, Catalog.GetString("Deleted_Contact_Message"), Catalog.GetString("Restore_Contact_Button"), Catalog.GetString("Delete_Contact_Button"));

            if (!isRestoreClicked)
            {
                OnDeleteClicked();
            }
            else
            {
                OnRestoreClicked();
            }
        }

        /// <summary>
        /// OkText carries the delete label and CancelText the restore label, so OnOk deletes and
        /// OnCancel restores.
        /// </summary>
        private void GetContactRestoreAlertAndriod()
        {
            _viewModel.IsContactDeletedFromWeb = true;

            var alertConfig = new AlertConfig
                              {
                                  Message = Catalog.GetString("Deleted_Contact_Message"),
                                  OkText = Catalog.GetString("Delete_Contact_Button"),
                                  CancelText = Catalog.GetString("Restore_Contact_Button"),
                                  OnOk = OnDeleteClicked,
                                  OnCancel = OnRestoreClicked,
                              };

            var stdService = Xamarin.Forms.DependencyService.Get<IUserDialogServices>();
            stdService.Alert(alertConfig);
        }

        /// <summary>
        /// Deletes the contact locally by Id and removes it from the in-memory list.
        /// SingleOrDefault assumes unique Ids and yields null when absent, so nothing is removed
        /// then. GetContacts is not awaited, so the visibility check uses the current count.
        /// </summary>
        private void OnDeleteClicked()
        {
            ContactDataAccess.DeleteContact(_contact.Id);
            _viewModel.IsContactDeletedFromWeb = false;
            _viewModel.LstContact.Remove(_viewModel.LstContact.SingleOrDefault(r => r.Id == _contact.Id));

            _viewModel.GetContacts();

            ShowOrHideList(_viewModel.LstContact.Count > 0);
        }

        /// <summary>
        /// Drops the contact from the list and opens the edit form flagged as deleted from web;
        /// saving there hands the contact back through AssignContactAndPop.
        /// </summary>
        private async void OnRestoreClicked()
        {
            _viewModel.LstContact.Remove(_viewModel.LstContact.SingleOrDefault(r => r.Id == _contact.Id));
            var createEdit = new ContactCreateEdit(new ContactViewModel() { Contact = _contact, IsContactDeletedFromWeb = true });
            createEdit.SetContactSaveDelegate(AssignContactAndPop);
            await Navigation.PushModalAsync(new NavigationPage(createEdit));
        }

        /// <summary>
        /// Does nothing while there are no contacts. Otherwise it toggles the search bar: opening
        /// clears old text, and closing runs FilterContact with empty text so the grouped list
        /// returns.
        /// </summary>
        protected void AddSearchIcon()
        {
            ToolbarItems.Add(new ToolbarItem(
                Catalog.GetString("Search"),
                Catalog.GetString("ActionSearchIcon"),
                () =>
                {
                    if (_viewModel.LstContact == null || _viewModel.LstContact.Count == 0)
                    {
                        return;
                    }

                    CloseDrawerIfVisible();

                    if (!_viewModel.IsSearchable)
                    {
                        _searchBar.Text = string.Empty;
                        _viewModel.IsSearchable = true;
                    }
                    else
                    {
                        _viewModel.IsSearchable = false;
                        FilterContact(string.Empty);
                    }
                }));
        }

        /// <summary>
        /// _isInitialLoad is set before anything else so the first OnAppearing syncs. The view
        /// model is created with empty collections and bound before the toolbar items and
        /// InitalizeView run.
        /// </summary>
        private void InitializePage(int contactTypeId, bool isFromExpense)
        {
            _isInitialLoad = true;

            SetTitle(isFromExpense);
            NavigationPage.SetBackButtonTitle(this, Catalog.GetString("BackButton_Title"));

            _viewModel = new ContactViewModel
                         {
                             ContactTypeId = contactTypeId,
                             LstContact = new List<Contact>(),
                             ContactsGrouped = new ObservableCollection<GroupPage<string, Contact>>()
                         };
            BindingContext = _viewModel;
            AddToolBarItems();
            _viewModel.IsGroupContactVisible = true;
            _viewModel.IsSearchContactVisible = false;
            InitalizeView();
        }

        private void SetTitle(bool isFromExpense)
        {
            // The title is the contacts label unless the page was opened from an expense in a
            // country other than US or CA; in that case it is the supplier label, which
            // NavigateToContactDetail checks later.
            if (!isFromExpense || (App.Country == CountryEnum.US || App.Country== CountryEnum.CA))
            {
                Title = _pageTitle = Catalog.GetString("ContactsTitle");
            }
            else
            {
                Title = _pageTitle = Catalog.GetString("supplier_name");
            }
        }

        /// <summary>
        /// Runs on the main thread because the data-access event may fire elsewhere. The sender is
        /// expected to be a List&lt;Contact&gt;. Only contacts whose Id is not yet listed are
        /// added, e.g. listed Ids {1,2} and incoming {2,3} add only 3, and an empty CompanyName is
        /// filled from Company before regrouping.
        /// </summary>
        private void ContactUpdated(object sender, EventArgs eventArgs)
        {
            Device.BeginInvokeOnMainThread(
                () =>
                {
                    var contactList = (List<Contact>) sender;
                    if (contactList != null && contactList.Count > 0)
                    {
                        _viewModel.LstContact.AddRange(
                            contactList.Where(x => _viewModel.LstContact.All(c => c.Id != x.Id))
                                .Select(x =>
                                {
                                    x.CompanyName = string.IsNullOrEmpty(x.CompanyName) ? x.Company : x.CompanyName;
                                    return x;
                                }));
                        _viewModel.GetContactGroup(_viewModel.LstContact);
                    }

					_isSyncCompleted = true;
                    ShowOrHideList(_viewModel.LstContact.Count > 0);
                });
        }

        private void AddToolBarItems()
        {
            // The null first argument means nothing is added on iOS; the refresh item exists only
            // on Android.
            Device.OnPlatform(null,
                () =>
                {
                    var btnRefresh = new ToolbarItem(
                        Catalog.GetString("Refresh"),
                        string.Empty,
                        () =>
                        {
                            CloseDrawerIfVisible();
                            // A non-empty search is cleared before refreshing so the grouped list
                            // is shown for the new data; without internet only a dialog appears.
                            if (HasInternet)
                            {
                                //clear search
                                if (!string.IsNullOrEmpty(_searchBar.Text))
                                {
                                    _searchBar.Text = string.Empty;
                                }

                                _viewModel.ExecuteRefreshCommand();
                            }
                            else
                            {
                                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                            }
                        },
                        ToolbarItemOrder.Secondary);

                //add only once
                if (!ToolbarItems.Contains(btnRefresh))
                {
                    ToolbarItems.Add(btnRefresh);
                }
            });
            _viewModel.IsSearchable = false;
            AddSearchIcon();
            AddCreateIcon();
        }

        private void AddSearchBar(StackLayout layout)
        {
            layout.BackgroundColor = Color.FromHex("#ffffff");
            _searchBar = new CustomSearchBar
                         {
                             Placeholder = Catalog.GetString("Search"),
                             BackgroundColor = Color.White
                         };

            _searchBar.SetBinding(IsVisibleProperty, "IsSearchable");

            layout.Children.Add(_searchBar);

            // Every text change, including the ones set from code, reruns the filter.
            _searchBar.TextChanged += (sender, e) => { FilterContact(_searchBar.Text); };
        }

        /// <summary>
        /// Matching is case-insensitive and checks Name or CompanyName, with a null CompanyName
        /// treated as empty, sorted by Name. For example "ab" matches Name "Abbott" or CompanyName
        /// "Tab Ltd". Empty text restores the grouped list from LstContact; no matches show the
        /// no-result label.
        /// </summary>
        private void FilterContact(string searchText)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                _viewModel.LstSearchContact = _viewModel.LstContact.Where(x => x.Name.ToLower().Contains(searchText.ToLower()) || (x.CompanyName ?? string.Empty).ToLower().Contains(searchText.ToLower())).OrderBy(x => x.Name).ToList();
                _viewModel.IsSearchContactVisible = true;
                _viewModel.IsGroupContactVisible = false;
                if (_viewModel.LstSearchContact.Count > 0)
                {
                    _emptyMessageLabel.IsVisible = false;
                    _contactListLayout.IsVisible = false;
                    _contactsearchListLayout.IsVisible = true; // ShowOrHideList(false) hid it, which ends its binding
                }
                else
                {
                    _emptyMessageLabel.IsVisible = true;

                    _viewModel.IsNoResult = Catalog.GetString("NO_RESULT");
                    _viewModel.IsGroupContactVisible = false;
                    _contactListLayout.IsVisible = false;
                    _viewModel.IsSearchContactVisible = false;
                }
            }
            else
            {
                _viewModel.IsGroupContactVisible = true;
                _viewModel.IsSearchContactVisible = false;
                _emptyMessageLabel.IsVisible = false;
                _contactListLayout.IsVisible = true;
                _viewModel.GetContactGroup(_viewModel.LstContact);
            }
        }

        /// <summary>
        /// In picker mode the new contact goes to the caller's delegate, if one was set, and
        /// _isSubscribed stops later ContactId subscriptions. Otherwise its detail page is pushed
        /// and the list is reloaded.
        /// </summary>
        private void ContactSavedDelegate(Contact createdContact)
        {
            if (_isFromInvoice || _isFromExpense)
            {
                if (_contactSaveDelegate != null)
                {
                    _isSubscribed = true;
                    _contactSaveDelegate(createdContact);
                }
            }
            else
            {
                var viewModel = new ContactViewModel { Contact = createdContact };
                var newDetail = new ContactDetail(viewModel);
                Navigation.PushAsync(newDetail);
                _viewModel.GetContacts();
            }
        }

        /// <summary>
        /// Sends the contact to the handler captured at tap time with a null sender, then pops this
        /// page; it is only reached from tap paths where that handler was set.
        /// </summary>
        private void AssignContactAndPop(Contact contact)
        {
            _contactSelected(null, contact);
            Navigation.PopAsync();
        }
        /// <summary>
        /// The entity is chosen by comparing the page title with the supplier label: the supplier
        /// title means Expenditures and any other title means SalesInvoice. Int32.Parse throws on
        /// an Id that is not numeric.
        /// </summary>
        private void NavigateToContactDetail(string contactId)
        {
            var modelEntity = _pageTitle == Catalog.GetString("supplier_name") ? ModelEntityEnum.Expenditures : ModelEntityEnum.SalesInvoice;

            var newDetail = new ContactDetail(Int32.Parse(contactId), modelEntity, true);
            Navigation.PushAsync(newDetail);
        }

        /// <summary>
        /// The icon name is chosen per platform in iOS, Android, Windows order; tapping closes the
        /// drawer before opening the create form.
        /// </summary>
        protected override void AddCreateIcon()
        {
            string addIcon = string.Empty;
            addIcon = Device.OnPlatform(
                                    Catalog.GetString("AddIcon_IOS"),
                                    Catalog.GetString("AddIcon_Andr"),
                                    Catalog.GetString("AddIcon_Win")
                                   );

            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("ContactList_AddContact_label"),
                                      addIcon,
                                      async () =>
                                      {
                                          CloseDrawerIfVisible();

                                          lastLoaded = DateTime.MinValue;   //force load on ContactsList

                                          await OnCreateClicked();
                                      }));
        }

		/// <summary>
		/// Set by the page that opened this list; ContactSavedDelegate forwards newly created
		/// contacts to it in picker mode.
		/// </summary>
		public void SetContactSaveDelegate(NewContactSavedDelegate contactSavedDelegate)
		{
			_contactSaveDelegate = contactSavedDelegate;
		}
    }
}
