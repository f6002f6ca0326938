using System;

/// <summary>
/// Moves and deletes folders whose paths pass the Windows length limit.
/// </summary>
internal class LongPathDirectoryOperator
{
    internal static bool MoveDirectory(string source, string destination)
    {
        throw new NotImplementedException();
    }

    internal static bool DeleteDirectory(string path)
    {
        throw new NotImplementedException();
    }
}
