using System;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Settings
{
    /// <summary>
    /// User Create Edit Page
    /// </summary>
    public class UserInfoCreateEdit : CreateEditPage, ITapLock
    {
        private readonly double _width;
        private readonly SettingsViewModel _viewModel;
        private bool _firstNameValid;
        private bool _lastNameValid;
        private readonly IDeviceDetails _deviceDetails;

        public UserInfoCreateEdit()
        {
            Title = Catalog.GetString("Settings_UserInfo_label");

            _width = App.Instance.DeviceDetails.ScreenWidth();
            
            _deviceDetails = DependencyService.Get<IDeviceDetails>();

            _viewModel = new SettingsViewModel();
            BindingContext = _viewModel;
            _viewModel.GetUserInfo();

            _apiObject = _viewModel.UserInfo;

            InitalizeView();

            SyncData();
        }

        public TapLock TapLock { get; set; }

        protected override void BuildView(StackLayout layout)
        {
            layout.BackgroundColor = BrandingManager.LightGrey();
            AddToolBarItems();
            AddNameSection(layout);
        }

        private async void SyncData()
        {
#if OTHER_APP_VERSION // User.SyncData exists nowhere in the tree; Sync in BDL/Model/APIObject.cs is built in its place
            await _viewModel.UserInfo.SyncData();
#else
            await _viewModel.UserInfo.Sync();
#endif
        }

        private void AddToolBarItems()
        {
            var toolBarSaveTextValue = string.Empty;

            toolBarSaveTextValue = Device.OnPlatform(
                Catalog.GetString("SaveLabel_IOS"),
                Catalog.GetString("SaveLabel_Andr"),
                Catalog.GetString("SaveLabel_Win"));

            ToolbarItems.Add(new ToolbarItem(toolBarSaveTextValue, null, async () =>
            {
                if (this.AcquireTapLock())
                {
                    try {
                        await OnSaveClick();
                    }
                    finally {
                        this.ReleaseTapLock();
                    }
                    }
            }, ToolbarItemOrder.Primary, _toolBarSavePriority));

            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("Cancel"), null, () =>
            {
                _deviceDetails.HideKeyboard();
                Navigation.PopModalAsync();
            }, ToolbarItemOrder.Primary, _toolBarCancelPriority));
        }

        /// <summary>
        /// Create the Name section with First and Last Name entry and a greyLine
        /// </summary>
        /// <param name="layout"> Layout to be added to</param>
        private void AddNameSection(StackLayout layout)
        {
            // add the textbox to a stacklayout
            var firstNameEntry = new AutoCapsEntry
            {
                Placeholder = Catalog.GetString("Contact_CreateContactEdit_FirstName_Placeholder"),
                HeightRequest = 35,
                WidthRequest = 0.8 * _width
            };
            
            firstNameEntry.SetBinding(Entry.TextProperty, "UserInfo.FirstName", BindingMode.TwoWay);
            // add the satcklayout to our main layout
            layout.Children.Add(GetDefaultStackLayout(firstNameEntry));
            firstNameEntry.TextChanged += (sender, args) =>
            {
                _firstNameValid = !string.IsNullOrEmpty(((Entry)sender).Text);
                IsFormValid();
            };
            
            // add the textbox to a stacklayout
            var lastNameEntry = new AutoCapsEntry
            {
                Placeholder = Catalog.GetString("Contact_CreateContactEdit_LastName_Placeholder"),
                HeightRequest = 35,
            };

            lastNameEntry.SetBinding(Entry.TextProperty, "UserInfo.LastName", BindingMode.TwoWay);
            // add the satcklayout to our main layout
            layout.Children.Add(GetDefaultStackLayout(lastNameEntry));
            lastNameEntry.TextChanged += (sender, args) =>
            {
                _lastNameValid = !string.IsNullOrEmpty(((Entry)sender).Text);
                IsFormValid();
            };

            var emailTitleLabel = new Label
            {
                Text = Catalog.GetString("Email"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize =  Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.TailTruncation,
                WidthRequest = Device.OnPlatform(65,65,0),
            };

            var emailDataLabel = new Label
            {
                HeightRequest = 35,
                IsEnabled = false,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            emailDataLabel.SetBinding(Label.TextProperty, "UserInfo.Email", BindingMode.Default);

            var emailStackLayout = new StackLayout()
            {
                BackgroundColor = BrandingManager.LightGrey(),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    emailTitleLabel,
                    emailDataLabel
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 20), Device.OnPlatform(10, 10, 10), Device.OnPlatform(10, 20, 20), 0)
            };

            layout.Children.Add(emailStackLayout);
            layout.Children.Add(SingleSeperator());
          
        }

        /// <summary>
        /// Takes in a view
        /// </summary>
        /// <param name="item">The view.</param>
        /// <returns></returns>
        private StackLayout GetDefaultStackLayout(Xamarin.Forms.View item)
        {
            var itemLayout = new StackLayout
            {
                Children = { item },
                Padding = new Thickness(0, Device.OnPlatform(0, 10, 0), 5, Device.OnPlatform(0, 3, 0))
            };
            var stackLayout = new StackLayout
            {
                Children =
                {
                    itemLayout,
                    GreyLine(),
                },
                Padding = new Thickness(10, 0, Device.OnPlatform(0, 10, 0), 0),
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                BackgroundColor = BrandingManager.White()
            };

            return stackLayout;
        }

        /// <summary>
        /// Creates the grey line.
        /// </summary>
        /// <returns></returns>
        private StackLayout GreyLine()
        {
            // Create the grey line
            var lineStacklayout = new StackLayout
            {
                Children =
                {
                    new BoxView
                    {
                        Color = BrandingManager.VeryLightGrey(),
                        HeightRequest = 1,
                    }
                },
                Padding = new Thickness(Device.OnPlatform(0, 10, 0), Device.OnPlatform(0, 5, 0), Device.OnPlatform(0, 10, 0), 0)
            };
            return lineStacklayout;
        }

        private void IsFormValid()
        {
        }

        /// <summary>
        /// called when the create user are clicked.
        /// </summary>
        /// <returns></returns>
        private async Task OnSaveClick()
        {
            if (!HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                return;
            }

            _viewModel.UserInfo.IsDirty = true;
            DependencyService.Get<IDeviceDetails>().showDialog();

            // Lotsa validation
            if (_firstNameValid && _lastNameValid)
                await SaveUserInfo();
            else
                HideDialog();
            }

        /// <summary>
        /// Takes the information the user has inputted on the Create/edit page
        /// and create a user.  (On Button initalised click event)
        /// </summary>
        /// <returns></returns>
        private async Task SaveUserInfo()
        {
            var response = await _viewModel.UserInfo.Save();

            if (response != null)
            {
                DependencyService.Get<IDeviceDetails>().HideDialog();
                await Navigation.PopModalAsync();
            }
            else
            {
                DependencyService.Get<IDeviceDetails>().HideDialog();

                await DisplayAlert(Catalog.GetString("Settings_UserInfo_label"), Catalog.GetString("UserInfo_CreateFailure_Msg"), Catalog.GetString("OKButton"));
            }
        }

        /// <summary>
        /// Hides the system dialog.
        /// </summary>
        private void HideDialog()
        {
            DependencyService.Get<IDeviceDetails>().HideDialog();
            GenericDialog(string.Empty, Catalog.GetString("Required_Multiple_Field_Error_Title"));
        }
    }
}
