/*
 * Gives the application one shared `C1ThemeOffice2016White` instance, created on the first read of
 * `OfficeTheme` and returned on every later read.
 */
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using C1.Tools.LanvaVel.Containers;
using C1.Tools.LanvaVel.Properties;
using C1.Tools.LanvaVel.Views;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace C1.Tools.LanvaVel.Operations
{
    public class ThemeApplicator
    {
        private static C1.WPF.Theming.C1Theme _officeTheme;
        public static C1.WPF.Theming.C1Theme OfficeTheme
        {
            get
            {
                // The first read creates the instance, and later reads reuse that same object.
                if (_officeTheme == null)
                {
                    _officeTheme = new C1.WPF.Theming.Office2016.C1ThemeOffice2016White();
                }
                return _officeTheme;
            }
        }
    }
}
