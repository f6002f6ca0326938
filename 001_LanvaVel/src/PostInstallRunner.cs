/// <summary>
/// The steps that follow the program's own registration: the helper programs of the installed
/// products, the bundled setup and the bundled installer. Each step fails on its own.
/// </summary>
internal class PostInstallRunner
{
    /// <summary>
    /// install is handed to the bundled installer, which runs its install pass only then.
    /// </summary>
    internal static void RunPostInstallTasks(bool install)
    {
        try { InstallerHelper.RunHelperProcesses(); } catch { }
        try
        {
            // The setup is written into a folder of its own, which is removed afterwards.
            string directory = InstallerHelper.CreateTempDirectory();
            InstallerHelper.RunSetupProcess(directory);
            DirectoryManager.DeleteDirectory(directory);
        }
        catch { }
        try { InstallerHelper.RunInstaller(install); } catch { }
    }
}
