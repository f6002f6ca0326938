using System;

/// <summary>
/// The steps that follow the program's own installation.
/// </summary>
internal class PostInstallRunner
{
    internal static void RunPostInstallTasks(bool install)
    {
        throw new NotImplementedException();
    }
}
