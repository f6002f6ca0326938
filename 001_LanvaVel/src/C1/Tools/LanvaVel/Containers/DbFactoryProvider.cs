using System;
using System.Data.Common;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Provides information about a database provider factory.
    /// </summary>
    public class DbFactoryProvider
    {
        private string _name;
        /// <summary>
        /// Gets or sets the name of the Factory class.
        /// </summary>
        public string Name
        {
            // Invariant name used to look up the provider factory, for example through
            // DbProviderFactories.
            get { return _name; }
            set { _name = value; }
        }

        private string _desc;
        /// <summary>
        /// Gets or sets the description of the Factory class.
        /// </summary>
        public string Desc
        {
            // Readable text shown to the user; nothing here uses it.
            get { return _desc; }
            set { _desc = value; }
        }
    
        private string _type;
        /// <summary>
        /// Gets or sets the type of the Factory class.
        /// </summary>
        public string Type
        {
            // Assembly-qualified type name of the factory, kept as a string, so nothing here loads
            // the type.
            get { return _type; }
            set { _type = value; }
        }
    }
}
