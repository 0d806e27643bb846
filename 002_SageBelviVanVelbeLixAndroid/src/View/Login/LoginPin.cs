using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Vernacular;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.View.Login;


namespace Sage.BelviVan.VelbeLix.View.Login
{
    public class LoginPin : ContentPage
    {
        private Label _headerLabel;
        private bool _isConfirmation = false;
        private string _firstString = string.Empty;
        private string _pinString = string.Empty;
        private int _digitCount = 0;
        private string _currentPrompt = string.Empty;
        private string _password = string.Empty;

        private bool _isPasswordEnabled = false;
        private int _maxattemptcount = 3;
        private int _counter = 0;

        Image pin1;
        Image pin2;
        Image pin3;
        Image pin4;

        ISecureStorage _isecureStaorage;

        StackLayout _mainLayout;
        bool _isPinEntered;
        double _deviceHeight;


        int PIN_LENGTH = 4;
        int DELETE = 101;
        int FORGOT = 102;
        int BLANK = 200;
        private object Locker = new object();
        public LoginPin()
        {

            _isecureStaorage = Xamarin.Forms.DependencyService.Get<ISecureStorage>();
            if (!string.IsNullOrEmpty(_isecureStaorage.GetPassword(App.Instance.GlobalSettings.PinKey)))
            {
                _password = _isecureStaorage.GetPassword(App.Instance.GlobalSettings.PinKey);
                _isPasswordEnabled = true;
            }

            if (_isPasswordEnabled)
            {
                _currentPrompt = Catalog.GetString("loginpin_enterPasscode_label");
            }
            else {
                _currentPrompt = Catalog.GetString("loginpin_createPasscode_label");
            }    
            
            BuildPinScreen();
        }


        private void BuildPinScreen()
        {

            Content = null;
            _deviceHeight = App.Instance.DeviceDetails.ScreenHeight();

            _mainLayout = new StackLayout()
            {
                BackgroundColor = BrandingManager.White(),
                VerticalOptions = LayoutOptions.Fill
            };


            StackLayout headerlayout;

            //Header Image
            headerlayout = new StackLayout()
            {
                Padding = new Thickness(0, (.2 * (_deviceHeight - 280)),0, 0),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center
            };

           string imageTitle= Device.OnPlatform(Catalog.GetString("belvivan_logo_image"),Catalog.GetString("NavigationTitleIcon_Andr"),Catalog.GetString("NavigationTitleIcon_Win"));

            var image = new Image();
            image.Source = imageTitle;

            headerlayout.Children.Add(image);


            //LBL
            _headerLabel = new Label()
            {
                Text = _currentPrompt,
                TextColor = BrandingManager.TextColorGrey(),
                FontSize = Font.SystemFontOfSize(18).FontSize,
                HorizontalOptions = LayoutOptions.Center
            };
            _mainLayout.Children.Add(headerlayout);
            _mainLayout.Children.Add(GetProgressIndicator());
            _mainLayout.Children.Add(_headerLabel);
            //Number Layout

            _mainLayout.Children.Add(CreateNumberLayoutGrid());

            Content = _mainLayout;
        }

        #region Number Layout
        private StackLayout CreateNumberLayoutGrid()
        {
            StackLayout _numberLayout = new StackLayout() { VerticalOptions = LayoutOptions.EndAndExpand, Spacing = 0, Orientation = StackOrientation.Vertical, Padding = new Thickness(0, 0, 0, 0) };

            var _grid = new Grid() { VerticalOptions = LayoutOptions.EndAndExpand, ColumnSpacing = 0, RowSpacing = 0 };
            _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_one_selector_Andr"), 1, string.Empty), 0, 0);
            _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_four_selector_Andr"), 4, string.Empty), 0, 1);
            _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_seven_selector_Andr"), 7, string.Empty), 0, 2);
            if (_isPasswordEnabled)
            {
                _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_forgot_selector_Andr"), FORGOT, string.Empty), 0, 3);
            }
            else {
                _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_blank_selector_Andr"), BLANK, string.Empty), 0, 3);
            }
            _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_two_selector_Andr"), 2, string.Empty), 1, 0);
            _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_five_selector_Andr"), 5, string.Empty), 1, 1);
            _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_eight_selector_Andr"), 8, string.Empty), 1, 2);
            _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_zero_selector_Andr"), 0, string.Empty), 1, 3);

            _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_three_selector_Andr"), 3, string.Empty), 2, 0);
            _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_six_selector_Andr"), 6, string.Empty), 2, 1);
            _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_nine_selector_Andr"), 9, string.Empty), 2, 2);
            _grid.Children.Add(NumberLayout(Catalog.GetString("passcode_pin_delete_selector_Andr"), DELETE, string.Empty), 2, 3);


            _numberLayout.Children.Add(_grid);

            return _numberLayout;

        }

        private PinButton NumberLayout(string normalImage, int number, string tapImage)
        {

            var _numberButton = new PinButton
            {
                HeightRequest = 70,
                WidthRequest = 106,
                normalImage = normalImage,
                onTapImage = tapImage,
                Background = normalImage
            };

            if (_digitCount < 8)
            {

                _numberButton.Clicked += async (sender, e) =>
                {

                    if (number == BLANK)
                    {
                        return;
                    }

                    if (number == FORGOT)
                    {

                        ForgotPasswordDialog();
                        return;
                    }

                    if (_password.Length > 0)
                    {
                        // In the case of needing to check an existing password.
                        if (!_isPasswordEnabled)
                        {

                            if (number == DELETE)
                            {
                                if (_digitCount > 0)
                                {
                                    _digitCount--;
                                    _pinString = _pinString.Remove(_pinString.Length - 1);

                                }
                            }
                            else {
                                if (_digitCount < PIN_LENGTH)
                                {
                                    _digitCount++;
                                    _pinString = _pinString + number;
                                }
                                if (_digitCount == PIN_LENGTH)
                                {
                                    if (_pinString.Equals(_password))
                                    {

                                        App.Instance.CheckDetails();

                                        App.Instance.isForceUpdate = true;
#if OTHER_APP_VERSION // App.CheckForConnection and App.NavigateToHomepage exist nowhere in the tree; HasInternet and OnPasscodeSuccess in App.cs are built in their place
                                        var canConnect = App.Instance.CheckForConnection();
                                        if (canConnect)
                                        {
                                            var isUpdated = await App.Instance.VersionCheck();
                                            if (!isUpdated)
                                            {
                                                App.Instance.NavigateToHomepage();
                                            }

                                        }
                                        else {
                                            App.Instance.NavigateToHomepage();

                                        }
#else
                                        var canConnect = App.Instance.HasInternet;
                                        if (canConnect)
                                        {
                                            var isUpdated = await App.Instance.VersionCheck();
                                            if (!isUpdated)
                                            {
                                                App.Instance.OnPasscodeSuccess(true);
                                            }

                                        }
                                        else {
                                            App.Instance.OnPasscodeSuccess(true);

                                        }
#endif

                                    }
                                    else {
                                        if (_counter == _maxattemptcount)
                                        {
                                            PasswordLockDialog();
                                            return;
                                        }
                                        _digitCount = 0;
                                        _pinString = string.Empty;
                                        SetEnteredPasscode(_digitCount, _currentPrompt);
                                        _headerLabel.Text = "Passcode incorrect (". ToString() + (_maxattemptcount - _counter) + " attempts remaining)";
                                        _counter = _counter + 1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (number == DELETE)
                            {
                                if (_digitCount > 0)
                                {
                                    _digitCount--;
                                    _pinString = _pinString.Remove(_pinString.Length - 1);
                                }
                            }
                            else {
                                if (_digitCount < PIN_LENGTH)
                                {
                                    _digitCount++;
                                    _pinString = _pinString + number;
                                }
                                if (_digitCount == PIN_LENGTH)
                                {
                                    if (_isecureStaorage.ComparePasscodeforKey(App.Instance.GlobalSettings.PinKey, _pinString))
                                    {

                                        App.Instance.CheckDetails();

                                        App.Instance.isForceUpdate = true;
#if OTHER_APP_VERSION // App.CheckForConnection and App.NavigateToHomepage exist nowhere in the tree; HasInternet and OnPasscodeSuccess in App.cs are built in their place
                                        var canConnect = App.Instance.CheckForConnection();
                                        if (canConnect)
                                        {
                                            var isUpdated = await App.Instance.VersionCheck();
                                            if (!isUpdated)
                                            {
                                                App.Instance.NavigateToHomepage();
                                            }

                                        }
                                        else {
                                            App.Instance.NavigateToHomepage();

                                        }
#else
                                        var canConnect = App.Instance.HasInternet;
                                        if (canConnect)
                                        {
                                            var isUpdated = await App.Instance.VersionCheck();
                                            if (!isUpdated)
                                            {
                                                App.Instance.OnPasscodeSuccess(false);
                                            }

                                        }
                                        else {
                                            App.Instance.OnPasscodeSuccess(false);

                                        }
#endif
                                    }
                                    else {
                                        if (_counter == _maxattemptcount)
                                        {
                                            PasswordLockDialog();
                                            return;
                                        }
                                        else {
                                            _digitCount = 0;
                                            _pinString = string.Empty;
                                            SetEnteredPasscode(_digitCount, _currentPrompt);
                                            _headerLabel.Text = "Passcode incorrect (". ToString() + (_maxattemptcount - _counter) + " attempts remaining)";
                                        }
                                        _counter = _counter + 1;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //In this case we are entering our first password
                        if (!_isConfirmation)
                        {
                            if (number == DELETE)
                            {
                                if (_digitCount > 0)
                                {
                                    _digitCount--;
                                    _pinString = _pinString.Remove(_pinString.Length - 1);
                                }
                            }
                            else {
                                if (_digitCount < PIN_LENGTH)
                                {
                                    _digitCount++;
                                    _pinString = _pinString + number;
                                }
                                if (_digitCount == PIN_LENGTH)
                                {
                                    _isConfirmation = true;
                                    _firstString = _pinString;
                                    _digitCount = 0;
                                    _pinString = string.Empty;
                                    SetEnteredPasscode(_digitCount, Catalog.GetString("loginpin_confirmPasscode_label"));
                                    _currentPrompt = Catalog.GetString("loginpin_confirmPasscode_label");
                                    _headerLabel.Text = _currentPrompt;
                                }
                            }
                        }
                        else {
                            if (number == DELETE)
                            {
                                if (_digitCount > 0)
                                {
                                    _digitCount--;
                                    _pinString = _pinString.Remove(_pinString.Length - 1);
                                }
                            }
                            else {
                                if (_digitCount < PIN_LENGTH)
                                {
                                    _digitCount++;
                                    _pinString = _pinString + number;
                                }
                                if (_digitCount == PIN_LENGTH)
                                {
                                    if (_firstString.Equals(_pinString))
                                    {
                                        //Save Pin
#if OTHER_APP_VERSION // ISecureStorage (Support/DependencyService/ISecureStorage.cs) declares neither DeletePassword nor SetPassword; its SavePassword is built in their place
                                        _isecureStaorage.DeletePassword(App.Instance.GlobalSettings.PinKey);
                                        _isecureStaorage.SetPassword(App.Instance.GlobalSettings.PinKey, _pinString);
#else
                                        _isecureStaorage.SavePassword(App.Instance.GlobalSettings.PinKey, string.Empty);
                                        _isecureStaorage.SavePassword(App.Instance.GlobalSettings.PinKey, _pinString);
#endif
                                        _password = _pinString;
                                        _isConfirmation = false;
                                        _digitCount = 0;
                                        _pinString = string.Empty;
                                        SetEnteredPasscode(_digitCount, _currentPrompt);


                                    }
                                    else {
                                        _isConfirmation = false;
                                        _digitCount = 0;
                                        _pinString = string.Empty;
                                        SetEnteredPasscode(_digitCount, _currentPrompt);
                                    }

                                }
                            }
                        }
                    }
                };

            }

            return _numberButton;
        }

        private BoxView NumberWidthSpacer()
        {

            var _spacer = new BoxView()
            {
                WidthRequest = 5
            };
            return _spacer;
        }

        private BoxView NumberHeightSpacer()
        {

            var _spacer = new BoxView()
            {
                HeightRequest = 0
            };
            return _spacer;
        }

        #endregion

        #region passcodeDo layout

        private StackLayout GetProgressIndicator()
        {
            StackLayout _passcodeDo;
           
            pin1 = DoImage(); 
            pin2= DoImage();
            pin3= DoImage();
            pin4= DoImage();

          
            _passcodeDo = new StackLayout();
            _passcodeDo.Orientation = StackOrientation.Horizontal;
            _passcodeDo.HorizontalOptions = LayoutOptions.Center;
            _passcodeDo.Children.Add(pin1);
            _passcodeDo.Children.Add(ProgressSpacer());
            _passcodeDo.Children.Add(pin2);
            _passcodeDo.Children.Add(ProgressSpacer());
            _passcodeDo.Children.Add(pin3);
            _passcodeDo.Children.Add(ProgressSpacer());
            _passcodeDo.Children.Add(pin4);

            _passcodeDo.Padding = new Thickness(0, (.1 * (_deviceHeight - 280)), 0, (.1 * (_deviceHeight - 280)));

            return _passcodeDo;
        }
        #endregion

        private void SetEnteredPasscode(int numbersEntered, string message)
        {
            _headerLabel.Text = message;

            pin1.Source = SetIndicator(numbersEntered, 0);
            pin2.Source = SetIndicator(numbersEntered, 1);
            pin3.Source = SetIndicator(numbersEntered, 2);
            pin4.Source = SetIndicator(numbersEntered, 3);
        }

        private string SetIndicator(int enteredNo, int toCheck)
        {

            return enteredNo > toCheck ? LoginpinpinDoneimage() : LoginpinPinDoImage();

        }


        private string LoginpinPinDoImage()
        {
            return Device.OnPlatform(Catalog.GetString("loginpin_pinDo_image_IOS"), Catalog.GetString("loginpin_pinDo_image_Andr"), Catalog.GetString("loginpin_pinDo_image_Win"));
        }
        private string LoginpinpinDoneimage()
        {
            return Device.OnPlatform(Catalog.GetString("loginpin_pinDone_image_IOS"), Catalog.GetString("loginpin_pinDone_image_Andr"), Catalog.GetString("loginpin_pinDone_image_Win"));
        }

        private BoxView ProgressSpacer()
        {
            var _spacer = new BoxView()
            {
                WidthRequest = Device.OnPlatform(5, 0, 5),
                HeightRequest = Device.OnPlatform(14, 0, 0)
            };

            return _spacer;
        }


        private Image DoImage()
        {
            var _spacer = new Image()
            {
                Source = LoginpinPinDoImage(),
                HeightRequest =Device.OnPlatform(25,25,14),
                WidthRequest = Device.OnPlatform(25, 25, 14)
            };

            return _spacer;
        }

        async void PasswordLockDialog()
        {

            SageAuthenticatorUtils.DeleteAccount();
            _isecureStaorage.ShowPasscodeLockedAlert();
        }

        async void ForgotPasswordDialog()
        {

            try
            {
                Task<bool> taskDisplayAlert = ((ContentPage)this).DisplayAlert(Catalog.GetString("Passcode_Forgot_Passcode_Label"), Catalog.GetString("Passcode_Forgot_Passcode_Prompt_Message"), Catalog.GetString("SignOutTitle"), Catalog.GetString("Cancel"));
                bool accepted = await taskDisplayAlert;

                if (accepted)
                {
                    SageAuthenticatorUtils.DeleteAccount();


                    ForceLogout();
                }
            }
            catch (Exception e)
            {

            }
        }

        async void NoConnectionDialog()
        {

            try
            {
                Task taskDisplayAlert = ((ContentPage)this).DisplayAlert(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"), Catalog.GetString("OKButton"));
                await taskDisplayAlert;
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Force this user to logout
        /// </summary>
        async void ForceLogout()
        {

            if (this.Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();

            }

            // Need to remove the default account;
            App.Instance.OnLogOut();
        }

    }
}
