using System.IO;

/// <summary>
/// Moves and deletes folders whose paths pass the Windows length limit, by giving the file system
/// the extended-length form of the path (\\?\).
/// </summary>
internal class LongPathDirectoryOperator
{
    internal static bool MoveDirectory(string source, string destination)
    {
        try
        {
            source = ExtendedPath(source);
            destination = ExtendedPath(destination);
            Directory.Move(source, destination);
            return !Directory.Exists(source) && Directory.Exists(destination);
        }
        catch
        {
            return false;
        }
    }

    internal static bool DeleteDirectory(string path)
    {
        try
        {
            path = ExtendedPath(path);
            Directory.Delete(path, true);
            return !Directory.Exists(path);
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// The extended-length form of a full Windows path, for example \\?\C:\a or \\?\UNC\server\a;
    /// other paths are returned as they are.
    /// </summary>
    private static string ExtendedPath(string path)
    {
        if (Path.DirectorySeparatorChar != '\\' || path.StartsWith(@"\\?\"))
            return path;
        path = Path.GetFullPath(path);
        return path.StartsWith(@"\\") ? @"\\?\UNC\" + path.Substring(2) : @"\\?\" + path;
    }
}
