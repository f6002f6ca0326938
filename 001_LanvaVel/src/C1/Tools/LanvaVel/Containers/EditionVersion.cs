using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// One version of an edition and its install, repair or removal. PerformAction runs the steps
    /// in the order C1LiveVersion.Update does, on a background task, and ends with exactly one
    /// OperationCompleted, raised on that task as C1LiveVersion raises its own.
    /// </summary>
    public class EditionVersion
    {
        #region Events
        public event EventHandler OperationCompleted;
        public event EventHandler DownloadCompleted;
        #endregion

        #region Properties
        public string DisplayVersion { get => _displayVersion; set => _displayVersion = value; }
        public string Version { get => _version; set => _version = value; }
        /// <summary>
        /// Comma-separated frameworks the version supports.
        /// </summary>
        public string FrameWorkVersions { get => _frameWorkVersions; set => _frameWorkVersions = value; }
        /// <summary>
        /// Comma-separated frameworks checked when nothing of the edition is installed.
        /// </summary>
        public string DefaultCheckFrameWorks { get => _defaultCheckFrameWorks; set => _defaultCheckFrameWorks = value; }
        public List<InstallationDirectory> Directories { get => _directories; set => _directories = value; }
        public List<RegistryEntry> RegistryEntries { get => _registryEntries; set => _registryEntries = value; }
        public List<GacDll> UngacDlls { get => _ungacDlls; set => _ungacDlls = value; }
        public List<DbFactoryProvider> RemoveDbFactories { get => _removeDbFactories; set => _removeDbFactories = value; }
        public List<RegistryEntry> RemoveRegistryEntries { get => _removeRegistryEntries; set => _removeRegistryEntries = value; }
        public bool UpdateJsIntellispell { get => _updateJsIntellispell; set => _updateJsIntellispell = value; }
        /// <summary>
        /// The display name of the edition's control-panel entry.
        /// </summary>
        public string ControlPanelEntry { get => _controlPanelEntry; set => _controlPanelEntry = value; }
        public ToolBox ToolBox { get => _toolBox; set => _toolBox = value; }
        public bool IsTrial { get => _isTrial; set => _isTrial = value; }
        public string ProductSku { get => _productSku; set => _productSku = value; }
        public string SpecialSku { get => _specialSku; set => _specialSku = value; }
        #endregion
        #region Fields
        string _displayVersion;
        string _version;
        string _frameWorkVersions;
        string _defaultCheckFrameWorks;
        List<InstallationDirectory> _directories = new List<InstallationDirectory>();
        List<RegistryEntry> _registryEntries;
        List<GacDll> _ungacDlls;
        List<DbFactoryProvider> _removeDbFactories;
        List<RegistryEntry> _removeRegistryEntries;
        bool _updateJsIntellispell;
        string _controlPanelEntry;
        ToolBox _toolBox;
        bool _isTrial;
        string _productSku;
        string _specialSku;
        Action<DownloadFileArg> _uiUpdateDownloadPercentage;
        Action<MessageArg> _uiUpdateMessageText;
        Log _mainLog = new Log();
        Log _log = new Log();
        int _pendingCount;
        int _totalCount;
        bool _downloadFailed;
        bool _downloadCancelled;
        string _regularMessage;
        #endregion

        #region Methods
        /// <summary>
        /// Clears what the last action left: its logs and its download state.
        /// </summary>
        internal void ResetXml()
        {
            _mainLog = new Log();
            _log = new Log();
            _downloadFailed = _downloadCancelled = false;
        }

        /// <summary>
        /// Installs or repairs the version with the frameworks of the given tags (null: all), or,
        /// with remove set, removes it. installationStatus tells a repair from an install.
        /// </summary>
        internal void PerformAction(Action<DownloadFileArg> action, Action<MessageArg> actionMessage, string downloadPath, List<BackUpDirectory> backUpDirectories, List<BackupFile> backupFiles, bool remove, MsiInstallArgs msiInstallArgs, List<string> earlierInstallation, List<string> tags, EditionInstallationStatus installationStatus, bool useOldVersion)
        {
            _uiUpdateDownloadPercentage = action;
            _uiUpdateMessageText = actionMessage;
            ResetXml();
            _mainLog.StartTime = DateTime.Now;
            if (remove)
            {
                Task.Factory.StartNew(() => Remove(downloadPath, msiInstallArgs));
            }
            else
            {
                bool repair = installationStatus?.InstallationState == InstallationStates.IsInstalled && installationStatus.InstalledVersion?.ToString() == Version;
                Task.Factory.StartNew(() => Install(downloadPath, backUpDirectories, msiInstallArgs, tags, repair ? ActivityType.Repair : ActivityType.Install));
            }
        }

        /// <summary>
        /// Download, remove old backups, back up, unregister, create the folders, extract,
        /// register, notify, clean up. A failing step throws and triggers the revert; a failed or
        /// stopped download ends the action before anything on the machine has changed.
        /// </summary>
        void Install(string downloadPath, List<BackUpDirectory> backUpDirectories, MsiInstallArgs msiInstallArgs, List<string> tags, ActivityType activityType)
        {
            OperationArg result;
            try
            {
                if (!Download(downloadPath, tags))
                {
                    SetMessageStatus(string.Empty);
                    result = new OperationArg() { Succeeded = _downloadCancelled, Aborted = _downloadCancelled, LogEntry = _mainLog };
                }
                else
                {
                    DownloadCompleted?.Invoke(this, EventArgs.Empty);
                    RunStep("Remove old backups", "Removing old backups", backUpDirectories, item => DirectoryManager.RemoveBackUp(item, false));
                    RunStep("Back up", "Backing up", backUpDirectories, item => DirectoryManager.BackUpDirectory(item, false));
                    Unregister(msiInstallArgs, false);
                    RunStep("Create the folders", "Creating the folders", Directories, item => item.CreateDirectory());
                    RunStep("Extract", "Extracting", Directories, item =>
                    {
                        item.LogGenerated += Step_LogGenerated;
                        try { return item.ExtractAssemblies(_uiUpdateDownloadPercentage, downloadPath, tags); }
                        finally { item.LogGenerated -= Step_LogGenerated; }
                    });
                    Register();
                    RunStep("Notify the shell", "Notifying the shell", Directories, item => { item.NotifyAssemblyChange(); return true; });
                    RunStep("Remove the backups", "Removing the backups", backUpDirectories, item => { DirectoryManager.RemoveBackUp(item, false); return true; });
                    DeleteDownloadFolder(downloadPath);
                    SetMessageStatus(string.Empty);
                    result = new OperationArg() { Succeeded = true, LogEntry = _mainLog, CurrentActivity = NewActivity(activityType, tags) };
                }
            }
            catch (Exception ex)
            {
                // Errors of the revert are swallowed, so the failure is still reported.
                try { Revert(backUpDirectories); } catch { }
                SetMessageStatus(ex.Message);
                DeleteDownloadFolder(downloadPath);
                result = new OperationArg() { Succeeded = false, LogEntry = _mainLog };
            }
            OperationCompleted?.Invoke(this, result);
        }

        /// <summary>
        /// Downloads each folder's files; false after a file that failed or was stopped.
        /// </summary>
        bool Download(string downloadPath, List<string> tags)
        {
            _log = new Log() { LogText = "Download", StartTime = DateTime.Now };
            StartStep("Downloading", Directories.Count);
            foreach (InstallationDirectory directory in Directories)
            {
                NextItem();
                directory.DownloadCompleted += Directory_DownloadCompleted;
                directory.LogGenerated += Step_LogGenerated;
                directory.DownloadFiles(_uiUpdateDownloadPercentage, downloadPath, tags);
                directory.DownloadCompleted -= Directory_DownloadCompleted;
                directory.LogGenerated -= Step_LogGenerated;
                if (_downloadFailed)
                    break;
            }
            LogGenerate(_log);
            return !_downloadFailed;
        }

        /// <summary>
        /// Undoes the registration and deletes the folders.
        /// </summary>
        void Remove(string downloadPath, MsiInstallArgs msiInstallArgs)
        {
            OperationArg result;
            try
            {
                Unregister(msiInstallArgs, true);
                RunStep("Delete the folders", "Deleting the folders", Directories, item =>
                {
                    string path = Path.Combine(DirectoryManager.ResolvePath(item.Base ?? string.Empty), item.Path ?? string.Empty);
                    return !Directory.Exists(path) || DirectoryManager.DeleteDirectory(path);
                });
                RunStep("Notify the shell", "Notifying the shell", Directories, item => { item.NotifyAssemblyChange(); return true; });
                DeleteDownloadFolder(downloadPath);
                SetMessageStatus(string.Empty);
                result = new OperationArg() { Succeeded = true, LogEntry = _mainLog, CurrentActivity = NewActivity(ActivityType.Uninstall, null) };
            }
            catch (Exception ex)
            {
                SetMessageStatus(ex.Message);
                DeleteDownloadFolder(downloadPath);
                result = new OperationArg() { Succeeded = false, LogEntry = _mainLog };
            }
            OperationCompleted?.Invoke(this, result);
        }

        /// <summary>
        /// Takes the edition's earlier registration off the machine: its assemblies from the
        /// global assembly cache, its registry entries, its MSI products and, on removal, its
        /// database providers, the version's own registry entries and its control-panel entry. A
        /// value that is already gone is not a failure.
        /// </summary>
        void Unregister(MsiInstallArgs msiInstallArgs, bool remove)
        {
            string message;
            ExternalToolRunner.OperationCompleted += Step_LogGenerated;
            try { RunStep("Remove the assemblies from the global assembly cache", "Removing the assemblies", UngacDlls, item => { ExternalToolRunner.RunTool(item.Name); return true; }); }
            finally { ExternalToolRunner.OperationCompleted -= Step_LogGenerated; }
            List<RegistryEntry> entries = (RemoveRegistryEntries ?? new List<RegistryEntry>()).Concat(remove ? RegistryEntries ?? new List<RegistryEntry>() : new List<RegistryEntry>()).ToList();
            RunStep("Remove the registry entries", "Removing the registry entries", entries, item =>
            {
                item.LogGenerated += Step_LogGenerated;
                item.Remove(out message);
                item.LogGenerated -= Step_LogGenerated;
                return true;
            });
            RunStep("Uninstall the earlier products", "Uninstalling the earlier products", msiInstallArgs?.productGuids, item =>
            {
                using (Process process = Process.Start(new ProcessStartInfo("msiexec.exe", "/x " + item + " /qn") { CreateNoWindow = true, UseShellExecute = false }))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0 || process.ExitCode == 1605;
                }
            });
            if (remove)
            {
                SyncProviders(true);
                _log = new Log() { LogText = "Remove the control-panel entry", StartTime = DateTime.Now };
                bool unregistered = ProductRegistry.UnregisterInstallationWithError(ControlPanelEntry, out message);
                _log.Complete(unregistered, message);
                _mainLog.SubLogs.Add(_log);
                if (!unregistered)
                    throw new Exception(message);
            }
        }

        /// <summary>
        /// Puts the version on the machine's registers: its assemblies into the global assembly
        /// cache, its registry entries, its database providers, its toolbox items and its
        /// control-panel entry.
        /// </summary>
        void Register()
        {
            GacAssemblies();
            AddRegistryEntries(RegistryEntries, true);
            SyncProviders(false);
            if (ToolBox != null)
            {
                // Without Visual Studio the toolbox step fails in the log, but the edition is
                // installed all the same.
                _log = new Log() { LogText = "Install the toolbox items", StartTime = DateTime.Now };
                ToolBox.LogGenerated += Step_LogGenerated;
                ToolBox.InstallToolBoxItems(Version, DirectoryManager.ResolvePath(ResourceStringTable.LookupString(4412)));
                ToolBox.LogGenerated -= Step_LogGenerated;
                LogGenerate(_log);
            }
            _log = new Log() { LogText = "Add the control-panel entry", StartTime = DateTime.Now };
            string program = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;
            // An edition's entry starts the control panel, where the edition is removed; only the
            // program's own entry passes the uninstall argument.
            ProductRegistry.MakeControlPanelEntry(Version, ControlPanelEntry, program, program, string.Empty);
            LogGenerate(_log);
        }

        void GacAssemblies()
        {
            RunStep("Add the assemblies to the global assembly cache", "Adding the assemblies", UngacDlls, item =>
            {
                item.LogGenerated += Step_LogGenerated;
                item.Gac();
                item.LogGenerated -= Step_LogGenerated;
                return true;
            });
        }

        /// <summary>
        /// Adds the entries in the registry view of this machine; with mustSucceed an entry that
        /// cannot be written fails the step.
        /// </summary>
        void AddRegistryEntries(List<RegistryEntry> entries, bool mustSucceed)
        {
            string message;
            bool is64BitSystem = ProductRegistry.IsRunningOn64BitSystem();
            RunStep("Add the registry entries", "Adding the registry entries", entries, item =>
            {
                item.LogGenerated += Step_LogGenerated;
                try { return item.Add(false, false, is64BitSystem, null, out message) || !mustSucceed; }
                finally { item.LogGenerated -= Step_LogGenerated; }
            });
        }

        /// <summary>
        /// Adds the edition's database providers to the machine configuration, or removes them.
        /// </summary>
        void SyncProviders(bool remove)
        {
            if (!(RemoveDbFactories?.Count > 0))
                return;
            _log = new Log() { LogText = remove ? "Remove the database providers" : "Add the database providers", StartTime = DateTime.Now };
            string machineConfig = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "Config", "machine.config");
            ProviderConfigWriter.Completed += Step_LogGenerated;
            try
            {
                if (remove)
                    ProviderConfigWriter.PruneDbFactoryProviders(machineConfig, RemoveDbFactories);
                else
                    ProviderConfigWriter.SyncDbFactoryProviders(machineConfig, RemoveDbFactories);
            }
            catch { }
            ProviderConfigWriter.Completed -= Step_LogGenerated;
            LogGenerate(_log);
        }

        /// <summary>
        /// Best effort rollback, as C1LiveVersion does it: the backups go back in place, and what
        /// Unregister took off (the assemblies, the registry entries) is registered again.
        /// </summary>
        void Revert(List<BackUpDirectory> backUpDirectories)
        {
            RunStep("Restore the backups", "Restoring the backups", backUpDirectories, item =>
            {
                DirectoryManager.RemoveBackUp(item, true);
                DirectoryManager.BackUpDirectory(item, true);
                return true;
            });
            GacAssemblies();
            AddRegistryEntries(RemoveRegistryEntries, false);
        }

        /// <summary>
        /// Runs a step over its items with progress, as one log; an item that answers false fails
        /// the step and throws.
        /// </summary>
        void RunStep<T>(string logText, string message, List<T> items, Func<T, bool> run)
        {
            if (!(items?.Count > 0))
                return;
            _log = new Log() { LogText = logText, StartTime = DateTime.Now };
            DirectoryManager.Completed += Step_LogGenerated;
            try
            {
                StartStep(message, items.Count);
                foreach (T item in items)
                {
                    NextItem();
                    if (!run(item))
                    {
                        // The failed step's log is added here because the throw skips its
                        // LogGenerate call.
                        _log.Complete(false, string.Empty);
                        _mainLog.SubLogs.Add(_log);
                        throw new Exception(logText + " failed.");
                    }
                }
            }
            finally
            {
                DirectoryManager.Completed -= Step_LogGenerated;
            }
            LogGenerate(_log);
        }

        void StartStep(string message, int total)
        {
            _regularMessage = message + " {0} of {1}";
            _pendingCount = 0;
            _totalCount = total;
        }

        void NextItem()
        {
            _pendingCount++;
            _uiUpdateMessageText?.Invoke(new MessageArg() { Message = string.Format(_regularMessage, _pendingCount, _totalCount) });
            _uiUpdateDownloadPercentage?.Invoke(new DownloadFileArg() { Percent = _pendingCount * 100 / _totalCount });
        }

        void DeleteDownloadFolder(string downloadPath)
        {
            if (Directory.Exists(downloadPath))
                DirectoryManager.DeleteDirectory(downloadPath);
        }

        Activity NewActivity(ActivityType type, List<string> tags)
        {
            return new Activity() { ID = Guid.NewGuid().ToString(), Time = DateTime.UtcNow.Ticks, Type = (int)type, Version = Version, FrameWorks = tags == null ? null : string.Join(",", tags) };
        }

        /// <summary>
        /// Adds the step's log to the main log after setting its end, its time and its result: the
        /// results of its own entries, so a step with none counts as succeeded.
        /// </summary>
        void LogGenerate(Log log)
        {
            log.Complete(log.SubLogs.All(a => a.Result), log.Error);
            _mainLog.SubLogs.Add(log);
        }

        void SetMessageStatus(string error)
        {
            _mainLog.Complete(_mainLog.SubLogs.All(a => a.Result), error);
            _uiUpdateMessageText?.Invoke(new MessageArg() { Message = string.Empty });
        }

        void Directory_DownloadCompleted(object sender, EventArgs e)
        {
            DownloadedDataArg downloadedData = (DownloadedDataArg)e;
            _downloadFailed |= downloadedData.IsFailed || downloadedData.Cancelled;
            _downloadCancelled |= downloadedData.Cancelled;
        }

        /// <summary>
        /// Adds a step's own log entries, which arrive as LogArg, to the log of the step.
        /// </summary>
        void Step_LogGenerated(object sender, EventArgs e)
        {
            try { _log.SubLogs.Add(((LogArg)e).Log); } catch { }
        }
        #endregion
    }
}
