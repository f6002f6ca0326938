/*
 * Concrete White theme that differs from its siblings only in the XAML resource name it passes as
 * overrides, along with its assembly.
 */
using System.Reflection;
using System.Windows;

namespace C1.WPF.Theming.Office2016
{
    public class C1ThemeOffice2016White : C1ThemeOffice2016Base
    {
        public C1ThemeOffice2016White() :
            base(typeof(C1ThemeOffice2016White).Assembly, "C1.WPF.Theming.Office2016.Office2016White.xaml")
        {
        }
    }
}
