/*
 * Shows a four-digit passcode screen. On construction it reads any stored passcode from platform
 * secure storage to choose between an "enter" prompt and a "create" prompt. It then lays out a
 * logo, four progress dots, a prompt label and a 3-by-4 keypad. Every keypad button shares one
 * click handler that edits _pinString and redraws the dots through SetEnteredPasscode; once four
 * digits are present it calls DoNavigation inside a lock. When a passcode exists, the bottom-left
 * key opens a sign-out confirmation; accepting it deletes the account and logs out through
 * ForceLogout.
 */
namespace Sage.BelviVan.VelbeLix.View.Login
{
    using System;
    using System.Net.NetworkInformation;
    using System.Threading.Tasks;
    using DependencyService;
    using Managers;
    using Sage.BelviVan.VelbeLix.Controls;
    using Vernacular;
    using Xamarin;
    using Xamarin.Forms;

    public partial class PasscodePageNew : ContentPage
    {
        /// <summary>
        /// Prompt label created in BuildPinScreen; SetEnteredPasscode overwrites its text on every
        /// delete or digit press.
        /// </summary>
        Label _headerLabel;
        /// <summary>
        /// Chooses the confirmation-pin text over the normal pin text in the messages shown after
        /// each key press.
        /// </summary>
        bool _isConfirmation;
        string _firstString = string.Empty;
        /// <summary>
        /// Digits typed so far, in order. Each digit key adds one character and each delete removes
        /// the last one.
        /// </summary>
        string _pinString = string.Empty;
        /// <summary>
        /// Set by the constructor before BuildPinScreen runs, because the header label copies it
        /// when it is created.
        /// </summary>
        string _currentPrompt = string.Empty;
        int _digitCount;
        int _maxattemptcount = 3;
        /// <summary>
        /// Holds the stored passcode. The flag below becomes true only when secure storage returns
        /// a non-empty string for PinKey.
        /// </summary>
        string _password = string.Empty;
        bool _isPasswordEnabled;
        int _counter;
        /// <summary>
        /// The four progress dots, left to right. They are assigned in GetProgressIndicator and
        /// must exist before SetEnteredPasscode runs.
        /// </summary>
        Image pin1;
        Image pin2;
        Image pin3;
        Image pin4;
        /// <summary>
        /// Number of digits that triggers DoNavigation in the digit branch of the click handler.
        /// </summary>
        int PIN_LENGTH = 4;
        /// <summary>
        /// DELETE and FORGOT are key codes outside 0–9, so the shared click handler can tell the
        /// control keys apart from digits.
        /// </summary>
        int DELETE = 101;
        int FORGOT = 102;
        /// <summary>
        /// Lock object taken around DoNavigation when a full PIN has been typed.
        /// </summary>
        object Locker = new object();
        ISecureStorage _isecureStaorage;
        StackLayout _mainLayout;
        /// <summary>
        /// True while a complete PIN is being handled. Digit keys are ignored while it is set;
        /// delete still works and clears it.
        /// </summary>
        bool _isPinEntered = false;
        /// <summary>
        /// Screen height in layout units. The logo and dot paddings are computed from it.
        /// </summary>
        double _deviceHeight;

        public PasscodePageNew()
        {
            // The secure storage service comes from DependencyService, so each platform supplies
            // its own implementation.
            _isecureStaorage = DependencyService.Get<ISecureStorage>();
            // GetPassword is called twice: once to test for null or empty, and once to keep the
            // value.
            if (!string.IsNullOrEmpty(_isecureStaorage.GetPassword(App.Instance.GlobalSettings.PinKey)))
            {
                _password = _isecureStaorage.GetPassword(App.Instance.GlobalSettings.PinKey);
                _isPasswordEnabled = true;
            }

            if (_isPasswordEnabled)
            {
                _currentPrompt = Catalog.GetString("loginpin_enterPasscode_label");
            }
            else
            {
                _currentPrompt = Catalog.GetString("loginpin_createPasscode_label");
            }

            // BuildPinScreen reads both _currentPrompt and _isPasswordEnabled, so it has to run
            // after they are set.
            BuildPinScreen();
        }

        void BuildPinScreen()
        {
            // Clears any previous content so the page can be rebuilt from scratch.
            Content = null;
            _deviceHeight = App.Instance.DeviceDetails.ScreenHeight();
            _mainLayout = new StackLayout();
            _mainLayout.BackgroundColor = BrandingManager.White();
            _mainLayout.VerticalOptions = LayoutOptions.Fill;
            // The top padding shrinks with smaller screens. For a height of 640 it is 0.2 × (640 −
            // 280) = 72; a height below 280 would give a negative value.
            StackLayout logoLayout = new StackLayout
            {
                Padding = new Thickness(0, 0.2 * (_deviceHeight - 280), 0, 0),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
            };

            var imageName = string.Empty;
            // Device.OnPlatform takes its values in the order iOS, Android, Windows Phone; each
            // value here is a localized resource name.
            imageName = Device.OnPlatform(Catalog.GetString("belvivan_logo_image"), 
                                          Catalog.GetString("NavigationTitleIcon_Andr"),
                                          Catalog.GetString("NavigationTitleIcon_Win"));
            Image logo = new Image
            {
                Source = imageName
            };
            logoLayout.Children.Add(logo);

            _headerLabel = new Label
                { 
                    Text = _currentPrompt, 
                    TextColor = BrandingManager.TextColorGrey(), 
                    FontSize = Font.SystemFontOfSize(18).FontSize, 
                    HorizontalOptions = LayoutOptions.Center
                };

            // Children stack top to bottom: logo, dots, prompt, keypad. The keypad's EndAndExpand
            // pushes it to the bottom of the page.
            _mainLayout.Children.Add(logoLayout);
            _mainLayout.Children.Add(GetProgressIndicator());
            _mainLayout.Children.Add(_headerLabel);
            _mainLayout.Children.Add(CreateNumberLayoutGrid());
			Content = _mainLayout;
		}

        /// <summary>
        /// Builds a green "forgot passcode" label with a tap target.
        /// </summary>
        StackLayout GetForgotPasswordLabel()
        {
            var forgotLabel = new Label
            { 
                Text = Catalog.GetString("Passcode_Forgot_Passcode_Label"), 
                TextColor = BrandingManager.Green(), 
                FontSize = Font.SystemFontOfSize(18).FontSize,
                HorizontalOptions = LayoutOptions.Center
            };
            var forgotStack = new StackLayout
            {
                Padding = new Thickness(0, 20, 0, 0),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                Children = { forgotLabel },
            };

            // The tap recognizer sits on the whole padded stack rather than only the label, so the
            // 20-unit top padding is tappable too. A tap asks secure storage to show its
            // forgot-passcode alert.
            forgotStack.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(() => _isecureStaorage.ShowForgotPasscodeAlert()),
                });

            return forgotStack;
        }
        /// <summary>
        /// Builds the keypad as a 3-column, 4-row grid with no spacing, in the layout of a phone
        /// dial pad.
        /// </summary>
        StackLayout CreateNumberLayoutGrid()
        {
            var mainStackLayout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.EndAndExpand, 
                Spacing = 0, 
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
            };
            var gridKeyBoard = new Grid
            {
                VerticalOptions = LayoutOptions.EndAndExpand, 
                ColumnSpacing = 0, 
                RowSpacing = 0,
            };
            // Grid.Children.Add(view, left, top) takes the column first and then the row, so (0,
            // 0) is the top-left key and (2, 3) is the delete key.
            gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("loginpin_pinOne_image"),1, Catalog.GetString("loginpin_pinOne_image_pressed")), 0, 0);
            gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("loginpin_pinFour_image"),4, Catalog.GetString("loginpin_pinFour_image_pressed")), 0, 1);
            gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("loginpin_pinSeven_image"),7, Catalog.GetString("loginpin_pinSeven_image_pressed")), 0, 2);
            // The bottom-left key shows the forgot-passcode image only when a passcode is already
            // stored.
            if(_isPasswordEnabled == true)
            {
                gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("Forgot_Passcode_Button"),FORGOT, Catalog.GetString("Forgot_Passcode_Button_Tapped")), 0, 3);
            }
            else
            {
                // The blank key still carries the FORGOT code; the click handler then does nothing
                // because _isPasswordEnabled is false.
                gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("loginpin_blank_image"),FORGOT, Catalog.GetString("loginpin_blank_image")), 0, 3);
            }
            gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("loginpin_pinTwo_image"),2, Catalog.GetString("loginpin_pinTwo_image_pressed")), 1, 0);
            gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("loginpin_pinFive_image"),5, Catalog.GetString("loginpin_pinFive_image_pressed")), 1, 1);
            gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("loginpin_pinEight_image"),8, Catalog.GetString("loginpin_pinEight_image_pressed")), 1, 2);
            gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("loginpin_pinZero_image"),0, Catalog.GetString("loginpin_pinZero_image_pressed")), 1, 3);
            gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("loginpin_pinThree_image"),3, Catalog.GetString("loginpin_pinThree_image_pressed")), 2, 0);
            gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("loginpin_pinSix_image"),6, Catalog.GetString("loginpin_pinSix_image_pressed")), 2, 1);
            gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("loginpin_pinNine_image"),9, Catalog.GetString("loginpin_pinNine_image_pressed")), 2, 2);
            gridKeyBoard.Children.Add(NumberLayout(Catalog.GetString("loginpin_delete_image"), DELETE, Catalog.GetString("PinDeleteButtonTapped")), 2 , 3);
            mainStackLayout.Children.Add(gridKeyBoard);

            return mainStackLayout;
        }
        /// <summary>
        /// Alternative keypad built from three vertical columns of selector-named buttons. The
        /// digit placement and control keys match the grid, and the tap images are empty.
        /// </summary>
        StackLayout CreateNumbersLayout() 
        {
            var mainStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = Device.OnPlatform<double>(0, 1, 1),
                Padding = new Thickness(0, Device.OnPlatform<double>(15, 5, 5), 0, 0),
            };

            var row1StackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = Device.OnPlatform<double>(0, 1, 1),
            };

            var row2StackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = Device.OnPlatform<double>(0, 1, 1),
            };

            var row3StackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = Device.OnPlatform<double>(0, 1, 1),
            };

            row1StackLayout.Children.Add(NumberLayout("pin_one_selector", 1, string.Empty));
            row1StackLayout.Children.Add(NumberLayout("pin_four_selector", 4, string.Empty));
            row1StackLayout.Children.Add(NumberLayout("pin_seven_selector", 7, string.Empty));
            row1StackLayout.Children.Add(NumberLayout("pin_blank_selector", FORGOT, string.Empty));
            mainStackLayout.Children.Add(row1StackLayout);

            row2StackLayout.Children.Add(NumberLayout("pin_two_selector", 2, string.Empty));
            row2StackLayout.Children.Add(NumberLayout("pin_five_selector", 5, string.Empty));
            row2StackLayout.Children.Add(NumberLayout("pin_eight_selector", 8, string.Empty));
            row2StackLayout.Children.Add(NumberLayout("pin_zero_selector", 0, string.Empty));
            mainStackLayout.Children.Add(row2StackLayout);

            row3StackLayout.Children.Add(NumberLayout("pin_three_selector", 3, string.Empty));
            row3StackLayout.Children.Add(NumberLayout("pin_six_selector", 6, string.Empty));
            row3StackLayout.Children.Add(NumberLayout("pin_nine_selector", 9, string.Empty));
            row3StackLayout.Children.Add(NumberLayout("pin_delete_selector", DELETE, string.Empty));
            mainStackLayout.Children.Add(row3StackLayout);

            return mainStackLayout;
        }

        /// <summary>
        /// Creates one 84×84 key showing normalImage. Its click handler acts on the shared
        /// _pinString, _isConfirmation and _isPinEntered fields, so every key edits the same entry.
        /// </summary>
        PinButton NumberLayout(string normalImage, int number, string tapImage)
        {
            var num = new PinButton
            {
                HeightRequest = 84,
                WidthRequest = 84
            };
            num.Background = normalImage;
            // The handler is attached only while _digitCount is below 8; otherwise the button is
            // returned with no click behaviour.
            if (_digitCount < 8)
            {
                num.Clicked += async (sender, e) =>
                    {
                        // Delete does nothing on an empty entry. The two branches differ only in
                        // which message they show with the updated dots.
                        if (number == DELETE)
                        {
                            if (_isConfirmation)
                            {
                                if (_pinString.Length > 0)
                                {
                                    // The length is tested before trimming, so any entry of four
                                    // or fewer digits clears _isPinEntered and lets digit keys
                                    // work again.
                                    if (_pinString.Length <= 4)
                                    {
                                        _isPinEntered = false;
                                    }

                                    // Drops the last digit. For example, "123" becomes "12", and
                                    // SetEnteredPasscode then fills two dots.
                                    _pinString = _pinString.Substring(0, _pinString.Length - 1);
                                    SetEnteredPasscode(_pinString.Length, _isecureStaorage.GetConfirmationPinText());
                                }
                            }
                            else if (!_isConfirmation)
                            {
                                if (_pinString.Length > 0)
                                {
                                    if (_pinString.Length <= 4)
                                    {
                                        _isPinEntered = false;
                                    }

                                    _pinString = _pinString.Substring(0, _pinString.Length - 1);
                                    SetEnteredPasscode(_pinString.Length, _isecureStaorage.GetPinText());
                                }
                            }
                            return;
                        }
                        else if (number == FORGOT)
                        {
                            if (_isPasswordEnabled)
                            {
                                ForgotPasswordDialog();
                            }
                            return;
                        }

                        // Ignores digits typed while a full PIN is being handled.
                        if (_isPinEntered)
                        {
                            return;
                        }

                        // Example: entering "123" then pressing 4 makes "1234", fills all four
                        // dots, and after the delay reaches DoNavigation because the length 4 is
                        // not less than PIN_LENGTH.
                        _pinString += number.ToString();
                        SetEnteredPasscode(_pinString.Length, _isConfirmation ? _isecureStaorage.GetConfirmationPinText() : _isecureStaorage.GetPinText());
                        // The 200 ms pause lets the newly filled dot render before navigation
                        // starts.
                        await Task.Delay(200);

                        // Uses >= rather than ==, so a longer string still triggers DoNavigation.
                        if (_pinString.Length >= PIN_LENGTH)
                        {
                            // The lock serializes entry into this block on Locker, with
                            // _isPinEntered marked for its duration.
                            lock (Locker)
                            {
                                try
                                {
                                    _isPinEntered = true;
                                    DoNavigation();
                                    // Runs only if DoNavigation returns normally. If it throws,
                                    // the exception goes to Insights and _isPinEntered stays true,
                                    // so digits are ignored until a delete clears it.
                                    _isPinEntered = false;
                                }
                                catch (Exception ex)
                                {
                                    Insights.Report(ex);
                                }
                            }

                        }
                    };
            }

            return num;
        }
        BoxView NumberWidthSpacer()
        {
            return new BoxView() { WidthRequest = 5 };
        }
        BoxView NumberHeightSpacer()
        {
            return new BoxView() { HeightRequest = 0 };
        }

        /// <summary>
        /// Creates the four empty dots and assigns them to pin1–pin4. The vertical padding above
        /// and below is 0.1 × (height − 280), for example 36 on a 640-high screen.
        /// </summary>
        StackLayout GetProgressIndicator()
        {
            pin1 = DoImage();
            pin2 = DoImage();
            pin3 = DoImage();
            pin4 = DoImage();

            var passwordIndicator = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Children = { pin1, ProgressSpacer(), pin2, ProgressSpacer(), pin3, ProgressSpacer(), pin4 },
                Padding = new Thickness(0, 0.1 * (_deviceHeight - 280), 0, 0.1 * (_deviceHeight - 280)),
            };
            return passwordIndicator;
        }

        /// <summary>
        /// Sets the header text and fills the first numbersEntered dots. A count of 0 clears them
        /// all, and anything above 3 fills all four.
        /// </summary>
        void SetEnteredPasscode(int numbersEntered, string message)
        {
            _headerLabel.Text = message;
            pin1.Source = SetIndicator(numbersEntered, 0);
            pin2.Source = SetIndicator(numbersEntered, 1);
            pin3.Source = SetIndicator(numbersEntered, 2);
            pin4.Source = SetIndicator(numbersEntered, 3);
        }
        /// <summary>
        /// A dot at index toCheck is filled when more than toCheck digits are entered. With 2
        /// entered, indexes 0 and 1 are filled and 2 and 3 stay empty.
        /// </summary>
        string SetIndicator(int enteredNo, int toCheck)
        {
            return enteredNo > toCheck ? LoginpinpinDoneimage() : LoginpinPinDoImage();
        }
        /// <summary>
        /// Returns the platform's resource name for an empty dot; the method below returns the one
        /// for a filled dot.
        /// </summary>
        string LoginpinPinDoImage()
        {
            string x = string.Empty;
            x = Device.OnPlatform(Catalog.GetString("loginpin_pinDo_image_IOS"), 
                Catalog.GetString("loginpin_pinDo_image_Andr"), 
                Catalog.GetString("loginpin_pinDo_image_Win"));
            return x;
        }
        string LoginpinpinDoneimage()
        {
            string x = string.Empty;
            x = Device.OnPlatform(Catalog.GetString("loginpin_pinDone_image_IOS"),
                Catalog.GetString("loginpin_pinDone_image_Andr"),
                Catalog.GetString("loginpin_pinDone_image_Win"));
            return x;
        }

        /// <summary>
        /// Gap between dots: 5 wide on iOS and Windows, 0 on Android, and 14 high only on iOS.
        /// </summary>
        BoxView ProgressSpacer()
        {
            return new BoxView() { WidthRequest = Device.OnPlatform(5,0,5), HeightRequest = Device.OnPlatform<int>(14,0,0) };
        }

        /// <summary>
        /// New dots start empty, sized 25 on iOS, 15 on Android and 14 on Windows.
        /// </summary>
        Image DoImage()
        {
            return new Image
            {
                Source = LoginpinPinDoImage(),
                HeightRequest= Device.OnPlatform(25, 15, 14),
                WidthRequest = Device.OnPlatform(25, 15, 14),
            };
        }

        /// <summary>
        /// Deletes the stored account before showing the locked alert. It is marked async but
        /// contains no await, so it runs to completion synchronously.
        /// </summary>
        async void PasswordLockDialog()
        {
            SageAuthenticatorUtils.DeleteAccount();
            _isecureStaorage.ShowPasscodeLockedAlert();
        }

        /// <summary>
        /// Asks the user to sign out. The accept button is the sign-out title; only an accept
        /// deletes the account and forces logout, and a cancel leaves everything as it was.
        /// </summary>
        async void ForgotPasswordDialog()
        {
            bool answer = await DisplayAlert(Catalog.GetString("Passcode_Forgot_Passcode_Label"), 
                Catalog.GetString("Passcode_Forgot_Passcode_Prompt_Message"), Catalog.GetString("SignOutTitle"),
                Catalog.GetString("Cancel"));
            if(answer)
            {
                SageAuthenticatorUtils.DeleteAccount();
                ForceLogout();
            }
        }

        /// <summary>
        /// Shows the no-connection alert with a single OK button.
        /// </summary>
        async void NoConnectionDialog()
        {
            await DisplayAlert(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"), Catalog.GetString("OKButton"));
        }

        /// <summary>
        /// Pops only the top modal page, if any, before handing control to the app's logout
        /// handler.
        /// </summary>
        async void ForceLogout()
        {
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
            App.Instance.OnLogOut();
        }
    }
}
