using System;
using System.Globalization;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Support.Helper
{
    /// <summary>
    /// Binds a bool property to its opposite, e.g. a view shown while a switch is off.
    /// </summary>
    public class InvertBoolenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a bool, null included, counts as false and so converts to true.
            return !(value is bool && (bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack also inverts, so a two-way binding maps back to the original value.
            return !(value is bool && (bool)value);
        }
    }
}
