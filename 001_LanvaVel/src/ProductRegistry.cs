using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using C1.Tools.LanvaVel.Containers;
using Microsoft.Win32;

/// <summary>
/// The program's state in the registry: the user's choices under one key of the program in
/// HKEY_CURRENT_USER, the product's entries under its key in HKEY_LOCAL_MACHINE, and the
/// control-panel (uninstall) entries of the program and its editions. No member throws.
/// </summary>
internal class ProductRegistry
{
    private const string UserKeyPath = @"Software\LanvaVel";
    private const string ProductKeyPath = @"SOFTWARE\LanvaVel";
    private const string UninstallKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
    /// <summary>
    /// The argument that the program's uninstall command passes; App runs the uninstall on it.
    /// </summary>
    internal const string UninstallArgument = "/uninstall";

    private const string DataDirectoryValue = "DataDirectory";
    private const string DocumentsInstallPathValue = "DocumentsInstallPath";
    private const string InstallDirectoryValue = "InstallDirectory";
    private const string UsageDataValue = "SendUsageData";
    private const string MachineInfoValue = "SendMachineInfo";
    private const string InstallIdValue = "InstallId";
    private const string CustomerIdValue = "CustomerID";
    private const string CustomerNameValue = "CustomerName";
    private const string CustomerEmailValue = "CustomerEmail";
    private const string MarkerVersionValue = "InstalledVersion";
    private const string MarkerLocationValue = "InstalledLocation";

    #region User settings

    /// <summary>
    /// The folder for downloads, logs and working files; when none is stored, the program's
    /// folder under the user's local application data, created if missing.
    /// </summary>
    internal static string GetDataDirectory()
    {
        string path = ReadUserValue(DataDirectoryValue) as string;
        try
        {
            if (!string.IsNullOrEmpty(path))
            {
                Directory.CreateDirectory(path);
                return path;
            }
        }
        catch { }
        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LanvaVel");
        try { Directory.CreateDirectory(path); } catch { }
        return path;
    }

    internal static bool SetDataDirectory(string path, out string error)
    {
        return SetFolder(DataDirectoryValue, path, out error);
    }

    /// <summary>
    /// The samples folder; the program's folder under the user's documents when none is stored.
    /// </summary>
    internal static string GetDocumentsInstallPath(out bool isInRegistry)
    {
        return GetFolder(DocumentsInstallPathValue, Environment.SpecialFolder.MyDocuments, out isInRegistry);
    }

    internal static bool SetDocumentsInstallPath(string path, out string error)
    {
        return SetFolder(DocumentsInstallPathValue, path, out error);
    }

    /// <summary>
    /// The assemblies folder; the program's folder under the program files when none is stored.
    /// </summary>
    internal static string GetInstallDirectory(out bool isInRegistry)
    {
        return GetFolder(InstallDirectoryValue, Environment.SpecialFolder.ProgramFilesX86, out isInRegistry);
    }

    internal static bool SetInstallDirectory(string path, out string error)
    {
        return SetFolder(InstallDirectoryValue, path, out error);
    }

    /// <summary>
    /// Whether usage data may be sent; defaultValue when the user has not chosen.
    /// </summary>
    internal static bool ReadUserToggle(bool defaultValue)
    {
        return ReadUserBool(UsageDataValue, defaultValue);
    }

    internal static bool WriteUserToggle(bool value, out string error)
    {
        return WriteUserValue(UsageDataValue, value ? 1 : 0, out error);
    }

    /// <summary>
    /// Whether the usage-data toggle is set; false when the user has not chosen.
    /// </summary>
    internal static bool IsUserToggleSet()
    {
        return ReadUserToggle(false);
    }

    /// <summary>
    /// Whether the machine's information (system, Visual Studio) may be sent; defaultValue when
    /// the user has not chosen.
    /// </summary>
    internal static bool ReadUserFlag(bool defaultValue)
    {
        return ReadUserBool(MachineInfoValue, defaultValue);
    }

    internal static bool WriteUserFlag(bool value, out string error)
    {
        return WriteUserValue(MachineInfoValue, value ? 1 : 0, out error);
    }

    /// <summary>
    /// The machine-information flag as the usage report reads it: false when the user has not
    /// chosen.
    /// </summary>
    internal static bool ReadMachineFlag()
    {
        return ReadUserFlag(false);
    }

    /// <summary>
    /// Gives the machine-information flag the value the settings view starts with (set) when the
    /// user has not chosen yet; a choice already stored is kept.
    /// </summary>
    internal static void ResetUserFlag()
    {
        string error;
        if (ReadUserValue(MachineInfoValue) == null)
            WriteUserFlag(true, out error);
    }

    internal static void ClearUserFlagValue()
    {
        DeleteUserValues(MachineInfoValue);
    }

    /// <summary>
    /// An id of this installation, made and stored on first use.
    /// </summary>
    internal static string GetOrCreateInstallId()
    {
        string id = ReadUserValue(InstallIdValue) as string;
        if (string.IsNullOrEmpty(id))
        {
            string error;
            id = Guid.NewGuid().ToString();
            WriteUserValue(InstallIdValue, id, out error);
        }
        return id;
    }

    /// <summary>
    /// The signed-in customer; 0 and empty texts when nobody is signed in.
    /// </summary>
    internal static int GetCustomerID(out string customerName, out string customerEmail)
    {
        customerName = ReadUserValue(CustomerNameValue) as string ?? string.Empty;
        customerEmail = ReadUserValue(CustomerEmailValue) as string ?? string.Empty;
        try { return Convert.ToInt32(ReadUserValue(CustomerIdValue) ?? 0); }
        catch { return 0; }
    }

    /// <summary>
    /// Signs the user out: removes the customer marker.
    /// </summary>
    internal static void RemoveUserMarker()
    {
        DeleteUserValues(CustomerIdValue, CustomerNameValue, CustomerEmailValue);
    }

    /// <summary>
    /// Records the version and folder of the running program.
    /// </summary>
    internal static void UpdateInstallationMarkers()
    {
        string error;
        try
        {
            string location = System.Reflection.Assembly.GetExecutingAssembly().Location;
            WriteUserValue(MarkerVersionValue, System.Diagnostics.FileVersionInfo.GetVersionInfo(location).FileVersion ?? string.Empty, out error);
            WriteUserValue(MarkerLocationValue, Path.GetDirectoryName(location), out error);
        }
        catch { }
    }

    internal static void RemoveLegacyMarkers()
    {
        DeleteUserValues(MarkerVersionValue, MarkerLocationValue);
    }

    /// <summary>
    /// Deletes the subkeys of the program's user key; removedKeys lists their names.
    /// </summary>
    internal static void RemoveMatchingSubKeys(out string removedKeys)
    {
        List<string> removed = new List<string>();
        try
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserKeyPath, true))
            {
                if (key != null)
                {
                    foreach (string name in key.GetSubKeyNames())
                    {
                        try
                        {
                            key.DeleteSubKeyTree(name);
                            removed.Add(name);
                        }
                        catch { }
                    }
                }
            }
        }
        catch { }
        removedKeys = string.Join(", ", removed);
    }

    /// <summary>
    /// Deletes the program's user key with all the user's choices.
    /// </summary>
    internal static void RemoveUserSubKey()
    {
        try { Registry.CurrentUser.DeleteSubKeyTree(UserKeyPath, false); } catch { }
    }

    #endregion

    #region Product entries

    internal static bool IsRunningOn64BitSystem()
    {
        return Environment.Is64BitOperatingSystem;
    }

    /// <summary>
    /// The version recorded in the control-panel entry of the given display name; empty when
    /// there is none.
    /// </summary>
    internal static string FindProductKeyValue(string controlPanelEntry)
    {
        string version = string.Empty;
        FindControlPanelEntry(controlPanelEntry, entry => version = entry.GetValue("DisplayVersion") as string ?? string.Empty);
        return version;
    }

    internal static string GetProductVersion()
    {
        return ReadProductValue("ProductVersion") as string ?? string.Empty;
    }

    internal static string GetProductInstallLocation()
    {
        return ReadProductValue("InstallLocation") as string ?? string.Empty;
    }

    internal static string GetHiveInstallPath()
    {
        return ReadProductValue("HiveInstallPath") as string ?? string.Empty;
    }

    internal static string GetEditionName()
    {
        return ReadProductValue("EditionName") as string ?? string.Empty;
    }

    /// <summary>
    /// The install path the product recorded under the given name.
    /// </summary>
    internal static string GetInstallPath(string name)
    {
        return ReadProductValue(name) as string ?? string.Empty;
    }

    internal static List<string> GetInstallDirectories()
    {
        string[] directories = ReadProductValue("InstallDirectories") as string[];
        return directories == null ? new List<string>() : directories.ToList();
    }

    /// <summary>
    /// Finds the control-panel entry of the given display name: IsInstalled when its version is
    /// latestVersion or newer (or either cannot be compared), IsOlderVersionInstalled when older,
    /// IsNotInstalled when there is no entry.
    /// </summary>
    internal static EditionInstallationStatus GetInstalledVersion(string controlPanelEntry, string latestVersion)
    {
        EditionInstallationStatus status = new EditionInstallationStatus() { InstallationState = InstallationStates.IsNotInstalled };
        FindControlPanelEntry(controlPanelEntry, entry =>
        {
            status.InstallationState = InstallationStates.IsInstalled;
            status.UninstallString = entry.GetValue("UninstallString") as string;
            Version installed, latest;
            if (Version.TryParse(entry.GetValue("DisplayVersion") as string, out installed))
            {
                status.InstalledVersion = installed;
                if (Version.TryParse(latestVersion, out latest) && installed < latest)
                    status.InstallationState = InstallationStates.IsOlderVersionInstalled;
            }
        });
        return status;
    }

    /// <summary>
    /// Writes the control-panel entry of a program: its uninstall command starts the program with
    /// the given arguments, the uninstall argument unless others are given.
    /// </summary>
    internal static void MakeControlPanelEntry(string version, string displayName, string program, string icon, string arguments = UninstallArgument)
    {
        try
        {
            using (RegistryKey entry = Registry.LocalMachine.CreateSubKey(UninstallKeyPath + @"\" + displayName))
            {
                entry.SetValue("DisplayName", displayName);
                entry.SetValue("DisplayVersion", version ?? string.Empty);
                entry.SetValue("DisplayIcon", icon ?? string.Empty);
                entry.SetValue("InstallLocation", Path.GetDirectoryName(program));
                entry.SetValue("UninstallString", ("\"" + program + "\" " + arguments).TrimEnd());
                entry.SetValue("Publisher", "LanvaVel");
                entry.SetValue("NoModify", 1, RegistryValueKind.DWord);
                entry.SetValue("NoRepair", 1, RegistryValueKind.DWord);
            }
        }
        catch { }
    }

    /// <summary>
    /// Removes the program's own control-panel entry, made under the display name that
    /// InstallerHelper gives it.
    /// </summary>
    internal static void RemoveControlPanelEntry()
    {
        string error;
        UnregisterInstallationWithError(ResourceStringTable.LookupString(3746), out error);
    }

    /// <summary>
    /// Removes every control-panel entry of the given display name; false with the reason when one
    /// cannot be removed. No entry to remove is no error.
    /// </summary>
    internal static bool UnregisterInstallationWithError(string displayName, out string error)
    {
        error = string.Empty;
        foreach (RegistryView view in Views())
        {
            try
            {
                using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey uninstall = machine.OpenSubKey(UninstallKeyPath, true))
                {
                    if (uninstall == null)
                        continue;
                    foreach (string name in uninstall.GetSubKeyNames())
                    {
                        bool matches;
                        using (RegistryKey entry = uninstall.OpenSubKey(name))
                            matches = entry != null && entry.GetValue("DisplayName") as string == displayName;
                        if (matches)
                            uninstall.DeleteSubKeyTree(name);
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }
        return true;
    }

    #endregion

    #region Helpers

    /// <summary>
    /// The registry views of HKEY_LOCAL_MACHINE: both where the machine has two.
    /// </summary>
    private static RegistryView[] Views()
    {
        return IsRunningOn64BitSystem() ? new[] { RegistryView.Registry64, RegistryView.Registry32 } : new[] { RegistryView.Default };
    }

    private static void FindControlPanelEntry(string displayName, Action<RegistryKey> found)
    {
        if (string.IsNullOrEmpty(displayName))
            return;
        foreach (RegistryView view in Views())
        {
            try
            {
                using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey uninstall = machine.OpenSubKey(UninstallKeyPath))
                {
                    if (uninstall == null)
                        continue;
                    foreach (string name in uninstall.GetSubKeyNames())
                    {
                        using (RegistryKey entry = uninstall.OpenSubKey(name))
                        {
                            if (entry != null && entry.GetValue("DisplayName") as string == displayName)
                            {
                                found(entry);
                                return;
                            }
                        }
                    }
                }
            }
            catch { }
        }
    }

    private static object ReadProductValue(string name)
    {
        foreach (RegistryView view in Views())
        {
            try
            {
                using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey product = machine.OpenSubKey(ProductKeyPath))
                {
                    object value = product?.GetValue(name);
                    if (value != null)
                        return value;
                }
            }
            catch { }
        }
        return null;
    }

    private static object ReadUserValue(string name)
    {
        try
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserKeyPath))
                return key?.GetValue(name);
        }
        catch { return null; }
    }

    private static bool ReadUserBool(string name, bool defaultValue)
    {
        try { return Convert.ToInt32(ReadUserValue(name) ?? (defaultValue ? 1 : 0)) != 0; }
        catch { return defaultValue; }
    }

    private static bool WriteUserValue(string name, object value, out string error)
    {
        error = string.Empty;
        try
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UserKeyPath))
                key.SetValue(name, value);
            return true;
        }
        catch (Exception ex)
        {
            error = ex.Message;
            return false;
        }
    }

    private static void DeleteUserValues(params string[] names)
    {
        try
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserKeyPath, true))
            {
                if (key == null)
                    return;
                foreach (string name in names)
                    key.DeleteValue(name, false);
            }
        }
        catch { }
    }

    private static string GetFolder(string name, Environment.SpecialFolder defaultBase, out bool isInRegistry)
    {
        string path = ReadUserValue(name) as string;
        isInRegistry = !string.IsNullOrEmpty(path);
        return isInRegistry ? path : Path.Combine(Environment.GetFolderPath(defaultBase), "LanvaVel");
    }

    /// <summary>
    /// Stores a folder once it is a full path that exists or can be created; otherwise stores
    /// nothing and says why.
    /// </summary>
    private static bool SetFolder(string name, string path, out string error)
    {
        error = string.Empty;
        try
        {
            if (string.IsNullOrWhiteSpace(path) || !Path.IsPathRooted(path))
            {
                error = "Enter the full path of a folder.";
                return false;
            }
            Directory.CreateDirectory(path);
        }
        catch (Exception ex)
        {
            error = ex.Message;
            return false;
        }
        return WriteUserValue(name, path, out error);
    }

    #endregion
}
