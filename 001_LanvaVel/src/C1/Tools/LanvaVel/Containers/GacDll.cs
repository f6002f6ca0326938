using System;
using System.IO;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// An assembly of the product in the global assembly cache: Name is its assembly name, and
    /// Path its file below the folder that DirectoryManager.ResolvePath gives for Base.
    /// </summary>
    public class GacDll
    {
        public event EventHandler LogGenerated;

        #region Properties
        public string Name { get => _name; set => _name = value; }
        public string Base { get => _base; set => _base = value; }
        public string Path { get => _path; set => _path = value; }
        #endregion
        #region Fields
        string _name;
        string _base;
        string _path;
        #endregion

        #region Methods
        /// <summary>
        /// Installs the assembly at the given file, or at Base and Path when no file is given, into
        /// the global assembly cache; the result is logged, not returned.
        /// </summary>
        internal void Gac()
        {
            Gac(System.IO.Path.Combine(DirectoryManager.ResolvePath(Base ?? string.Empty), Path ?? string.Empty));
        }

        internal void Gac(string dllPath)
        {
            Log log = new Log() { LogText = "Add to the global assembly cache " + (dllPath ?? Name), StartTime = DateTime.Now };
            try
            {
                if (string.IsNullOrEmpty(dllPath) || !File.Exists(dllPath))
                    throw new FileNotFoundException("The assembly " + Name + " was not found.", dllPath);
                new System.EnterpriseServices.Internal.Publish().GacInstall(dllPath);
                CompleteLog(log, true, string.Empty);
            }
            catch (Exception ex)
            {
                CompleteLog(log, false, ex.Message);
            }
        }

        private void CompleteLog(Log log, bool result, string error)
        {
            log.Complete(result, error);
            LogGenerated?.Invoke(this, new LogArg() { Log = log });
        }
        #endregion
    }
}
