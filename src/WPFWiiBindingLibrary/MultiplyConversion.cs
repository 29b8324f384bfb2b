/*
 * Multiplies the first two values of a multi-binding, which must be boxed doubles, and returns the
 * product rounded to one decimal, e.g. 2.5 × 4.13 = 10.325 gives 10.3; ConvertBack always throws,
 * so bindings must be one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WPF_Wii_Binding_Library
{
    public class MultiplyConversion : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            double a = (double)values[0];
            double b = (double)values[1];
            double newValue = a * b;
            newValue = Math.Round(newValue, 1);
            return newValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
                throw new NotSupportedException();
        }
    }
}
