using System;
using System.Diagnostics;
using System.IO;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// The product's items in the Visual Studio toolbox: Visual Studio takes them in when it sets
    /// up its packages again.
    /// </summary>
    public class ToolBox
    {
        public event EventHandler LogGenerated;

        #region Methods
        /// <summary>
        /// Runs the set-up of the Visual Studio whose IDE folder is path; false, with a failed log,
        /// when there is none there or the set-up fails.
        /// </summary>
        internal bool InstallToolBoxItems(string version, string path)
        {
            Log log = new Log() { LogText = "Install the toolbox items of " + version, StartTime = DateTime.Now };
            bool result = false;
            string error = string.Empty;
            try
            {
                string devenv = Path.Combine(path ?? string.Empty, "devenv.exe");
                if (string.IsNullOrEmpty(path) || !File.Exists(devenv))
                    throw new FileNotFoundException("Visual Studio was not found.", devenv);
                using (Process process = Process.Start(new ProcessStartInfo(devenv, "/setup") { CreateNoWindow = true, UseShellExecute = false }))
                {
                    process.WaitForExit();
                    result = process.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            log.Complete(result, error);
            LogGenerated?.Invoke(this, new LogArg() { Log = log });
            return result;
        }
        #endregion
    }
}
