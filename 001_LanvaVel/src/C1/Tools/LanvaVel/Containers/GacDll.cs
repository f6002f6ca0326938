using System;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// An assembly of the product in the global assembly cache.
    /// </summary>
    public class GacDll
    {
        public event EventHandler LogGenerated;

        public string Name { get => _name; set => _name = value; }

        string _name;

        internal void Gac(string path = null)
        {
            throw new NotImplementedException();
        }
    }
}
