// Stand-in for the maker's C1.WPF library, which is not part of this source: only the members
// that LanvaVel and its two libraries call, each done with WPF's own means.
using System;
using System.Windows;
using System.Windows.Automation.Peers;

namespace C1.WPF
{
    /// <summary>
    /// Creates the automation peer of an element of the given type; null when the owner is not
    /// such an element, so the caller falls back to the framework's peer.
    /// </summary>
    public static class AutomationPeerFactory
    {
        public static AutomationPeer CreateAutomationPeer(object owner, Type type)
        {
            FrameworkElement element = owner as FrameworkElement;
            if (element == null || !type.IsInstanceOfType(element))
                return null;
            return new FrameworkElementAutomationPeer(element);
        }
    }
}
