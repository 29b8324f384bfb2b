/*
 * Returns the negated double of a bound value by parsing its string form with the current culture,
 * not the culture argument, so 12.5 or "12.5" gives -12.5; ConvertBack always throws, so bindings
 * must be one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WPF_Wii_Binding_Library
{
    public class NegateDoubleConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            double cord = double.Parse(value.ToString());
            cord = -cord;
            return cord;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new System.NotSupportedException();
        }
    }
}
