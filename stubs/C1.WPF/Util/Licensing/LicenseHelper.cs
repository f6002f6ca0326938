// Stand-in for the maker's C1.WPF library, which is not part of this source: only the members
// that LanvaVel and its two libraries call, each done with WPF's own means.
using System;
using System.Diagnostics;

namespace C1.Util.Licensing
{
    /// <summary>
    /// Licence check of a control. This build carries no licence key and reads none, so the check
    /// always finds no licence, says so in the trace output and answers false.
    /// </summary>
    public static class LicenseHelper
    {
        public static bool License(Type type, object instance)
        {
            Trace.WriteLine(string.Format("{0}: no licence found.", type.FullName));
            return false;
        }
    }
}
