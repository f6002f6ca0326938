/*
 * Three one-way WPF converters pick a `Style` or a `Visibility` from bound values. Each reads its
 * resources from `Application.Current.Resources` under keys returned by
 * `ResourceStringTable.LookupString`. Every `Convert` body sits in a try block whose empty catch
 * falls through to a fixed default result, so bad or unset binding values never reach the UI as
 * exceptions. `ConvertBack` is not supported.
 */
using C1.Tools.LanvaVel.Containers;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace C1.Tools.LanvaVel.Operations
{
    public class C1LiveLaunchUpdateStyleConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Matching the looked-up sentinel resource value throws on purpose, so the catch
                // returns the default style; otherwise two differing version strings, for example
                // "2.1" and "2.0", select the alternate style.
                string latestVersion = values[0].ToString();
                if (latestVersion == Application.Current.Resources[ResourceStringTable.LookupString(26176)].ToString())
                    throw new Exception();

                string consumerVersion = values[1].ToString();

                if (latestVersion != consumerVersion)
                {
                    return Application.Current.Resources[ResourceStringTable.LookupString(26223)] as Style;
                }
            }
            catch { }
            return Application.Current.Resources[ResourceStringTable.LookupString(26328)] as Style;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class SerialKeyActivateButtonStyleConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // These casts throw when a binding has not produced a `Visibility` yet, and the
                // catch then returns the default style.
                Visibility valusSerialKeyGrid = (Visibility)values[0];
                Visibility valusPurchaseOptionGrid = (Visibility)values[1];

                string industryName = values[2]?.ToString();
                string businessEmail = values[3]?.ToString();

                // The industry name only has to be non-empty, but a whitespace-only business email
                // does not count.
                if (valusSerialKeyGrid == Visibility.Visible && !string.IsNullOrEmpty(industryName) && !string.IsNullOrWhiteSpace(businessEmail))
                    return Application.Current.Resources[ResourceStringTable.LookupString(25646)] as Style;

                // This cast is reached only when the first branch did not return, so `values[4]`
                // matters only in that case.
                SerialKeyType serialKeyType = (SerialKeyType)values[4];

                if (valusPurchaseOptionGrid == Visibility.Visible && serialKeyType != null)
                    return Application.Current.Resources[ResourceStringTable.LookupString(25646)] as Style;
            }
            catch { }

            return Application.Current.Resources[ResourceStringTable.LookupString(26094)] as Style;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class SerialKeyActivateSectionVisibilityConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null value or parameter throws here and ends as `Collapsed` through the catch.
                string serialKey = value.ToString();
                string serialKeyFieldType = parameter.ToString();

                if (string.IsNullOrEmpty(serialKey))
                    return Visibility.Collapsed;

                // The parameter selects which rule applies; a parameter matching neither looked-up
                // value falls through to `Collapsed`.
                if (serialKeyFieldType == ResourceStringTable.LookupString(26484))
                {
                    if (Regex.IsMatch(serialKey, ResourceStringTable.LookupString(26396)))
                        return Visibility.Visible;
                }
                else if (serialKeyFieldType == ResourceStringTable.LookupString(26370))
                {
                    // Only 19- or 23-character keys go on. A 19-digit key always fits a `ulong`,
                    // whose maximum has 20 digits. A 23-digit key is too large to parse, so it can
                    // pass only through the regex.
                    if (serialKey.Length != 19 && serialKey.Length != 23)
                        return Visibility.Collapsed;
                    else if (ulong.TryParse(serialKey, out ulong serialValue))
                        return Visibility.Visible;
                    else if (Regex.IsMatch(serialKey, ResourceStringTable.LookupString(26592)))
                        return Visibility.Visible;
                }
            }
            catch { }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
