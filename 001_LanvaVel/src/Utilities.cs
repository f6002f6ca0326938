using System;
using System.IO;

/// <summary>
/// Folders of the program.
/// </summary>
internal class Utilities
{
    /// <summary>
    /// The program's folder under the common application data, shared by all users.
    /// </summary>
    internal static string GetLocalDataFolder()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LanvaVel");
    }
}
