/*
 * WPF binding converters that turn an edition's install state, selection flags and activity codes
 * into localized text, visibility values and button styles. Text and styles come from
 * Application.Current.Resources by key. Each Convert catches every exception and returns a fixed
 * fallback, so a binding with bad input still shows something. Each ConvertBack throws, so these
 * converters only work in one-way bindings. The multi-value converters read their inputs by
 * position in the values array.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics.Eventing;
using System.Diagnostics.Eventing.Reader;
using System.Diagnostics.PerformanceData;
using System.Diagnostics.Tracing;
using System.Dynamic;
using System.Globalization;
using System.IO.Compression;
using System.IO.Pipes;
using System.IO.Ports;
using System.Net.Cache;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Security.Principal;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Markup;
using C1.Tools.LanvaVel.Containers;

namespace C1.Tools.LanvaVel.Operations
{
    public class ActivityActionTextConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The unboxing cast needs a boxed int; null or any other type throws, and the
                // catch returns an empty string. Codes outside 1 to 6 fall through to the empty
                // string as well. For example, 5 returns the resource stored under "RepairString".
                switch ((int)value)
                {
                    case 1:
                        return Application.Current.Resources["DownloadString"].ToString();
                    case 2:
                        return Application.Current.Resources["ExtractString"].ToString();
                    case 3:
                        return Application.Current.Resources["InstallString"].ToString();
                    case 4:
                        return Application.Current.Resources["DownloadString"].ToString();
                    case 5:
                        return Application.Current.Resources["RepairString"].ToString();
                    case 6:
                        return Application.Current.Resources["UninstallString"].ToString();
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Throwing here means the target can never write back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class VersionHeaderPanelVisibilityConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The value must be an EditionInstallationStatus. The parameter names the header
                // this binding controls; a null parameter throws and leaves the header visible.
                EditionInstallationStatus statuses = (EditionInstallationStatus)value;
                string param = parameter.ToString();

                if (param == "StringOlderVersionInstalled")
                {
                    // The older-version header is hidden when this edition or an older one is
                    // already installed.
                    if (statuses.InstallationState == InstallationStates.IsInstalled || statuses.InstallationState == InstallationStates.IsOlderVersionInstalled)
                        return Visibility.Collapsed;
                }
                else if (param == "StringNewVersionAvailable")
                {
                    // The new-version header is hidden only when nothing is installed.
                    if (statuses.InstallationState == InstallationStates.IsNotInstalled)
                        return Visibility.Collapsed;
                }
            }
            catch { }
            // Any other parameter, any other state and any exception end here, so the panel shows.
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class InstallUninstallHeaderTxtConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The expected order is [0] an install flag, [1] the wizard name and [2] the
                // add-on name. A null name concatenates as empty text. For example, false with
                // "Wizard" gives the uninstall label followed by " Wizard".
                bool isInstall = (bool)values[0];
                string wizName = values[1] == null ? null : values[1].ToString();
                string addOnName = values[2] == null ? null : values[2].ToString();
                string text = isInstall ? Application.Current.Resources["InstallString"].ToString() : Application.Current.Resources["UninstallString"].ToString();
                text += " " + wizName;
                if (!isInstall)
                    return text;
                text += " (" + addOnName;
                return text;
            }
            catch { }
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class OptionsPanelVisibilityConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // values[2] selects the panel, and only "StringWizardsAndAddons" can show it. A
                // null there throws and ends in Hidden.
                if (values[2].ToString() != "StringWizardsAndAddons")
                    return Visibility.Collapsed;
                // values[0] must be the edition collection; values[1] is not read.
                ObservableCollection<Edition> Editions = (ObservableCollection<Edition>)values[0];
                // The first edition marked for action makes the panel visible. An installed or
                // older-installed edition counts only when repair is checked. A not-installed
                // edition counts when it is checked.
                foreach (Edition Edition in Editions)
                {
                    InstallationStates stauts = Edition.InstallationStatus.InstallationState;
                    if (stauts == InstallationStates.IsInstalled || stauts == InstallationStates.IsOlderVersionInstalled)
                    {
                        if (Edition.IsRepairChecked)
                            return Visibility.Visible;
                    }
                    else if (stauts == InstallationStates.IsNotInstalled && Edition.IsChecked)
                        return Visibility.Visible;
                }
            }
            catch { }
            // Hidden keeps the panel's layout space, while the Collapsed result above removes it.
            return Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A convertor to decide Install button is for install or repair
    /// </summary>
    public class InstallButtonTypeConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null parameter means not a sub-item; only the exact text "SubItem" sets it.
            bool isSubItem = parameter == null ? false : parameter.ToString() == "SubItem";
            try
            {
                // The first edition that decides returns a style, so collection order matters. For
                // example, [installed and unchecked, not installed and checked] yields the repair
                // style from the first edition.
                ObservableCollection<Edition> Editions = (ObservableCollection<Edition>)values[0];
                foreach (Edition Edition in Editions)
                {
                    if (isSubItem)
                    {
                        if (Edition.InstallationStatus.InstallationState == InstallationStates.IsInstalled)
                        {
                            if (!Edition.IsChecked || Edition.IsRepairChecked)
                                return Application.Current.Resources["RepairButtonStyle"] as Style;
                        }
                    }
                    // An installed or older-installed edition that is unchecked or marked for
                    // repair selects the repair style. A checked edition that is not installed
                    // selects the install style.
                    if (Edition.InstallationStatus.InstallationState == InstallationStates.IsInstalled || Edition.InstallationStatus.InstallationState == InstallationStates.IsOlderVersionInstalled)
                    {
                        if (!Edition.IsChecked || Edition.IsRepairChecked)
                            return Application.Current.Resources["RepairButtonStyle"] as Style;
                    }
                    else if (Edition.InstallationStatus.InstallationState == InstallationStates.IsNotInstalled && Edition.IsChecked)
                        return Application.Current.Resources["InstallButtonStyle"] as Style;
                }
            }
            catch { }
            // An empty collection, no deciding edition or any exception falls back to the install
            // style. The `as Style` cast gives null if the resource is not a Style.
            return Application.Current.Resources["InstallButtonStyle"] as Style;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
