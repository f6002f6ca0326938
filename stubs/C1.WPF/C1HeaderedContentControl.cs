// Stand-in for the maker's C1.WPF library, which is not part of this source: only the members
// that LanvaVel and its two libraries call, each done with WPF's own means.
using System.Windows.Controls;

namespace C1.WPF
{
    /// <summary>
    /// Base of the tiles: a WPF HeaderedContentControl.
    /// </summary>
    public class C1HeaderedContentControl : HeaderedContentControl
    {
    }
}
