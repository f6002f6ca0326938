using System;
using System.Collections.Generic;
using C1.Tools.LanvaVel.Containers;

/// <summary>
/// The program's state in the registry.
/// </summary>
internal class ProductRegistry
{
    internal static void ClearUserFlagValue()
    {
        throw new NotImplementedException();
    }

    internal static string FindProductKeyValue(string controlPanelEntry)
    {
        throw new NotImplementedException();
    }

    internal static int GetCustomerID(out string customerName, out string customerEmail)
    {
        throw new NotImplementedException();
    }

    internal static string GetDataDirectory()
    {
        throw new NotImplementedException();
    }

    internal static string GetDocumentsInstallPath(out bool isInRegistry)
    {
        throw new NotImplementedException();
    }

    internal static string GetEditionName()
    {
        throw new NotImplementedException();
    }

    internal static string GetHiveInstallPath()
    {
        throw new NotImplementedException();
    }

    internal static List<string> GetInstallDirectories()
    {
        throw new NotImplementedException();
    }

    internal static string GetInstallDirectory(out bool isInRegistry)
    {
        throw new NotImplementedException();
    }

    internal static string GetInstallPath(string name)
    {
        throw new NotImplementedException();
    }

    internal static EditionInstallationStatus GetInstalledVersion(string controlPanelEntry, string latestVersion)
    {
        throw new NotImplementedException();
    }

    internal static string GetOrCreateInstallId()
    {
        throw new NotImplementedException();
    }

    internal static string GetProductInstallLocation()
    {
        throw new NotImplementedException();
    }

    internal static string GetProductVersion()
    {
        throw new NotImplementedException();
    }

    internal static bool IsRunningOn64BitSystem()
    {
        throw new NotImplementedException();
    }

    internal static bool IsUserToggleSet()
    {
        throw new NotImplementedException();
    }

    internal static void MakeControlPanelEntry(string version, string displayName, string program, string icon)
    {
        throw new NotImplementedException();
    }

    internal static bool ReadMachineFlag()
    {
        throw new NotImplementedException();
    }

    internal static bool ReadUserFlag(bool defaultValue)
    {
        throw new NotImplementedException();
    }

    internal static bool ReadUserToggle(bool defaultValue)
    {
        throw new NotImplementedException();
    }

    internal static void RemoveControlPanelEntry()
    {
        throw new NotImplementedException();
    }

    internal static void RemoveLegacyMarkers()
    {
        throw new NotImplementedException();
    }

    internal static void RemoveMatchingSubKeys(out string removedKeys)
    {
        throw new NotImplementedException();
    }

    internal static void RemoveUserMarker()
    {
        throw new NotImplementedException();
    }

    internal static void RemoveUserSubKey()
    {
        throw new NotImplementedException();
    }

    internal static void ResetUserFlag()
    {
        throw new NotImplementedException();
    }

    internal static bool SetDataDirectory(string path, out string error)
    {
        throw new NotImplementedException();
    }

    internal static bool SetDocumentsInstallPath(string path, out string error)
    {
        throw new NotImplementedException();
    }

    internal static bool SetInstallDirectory(string path, out string error)
    {
        throw new NotImplementedException();
    }

    internal static bool UnregisterInstallationWithError(string displayName, out string error)
    {
        throw new NotImplementedException();
    }

    internal static void UpdateInstallationMarkers()
    {
        throw new NotImplementedException();
    }

    internal static bool WriteUserFlag(bool value, out string error)
    {
        throw new NotImplementedException();
    }

    internal static bool WriteUserToggle(bool value, out string error)
    {
        throw new NotImplementedException();
    }
}
