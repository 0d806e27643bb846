/*
 * A Button with a bindable Pressed flag that starts false. It is stored through PressedProperty,
 * so bindings and styles can read and set it.
 */
using Xamarin.Forms;
using System.Linq.Expressions;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class ProductServiceTabButton : Button
    {
        public ProductServiceTabButton()
        {
        }

        public static readonly BindableProperty PressedProperty = BindableProperty.Create<ProductServiceTabButton, bool> (p => p.Pressed, false);

        public bool Pressed {
            get {return (bool)GetValue(PressedProperty);}
            set {SetValue(PressedProperty, value);}
        }   
    }
}
