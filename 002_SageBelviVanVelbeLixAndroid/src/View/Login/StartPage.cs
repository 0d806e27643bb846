/*
 * Builds a start screen with a platform-specific background image. When an error message is passed
 * in, the page also draws it as a gray centered label and shows it again in an alert once the page
 * appears. The constructor keeps the message in a field so OnAppearing can read it later.
 * AccessCode, PinSet and PinEntered are settable properties that this page never reads.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.Managers;
using Vernacular;
using Sage.BelviVan.VelbeLix.View.Login;


namespace Sage.BelviVan.VelbeLix.View.Login
{
    public class StartPage : ContentPage
    {
        public string AccessCode {
            get;
            set;
        }

        public bool PinSet { get; set; }

        public bool PinEntered { get; set; }
        private string _errorMessage = string.Empty;
        public StartPage(string ErrorMessage)
        {

            _errorMessage = ErrorMessage;
            
            var backgroundImage = new BgImage();
            string _imageString = string.Empty;
                // Device.OnPlatform picks the iOS, Android or Windows resource string from
                // Catalog.
                _imageString = Device.OnPlatform(Catalog.GetString("StartPageBackground_IOS"), Catalog.GetString("StartPageBackground_Andr"), Catalog.GetString("StartPageBackground_Win"));
            backgroundImage.Source = _imageString;
            backgroundImage.Aspect = Aspect.Fill;


            AbsoluteLayout backgroundLayout = new AbsoluteLayout();
            backgroundLayout.Children.Add(backgroundImage);

            if (ErrorMessage != string.Empty) { 
            Label resultLabel = new Label{
                Text = ErrorMessage,
                TextColor = Color.Gray,
                XAlign = TextAlignment.Center,
                YAlign = TextAlignment.Center
            };

            // Subtracting half the 280-wide label centers it, e.g. screen width 360 gives x = 40.
            var x = App.Instance.DeviceDetails.ScreenWidth() / 2 - 140;
            var y = App.Instance.DeviceDetails.ScreenHeight() / 2 +40;
            AbsoluteLayout.SetLayoutBounds(resultLabel, new Rectangle (x,y, 280,80));
            backgroundLayout.Children.Add(resultLabel);
            }
            base.Content = backgroundLayout;
          
 

        }
        async protected override void OnAppearing() 
        {
            base.OnAppearing();
            // The alert repeats the label's message after the page is shown.
            if (_errorMessage != string.Empty) {
                await DisplayAlert("", _errorMessage, "OK");
            }

        }
    }
}
