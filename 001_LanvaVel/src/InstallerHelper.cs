/*
 * Runs the install, post-install registration and uninstall work for a desktop installer, plus a
 * few checks and small tools around them. RunInstaller writes an embedded executable into the data
 * directory and runs it. CleanAndRegister then runs a fixed chain of cleanup steps and ends by
 * registering the product, adding a Control Panel entry and creating a shortcut. Uninstall steps
 * through thirteen progress reports while it deletes directories, files and registry data.
 * Activities are saved locally as an encrypted JSON list, and install activities are uploaded in
 * the background. The class keeps no fields: all shared state lives on disk, in the registry
 * through ProductRegistry, and in Settings.Default.DisplayUnZip, which sets window visibility for
 * every process started here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using C1.Tools.LanvaVel.Containers;
using System.Windows;
using System.Diagnostics;
using System.Threading;
using Newtonsoft.Json;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Net.Mail;
using Microsoft.VisualBasic.Devices;
using System.Threading.Tasks;
using C1.Tools.LanvaVel.Properties;

/// <summary>
/// Has only static members and no fields, so each call works from disk, registry and resource
/// lookups alone, and nothing carries over between calls.
/// </summary>
internal class InstallerHelper
{
    /// <summary>
    /// Two launches of the same file, each blocking until the process exits. The first passes fixed
    /// arguments. The second, with no arguments, runs only when install is true and
    /// ProductRegistry.ReadUserToggle(false) returns true. With the default install = false, only
    /// the first launch happens.
    /// </summary>
    internal static void RunInstaller(bool install = false)
    {
        var ZipPath = Path.Combine(ProductRegistry.GetDataDirectory(), ResourceStringTable.LookupString(17944));

        // An existing file is reused as it is and is not refreshed from the embedded bytes.
        if (!File.Exists(ZipPath))
            File.WriteAllBytes(ZipPath, Resources.ResourceBytes14);

        var UnZipArguments = ResourceStringTable.LookupString(18112);
        var UnZipStartInfo = new ProcessStartInfo(ZipPath, UnZipArguments)
        {
            CreateNoWindow = !Settings.Default.DisplayUnZip,
            WindowStyle = Settings.Default.DisplayUnZip ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden
        };
        // WaitForExit blocks the calling thread for as long as the process runs. On the WPF
        // dispatcher thread the window stops responding until then.
        using (var UnzipProcess = Process.Start(UnZipStartInfo)) { UnzipProcess.WaitForExit(); }

        // The same file started again with no arguments, so it behaves differently from the launch
        // above.
        if (install && ProductRegistry.ReadUserToggle(false))
        {
            var InstallStartInfo = new ProcessStartInfo(ZipPath)
            {
                CreateNoWindow = !Settings.Default.DisplayUnZip,
                WindowStyle = Settings.Default.DisplayUnZip ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden
            };

            using (var InstallProcess = Process.Start(InstallStartInfo)) { InstallProcess.WaitForExit(); }
        }
    }

    /// <summary>
    /// Returns ciphertext, not XML. The root element carries the edition name as an attribute and
    /// gets one child per component that has a non-empty Email, holding that component's name and
    /// email. Components with a null or empty Email are left out. For example, three components
    /// where one has an empty Email give a root with two children. An empty list gives a root with
    /// only the attribute. The whole document text then goes through StringCipher.Encrypt.
    /// </summary>
    internal static string BuildComponentXml(List<ComponentInfo> ComponentList)
    {
        string EditionName = ProductRegistry.GetEditionName();
        var doc = new XDocument();
        var author = new XElement(ResourceStringTable.LookupString(18115));
        author.Add(new XAttribute(ResourceStringTable.LookupString(18152), EditionName));
        foreach (ComponentInfo info in ComponentList)
        {
            if (!String.IsNullOrEmpty(info.Email))
            {
                XElement user = new XElement(ResourceStringTable.LookupString(18174),
                    new XAttribute(ResourceStringTable.LookupString(18298), info.Name),
                    new XAttribute(ResourceStringTable.LookupString(18295), info.Email));
                author.Add(user);
            }
        }
        doc.Add(author);
        // doc.ToString() serialises without an XML declaration, so the encrypted text starts at
        // the root element.
        return StringCipher.Encrypt(doc.ToString());
    }

    /// <summary>
    /// Rejects null or empty input, then any address that System.Net.Mail.MailAddress cannot parse,
    /// then checks the text after the '@' against one looked-up marker. That text must contain the
    /// marker and must not end with it. Every exception, including a failed parse, becomes false.
    /// </summary>
    internal static bool IsValidEmail(string email)
    {
        try
        {
            if (string.IsNullOrEmpty(email))
                return false;

            // Constructing MailAddress throws FormatException for a malformed address, and the
            // catch below turns that into false.
            MailAddress addr = new MailAddress(email);

            // Index 1 is the text between the first '@' and any later '@'. Parsing has already
            // required at least one '@', so the index exists.
            string[] emailParts = email.ToString().Split('@');
            if (!emailParts[1].Contains(ResourceStringTable.LookupString(18316)))
            {
                return false;
            }

            // A domain that holds the marker only as its last characters fails here, even though
            // it passed the check above.
            if (emailParts[1].EndsWith(ResourceStringTable.LookupString(18316)))
            {
                return false;
            }

            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Each call creates a new GUID-named folder under the data directory, so two calls never share
    /// a folder. Nothing here deletes it, so the caller owns cleanup.
    /// </summary>
    internal static string CreateTempDirectory()
    {
        var TempFolderInAppFolder = Path.Combine(ProductRegistry.GetDataDirectory(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(TempFolderInAppFolder);
        return TempFolderInAppFolder;
    }

    /// <summary>
    /// Loads an assembly from embedded bytes, finds a type and a public static method by looked-up
    /// names, and calls that method with a single true argument. Returns null if the type or method
    /// is missing, if the result is not a string[], or if any step throws.
    /// </summary>
    internal static string[] GetInstalledEditions()
    {
        try
        {
            var keys = Assembly.Load(Resources.ResourceBytes7, null);
            Type passwordEncoder = keys?.GetType(ResourceStringTable.LookupString(18334));
            if (passwordEncoder != null)
            {
                var bindingFlags = BindingFlags.Static | BindingFlags.Public;
                var keyFecthMethod = passwordEncoder.GetMethod(ResourceStringTable.LookupString(17437), bindingFlags);
                if (keyFecthMethod != null)
                    return keyFecthMethod.Invoke(null, new object[] { true }) as string[];
            }
        }
        catch { }
        return null;
    }

    /// <summary>
    /// Adds child options to the InstallOption passed in and returns that same instance, so its
    /// InstallOptions collection must already exist. Framework children are added only when both
    /// SupportedFrameWorks and Products are non-empty. The samples option at the end is always
    /// appended.
    /// </summary>
    internal static InstallOption BuildInstallOptions(InstallOption InstallOption, string SupportedFrameWorks, EditionInstallationStatus Status, string Products)
    {
        if (!string.IsNullOrEmpty(SupportedFrameWorks))
        {
            var Frameworks = SupportedFrameWorks.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Framework ids are sorted descending with the default string comparer, so "a,c,b"
            // produces children in the order c, b, a.
            var FrameworkList = Frameworks.OrderByDescending(id => id);
            // The application resource holds semicolon-separated entries, each a comma-separated
            // id, resource key for the display text, and tag. frameWorks[0..2] below relies on
            // every matched entry having at least three fields.
            var SupportedFrameworks = (Application.Current.Resources[ResourceStringTable.LookupString(17546)].ToString()).Split(';').ToList();
            // A null Products gives null here, and the whole framework loop is skipped.
            var installedProducts = Products?.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (installedProducts != null)
            {
                foreach (var Framework in FrameworkList)
                {
                    // Matching is by prefix. The first resource entry whose text begins with the
                    // framework id is used.
                    if (SupportedFrameworks.Any(fr => fr.StartsWith(Framework)))
                    {
                        var frameWorks = SupportedFrameworks.FirstOrDefault(fr => fr.StartsWith(Framework)).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        InstallOption InstallOptions = new InstallOption()
                        {
                            Display = Application.Current.Resources[frameWorks[1]].ToString(),
                            IsExpanded = true,
                            IsSelected = false,
                            InstallOptions = null,
                            Level = 1,
                            IsChecked = Status.FrameWorkInstalled?.Count() > 0 ? Status.FrameWorkInstalled.Contains(frameWorks[0]) : installedProducts.Contains(frameWorks[0]),
                            Tag = frameWorks[2]
                        };
                        InstallOption.InstallOptions.Add(InstallOptions);
                    }
                }
            }
        }

        InstallOption.InstallOptions.Add(new InstallOption()
        {
            Display = Application.Current.Resources[ResourceStringTable.LookupString(17694)].ToString(),
            Level = 1,
            IsChecked = Status.InstallationState == InstallationStates.IsNotInstalled || (Status.IsSamplesInstalled),
            IsExpanded = false,
            IsSelected = false,
            Tag = ResourceStringTable.LookupString(17802)
        });

        return InstallOption;
    }

    /// <summary>
    /// Uses Contains, so duplicates are found with Equals. Reference types that don't override
    /// Equals are deduplicated only by identity. The scan is linear in the collection size.
    /// </summary>
    internal static void AddUnique<T>(ObservableCollection<T> container, T item)
    {
        if (!container.Contains(item))
            container.Add(item);
    }

    /// <summary>
    /// Builds one machine record and sends it on a background task only when at least one
    /// install-type activity exists. OS and Visual Studio details are filled in only when
    /// ProductRegistry.ReadMachineFlag() is true; otherwise they are empty strings.
    /// </summary>
    internal static void ReportActivities(List<Activity> activities)
    {
        S1MachineInfo s1machineInfo = new S1MachineInfo()
        {
            MachineID = ProductRegistry.GetOrCreateInstallId(),
            OS = ProductRegistry.ReadMachineFlag() ? new ComputerInfo().OSFullName : string.Empty,
            VS = ProductRegistry.ReadMachineFlag() ? GetVisualStudioInfo() : string.Empty,
            Source = Application.Current.Resources[ResourceStringTable.LookupString(16917)].ToString(),
            SourceVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
            LogUsageData = ProductRegistry.IsUserToggleSet(),
            CustomerId = ProductRegistry.GetCustomerID(out string CustomerName, out string CustomerEmail),
            Mode = 1
        };

        // Only activities whose Type equals ActivityType.Install become transactions, and each is
        // marked Success = true with the same looked-up action. Null items in the list are dropped
        // by the ?. comparison.
        var Transactions = activities?.Where(activity => activity?.Type == (int)ActivityType.Install)
                                      .Select(activity => new S1Transaction()
                                                          {
                                                              Action = ResourceStringTable.LookupString(11595),
                                                              ProductSKU = activity.ProductSKU,
                                                              ProductVersion = activity.Version,
                                                              FrameWorks = activity.FrameWorks,
                                                              Success = true
                                                          })
                                      .ToList();

        // With no install transactions, nothing is uploaded and no task is started.
        if (!Transactions.Any()) return;

        s1machineInfo.Transactions = Transactions;
        // The task is neither awaited nor stored, so this method returns before the upload
        // finishes and nothing here observes an exception from it.
        Task.Factory.StartNew(() => LicenseClient.UploadMachineInfo(s1machineInfo));
    }

    /// <summary>
    /// Builds a joined list of labels, one for each probe whose key resolves to a non-empty path.
    /// The first five probes check one key each. The last two add their label if any of four keys
    /// resolves. Returns an empty string when nothing resolves. For example, hits on the first and
    /// third probes give first-label, separator, third-label.
    /// </summary>
    private static string GetVisualStudioInfo()
    {
        string VSVersions = string.Empty;
        // Runs before any of the ResolvePath probes below.
        PathConstants.PopulateVsDirectories();
        List<string> lstVsVersions = new List<string>();

        if (!string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(17088))))
            lstVsVersions.Add(ResourceStringTable.LookupString(17151));

        if (!string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(17140))))
            lstVsVersions.Add(ResourceStringTable.LookupString(17038));

        if (!string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(17176))))
            lstVsVersions.Add(ResourceStringTable.LookupString(17313));

        if (!string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(16593))))
            lstVsVersions.Add(ResourceStringTable.LookupString(16631));

        if (!string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(16763))))
            lstVsVersions.Add(ResourceStringTable.LookupString(24267));

        if (!string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(24424))) || !string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(24456))) ||
            !string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23586))) || !string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23917))))
            lstVsVersions.Add(ResourceStringTable.LookupString(24007));

        if (!string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23980))) || !string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23992))) ||
            !string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23108))) || !string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23121))))
            lstVsVersions.Add(ResourceStringTable.LookupString(23165));

        if (lstVsVersions.Any())
            VSVersions = string.Join(ResourceStringTable.LookupString(23162), lstVsVersions);

        return VSVersions;
    }

    /// <summary>
    /// Appends the given activities to an encrypted JSON file under LocalApplicationData and
    /// rewrites the whole file. Any failure, including a null activities list, is swallowed, and
    /// the file is then left untouched.
    /// </summary>
    internal static void SaveActivities(List<Activity> activities)
    {
        try
        {
            var analyticsDir = Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ResourceStringTable.LookupString(23156) });
            if (!Directory.Exists(analyticsDir))
                Directory.CreateDirectory(analyticsDir);

            var activitiesFile = Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ResourceStringTable.LookupString(23156), ResourceStringTable.LookupString(23054) });

            List<Activity> existingActivities = new List<Activity>();
            if (File.Exists(activitiesFile))
            {
                // The stored text is decrypted with the second argument 0, while the write below
                // calls Encrypt with no extra argument.
                var existingContent = StringCipher.Decrypt(File.ReadAllText(activitiesFile, Encoding.UTF8), 0);

                // First reading: the text is an object, and the list sits under a looked-up
                // property. This replaces the empty list.
                try { existingActivities = JsonConvert.DeserializeObject<List<Activity>>(JObject.Parse(existingContent)[ResourceStringTable.LookupString(23043)].ToString()); } catch { }
                // Second reading: the text is a bare JSON array. JObject.Parse rejects an array
                // and a list deserialisation rejects an object, so at most one of these two lines
                // adds data. Each is caught on its own.
                try { existingActivities.AddRange(JsonConvert.DeserializeObject<List<Activity>>(existingContent)); } catch { }
            }

            foreach (var item in activities)
                existingActivities.Add(item);

            // Always writes a bare array, so a file stored in the object form is rewritten as an
            // array on the next save.
            File.WriteAllText(activitiesFile, StringCipher.Encrypt(JsonConvert.SerializeObject(existingActivities)), Encoding.UTF8);
        }
        catch { }
    }

    /// <summary>
    /// Runs after installation. Directory removals and six cleanup steps each sit in their own try,
    /// so one failure doesn't stop the others. From RemoveEmptyAssemblyFolders on, the calls are
    /// unguarded, and an exception from any of them skips everything after it.
    /// </summary>
    internal static void CleanAndRegister(List<FallBackFolder> FallBackPaths, string ControlPanelData)
    {
        try
        {
            // The six directory removals run only when the user toggle read with default false is
            // off.
            if (!ProductRegistry.ReadUserToggle(false))
            {
                string CorInstallDir = Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23062)), ResourceStringTable.LookupString(23086), ResourceStringTable.LookupString(23098) });
                // Recursive delete. A locked file makes this one removal fail quietly and leaves
                // the rest to run.
                try { if (Directory.Exists(CorInstallDir)) Directory.Delete(CorInstallDir, true); } catch { }

                CorInstallDir = Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23241)), ResourceStringTable.LookupString(23258), ResourceStringTable.LookupString(23250), ResourceStringTable.LookupString(23098) });
                try { if (Directory.Exists(CorInstallDir)) Directory.Delete(CorInstallDir, true); } catch { }

                CorInstallDir = Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23271)), ResourceStringTable.LookupString(23258), ResourceStringTable.LookupString(23250), ResourceStringTable.LookupString(23098) });
                try { if (Directory.Exists(CorInstallDir)) Directory.Delete(CorInstallDir, true); } catch { }

                CorInstallDir = Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23283)), ResourceStringTable.LookupString(23258), ResourceStringTable.LookupString(23250), ResourceStringTable.LookupString(23098) });
                try { if (Directory.Exists(CorInstallDir)) Directory.Delete(CorInstallDir, true); } catch { }

                CorInstallDir = Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23199)), ResourceStringTable.LookupString(23258), ResourceStringTable.LookupString(23250), ResourceStringTable.LookupString(23098) });
                try { if (Directory.Exists(CorInstallDir)) Directory.Delete(CorInstallDir, true); } catch { }

                CorInstallDir = Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23211)), ResourceStringTable.LookupString(23258), ResourceStringTable.LookupString(23250), ResourceStringTable.LookupString(23098) });
                try { if (Directory.Exists(CorInstallDir)) Directory.Delete(CorInstallDir, true); } catch { }
            }
        }
        catch { }

        // The looked-up string is used as the full path. File.Delete does not throw when the file
        // is absent.
        try { File.Delete(ResourceStringTable.LookupString(23216)); } catch { }

        // RemoveConfigEntry and SaveFallbackFolders handle their own exceptions. The extra try
        // keeps this sequence going if that changes.
        try { RemoveConfigEntry(); } catch { }
        try { SaveFallbackFolders(FallBackPaths); } catch { }
        try { CleanC1SamplesDirectory(); } catch { }
        try { DisableLegacyConfig(); } catch { }
        try { UpdateLastWriteTimes(); } catch { }
        try { DeleteLegacyFolders(); } catch { }

        RemoveEmptyAssemblyFolders();

        // Registry markers are updated before the old Control Panel entry is removed and before
        // AddToControlPanel adds it back.
        ProductRegistry.UpdateInstallationMarkers();
        ProductRegistry.RemoveControlPanelEntry();
        DirectoryManager.GrantEveryoneAccess(ResourceStringTable.LookupString(23402));
        PostInstallRunner.RunPostInstallTasks(false);
        // Runs after RemoveControlPanelEntry, so the entry is re-created from the current files
        // and version.
        AddToControlPanel(ControlPanelData);
        ProductRegistry.ResetUserFlag();
        CreateShortcut();
        ShellNotifier.NotifyAssociationChanged();
    }

    /// <summary>
    /// For two base locations, deletes each immediate subfolder of the looked-up child folder when
    /// a recursive search finds no file matching the looked-up pattern. A missing root makes
    /// GetDirectories throw, and that root is skipped. An exception partway through stops only the
    /// remaining subfolders of that root.
    /// </summary>
    private static void RemoveEmptyAssemblyFolders()
    {
        try
        {
            foreach (string directory in Directory.GetDirectories(Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23304)), ResourceStringTable.LookupString(23325) })))
            {
                var assemblies = Directory.GetFiles(directory, ResourceStringTable.LookupString(23338), SearchOption.AllDirectories);
                if (assemblies.Count() > 0)
                    continue;

                DirectoryManager.DeleteDirectory(directory);
            }
        }
        catch { }

        try
        {
            foreach (string directory in Directory.GetDirectories(Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23334)), ResourceStringTable.LookupString(23325) })))
            {
                var assemblies = Directory.GetFiles(directory, ResourceStringTable.LookupString(23338), SearchOption.AllDirectories);
                if (assemblies.Count() > 0)
                    continue;

                DirectoryManager.DeleteDirectory(directory);
            }
        }
        catch { }
    }

    /// <summary>
    /// Percentage is index / count × 100, rounded by Convert.ToInt32. For example, 1 of 13 gives
    /// 7.69, reported as 8, and 13 of 13 gives 100. A count of 0 divides to infinity or NaN, and
    /// Convert.ToInt32 throws OverflowException. When Progress is null, the argument, including the
    /// resource lookup, is not evaluated.
    /// </summary>
    private static void UpdateProgressMessage(Action<MessageArgWithPercent> Progress, Int32 count, Int32 index)
    {
        Int32 percentage = Convert.ToInt32((Convert.ToDouble(index) / Convert.ToDouble(count)) * 100);
        Progress?.Invoke(new MessageArgWithPercent()
        {
            Message = Application.Current.Resources[ResourceStringTable.LookupString(23354)].ToString(),
            Percentage = percentage
        });
    }

    /// <summary>
    /// Reports 13 progress steps in total. count starts at 1 and is increased before every later
    /// report, so the last report is 100%. Returns false with error set at three points:
    /// DeleteC1Directories failing, UnregisterInstallationWithError failing, or a directory
    /// deletion throwing. Every other failure is swallowed. On success, error holds the last value
    /// written by an out call.
    /// </summary>
    internal static bool Uninstall(Action<MessageArgWithPercent> progress, out string error)
    {
        Int32 total = 13;
        Int32 count = 1;
        UpdateProgressMessage(progress, total, count);

        // Stops before any other removal if a directory can't be deleted, so the registry and
        // files are still intact at that point.
        if (!DeleteC1Directories(out error))
            return false;
        // Runs only after DeleteC1Directories has succeeded, and doesn't affect the result.
        DeleteVSAssemblies();

        count++;
        UpdateProgressMessage(progress, total, count);
        ProductRegistry.RemoveLegacyMarkers();

        count++;
        UpdateProgressMessage(progress, total, count);
        RemoveConfigEntry();

        count++;
        UpdateProgressMessage(progress, total, count);
        // Only this path and the file deleted in the next step depend on it.
        var temporaryLocation = Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(23498)), ResourceStringTable.LookupString(23490), ResourceStringTable.LookupString(23512) });

        count++;
        UpdateProgressMessage(progress, total, count);
        try
        {
            File.Delete(Path.Combine(temporaryLocation, ResourceStringTable.LookupString(23511)));
        }
        catch { }

        count++;
        UpdateProgressMessage(progress, total, count);
        try
        {
            string filePath = Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(22860)), ResourceStringTable.LookupString(22836), ResourceStringTable.LookupString(22059) });
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
        catch { }

        count++;
        UpdateProgressMessage(progress, total, count);
        try
        {
            File.Delete(Path.Combine(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(22340)), ResourceStringTable.LookupString(21599)));
        }
        catch { }
        try
        {
            File.Delete(Path.Combine(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(22340)), ResourceStringTable.LookupString(22059)));
        }
        catch { }

        count++;
        UpdateProgressMessage(progress, total, count);
        // Removes matching registry subkeys and the user subkey without checking their outcome.
        ProductRegistry.RemoveMatchingSubKeys(out string removedKeys);
        ProductRegistry.RemoveUserSubKey();

        count++;
        UpdateProgressMessage(progress, total, count);
        ProductRegistry.ClearUserFlagValue();
        // Overwrites error, which up to here held the value set by DeleteC1Directories.
        if (!ProductRegistry.UnregisterInstallationWithError(Application.Current.Resources[ResourceStringTable.LookupString(21609)].ToString(), out error))
            return false;

        count++;
        UpdateProgressMessage(progress, total, count);
        try
        {
            var temporaryLocation1 = Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(22860)), ResourceStringTable.LookupString(21830), ResourceStringTable.LookupString(21994) });
            if (Directory.Exists(temporaryLocation1))
                DirectoryManager.DeleteDirectory(temporaryLocation1);
        }
        catch (Exception ex) { error = ex.Message; return false; }

        count++;
        UpdateProgressMessage(progress, total, count);
        try { UpdateLastWriteTimes(); } catch { }

        count++;
        UpdateProgressMessage(progress, total, count);
        ProductRegistry.RemoveUserMarker();

        try
        {
            // The desktop shortcut is looked up by a fixed file name in the current user's desktop
            // folder.
            var desktopShortFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), ResourceStringTable.LookupString(21889));
            if (File.Exists(desktopShortFileName))
                File.Delete(desktopShortFileName);
        }
        catch { }

        count++;
        UpdateProgressMessage(progress, total, count);
        try
        {
            // The looked-up string is used as a full path. The existence check keeps the delete
            // from running when the file is absent.
            string StartMenuProgramsFile = ResourceStringTable.LookupString(20752);
            if (File.Exists(StartMenuProgramsFile))
                File.Delete(StartMenuProgramsFile);
        }
        catch { }
        return true;
    }

    /// <summary>
    /// Tries 20 base keys against 5 sub-paths, one of which has two segments, for up to 100
    /// candidate directories. Keys that resolve to null or empty are skipped. The first directory
    /// that exists and can't be deleted stops the whole pass and returns false with a formatted
    /// message. Directories removed before that stay removed.
    /// </summary>
    private static bool DeleteC1Directories(out string error)
    {
        error = "";
        string[] baseKeys = new string[]
        {
            ResourceStringTable.LookupString(28229), ResourceStringTable.LookupString(28188), ResourceStringTable.LookupString(28295), ResourceStringTable.LookupString(28477),
            ResourceStringTable.LookupString(28468), ResourceStringTable.LookupString(27714), ResourceStringTable.LookupString(27738), ResourceStringTable.LookupString(27894),
            ResourceStringTable.LookupString(27566), ResourceStringTable.LookupString(26820), ResourceStringTable.LookupString(26961), ResourceStringTable.LookupString(27122),
            ResourceStringTable.LookupString(26115), ResourceStringTable.LookupString(26352), ResourceStringTable.LookupString(26486), ResourceStringTable.LookupString(25654),
            ResourceStringTable.LookupString(25799), ResourceStringTable.LookupString(25769), ResourceStringTable.LookupString(25998), ResourceStringTable.LookupString(26015)
        };
        string[][] subPaths = new string[][]
        {
            new string[] { ResourceStringTable.LookupString(26024) },
            new string[] { ResourceStringTable.LookupString(26037) },
            new string[] { ResourceStringTable.LookupString(25091), ResourceStringTable.LookupString(26037) },
            new string[] { ResourceStringTable.LookupString(25324) },
            new string[] { ResourceStringTable.LookupString(25439) }
        };

        foreach (string baseKey in baseKeys)
        {
            try
            {
                string basePath = DirectoryManager.ResolvePath(baseKey);
                if (string.IsNullOrEmpty(basePath))
                    continue;

                foreach (string[] subPath in subPaths)
                {
                    // Puts the base path in front of the sub-path segments, so a two-segment entry
                    // yields base/first/second.
                    string path = Path.Combine(new string[] { basePath }.Concat(subPath).ToArray());
                    // DeleteDirectory returning false is turned into an exception so the catch
                    // below can set error from the resource format string.
                    if (Directory.Exists(path) && !DirectoryManager.DeleteDirectory(path))
                        throw new Exception(string.Format(Application.Current.Resources[ResourceStringTable.LookupString(25450)].ToString(), path));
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

    /// <summary>
    /// For each of 20 keys that resolve, looks in a fixed subfolder and deletes it only when a
    /// recursive search finds no file matching the looked-up pattern. A missing subfolder makes
    /// GetFiles throw DirectoryNotFoundException, which is caught, and the next key is tried.
    /// </summary>
    private static void DeleteVSAssemblies()
    {
        foreach (string directory in new string[]
        {
            ResourceStringTable.LookupString(25352), ResourceStringTable.LookupString(25364), ResourceStringTable.LookupString(25385), ResourceStringTable.LookupString(24668),
            ResourceStringTable.LookupString(24959), ResourceStringTable.LookupString(25087), ResourceStringTable.LookupString(32442), ResourceStringTable.LookupString(32673),
            ResourceStringTable.LookupString(31992), ResourceStringTable.LookupString(32054), ResourceStringTable.LookupString(32188), ResourceStringTable.LookupString(31363),
            ResourceStringTable.LookupString(31506), ResourceStringTable.LookupString(30903), ResourceStringTable.LookupString(31158), ResourceStringTable.LookupString(30692),
            ResourceStringTable.LookupString(29705), ResourceStringTable.LookupString(29309), ResourceStringTable.LookupString(29331), ResourceStringTable.LookupString(29586)
        })
        {
            try
            {
                var dllDirectory = DirectoryManager.ResolvePath(directory);
                if (string.IsNullOrEmpty(dllDirectory))
                    continue;

                dllDirectory = Path.Combine(dllDirectory, ResourceStringTable.LookupString(29003));
                var assemblies = Directory.GetFiles(dllDirectory, ResourceStringTable.LookupString(29032), SearchOption.AllDirectories);
                if (assemblies != null && assemblies.Count() == 0)
                    DirectoryManager.DeleteDirectory(dllDirectory);
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Every property of the shortcut comes from the string table, and Create is called right away
    /// on the unnamed instance.
    /// </summary>
    private static void CreateShortcut()
    {
        new ShortCut()
        {
            Icon = ResourceStringTable.LookupString(29028),
            LongName = ResourceStringTable.LookupString(29040),
            TargetBase = ResourceStringTable.LookupString(28953),
            TargetDirectory = ResourceStringTable.LookupString(28945),
            TargetName = ResourceStringTable.LookupString(29150),
            LocationBase = ResourceStringTable.LookupString(29155),
            LocationDirectory = ResourceStringTable.LookupString(29179)
        }.Create();
    }

    /// <summary>
    /// Writes six embedded byte resources into the directory, each in its own try so one locked
    /// file doesn't stop the rest. An existing file is deleted first and then replaced with the
    /// embedded content.
    /// </summary>
    private static void WriteSupportFiles(string directory)
    {
        string file = Path.Combine(directory, ResourceStringTable.LookupString(29173));
        try
        {
            if (File.Exists(file))
                File.Delete(file);
            File.WriteAllBytes(file, Resources.ResourceBytes22);
        }
        catch { }

        try
        {
            file = Path.Combine(directory, ResourceStringTable.LookupString(29057));
            if (File.Exists(file))
                File.Delete(file);
            File.WriteAllBytes(file, Resources.ResourceBytes3);
        }
        catch { }

        try
        {
            file = Path.Combine(directory, ResourceStringTable.LookupString(29074));
            if (File.Exists(file))
                File.Delete(file);
            File.WriteAllBytes(file, Resources.ResourceBytes4);
        }
        catch { }

        try
        {
            file = Path.Combine(directory, ResourceStringTable.LookupString(29115));
            if (File.Exists(file))
                File.Delete(file);
            File.WriteAllBytes(file, Resources.ResourceBytes5);
        }
        catch { }

        try
        {
            file = Path.Combine(directory, ResourceStringTable.LookupString(3671));
            if (File.Exists(file))
                File.Delete(file);
            File.WriteAllBytes(file, Resources.ResourceBytes6);
        }
        catch { }

        try
        {
            file = Path.Combine(directory, ResourceStringTable.LookupString(3709));
            if (File.Exists(file))
                File.Delete(file);
            File.WriteAllBytes(file, Resources.ResourceBytes2);
        }
        catch { }
    }

    /// <summary>
    /// Copies the running executable and a companion file into a fixed target folder, writes an
    /// icon, a data file and support files there, and registers a Control Panel entry that points
    /// at the copied executable. An exception at any step abandons the steps after it without
    /// reporting, so the registry entry is written only once all files are in place.
    /// </summary>
    private static void AddToControlPanel(string data)
    {
        try
        {
            string location = Assembly.GetExecutingAssembly().Location;
            // FileVersion comes from the version resource of the running executable, and that is
            // the version recorded in the entry.
            string version = FileVersionInfo.GetVersionInfo(location).FileVersion;
            ComputeHash(location, false);
            string existingHash = "";

            string targetDirectory = Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(3596)), ResourceStringTable.LookupString(3588), ResourceStringTable.LookupString(3610) });
            if (!Directory.Exists(targetDirectory))
                Directory.CreateDirectory(targetDirectory);

            // The caller's data is written only when it is non-empty. Otherwise any earlier copy
            // stays.
            if (!string.IsNullOrEmpty(data))
                File.WriteAllText(Path.Combine(targetDirectory, ResourceStringTable.LookupString(3633)), data);

            string targetFile = Path.Combine(targetDirectory, ResourceStringTable.LookupString(3805));
            // existingHash stays empty when the target file doesn't exist yet.
            if (File.Exists(targetFile))
                existingHash = ComputeHash(targetFile, false);

            if (existingHash != location)
            {
                File.Copy(location, targetFile, true);
                // The companion file name is the executable path plus a looked-up suffix. If it is
                // missing, the copy throws and the icon, data, support files and registration are
                // all skipped.
                File.Copy(location + ResourceStringTable.LookupString(3810), targetFile + ResourceStringTable.LookupString(3810), true);

                string iconFile = Path.Combine(targetDirectory, ResourceStringTable.LookupString(3834));
                if (File.Exists(iconFile))
                    File.Delete(iconFile);

                using (FileStream stream = new FileStream(iconFile, FileMode.Create, FileAccess.Write))
                {
                    Resources.ResourceIcon2.Save(stream);
                }

                string dataFile = Path.Combine(targetDirectory, ResourceStringTable.LookupString(3718));
                if (File.Exists(dataFile))
                    File.Delete(dataFile);
                File.WriteAllBytes(dataFile, Resources.ResourceBytes12);

                WriteSupportFiles(targetDirectory);
                // The icon path given here is the same file written above.
                ProductRegistry.MakeControlPanelEntry(version, ResourceStringTable.LookupString(3746), targetFile, Path.Combine(targetDirectory, ResourceStringTable.LookupString(3834)));
            }
        }
        catch { }
    }

    /// <summary>
    /// Deletes nothing. For each of 13 lowercased keys it checks two candidate folders, base/sub
    /// and base/mid/sub, and grants access on every subdirectory under any that exist. Each
    /// candidate is handled in its own try.
    /// </summary>
    internal static void DeleteLegacyFolders()
    {
        List<string> list = new List<string>()
        {
            ResourceStringTable.LookupString(3915),
            ResourceStringTable.LookupString(3927),
            ResourceStringTable.LookupString(3939),
            ResourceStringTable.LookupString(3848),
            ResourceStringTable.LookupString(3860),
            ResourceStringTable.LookupString(3872),
            ResourceStringTable.LookupString(4045),
            ResourceStringTable.LookupString(4057),
            ResourceStringTable.LookupString(4069),
            ResourceStringTable.LookupString(4086),
            ResourceStringTable.LookupString(3975),
            ResourceStringTable.LookupString(3984),
            ResourceStringTable.LookupString(4001)
        };
        foreach (string i in list)
        {
            var path = Path.Combine(DirectoryManager.ResolvePath(i.ToLower()), ResourceStringTable.LookupString(4018));
            try
            {
                // IsPathRooted skips a relative result, which is what Path.Combine produces when
                // the base resolves to an empty string.
                if (Path.IsPathRooted(path) && Directory.Exists(path))
                {
                    GrantAccessToSubdirectories(path);
                }
            }
            catch (Exception)
            {
            }

            path = Path.Combine(new string[] { DirectoryManager.ResolvePath(i.ToLower()), ResourceStringTable.LookupString(3143), ResourceStringTable.LookupString(4018) });
            try
            {
                if (Path.IsPathRooted(path) && Directory.Exists(path))
                {
                    GrantAccessToSubdirectories(path);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// GetDirectories returns only subfolders, searched recursively and filtered by the looked-up
    /// pattern, so the folder passed in doesn't get its access changed here.
    /// </summary>
    private static void GrantAccessToSubdirectories(string path)
    {
        var directories = Directory.GetDirectories(path, ResourceStringTable.LookupString(3167), System.IO.SearchOption.AllDirectories)?.ToList();

        if (directories?.Count() > 0)
        {
            foreach (var directory in directories)
            {
                DirectoryManager.GrantEveryoneAccess(directory);
            }
        }
    }

    /// <summary>
    /// Searches every install directory for files matching the looked-up pattern whose path has a
    /// segment equal to a looked-up name. In each file, only the first line that starts with one
    /// marker and doesn't end with another is replaced with a fixed line. Files are rewritten only
    /// when a line changed. Failures are swallowed per file, per directory and overall.
    /// </summary>
    internal static void DisableLegacyConfig()
    {
        try
        {
            List<string> installDirectories = ProductRegistry.GetInstallDirectories();
            if (installDirectories.Count() == 0)
                return;

            foreach (string directory in installDirectories)
            {
                try
                {
                    var files = Directory.GetFiles(directory, ResourceStringTable.LookupString(3163), SearchOption.AllDirectories)
                                         .Where(file => file.Split(Path.DirectorySeparatorChar).Contains(ResourceStringTable.LookupString(11603)));
                    foreach (string file in files)
                    {
                        try
                        {
                            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
                            bool changed = false;
                            for (int index = 0; index < lines.Length; index++)
                            {
                                string line = lines[index];
                                if (line.Trim().StartsWith(ResourceStringTable.LookupString(3153)) && !line.Trim().EndsWith(ResourceStringTable.LookupString(3193)))
                                {
                                    // The whole line is replaced, so its leading whitespace is
                                    // lost.
                                    lines[index] = ResourceStringTable.LookupString(3188);
                                    changed = true;
                                    break;
                                }
                            }

                            if (changed)
                                File.WriteAllLines(file, lines, Encoding.UTF8);
                        }
                        catch { }
                    }
                }
                catch { }
            }
        }
        catch { }
    }

    /// <summary>
    /// Writes an XML configuration file only when the source folder holds at least one file
    /// matching the looked-up pattern. The file has a primary entry for that folder and, when any
    /// exist, one fallback entry per FallBackFolder whose base and full path both exist. For
    /// example, three fallbacks where one folder is missing give two fallback elements. A missing
    /// source folder makes GetFiles throw, and nothing is written.
    /// </summary>
    private static void SaveFallbackFolders(List<FallBackFolder> paths)
    {
        try
        {
            string sourcePath = Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(3103)), ResourceStringTable.LookupString(3133), ResourceStringTable.LookupString(3095), ResourceStringTable.LookupString(3108) });
            var files = Directory.GetFiles(sourcePath, ResourceStringTable.LookupString(3125));
            if (files != null && files.Count() == 0)
                return;

            string configDirectory = Path.Combine(new string[] { DirectoryManager.ResolvePath(ResourceStringTable.LookupString(3103)), ResourceStringTable.LookupString(3277), ResourceStringTable.LookupString(3275) });
            if (!Directory.Exists(configDirectory))
                Directory.CreateDirectory(configDirectory);

            XDocument doc = new XDocument();
            doc.Add(new XElement(ResourceStringTable.LookupString(3266)));

            XElement primary = new XElement(ResourceStringTable.LookupString(3280));
            primary.Add(new XElement(ResourceStringTable.LookupString(3303),
                new XAttribute(ResourceStringTable.LookupString(3299), ResourceStringTable.LookupString(3327)),
                new XAttribute(ResourceStringTable.LookupString(3210), sourcePath)));
            doc.Root.Add(primary);

            // A null or empty list leaves out the fallback section entirely.
            if (paths?.Count > 0)
            {
                List<XElement> fallbackElements = new List<XElement>();
                foreach (var fallback in paths)
                {
                    try
                    {
                        // Each fallback needs both its resolved base and its combined path to
                        // exist. Otherwise it is skipped without an element.
                        var fallbackPath = DirectoryManager.ResolvePath(fallback.Base);
                        if (!Directory.Exists(fallbackPath))
                            continue;

                        fallbackPath = Path.Combine(fallbackPath, fallback.Path);
                        if (!Directory.Exists(fallbackPath))
                            continue;

                        XElement element = new XElement(ResourceStringTable.LookupString(3303),
                            new XAttribute(ResourceStringTable.LookupString(3299), fallback.Key),
                            new XAttribute(ResourceStringTable.LookupString(3210), fallbackPath + ResourceStringTable.LookupString(3200)));
                        fallbackElements.Add(element);
                    }
                    catch { }
                }

                if (fallbackElements.Count() > 0)
                {
                    XElement fallbackRoot = new XElement(ResourceStringTable.LookupString(3202));
                    foreach (XElement element in fallbackElements)
                        fallbackRoot.Add(element);
                    doc.Root.Add(fallbackRoot);
                }
            }

            // Save replaces any existing configuration file completely.
            doc.Save(Path.Combine(configDirectory, ResourceStringTable.LookupString(3241)));
        }
        catch { }
    }

    /// <summary>
    /// Edits a configuration file under roaming ApplicationData. It takes the first section element
    /// in the root's default namespace and removes the first descendant whose looked-up attribute
    /// equals a fixed value. If no element matches, or a candidate lacks the attribute, the
    /// resulting exception is caught and the file is not saved.
    /// </summary>
    private static void RemoveConfigEntry()
    {
        try
        {
            string configFile = Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ResourceStringTable.LookupString(3253), ResourceStringTable.LookupString(2925) });
            if (File.Exists(configFile))
            {
                XDocument doc = XDocument.Parse(File.ReadAllText(configFile, Encoding.UTF8));
                IEnumerable<XElement> sections = doc.Root.Descendants(doc.Root.GetDefaultNamespace() + ResourceStringTable.LookupString(2053));
                if (sections != null)
                {
                    XElement section = sections.FirstOrDefault();
                    if (section != null)
                    {
                        section.Descendants(ResourceStringTable.LookupString(2068))
                               .Where(element => element.Attribute(ResourceStringTable.LookupString(11636)).Value == ResourceStringTable.LookupString(11549))
                               .FirstOrDefault()
                               .Remove();
                    }
                }
                // SaveOptions.None writes the document indented.
                doc.Save(configFile, SaveOptions.None);
            }
        }
        catch { }
    }

    /// <summary>
    /// Deletes one fixed subfolder under each of 13 lowercased base keys. There is no exception
    /// handling here, so the first key that throws stops the rest. CleanAndRegister wraps the call
    /// in a try.
    /// </summary>
    internal static void CleanC1SamplesDirectory()
    {
        foreach (string drive in new string[]
        {
            ResourceStringTable.LookupString(2275), ResourceStringTable.LookupString(2185), ResourceStringTable.LookupString(2197), ResourceStringTable.LookupString(2210),
            ResourceStringTable.LookupString(2382), ResourceStringTable.LookupString(2360), ResourceStringTable.LookupString(1909), ResourceStringTable.LookupString(1950),
            ResourceStringTable.LookupString(1974), ResourceStringTable.LookupString(1095), ResourceStringTable.LookupString(1104), ResourceStringTable.LookupString(1376),
            ResourceStringTable.LookupString(1503)
        })
        {
            DirectoryManager.DeleteDirectory(Path.Combine(DirectoryManager.ResolvePath(drive.ToLower()), ResourceStringTable.LookupString(626)));
        }
    }

    /// <summary>
    /// Starts every helper executable that exists under four lowercased base keys, all at once and
    /// without waiting, then waits for each in turn. The total wait is roughly the slowest helper.
    /// A helper that fails to start is skipped, and its Process is not kept.
    /// </summary>
    internal static void RunHelperProcesses()
    {
        List<string> list = new List<string>() { ResourceStringTable.LookupString(643), ResourceStringTable.LookupString(345), ResourceStringTable.LookupString(7861), ResourceStringTable.LookupString(8101) };

        List<Process> CleanupprocessList = new List<Process>();

        foreach (string item in list)
        {
            try
            {
                string path = Path.Combine(DirectoryManager.ResolvePath(item.ToLower()), ResourceStringTable.LookupString(7224));

                if (File.Exists(path))
                {
                    Process p = new Process();
                    ProcessStartInfo info = new ProcessStartInfo()
                    {
                        FileName = path,
                        Arguments = ResourceStringTable.LookupString(7219),
                        CreateNoWindow = !Settings.Default.DisplayUnZip,
                        WindowStyle = Settings.Default.DisplayUnZip ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden
                    };

                    p.StartInfo = info;
                    p.Start();
                    CleanupprocessList.Add(p);
                }
            }
            catch { }
        }

        foreach (Process p in CleanupprocessList)
        {
            // WaitForExit and Dispose sit outside any try, so an exception here ends the loop, and
            // later processes are neither waited on nor disposed.
            p.WaitForExit();
            p.Dispose();
        }
    }

    /// <summary>
    /// Sets a fixed file's last-write time to the current local time under each of 13 lowercased
    /// base keys. A missing file makes SetLastWriteTime throw, and that key is skipped without
    /// stopping the others.
    /// </summary>
    internal static void UpdateLastWriteTimes()
    {
        foreach (string drive in new string[]
        {
            ResourceStringTable.LookupString(7481), ResourceStringTable.LookupString(4661), ResourceStringTable.LookupString(4928), ResourceStringTable.LookupString(5059),
            ResourceStringTable.LookupString(4223), ResourceStringTable.LookupString(4329), ResourceStringTable.LookupString(4464), ResourceStringTable.LookupString(4551),
            ResourceStringTable.LookupString(4563), ResourceStringTable.LookupString(4529), ResourceStringTable.LookupString(11783), ResourceStringTable.LookupString(11975),
            ResourceStringTable.LookupString(11984)
        })
        {
            try
            {
                File.SetLastWriteTime(Path.Combine(DirectoryManager.ResolvePath(drive.ToLower()), ResourceStringTable.LookupString(12001)), DateTime.Now);
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Writes an embedded executable into the given directory if it is absent and runs it with an
    /// argument string built from a resolved path and a log path, blocking until it exits. Every
    /// failure, including a failed start, is swallowed.
    /// </summary>
    internal static void RunSetupProcess(string directory)
    {
        try
        {
            var file = Path.Combine(directory, ResourceStringTable.LookupString(11905));
            if (!File.Exists(file))
                File.WriteAllBytes(file, Resources.ResourceBytes15);

            var path = Path.Combine(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(11931)), ResourceStringTable.LookupString(11951));
            var logPath = ResourceStringTable.LookupString(12102);

            Process p = new Process() { EnableRaisingEvents = true };
            ProcessStartInfo info = new ProcessStartInfo();
            info.CreateNoWindow = !Settings.Default.DisplayUnZip;
            info.WindowStyle = Settings.Default.DisplayUnZip ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
            info.FileName = file;
            // The argument string is built in order: a prefix, the resolved path and a closing
            // piece, then two fixed switches, then a second prefix, the log path and the same
            // closing piece.
            info.Arguments = ResourceStringTable.LookupString(12138) + path + ResourceStringTable.LookupString(12129);
            info.Arguments += ResourceStringTable.LookupString(12131);
            info.Arguments += ResourceStringTable.LookupString(12042);
            info.Arguments = info.Arguments + ResourceStringTable.LookupString(12034) + logPath + ResourceStringTable.LookupString(12129);
            p.StartInfo = info;
            p.Start();
            p.WaitForExit();
        }
        catch { }
    }

    /// <summary>
    /// Opens an existing named mutex, waits up to timeout for it, and releases it right away, so it
    /// reports whether another holder let go in time rather than keeping ownership. It also returns
    /// true when no such mutex exists or the handle has been disposed.
    /// </summary>
    internal static bool TryAcquireInstanceMutex(TimeSpan timeout)
    {
        Mutex mutex = null;
        bool acquired = false;

        // Synchronize is needed to wait on the mutex and Modify to release it. The wait is bounded
        // by timeout and returns false if another holder keeps it that long.
        try { mutex = Mutex.OpenExisting(ResourceStringTable.LookupString(12054), MutexRights.Synchronize | MutexRights.Modify); acquired = mutex.WaitOne(timeout, false); }
        catch (WaitHandleCannotBeOpenedException) { /* mutex doesn't exist */ acquired = true; }
        catch (ObjectDisposedException) { acquired = true; }
        finally
        {
            // Releases only when the wait succeeded. In the not-found case mutex is still null, so
            // nothing is released or disposed.
            if (mutex != null && acquired) { mutex.ReleaseMutex(); }
            mutex?.Dispose();
        }
        return acquired;
    }

    /// <summary>
    /// Returns true only when none of the five looked-up process names has a running instance. Any
    /// stops at the first name that does.
    /// </summary>
    internal static bool NoBlockingProcesses()
    {
        List<string> ProcessNames = new List<string>()
        {
            ResourceStringTable.LookupString(12065),
            ResourceStringTable.LookupString(12088),
            ResourceStringTable.LookupString(12083),
            ResourceStringTable.LookupString(12277),
            ResourceStringTable.LookupString(11340)
        };
        return !ProcessNames.Any((name) => Process.GetProcessesByName(name).Length != 0);
    }

    /// <summary>
    /// Returns a SHA-256 hex string for the file, or an empty string if reading or hashing throws.
    /// With content false it hashes the raw bytes. With content true it reads the file as UTF-8
    /// text and hashes that text re-encoded, so a byte-order mark or invalid bytes make the two
    /// modes differ for the same file.
    /// </summary>
    internal static string ComputeHash(string file, bool content = false)
    {
        try
        {
            if (!content)
            {
                byte[] getByte = File.ReadAllBytes(file);
                using (SHA256 sha = new SHA256CryptoServiceProvider())
                {
                    var hash = sha.ComputeHash(getByte);
                    // BitConverter.ToString gives uppercase byte pairs joined by hyphens, and the
                    // looked-up string is then removed from that text.
                    return BitConverter.ToString(hash).Replace(ResourceStringTable.LookupString(11335), string.Empty);
                }
            }
            else
            {
                using (SHA256 sha = SHA256.Create())
                {
                    // Decoding and re-encoding normalises the text, so files with identical text
                    // but different encoding details give the same hash.
                    byte[] hashvalue = sha.ComputeHash(Encoding.UTF8.GetBytes(File.ReadAllText(file, Encoding.UTF8)));
                    StringBuilder builder = new StringBuilder();
                    // Each byte is formatted with the looked-up format string, and the pieces are
                    // appended in order.
                    foreach (var b in hashvalue) { builder.Append(b.ToString(ResourceStringTable.LookupString(11347))); }
                    return builder.ToString();
                }
            }
        }
        catch { return string.Empty; }
    }
}
