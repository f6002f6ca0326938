using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace C1.WPF.Tile
{
    /// <summary>
    /// An IValueConverter that can multiple a value with a parameter.
    /// </summary>
    public class MultiplyConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Multiple a value with a parameter.
        /// The value must be a double/int/long/float etc. and the parameter must parse as the same type.
        /// </summary>
        /// <param name="value">A double/int/long/float.</param>
        /// <param name="targetType">The type of target;not used by this method.</param>
        /// <param name="parameter">A double/int/long/float.</param>
        /// <param name="culture">The CultureInfo;not used by this method.</param>
        /// <returns>The result is a Object or null.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return multiplyMultiplicand(value, parameter);
        }

        /// <summary>
        /// This method is not used.
        /// </summary>
        /// <param name="value">The object value.</param>
        /// <param name="targetType">The type of target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The CultureInfo.</param>
        /// <returns>DependencyProperty.UnsetValue</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one way; UnsetValue tells the binding that no value is produced.
            return DependencyProperty.UnsetValue;
        }

        #endregion
        static object multiplyMultiplicand(object value, object parameter)
        {
            // A null value stays null rather than being multiplied.
            if (value == null) return null;
            try
            {
                if (value is float)
                {
                    // The parameter is parsed as the value's own type using invariant culture, so
                    // "0.5" works for double but not for int; a failed parse returns the value
                    // unchanged.
                    return (float)value *
                        float.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
                }
                if (value is double)
                {
                    // A NaN double becomes double 0.
                    if (double.IsNaN((double)value))
                        return 0d;
                    return (double)value *
                        double.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
                }
                if (value is short)
                {
                    // short and ushort products are promoted to int, so the boxed result is an
                    // int; for example short 300 times 2 gives int 600.
                    return (short)value *
                        short.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
                }
                if (value is int)
                {
                    return (int)value *
                        int.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
                }
                if (value is long)
                {
                    return (long)value *
                        long.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
                }
                if (value is ushort)
                {
                    return (ushort)value *
                        ushort.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
                }
                if (value is uint)
                {
                    // uint products wrap on overflow in the default unchecked context instead of
                    // failing.
                    return (uint)value *
                        uint.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
                }
                if (value is Decimal)
                {
                    // A decimal overflow throws, and the catch returns the value unchanged.
                    return (decimal)value *
                        decimal.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
                }
                // Types not listed, such as byte, are returned unchanged.
                return value;
            }
            catch { return value; }
        }
    }
}
