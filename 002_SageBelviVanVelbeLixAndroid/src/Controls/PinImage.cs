/*
 * An Image with a bindable Selected flag that is false until set.
 */
using Xamarin.Forms;
using System.Linq.Expressions;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class PinImage : Image
    {
        public PinImage()
        {
        }
        
        public static readonly BindableProperty ImageProperty = BindableProperty.Create<PinImage, bool> (p => p.Selected, false);

        /// <summary>
        /// This is the same object as ImageProperty, so bindings through either field reach one
        /// stored value.
        /// </summary>
        public static readonly BindableProperty SelectedProperty = ImageProperty;
        
        public bool Selected {
            get {return (bool)GetValue(ImageProperty);}
            set {SetValue(ImageProperty, value);}
        }           
    }
}
