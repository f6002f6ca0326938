using System;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// The product's items in the Visual Studio toolbox.
    /// </summary>
    public class ToolBox
    {
        public event EventHandler LogGenerated;

        internal bool InstallToolBoxItems(string version, string path)
        {
            throw new NotImplementedException();
        }
    }
}
