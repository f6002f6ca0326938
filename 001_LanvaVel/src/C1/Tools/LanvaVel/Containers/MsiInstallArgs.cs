using System.Collections.Generic;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// The Windows Installer side of an edition: what to do, and the product codes to uninstall.
    /// </summary>
    public class MsiInstallArgs
    {
        public int actions;
        public List<string> productGuids;
        public string productSku;
    }
}
