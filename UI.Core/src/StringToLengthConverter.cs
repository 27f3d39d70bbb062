/*
 * Turns a bound value into its character count for display, one way only; null and DBNull count as
 * zero characters.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace QUABEVIK
{
    /// <summary>
    /// Shows how many characters a text has (an empty value has none).
    /// </summary>
    public class StringToLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int length = value == null || value == DBNull.Value ? 0 : value.ToString().Length;
            // An object target gets the int itself; any other target gets the count converted,
            // e.g. 5 becomes the text "5" for a string target.
            return System.Convert.ChangeType(length, targetType == typeof(object) ? typeof(int) : targetType, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
