using System;
using System.IO;

/// <summary>
/// A shell shortcut to a program: the target is TargetName in TargetDirectory below the folder
/// that DirectoryManager.ResolvePath gives for TargetBase, and the shortcut LongName.lnk goes into
/// LocationDirectory below LocationBase. Icon is a file in the target's folder.
/// </summary>
internal class ShortCut
{
    #region Properties
    internal string Icon { get => icon; set => icon = value; }
    internal string LongName { get => longName; set => longName = value; }
    internal string TargetBase { get => targetBase; set => targetBase = value; }
    internal string TargetDirectory { get => targetDirectory; set => targetDirectory = value; }
    internal string TargetName { get => targetName; set => targetName = value; }
    internal string LocationBase { get => locationBase; set => locationBase = value; }
    internal string LocationDirectory { get => locationDirectory; set => locationDirectory = value; }
    #endregion
    #region Fields
    string icon;
    string longName;
    string targetBase;
    string targetDirectory;
    string targetName;
    string locationBase;
    string locationDirectory;
    #endregion

    /// <summary>
    /// Writes the shortcut through the Windows Script Host shell object; where there is none, or
    /// the folders do not resolve, no shortcut is made.
    /// </summary>
    internal void Create()
    {
        try
        {
            string targetFolder = Path.Combine(DirectoryManager.ResolvePath(TargetBase), TargetDirectory);
            string location = Path.Combine(DirectoryManager.ResolvePath(LocationBase), LocationDirectory);
            if (!Path.IsPathRooted(targetFolder) || !Path.IsPathRooted(location))
                return;
            Directory.CreateDirectory(location);
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell", true));
            dynamic link = shell.CreateShortcut(Path.Combine(location, LongName + ".lnk"));
            link.TargetPath = Path.Combine(targetFolder, TargetName);
            link.WorkingDirectory = targetFolder;
            link.IconLocation = Path.Combine(targetFolder, Icon);
            link.Save();
        }
        catch { }
    }
}
