/*
 * Builds the home dashboard. At the top is a banner that appears when the device is offline. Below
 * it are two tappable tiles that show unpaid and overdue invoice counts and amounts bound to
 * HomeViewModel, then a row that opens all invoices, then cells for a new invoice, a new contact
 * and all contacts. The constructor creates the view model, loads sales details and sets it as the
 * binding context before the view is built, so every SetBinding resolves against it. Most taps
 * that push a page are guarded by the view model's IsClicked flag, which OnAppearing,
 * OnDisappearing and the create/cancel delegates clear again. The new-invoice and new-contact
 * paths use the page's tap lock instead. Whenever the page appears it subscribes to network status
 * changes and, if online, syncs sales behind a device dialog.
 */
using System;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.View.Contacts;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.View.SalesInvoices;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Home
{
    /// <summary>
    /// Derives from ListPage, which receives the layout through the BuildView override and the
    /// pull-to-refresh command through RefreshCommand; ITapLock lets the page guard the create
    /// actions with AcquireTapLock and ReleaseTapLock.
    /// </summary>
    public class HomePage : ListPage, ITapLock
    {
        /// <summary>
        /// Height shared by the dashboard tiles; the vertical divider between the two tiles uses
        /// boxHeight + 10, which is 110.
        /// </summary>
        private readonly double boxHeight = 100;
        private HomeViewModel homeViewModel;

        public HomePage()
        {
            // Sets the back-button text shown on pages pushed from here.
            NavigationPage.SetBackButtonTitle(this, Catalog.GetString("BackButton_Title"));
            // The platform-specific icon string is cast to FileImageSource so it can serve as the
            // navigation bar title image.
            NavigationPage.SetTitleIcon(this, (FileImageSource)GetnavigationIconString());
            homeViewModel = new HomeViewModel();
            // Loads the sales figures that the tile labels are bound to, before the view exists.
            homeViewModel.GetSalesDetails();
            // Sets the banner state before BindingContext is assigned, so the first binding pass
            // already shows the correct visibility.
            homeViewModel.IsNotConnected = !HasInternet;
            BindingContext = homeViewModel;
            // Runs after BindingContext is set, because the labels built later bind by property
            // name to homeViewModel.
            InitalizeView();
        }

        /// <summary>
        /// Hands the view model's command to the base page, so pull-to-refresh and the Android
        /// Refresh toolbar item go through the same view model.
        /// </summary>
        protected override Command RefreshCommand()
        {
            return homeViewModel.RefreshCommand;
        }

        /// <summary>
        /// Declared async void because it overrides a lifecycle method. The awaited sync completes
        /// after the base page has already continued.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //OnAppearing is called everytime the page is pushed onto the navigation stack. Here we update the connection status. 
            if (App.Instance.NetworkStatusChanged == null)
            {
                // Subscribes only when the event has no handlers attached, so showing the page
                // again does not add the handler twice; OnDisappearing detaches it.
                App.Instance.NetworkStatusChanged += UpdateConnectionStatus;
            }
            // Re-reads connectivity on every appearance because status changes that happen while
            // another page is on top are not reflected here.
            homeViewModel.IsNotConnected = !HasInternet;

            if (HasInternet)
            {
                // The dialog is shown before the sync and hidden in finally, so it closes whether
                // SyncSales completes or throws; any exception from the sync is caught and
                // discarded, and the page still finishes appearing.
                DependencyService.Get<IDeviceDetails>().showDialog();
                try
                {
                    await homeViewModel.SyncSales();
                }
                catch (Exception)
                {
                }
                finally
                {
                    DependencyService.Get<IDeviceDetails>().HideDialog();
                }
            }

            // Clears the navigation guard so the tiles accept taps again after returning from a
            // pushed page.
            homeViewModel.IsClicked = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (App.Instance.NetworkStatusChanged != null)
            {
                // Mirrors the subscription in OnAppearing, so a page that is not visible does not
                // receive status updates.
                App.Instance.NetworkStatusChanged -= UpdateConnectionStatus;
            }
            homeViewModel.IsClicked = false;
        }

        /// <summary>
        /// The sender carries the new status as a boxed Boolean that is written straight into
        /// IsNotConnected: sender true shows the offline banner and false hides it. A non-Boolean
        /// sender would make the cast throw.
        /// </summary>
        private void UpdateConnectionStatus(Object sender, EventArgs e)
        {
            if (homeViewModel != null)
            {
                homeViewModel.IsNotConnected = (Boolean)sender;
            }
        }

        /// <summary>
        /// Builds the whole page top to bottom: the offline banner, the unpaid/overdue tile row, a
        /// divider, the all-invoices row, and then the action cells.
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            // Set Toolbar items (only on Android)
            Device.OnPlatform(
                () => { },
                () => {
                    // Device.OnPlatform runs its first action on iOS, which is empty, and its
                    // second on Android, so only Android gets a Refresh item; when offline it
                    // shows the no-connection dialog instead of refreshing.
                    var refresh = new ToolbarItem(Catalog.GetString("Refresh"), string.Empty, () =>
                    {
                        if (!HasInternet)
                        {
                            GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                        }
                        else
                        {
                            homeViewModel.ExecuteRefreshCommand();
                        }
                    });

                   
                    refresh.Order = ToolbarItemOrder.Secondary;

					// Adds the item only when the toolbar is empty, so building the view again
					// does not add a second Refresh entry.
					if (ToolbarItems.Count == 0)
					{
						ToolbarItems.Add(refresh);
					}
                });

            //Sets the background to Grey
            this.BackgroundColor = Color.Gray;

            //Calculate Sizes
            var screenWidth = App.Instance.DeviceDetails.ScreenWidth();

            var greyColor = BrandingManager.Grey();

            //No Internet Label
            var no_internet_label = new Label()
            {
                Text = Catalog.GetString("noconnection"),
                FontSize = Font.SystemFontOfSize(18).FontSize,
                BackgroundColor = BrandingManager.Green(),
                TextColor = Color.White,
                HeightRequest = 34,
                WidthRequest = 300,
                XAlign = TextAlignment.Center,
                YAlign = TextAlignment.Center,
            };
            // The banner is visible only while IsNotConnected is true; the constructor,
            // OnAppearing and UpdateConnectionStatus keep that value current.
            no_internet_label.SetBinding(Label.IsVisibleProperty, "IsNotConnected");
            layout.Children.Add(no_internet_label);

            string unpaidHeaderValue = string.Empty;

            // OnPlatform picks the iOS, Android or Windows resource key in that order; the same
            // pattern selects every platform-specific text and icon below.
            unpaidHeaderValue = Device.OnPlatform(
                Catalog.GetString("UnpaidHeader_IOS"),
                Catalog.GetString("UnpaidHeader_Andr"),
                Catalog.GetString("UnpaidHeader_Win"));

            
            StackLayout unpaid_Cell = UnpaidCell(unpaidHeaderValue);
            // Add gesture recognizer to the unpaid Cell 
            var unpaid_Cell_GR = new TapGestureRecognizer();
            // The IsClicked check stops a fast double tap from pushing two invoice lists. The flag
            // stays set until the page appears or disappears again.
            unpaid_Cell_GR.Tapped += (s, e) => 
            {
                if (!homeViewModel.IsClicked)
                {
                    homeViewModel.IsClicked = true;
                    Navigation.PushAsync(new SalesInvoiceList(BelviVanEnum.Outstanding, InvoiceTypeEnum.All));
                }
            };
            unpaid_Cell.GestureRecognizers.Add(unpaid_Cell_GR);

            //Create BoxView (Spacer)
            var invoice_count_new_sales_layout_spacer = new BoxView()
            {
                Color = BrandingManager.SpacerGrey(),
                HeightRequest = boxHeight + 10,
                WidthRequest = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            // The vertical divider above separates the unpaid and overdue tiles in the horizontal
            // row built below.
            string overdueHeaderValue = string.Empty;
            overdueHeaderValue = Device.OnPlatform(
                Catalog.GetString("OverdueHeader_IOS"),
                Catalog.GetString("OverdueHeader_Andr"),
                Catalog.GetString("OverdueHeader_Win"));

            StackLayout overduecell = OverDueCell(overdueHeaderValue);
            // Add gesture recognizer to the Overdue Cell 
            var overduecell_GR = new TapGestureRecognizer();
            overduecell_GR.Tapped += (s, e) =>
            {
                if (!homeViewModel.IsClicked)
                {
                    homeViewModel.IsClicked = true;
                    // Same guard as the unpaid tile; only the filter passed to SalesInvoiceList
                    // differs.
                    Navigation.PushAsync(new SalesInvoiceList(BelviVanEnum.Overdue, InvoiceTypeEnum.All));
                }   
            };
            overduecell.GestureRecognizers.Add(overduecell_GR);

            //Create StackLayout to hold all the horozontal elements.
            StackLayout invoice_count_new_sales = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = greyColor,
                Children =
                {
                    unpaid_Cell,
                    invoice_count_new_sales_layout_spacer,
                    overduecell,
                }
            };

            // Add the stacklayout to the layout.
            layout.Children.Add(invoice_count_new_sales);


            //Create BoxView (Spacer). This spacer goes below the clickable Count/ Sales element
            var cell_spacing = new BoxView()
            {
                Color = BrandingManager.SpacerGrey(),
                HeightRequest = 1,
                WidthRequest = screenWidth,
            };
            
            // A 1-unit-high, full-screen-width line separating the tile row from the all-invoices
            // row.
            layout.Children.Add(cell_spacing);

            var All_invoices_Label = new Label()
            {
                Text = Device.OnPlatform(
                    Catalog.GetString("AllInvoicesLabel_IOS"),
                    Catalog.GetString("AllInvoicesLabel_Andr"),
                    Catalog.GetString("AllInvoicesLabel_Win")),
                FontSize = Font.SystemFontOfSize(18).FontSize,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
            };
            
            var all_invoices_disclosure_icon_source = string.Empty;
            all_invoices_disclosure_icon_source = Device.OnPlatform(
                Catalog.GetString("AllInvoiceIcon_IOS"),
                Catalog.GetString("AllInvoiceIcon_Andr"),
                Catalog.GetString("AllInvoiceIcon_Win"));
            
            var all_invoices_disclouser_image = new Image()
            {
                Source = all_invoices_disclosure_icon_source,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            
            // The padding gives 10 units on the left and 20 on the right, and EndAndExpand on the
            // image pushes the disclosure icon to the right edge.
            var all_invoices_layout = new StackLayout()
            {
                BackgroundColor = greyColor,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = screenWidth,
                HeightRequest = 50,
                Children = { All_invoices_Label, all_invoices_disclouser_image },
                Padding = new Thickness(10, 0, 20, 0)
            };

            var all_invoices_stacklayout = all_invoices_layout;
            // Add gesture recognizer to the listpage Cell 
            var alllistpage_GR = new TapGestureRecognizer();
            alllistpage_GR.Tapped += (s, e) =>
            {
                if (!homeViewModel.IsClicked)
                {
                    homeViewModel.IsClicked = true;
                    // Opens the invoice list with no filter on status or type, guarded by the same
                    // IsClicked flag as the tiles.
                    Navigation.PushAsync(new SalesInvoiceList(BelviVanEnum.All, InvoiceTypeEnum.All));
                }
            };
            
            all_invoices_stacklayout.GestureRecognizers.Add(alllistpage_GR);
            layout.Children.Add(all_invoices_stacklayout);
            
            // Calculate the width of the buttons
            var menu_buttons_width = (screenWidth - 40);

            var plusIcon = string.Empty;
            plusIcon = Device.OnPlatform(
                Catalog.GetString("AddIcon_IOS"),
                Catalog.GetString("AddNewInvoiceIcon_Andr"),
                Catalog.GetString("AddNewInvoiceIcon_Win"));

            // The action cells are 40 units narrower than the screen; for example, a 360-wide
            // screen gives cells 320 wide.
            var newSalesCell = new TouchableCell()
            {
                TextValue = Catalog.GetString("NewInvoiceLabel"),
                TextColor = BrandingManager.Green(),
                DisclosureIconSource = plusIcon,
                WidthRequest = menu_buttons_width,
            };

            // Build is called before the handler is attached and before the cell is added to the
            // layout.
            newSalesCell.Build();
            // The tap lock is held across the connectivity check, the settings sync and the
            // navigation. Every early return releases it first, so a failed attempt does not block
            // later taps.
            newSalesCell.TouchOccured += async() =>
            {
			   if(this.AcquireTapLock())
				{
                    
                    if (!HasInternet)
                    {
                        this.GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                        this.ReleaseTapLock();
                        return;
                    }


					// Setup the invoice settings object. As we have NO invoice settings object yet, we need to now bring down our currently logged on users settings.
					InvoiceSettings invoiceSettings = new InvoiceSettings();

					APIObject newObject;
					try
					{
						// Invoice settings are fetched fresh on each tap. Any exception here is
						// reported to the user with the same no-connection dialog as being
						// offline.
						Task<APIObject> task = invoiceSettings.SyncOneObject(false);
						newObject = await task;
					}
					catch (Exception)
					{
						this.GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
						this.ReleaseTapLock();
						return;
					}
					// If newObject is null, invoiceSettings becomes null and the ?. check below
					// yields null, which is not equal to false. In that case the flow continues to
					// the create page with null settings.
					invoiceSettings = (InvoiceSettings)newObject;

                    // Only an explicit false blocks creation; true and null both fall through to
                    // the create page.
                    if (invoiceSettings?.CanCreateInvoices == false)
                    {
                        //Login in, but do not have stats to view signup page...
                        this.ReleaseTapLock();
                        await NavigateToUpgradeNotifyPage();
                        return;
                    }

					// Send them to the SalesInvoice New View
                    await NavigateToInvoiceCreate(invoiceSettings);
                    this.ReleaseTapLock();
				}
            };
            
            var newContactsArrowImage = string.Empty;
            newContactsArrowImage = Device.OnPlatform(
                Catalog.GetString("AddIcon_IOS"),
                Catalog.GetString("AddNewContactIcon_Andr"),
                Catalog.GetString("AddNewContactIcon_Win"));

            var newContactCell = new TouchableCell()
            {
                TextValue = Catalog.GetString("NewContactLabel"),
                TextColor = BrandingManager.Green(),
                DisclosureIconSource = newContactsArrowImage,
                WidthRequest = menu_buttons_width,
            };

            newContactCell.Build();
            // Unlike the other cells, this one does not check IsClicked; NavigateToContactCreate
            // guards itself with the tap lock.
            newContactCell.TouchOccured += () =>
            {
                NavigateToContactCreate();
            };

            var AllContactsArrowImage = string.Empty;
            AllContactsArrowImage = Device.OnPlatform(
                Catalog.GetString("AllContactIcon_IOS"),
                Catalog.GetString("AllContactIcon_Andr"),
                Catalog.GetString("AllContactIcon_Win"));

            var AllContactCell = new TouchableCell()
            {
                TextValue = Catalog.GetString("AllContactsLabel"),
                TextColor = Color.Black,
                DisclosureIconSource = AllContactsArrowImage,
                WidthRequest = menu_buttons_width,
            };

            AllContactCell.Build();
            // Uses the IsClicked guard, which OnAppearing clears when the user returns from the
            // contacts list.
            AllContactCell.TouchOccured += async () =>
            {
                if (!homeViewModel.IsClicked)
                {
                    homeViewModel.IsClicked = true;
                    await Navigation.PushAsync(new ContactsList(0));
                }
            };

            // The 3-unit BoxView at the top acts as a gap between the all-invoices row and the
            // first action cell.
            var sales_option_box = new StackLayout()
            {
                Children = { 
					new BoxView () { HeightRequest = 3},
                    newSalesCell,
                    newContactCell,
					AllContactCell,
                },
                Spacing = 5,
            };

            layout.Children.Add(sales_option_box);
        }

        /// <summary>
        /// Declared async void because the tap handler calls it without awaiting. The create page
        /// is wrapped in a NavigationPage so the modal has its own navigation bar, and its save and
        /// cancel delegates bring control back to this page.
        /// </summary>
        private async void NavigateToContactCreate()
        {
            // isClicked Flag for new contact is removed for the defect (If user selects back button anfter successfully
            // creating a new contasct, the add new contact page is displayed and on clicking Create new contact any no of times,
        	// it is not navigating to Create new contact page.)
			if (this.AcquireTapLock())
			{
                var contactCreatePage = new ContactCreateEdit();
                contactCreatePage.SetContactSaveDelegate(ContactSavedDelegate);
                contactCreatePage.SetContactCancelDelegate(ContactCancelDelegate);
                await Navigation.PushModalAsync(new NavigationPage(contactCreatePage));
                this.ReleaseTapLock();
			}
        }

        /// <summary>
        /// Takes no tap lock itself; the new-invoice handler holds the lock across this call and
        /// releases it after the returned task completes.
        /// </summary>
        private async Task NavigateToInvoiceCreate(InvoiceSettings invoiceSettings)
        {
            var invoiceCreatePage = new SalesInvoiceCreateEdit(invoiceSettings);
            invoiceCreatePage.SetSalesInvoiceSaveDelegate(InvoiceSavedDelegate);
            invoiceCreatePage.SetSalesInvoiceCancel(InvoiceCancelDelegate);
            await Navigation.PushModalAsync(new NavigationPage(invoiceCreatePage));
        }

        /// <summary>
        /// Pushes the upgrade page onto the home page's own stack rather than as a modal; the
        /// caller releases its lock first so this acquisition can succeed.
        /// </summary>
        private async Task NavigateToUpgradeNotifyPage()
        {
			if (this.AcquireTapLock())
			{
				await Navigation.PushAsync(new UpgradeNotifyPage());
				this.ReleaseTapLock();
			}
        }	

        /// <summary>
        /// Called by the contact create page on cancel; it only resets the navigation guard.
        /// </summary>
        private void ContactCancelDelegate()
        {
            homeViewModel.IsClicked = false;
        }

        /// <summary>
        /// Called by the invoice create page on cancel; it only resets the navigation guard.
        /// </summary>
        private void InvoiceCancelDelegate()
        {
            homeViewModel.IsClicked = false;
        }

        /// <summary>
        /// Called with the saved contact. It wraps the contact in a ContactViewModel and pushes its
        /// detail page onto this page's stack, so the user lands on the new contact.
        /// </summary>
        private void ContactSavedDelegate(Contact createdContact)
        {
			var contactViewModel = new ContactViewModel()
			{
				Contact = createdContact 
			};
         
			homeViewModel.IsClicked = false;
			var contactDetailPage = new Contacts.ContactDetail(contactViewModel);
			Navigation.PushAsync(contactDetailPage);
        }

        /// <summary>
        /// Called with the saved invoice. It opens the invoice detail page by Id, so that page
        /// receives only the identifier rather than the object.
        /// </summary>
        private void InvoiceSavedDelegate(SalesInvoice createdSalesInvoice)
        {
            homeViewModel.IsClicked = false;
            var salesInvoiceDetailPage = new SalesInvoiceDetail(createdSalesInvoice.Id);
            Navigation.PushAsync(salesInvoiceDetailPage);
        }

        /// <summary>
        /// Builds a tile from three fixed strings rather than bindings. Its width is half the
        /// screen minus 20, so a 360-wide screen gives 160.
        /// </summary>
        private StackLayout LargeCell(String headerValue, String largeValue, String footerValue)
        {
            var cellWidth = App.Instance.DeviceDetails.ScreenWidth() / 2 - 20;
            
            // Header label
            var HeaderLabel = new Label()
            {
                Text = headerValue,
                TextColor = BrandingManager.Green(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                FontAttributes = FontAttributes.Bold
            };
            
            // Big Label
            var BigLabel = new Label()
            {
                Text = largeValue,
                TextColor = Color.White,
                FontSize = Font.SystemFontOfSize(42).FontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
            };
            
            // Footer label
            var FooterLabel = new Label()
            {
                Text = footerValue,
                TextColor = Color.White,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                HorizontalOptions = LayoutOptions.Center
            };
            
            // Create StackLayout to hold all the horozontal elements.
            StackLayout returnValue = new StackLayout
            {
                Children =
                {
                    HeaderLabel,
                    BigLabel,
                    FooterLabel,
                },
                BackgroundColor = BrandingManager.Grey(),
                HeightRequest = 100,
                WidthRequest = cellWidth,
                Padding = new Thickness(10, 10, 10, 10),
                Spacing = 0
            };
            
            return returnValue;
        } 
        
        /// <summary>
        /// The count and amount labels bind to OverdueInvoiceCount and OverdueInvoiceAmount through
        /// the page's BindingContext, so they update when the view model changes them. The header
        /// text is fixed at build time.
        /// </summary>
        private StackLayout OverDueCell (String headerValue)
        {
           
            // Half the screen minus 20 per tile leaves room for the divider and padding in the
            // shared horizontal row.
            var cellWidth = App.Instance.DeviceDetails.ScreenWidth() / 2 - 20;
            
            // Overdue Header label
            var overdueHeader = new Label()
            {
                Text = headerValue,
                TextColor = BrandingManager.Green(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                FontAttributes = FontAttributes.Bold
            };
            
            // Overdue Big Label
            var overdueCountBl = new Label()
            {
                TextColor = Color.White,
                FontSize = Font.SystemFontOfSize(42).FontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
            };
            
            overdueCountBl.SetBinding(Label.TextProperty, "OverdueInvoiceCount");
            
            // OverDue Footer label
            var overdueAmountLabel = new Label()
            {
                TextColor = Color.White,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                HorizontalOptions = LayoutOptions.Center
            };

            overdueAmountLabel.SetBinding(Label.TextProperty, "OverdueInvoiceAmount");

            // Create StackLayout to hold all the horozontal elements.
            StackLayout returnValue = new StackLayout
            {
                Children =
                {
                    overdueHeader,
                    overdueCountBl,
                    overdueAmountLabel,
                },
                BackgroundColor = BrandingManager.Grey(),
                HeightRequest = 100,
                WidthRequest = cellWidth,
                Padding = new Thickness(10, 10, 10, 10),
                Spacing = 0
            };
            
            return returnValue;
        }

        /// <summary>
        /// Same structure and sizing as OverDueCell, but bound to UnpaidInvoiceCount and
        /// UnpaidInvoiceAmount.
        /// </summary>
        private StackLayout UnpaidCell (String headerValue)
        {
            var cellWidth = App.Instance.DeviceDetails.ScreenWidth() / 2 - 20;
            
            // Unpaid Header label
            var unpaidHeaderLabel = new Label()
            {
                Text = headerValue,
                TextColor = BrandingManager.Green(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                FontAttributes = FontAttributes.Bold
            };
            
            // Unpaid Big Label
            var unpaidCountBl = new Label()
            {
                TextColor = Color.White,
                FontSize = Font.SystemFontOfSize(42).FontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
            };
            
            unpaidCountBl.SetBinding(Label.TextProperty, "UnpaidInvoiceCount");
            
            // Unpaid Footer label
            var unpaidAmountLabel = new Label()
            {
                TextColor = Color.White,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                HorizontalOptions = LayoutOptions.Center
            };
            
            unpaidAmountLabel.SetBinding(Label.TextProperty, "UnpaidInvoiceAmount");
            
            // Create StackLayout to hold all the horozontal elements.
            StackLayout returnValue = new StackLayout
            {
                Children =
                {
                    unpaidHeaderLabel,
                    unpaidCountBl,
                    unpaidAmountLabel,
                },
                BackgroundColor = BrandingManager.Grey(),
                HeightRequest = 100,
                WidthRequest = cellWidth,
                Padding = new Thickness(10, 10, 10, 10),
                Spacing = 0
            };
            
            return returnValue;
        }

        //set the image source as per the platform
        private string GetnavigationIconString()
        {
            // Returns a resource key string chosen per platform; the constructor converts it to a
            // FileImageSource.
            var imageSource = string.Empty;
            imageSource = Device.OnPlatform(
                Catalog.GetString("BelviVanLogoHome_IOS"),
                Catalog.GetString("NavigationTitleIcon_Andr"),
                Catalog.GetString("NavigationTitleIcon_Win"));
            return imageSource;

        }

        //method to add Activity indicator When syncing
        static void AddActivityIndicator (StackLayout layout){
            // The indicator's visibility is bound to IsSyncing on whichever binding context the
            // supplied layout inherits.
            var activityIndicator = new ActivityIndicator
            {
                IsRunning = true,
                Color =Color.Green,
                IsEnabled = true,


            }; activityIndicator.SetBinding(IsVisibleProperty, "IsSyncing");
            layout.Children.Add(activityIndicator);
        }

        /// <summary>
        /// Holds the TapLock that the AcquireTapLock and ReleaseTapLock calls on this page work
        /// with through ITapLock.
        /// </summary>
        public TapLock TapLock { get; set;}
    }
}
