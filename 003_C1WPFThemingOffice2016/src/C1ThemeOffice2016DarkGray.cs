/*
 * Concrete DarkGray theme whose constructor hands the base its own assembly and a XAML resource
 * name as the overrides string.
 */
using System.Reflection;
using System.Windows;

namespace C1.WPF.Theming.Office2016
{
    public class C1ThemeOffice2016DarkGray : C1ThemeOffice2016Base
    {
        public C1ThemeOffice2016DarkGray() :
            base(typeof(C1ThemeOffice2016DarkGray).Assembly, "C1.WPF.Theming.Office2016.Office2016DarkGray.xaml")
        {
        }
    }
}
