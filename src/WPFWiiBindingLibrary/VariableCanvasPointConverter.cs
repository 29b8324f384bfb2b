using System;
using System.Globalization;
using System.Windows.Data;

namespace WPF_Wii_Binding_Library
{
    public class VariableCanvasPointConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts the Values of type System.Double and the Object[] to a new double, which is
        /// the new position of the element
        /// </summary>
        /// <param name="values">An array of the properties, that should be incorporated, first position is the the position(Canvas.Left 
        /// or Canvas.Top), 2nd position is the width or height</param>
        /// <param name="targetType">The System type, in this case will be a System.Double</param>
        /// <param name="parameter">The parameter of the function (unused for this converter)</param>
        /// <param name="culture">The culture used in the convertion (unused for this converter)</param>
        /// <returns>The computed result (the position of the element)</returns>
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            string cVal = values[0].ToString();

            double position;

            // WPF passes DependencyProperty.UnsetValue while a source is not yet resolved; its
            // string form is matched so the element starts at position 0 instead of throwing.
            if (cVal == "{DependencyProperty.UnsetValue}")
            {
                position = 0;
            }
            else
            {
                // A set value must already be a boxed double, or this cast throws.
                position = (double)values[0];
            }
           
            // The size has no unset guard, so it must be a resolved double when the converter
            // runs.
            double oldSize = (double)values[1];

            // The first value is treated as a 0..1 fraction of the size, e.g. 0.25 of a 1023 wide
            // canvas gives 255.75, rounded to 255.8.
            double newSize = position * oldSize;

            newSize = Math.Round(newSize, 1);

            return newSize;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
