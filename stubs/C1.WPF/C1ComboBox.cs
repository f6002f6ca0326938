// Stand-in for the maker's C1.WPF library, which is not part of this source: only the members
// that LanvaVel and its two libraries call, each done with WPF's own means.
using System.Windows.Controls;

namespace C1.WPF
{
    /// <summary>
    /// The combo box of the licence activation view: a WPF ComboBox.
    /// </summary>
    public class C1ComboBox : ComboBox
    {
    }
}
