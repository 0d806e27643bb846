/*
 * Builds labels with fixed branding styles: the first constructor makes bold green text looked up
 * through Catalog.GetString, optionally as a grey section band, while the second makes centred
 * text that is light grey or bold grey-on-white.
 */
using Sage.BelviVan.VelbeLix.Managers;
using Vernacular;
using Xamarin.Forms;
using Label = Xamarin.Forms.Label;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class LightGreenLabel: Label
    {
        public LightGreenLabel(string label, bool isSection = false, int height = 32, double fontSize = 16)
        {
            // Only section labels get the background, height and start alignment; colour, font and
            // bold apply to every label from this constructor.
            if (isSection)
            {
                BackgroundColor = BrandingManager.LightGrey();
                HeightRequest = height;
                XAlign = TextAlignment.Start;
            }   
            TextColor = BrandingManager.Green();
            // The argument is a catalog key, so the translated string is shown.
            Text = Catalog.GetString(label);
            FontSize = Font.SystemFontOfSize(fontSize).FontSize;
            FontAttributes = FontAttributes.Bold;
        }

        public LightGreenLabel(bool isGrey)
        {
            if (isGrey)
            {
                TextColor = BrandingManager.LightGrey();
            }
            else
            {
                TextColor = Color.FromHex("#777777");
                FontSize = Font.SystemFontOfSize(20).FontSize;
                FontAttributes = FontAttributes.Bold;    
                BackgroundColor = Color.White;
            }

            // Centring applies to both branches.
            XAlign = TextAlignment.Center;
            YAlign = TextAlignment.Center;

        }
    }
}
