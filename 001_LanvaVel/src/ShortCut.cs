using System;

/// <summary>
/// A shell shortcut to a program.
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

    internal void Create()
    {
        throw new NotImplementedException();
    }
}
