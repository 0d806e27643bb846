/*
 * Thirteen of the fifteen methods parse a hex string on each call; White and Black return the
 * Xamarin.Forms named colours directly.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Managers
{
    /// <summary>
    /// The app's brand colours.
    /// </summary>
    public static class BrandingManager
    {
        public static Color Green()
        {
            // FromHex reads the six digits as red, green and blue pairs at full opacity: 41, A9
            // and 40 give 65, 169 and 64 out of 255.
            return Color.FromHex("#41A940");
        }

        public static Color HeadingGreen()
        {
            return Color.FromHex("#2F7D32");
        }

        public static Color Red()
        {
            return Color.FromHex("#D0021B");
        }

        public static Color White()
        {
            return Color.White;
        }

        public static Color Black()
        {
            return Color.Black;
        }

        public static Color Grey()
        {
            return Color.FromHex("#8C8C8C");
        }

        /// <summary>
        /// Fill of the contact screen's Seperator box.
        /// </summary>
        public static Color LightGrey()
        {
            return Color.FromHex("#D9D9D9");
        }

        /// <summary>
        /// Colour of the one-unit dividers GreyLine builds.
        /// </summary>
        public static Color VeryLightGrey()
        {
            return Color.FromHex("#F2F2F2");
        }

        public static Color TextDarkGrey()
        {
            // Text colour of the contact screen's switch labels.
            return Color.FromHex("#333333");
        }

        public static Color TextColorGrey()
        {
            return Color.FromHex("#666666");
        }

        public static Color LabelGray()
        {
            return Color.FromHex("#999999");
        }

        public static Color PlaceHolderGrey()
        {
            return Color.FromHex("#B3B3B3");
        }

        public static Color SpacerGrey()
        {
            return Color.FromHex("#E6E6E6");
        }

        /// <summary>
        /// Background of the contact screen's section headers.
        /// </summary>
        public static Color SectionBackGround()
        {
            return Color.FromHex("#EFEFF4");
        }

        public static Color Display()
        {
            return Color.FromHex("#0B2D4B");
        }
    }
}
