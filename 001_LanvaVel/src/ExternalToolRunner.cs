using System;
using System.Diagnostics;
using System.IO;
using C1.Tools.LanvaVel.Containers;

/// <summary>
/// Runs the assembly cache tool that is shipped beside the program to remove an assembly from the
/// global assembly cache.
/// </summary>
internal class ExternalToolRunner
{
    internal static event EventHandler OperationCompleted;

    /// <summary>
    /// Removes the assembly of the given name; the result is raised as a LogArg through
    /// OperationCompleted, and a missing tool is a failed step.
    /// </summary>
    internal static void RunTool(string name)
    {
        Log log = new Log() { LogText = "Remove from the global assembly cache " + name, StartTime = DateTime.Now };
        try
        {
            string tool = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gacutil.exe");
            if (!File.Exists(tool))
                throw new FileNotFoundException("The assembly cache tool was not found.", tool);
            using (Process process = Process.Start(new ProcessStartInfo(tool, "/uf \"" + name + "\"") { CreateNoWindow = true, UseShellExecute = false }))
            {
                process.WaitForExit();
                log.Complete(process.ExitCode == 0, string.Empty);
            }
        }
        catch (Exception ex)
        {
            log.Complete(false, ex.Message);
        }
        OperationCompleted?.Invoke(null, new LogArg() { Log = log });
    }
}
