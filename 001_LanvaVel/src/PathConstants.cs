using System;

/// <summary>
/// The Visual Studio folders found on this machine.
/// </summary>
internal class PathConstants
{
    internal static string alx { get { throw new NotImplementedException(); } }
    internal static string aly { get { throw new NotImplementedException(); } }
    internal static string alz { get { throw new NotImplementedException(); } }
    internal static string ama { get { throw new NotImplementedException(); } }
    internal static string amb { get { throw new NotImplementedException(); } }
    internal static string amc { get { throw new NotImplementedException(); } }
    internal static string amd { get { throw new NotImplementedException(); } }
    internal static string ame { get { throw new NotImplementedException(); } }
    internal static string amf { get { throw new NotImplementedException(); } }
    internal static string amg { get { throw new NotImplementedException(); } }
    internal static string VS2022ProfessionalIDE { get { throw new NotImplementedException(); } }
    internal static string VS2022EnterpriseIDE { get { throw new NotImplementedException(); } }

    internal static void PopulateVsDirectories()
    {
        throw new NotImplementedException();
    }
}
