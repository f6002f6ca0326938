using System;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// A registry value that an installation adds and an uninstallation removes.
    /// </summary>
    public class RegistryEntry
    {
        public event EventHandler LogGenerated;

        internal bool Add(bool remove, bool forceLegacy, bool is64BitSystem, string value, out string message)
        {
            throw new NotImplementedException();
        }

        internal bool Remove(out string message)
        {
            throw new NotImplementedException();
        }
    }
}
