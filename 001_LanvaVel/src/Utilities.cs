using System;

/// <summary>
/// Folders of the program.
/// </summary>
internal class Utilities
{
    internal static string GetLocalDataFolder()
    {
        throw new NotImplementedException();
    }
}
