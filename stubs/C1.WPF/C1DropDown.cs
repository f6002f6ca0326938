// Stand-in for the maker's C1.WPF library, which is not part of this source: only the members
// that LanvaVel and its two libraries call, each done with WPF's own means.
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF
{
    /// <summary>
    /// A header that opens its content as a drop-down; the template that uses it supplies the
    /// button and the popup.
    /// </summary>
    public class C1DropDown : HeaderedContentControl
    {
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            "IsDropDownOpen", typeof(bool), typeof(C1DropDown),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Gets or sets whether the drop-down is open.
        /// </summary>
        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }
    }
}
