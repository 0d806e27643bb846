/*
 * Button with a bindable Background string and two image-name strings.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class PinButton : Button
    {
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create<PinButton, string> (p => p.Background, string.Empty);

        public string Background {
            get {return (string)GetValue(BackgroundProperty);}
            set {SetValue(BackgroundProperty, value);}
        }

        /// <summary>
        /// Plain auto-properties, not bindable properties, so data bindings cannot target them.
        /// </summary>
        public string normalImage { get; set; }

        public string onTapImage { get; set; }
    }
}
