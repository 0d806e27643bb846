/*
 * Shows a page asking the user to update the app. It stacks an image, two localized text labels, a
 * tappable email line and a Back button. The localized strings and the support email address are
 * read in field initializers, so they are ready before the constructor builds the layout. Tapping
 * the email label asks the device service to compose a message, and Back logs the user out.
 */
using System;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Support.Config;
using Vernacular;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Managers;

namespace Sage.BelviVan.VelbeLix.View.Login
{
    public class UpdateAppNotifyPage : ContentPage
    {
        const int TOP_OFFSET = 0;
        Button _backBtn;
        private readonly string localizedTextUpdateAppNotification1 = Catalog.GetString("UpdateAppNotifyText1");
        private readonly string localizedTextUpdateAppEmailNotification = Catalog.GetString("UpdateAppNotifyEmailText");
        /// <summary>
        /// The address comes from the country configuration, not from the localized catalog like
        /// the other texts.
        /// </summary>
        private readonly string localizedEmailAddressUpdateApp = CountryAPIConfig.GetCountryConfig().SageAppEmailAddress;
        private readonly string localizedEmailSubjectUpdateApp = Catalog.GetString("UpdateAppNotifyEmailSubject");
        private readonly string localizedTextUpdateAppNotification2 = Catalog.GetString("UpdateAppNotifyText2");
        private readonly string localizedImageUpdateAppNotification = Catalog.GetString("UpdateAppNotifyImage");
        private readonly string localizedTextBack = Catalog.GetString("Back");

        public UpdateAppNotifyPage()
        {
            this.InitViewElements ();
        }

        void InitViewElements()
        {
            // The button must exist before InitContents runs, because InitContents places _backBtn
            // directly in the stack's children. Reversing these calls would add a null child.
            this.InitBackBtn ();
            this.InitContents ();
        }

        void InitContents()
        {
            var content = new StackLayout
            {
                Children =
                {
                    GetImage(localizedImageUpdateAppNotification),
                    GetLabel(localizedTextUpdateAppNotification1),
                    GetEmailLabel(localizedTextUpdateAppEmailNotification, localizedEmailAddressUpdateApp, localizedEmailSubjectUpdateApp),
                    GetLabel(localizedTextUpdateAppNotification2),
                    _backBtn
                },
                Padding = new Thickness (15, 10, 15, TOP_OFFSET),
                BackgroundColor = BrandingManager.LightGrey()
            };
            Content = content;
        }
        void InitBackBtn()
        {
            _backBtn = GetButton (localizedTextBack);
            _backBtn.BackgroundColor = BrandingManager.Green ();
            // Removing the handler before adding it keeps Back from firing twice if this method is
            // ever run again on the same button.
            _backBtn.Clicked -= this.BackEventHandler;
            _backBtn.Clicked += this.BackEventHandler;
        }

        /// <summary>
        /// Device.OnPlatform takes the iOS, Android and Windows Phone values in that order. All
        /// three are equal here, so the size is the same everywhere.
        /// </summary>
        static Image GetImage(string imgPath)
        {
            var image = new Image
            {
                Source = imgPath,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = Device.OnPlatform (420, 420, 420),
                HeightRequest = Device.OnPlatform (200, 200, 200)
            };
            return image;
        }
        /// <summary>
        /// The text is 10 points on iOS and 12 points elsewhere, and GetEmailLabel uses the same
        /// sizing.
        /// </summary>
        static Label GetLabel(string text)
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Text = text,
                FontSize = Font.SystemFontOfSize(Device.OnPlatform(10, 12, 12)).FontSize
            };
        }

        /// <summary>
        /// Its size and style match GetLabel. The label is made tappable through a gesture
        /// recognizer, because a Label has no click event of its own.
        /// </summary>
        static Label GetEmailLabel(string text, string emailAddr, string emailSubject)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Text = text,
                FontSize = Font.SystemFontOfSize(Device.OnPlatform(10, 12, 12)).FontSize
            };

            var tapGestureRecognizer = new TapGestureRecognizer();
            // The address and subject are captured by the lambda. The device service is looked up
            // at tap time, not when the label is built.
            tapGestureRecognizer.Tapped += (s, e) => {
                IDeviceDetails deviceDetails = App.Instance.DeviceDetails;
                deviceDetails.SendEmail(emailAddr, emailSubject);
            };
            label.GestureRecognizers.Add(tapGestureRecognizer);
            return label;
        }

        static Button GetButton(string text)
        {
            var button = new Button
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 400,
                TextColor = Color.White,
                Text = text,
                TranslationY = 10,
            };
            return button;
        }

        /// <summary>
        /// Back does not go to a previous page. It logs the user out through the app instance.
        /// </summary>
        void BackEventHandler(object sender, EventArgs e)
        {
            App.Instance.OnLogOut();
        }

        public void EmailEventHandler()
        {
        }
    }
}
