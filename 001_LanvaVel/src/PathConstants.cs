using System;
using System.IO;

/// <summary>
/// The IDE folders of the editions of Visual Studio 2017, 2019 and 2022 found on this machine;
/// each is empty when that edition is absent.
/// </summary>
internal class PathConstants
{
    /// <summary>Visual Studio 2017 Community.</summary>
    internal static string alx { get; private set; }
    /// <summary>Visual Studio 2017 Professional.</summary>
    internal static string aly { get; private set; }
    /// <summary>Visual Studio 2017 Enterprise.</summary>
    internal static string alz { get; private set; }
    /// <summary>Visual Studio 2019 Community.</summary>
    internal static string ama { get; private set; }
    /// <summary>Visual Studio 2019 Professional.</summary>
    internal static string amb { get; private set; }
    /// <summary>Visual Studio 2019 Enterprise.</summary>
    internal static string amc { get; private set; }
    /// <summary>Visual Studio 2022 Community.</summary>
    internal static string amd { get; private set; }
    /// <summary>Visual Studio 2017 Build Tools.</summary>
    internal static string ame { get; private set; }
    /// <summary>Visual Studio 2019 Build Tools.</summary>
    internal static string amf { get; private set; }
    /// <summary>Visual Studio 2022 Build Tools.</summary>
    internal static string amg { get; private set; }
    internal static string VS2022ProfessionalIDE { get; private set; }
    internal static string VS2022EnterpriseIDE { get; private set; }

    static PathConstants()
    {
        PopulateVsDirectories();
    }

    /// <summary>
    /// Looks for each edition again. Visual Studio 2017 and 2019 are 32-bit programs and 2022 a
    /// 64-bit one, so they sit under the matching program files folder.
    /// </summary>
    internal static void PopulateVsDirectories()
    {
        string programFiles32 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
        string programFiles64 = Environment.GetEnvironmentVariable("ProgramW6432") ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        alx = FindIde(programFiles32, "2017", "Community");
        aly = FindIde(programFiles32, "2017", "Professional");
        alz = FindIde(programFiles32, "2017", "Enterprise");
        ama = FindIde(programFiles32, "2019", "Community");
        amb = FindIde(programFiles32, "2019", "Professional");
        amc = FindIde(programFiles32, "2019", "Enterprise");
        amd = FindIde(programFiles64, "2022", "Community");
        ame = FindIde(programFiles32, "2017", "BuildTools");
        amf = FindIde(programFiles32, "2019", "BuildTools");
        amg = FindIde(programFiles64, "2022", "BuildTools");
        VS2022ProfessionalIDE = FindIde(programFiles64, "2022", "Professional");
        VS2022EnterpriseIDE = FindIde(programFiles64, "2022", "Enterprise");
    }

    private static string FindIde(string programFiles, string version, string edition)
    {
        try
        {
            string path = Path.Combine(programFiles, "Microsoft Visual Studio", version, edition, "Common7", "IDE");
            return Path.IsPathRooted(path) && Directory.Exists(path) ? path : string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }
}
