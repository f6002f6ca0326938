/*
 * Concrete Colorful theme whose constructor passes the base its own assembly and its XAML resource
 * name as the overrides string.
 */
using System.Reflection;
using System.Windows;

namespace C1.WPF.Theming.Office2016
{
    public class C1ThemeOffice2016Colorful : C1ThemeOffice2016Base
    {
        public C1ThemeOffice2016Colorful() :
            base(typeof(C1ThemeOffice2016Colorful).Assembly, "C1.WPF.Theming.Office2016.Office2016Colorful.xaml")
        {
        }
    }
}
