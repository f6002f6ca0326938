/*
 * Abstract base that passes C1Theme its own assembly and the fixed names "Office2016Base" and
 * "Office2016", plus a caller-given assembly and overrides string.
 */
using System.Reflection;
using System.Windows;

namespace C1.WPF.Theming.Office2016
{
    public abstract class C1ThemeOffice2016Base : C1Theme
    {
        /// <summary>
        /// Supplies no extra assembly and empty overrides.
        /// </summary>
        public C1ThemeOffice2016Base() :
            this(null, string.Empty)
        {
        }

        public C1ThemeOffice2016Base(Assembly assembly, string overrides)
            : base(typeof(C1ThemeOffice2016Base).Assembly, "Office2016Base", "Office2016", assembly, overrides)
        {
        }
    }
}
