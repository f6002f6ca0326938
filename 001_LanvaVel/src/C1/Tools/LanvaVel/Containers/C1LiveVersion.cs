/*
 * Runs an update of the installation in a fixed series of stages. Update first downloads every
 * installation directory. It then calls the backup routines, runs the external tool per GAC DLL
 * and removes registry entries, then creates directories and extracts assemblies. After that it
 * registers DLLs and registry entries, installs toolbox items, notifies each directory and clears
 * backups. Each stage opens a new Log in _log; the event handlers add sub-logs to whatever _log is
 * open when their event fires, and LogGenerate closes the stage into _mainLog. Progress goes out
 * through the two callbacks given to Update, driven by the shared _pendingCount and _totalCount.
 * Any thrown exception leads to RevertInstallation and a failed OperationCompleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Holds the version's metadata together with the state of one Update run; PropertyChanged is
    /// raised only from the IsAborted setter.
    /// </summary>
    public class C1LiveVersion : INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// Raised at the end of Update with an OperationArg: Succeeded true with the log and a new
        /// Activity, or Succeeded false with the log. Directory_DownloadCompleted also raises it
        /// for a failed or cancelled download.
        /// </summary>
        public event EventHandler OperationCompleted;
        /// <summary>
        /// Raised once, after every directory has downloaded without a failure or abort and before
        /// the backup stage starts.
        /// </summary>
        public event EventHandler DownloadCompleted;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        /// <summary>
        /// The setter acts only on a real change. Setting it to true calls Abort on every
        /// directory. PropertyChanged fires for both directions, with a property name taken from
        /// the resource table.
        /// </summary>
        public bool IsAborted { get => _isAborted; set { if (value != _isAborted) { _isAborted = value; if (value) foreach (var item in Directories) item.Abort(); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ResourceStringTable.LookupString(1316))); } } }
        public string Version { get => _version; set => _version = value; }
        public string DownloadZip { get => _downloadZip; set => _downloadZip = value; }
        public string Prerelease { get => _prerelease; set => _prerelease = value; }
        public string ChangeLog { get => _changeLog; set => _changeLog = value; }
        public string ReadMe { get => _readMe; set => _readMe = value; }
        public ToolBox ToolBox { get => _toolBox; set => _toolBox = value; }
        /// <summary>
        /// Update sums Extracts over this list at its very start without a null check, so the list
        /// must be set before Update is called.
        /// </summary>
        public List<InstallationDirectory> Directories { get => _directories; set => _directories = value; }
        public List<RegistryEntry> RegistryEntries { get => _registryEntries; set => _registryEntries = value; }
        #endregion
        #region Fields
        /// <summary>
        /// Receives the percentage computed in Utility_FileCopied.
        /// </summary>
        Action<DownloadFileArg> _uiUpdateDownloadPercentage;
        /// <summary>
        /// Receives every status text that Update and its helpers build.
        /// </summary>
        Action<MessageArg> _uiUpdateMessageText;
        /// <summary>
        /// The first download message, formatted once as position 1 of the total extract count.
        /// </summary>
        string _downloadMessageStr;
        /// <summary>
        /// Unformatted format string with two placeholders, for position and total.
        /// UpdateMessageString and directory_StateProgressed fill it in, and several stages swap in
        /// their own string.
        /// </summary>
        string _regularMessageStr;
        string _pendingMessage;
        /// <summary>
        /// Takes the out message from RegistryEntry.Add and Remove.
        /// </summary>
        string _message;
        /// <summary>
        /// Shared by every stage. Each stage resets both counters, and the percentage is
        /// _pendingCount / _totalCount × 100.
        /// </summary>
        int _pendingCount;
        int _totalCount;
        /// <summary>
        /// Set by Directory_DownloadCompleted. Update checks it, together with IsAborted, before
        /// each directory and once after the download loop.
        /// </summary>
        bool _downloadFailed;
        bool _isAborted;
        /// <summary>
        /// _mainLog is the root log of the run, collecting one sub-log per closed stage. _log is
        /// the stage currently open.
        /// </summary>
        Log _mainLog = new Log();
        Log _log = new Log();
        Activity _activity = new Activity();
        string _version;
        string _downloadZip;
        string _prerelease;
        string _changeLog;
        string _readMe;
        ToolBox _toolBox;
        List<InstallationDirectory> _directories;
        List<RegistryEntry> _registryEntries;
        #endregion

        #region Methods
        /// <summary>
        /// Runs every stage in order on the caller's thread. downloadPath is deleted both on
        /// success and on failure, and c1Directory is used only when reverting. The callbacks are
        /// stored first so that handlers raised during the stages can report progress.
        /// </summary>
        internal void Update(Action<DownloadFileArg> action, Action<MessageArg> actionMessage, string downloadPath, List<BackUpDirectory> backUpDirectories, List<GacDll> gacDlls, List<RegistryEntry> registryEntries, string c1Directory)
        {
            _uiUpdateDownloadPercentage = action;
            _uiUpdateMessageText = actionMessage;
            _downloadFailed = false;
            // Both logs are replaced, so nothing from an earlier run carries over.
            _mainLog = new Log();
            _log = new Log();
            // Example: directories with 3 extracts and with null Extracts give a total of 3 + 0 =
            // 3.
            _totalCount = Directories.Sum(directory => directory.Extracts?.Count ?? 0);
            _downloadMessageStr = string.Format(Application.Current.Resources[ResourceStringTable.LookupString(1481)].ToString(), 1, _totalCount);
            _uiUpdateMessageText?.Invoke(new MessageArg() { Message = _downloadMessageStr });
            // Kept unformatted so directory_StateProgressed can fill in each later position.
            _regularMessageStr = Application.Current.Resources[ResourceStringTable.LookupString(1481)].ToString();
            try
            {
                _log = new Log() { LogText = ResourceStringTable.LookupString(1512), StartTime = DateTime.Now };
                foreach (var directory in Directories)
                {
                    if (directory != null)
                    {
                        // A failed or cancelled download sets _downloadFailed through
                        // Directory_DownloadCompleted, so the remaining directories, and after the
                        // last one the installation, are skipped and Update returns without the
                        // revert or a completion event of its own.
                        if (_downloadFailed || IsAborted) return;
                        // The handlers are attached before DownloadFiles runs, so events raised
                        // during the download reach this instance. The check above can see a
                        // failure only once DownloadCompleted has been raised.
                        directory.DownloadCompleted += Directory_DownloadCompleted;
                        directory.ExtractionCompleted += Directory_ExtractionCompleted;
                        directory.LogGenerated += Directory_LogGenerated;
                        directory.StateProgressed += directory_StateProgressed;
                        directory.DownloadFiles(action, downloadPath, null);
                    }
                }
                // Catches a failure or abort on the last directory. In that case
                // Directory_DownloadCompleted has already reported the outcome.
                if (_downloadFailed || IsAborted) return;
                // Closes the download stage, whose sub-logs came through Directory_LogGenerated.
                LogGenerate(_log);
                DownloadCompleted?.Invoke(this, EventArgs.Empty);
                _totalCount = backUpDirectories == null ? 0 : backUpDirectories.Count;
                _pendingCount = 0;
                _log = new Log() { LogText = ResourceStringTable.LookupString(519), StartTime = DateTime.Now };
                // DirectoryManager.Completed feeds this stage's _log until the handler is removed,
                // right after the stage is closed.
                DirectoryManager.Completed += _utility_LogGenerated1;
                if (backUpDirectories?.Count > 0)
                {
                    foreach (var item in backUpDirectories)
                    {
                        _pendingCount++;
                        _pendingMessage = string.Format(Application.Current.Resources[ResourceStringTable.LookupString(551)].ToString(), _pendingCount, _totalCount);
                        _uiUpdateMessageText?.Invoke(new MessageArg() { Message = _pendingMessage });
                        // Reports the percentage after the increment. With 2 backups, the first
                        // item gives 1 / 2 × 100 = 50 and the second gives 100.
                        Utility_FileCopied(null, null);
                        // A failure marks the stage false and adds it straight to _mainLog,
                        // skipping LogGenerate. The exception then moves control to the catch and
                        // the revert.
                        if (!DirectoryManager.RemoveBackUp(item, false))
                        {
                            _log.Result = false;
                            _mainLog.SubLogs.Add(_log);
                            throw new Exception();
                        }
                    }
                }
                LogGenerate(_log);
                DirectoryManager.Completed -= _utility_LogGenerated1;
                _pendingCount = 0;
                _log = new Log() { LogText = ResourceStringTable.LookupString(565), StartTime = DateTime.Now };
                DirectoryManager.Completed += _utility_LogGenerated2;
                if (backUpDirectories?.Count > 0)
                {
                    foreach (var item in backUpDirectories)
                    {
                        _pendingCount++;
                        _pendingMessage = string.Format(Application.Current.Resources[ResourceStringTable.LookupString(700)].ToString(), _pendingCount, _totalCount);
                        _uiUpdateMessageText?.Invoke(new MessageArg() { Message = _pendingMessage });
                        Utility_FileCopied(null, null);
                        // A second pass over the same backups, this time calling BackUpDirectory,
                        // with its own stage log and handler.
                        if (!DirectoryManager.BackUpDirectory(item, false))
                        {
                            _log.Result = false;
                            _mainLog.SubLogs.Add(_log);
                            throw new Exception();
                        }
                    }
                }
                LogGenerate(_log);
                DirectoryManager.Completed -= _utility_LogGenerated2;
                _totalCount = gacDlls == null ? 0 : gacDlls.Count;
                _pendingCount = 0;
                // When gacDlls is null, this stage is skipped entirely and adds no log.
                if (gacDlls != null)
                {
                    _log = new Log() { LogText = ResourceStringTable.LookupString(8027), StartTime = DateTime.Now };
                    ExternalToolRunner.OperationCompleted += _global_LogGenerated;
                    foreach (var item in gacDlls)
                    {
                        _pendingCount++;
                        _pendingMessage = string.Format(Application.Current.Resources[ResourceStringTable.LookupString(8054)].ToString(), _pendingCount, _totalCount);
                        _uiUpdateMessageText?.Invoke(new MessageArg() { Message = _pendingMessage });
                        Utility_FileCopied(null, null);
                        // There is no failure branch here, so this loop never throws by itself.
                        // RunTool's outcome reaches the stage only through _global_LogGenerated.
                        ExternalToolRunner.RunTool(item.Name);
                    }
                    LogGenerate(_log);
                    ExternalToolRunner.OperationCompleted -= _global_LogGenerated;
                }
                // Removal uses the registryEntries parameter. The later add stage and the revert
                // use the RegistryEntries property instead.
                if (registryEntries != null)
                {
                    _totalCount = registryEntries.Count;
                    _pendingCount = 0;
                    _log = new Log() { LogText = ResourceStringTable.LookupString(7967), StartTime = DateTime.Now };
                    foreach (var item in registryEntries)
                    {
                        _pendingCount++;
                        _pendingMessage = string.Format(Application.Current.Resources[ResourceStringTable.LookupString(7992)].ToString(), _pendingCount, _totalCount);
                        _uiUpdateMessageText?.Invoke(new MessageArg() { Message = _pendingMessage });
                        Utility_FileCopied(null, null);
                        item.LogGenerated += _registry_LogGenerated;
                        // A false result throws, which leads to the revert. The entry's own log
                        // arrives through _registry_LogGenerated.
                        if (!item.Remove(out _message))
                        {
                            _log.Result = false;
                            _mainLog.SubLogs.Add(_log);
                            throw new Exception();
                        }
                    }
                    LogGenerate(_log);
                }
                // Null entries count toward the total but are skipped. Example: [a, null] reports
                // 50 and then 100, and creates only a.
                _totalCount = Directories == null ? 0 : Directories.Count;
                _pendingCount = 0;
                _log = new Log() { LogText = ResourceStringTable.LookupString(8141), StartTime = DateTime.Now };
                DirectoryManager.Completed += _utility_LogGenerated3;
                if (Directories?.Count > 0)
                {
                    foreach (var item in Directories)
                    {
                        _pendingCount++;
                        _pendingMessage = string.Format(Application.Current.Resources[ResourceStringTable.LookupString(8187)].ToString(), _pendingCount, _totalCount);
                        _uiUpdateMessageText?.Invoke(new MessageArg() { Message = _pendingMessage });
                        Utility_FileCopied(null, null);
                        if (item != null && !item.CreateDirectory())
                        {
                            _log.Result = false;
                            _mainLog.SubLogs.Add(_log);
                            throw new Exception();
                        }
                    }
                }
                LogGenerate(_log);
                DirectoryManager.Completed -= _utility_LogGenerated3;
                // Starts at 1 so the first message reads position 1. The StateProgressed handler
                // attached in the download loop then advances the count with the format string set
                // below.
                _pendingCount = 1;
                _totalCount = Directories.Sum(directory => directory.Extracts?.Count ?? 0);
                _pendingMessage = string.Format(Application.Current.Resources[ResourceStringTable.LookupString(7356)].ToString(), _pendingCount, _totalCount);
                _uiUpdateMessageText?.Invoke(new MessageArg() { Message = _pendingMessage });
                _regularMessageStr = Application.Current.Resources[ResourceStringTable.LookupString(7356)].ToString();
                _log = new Log() { LogText = ResourceStringTable.LookupString(7566), StartTime = DateTime.Now };
                if (Directories?.Count > 0)
                {
                    foreach (var item in Directories)
                    {
                        // ExtractionCompleted now drives the percentage through
                        // Utility_FileCopied.
                        item.ExtractionCompleted += Utility_FileCopied;
                        // A false return from any directory ends the stage with an exception and
                        // leads to the revert.
                        if (!item.ExtractAssemblies(action, downloadPath, null))
                        {
                            _log.Result = false;
                            _mainLog.SubLogs.Add(_log);
                            throw new Exception();
                        }
                    }
                }
                LogGenerate(_log);
                if (gacDlls?.Count > 0)
                {
                    _log = new Log() { LogText = ResourceStringTable.LookupString(4803), StartTime = DateTime.Now };
                    _pendingCount = 1;
                    _totalCount = gacDlls?.Count ?? 0;
                    _regularMessageStr = Application.Current.Resources[ResourceStringTable.LookupString(4874)].ToString();
                    // UpdateMessageString increments before it formats and sends nothing once the
                    // count passes the total.
                    UpdateMessageString(null, null);
                    foreach (var item in gacDlls)
                    {
                        Utility_FileCopied(null, null);
                        item.LogGenerated += GacDll_LogGenerated;
                        item.Gac();
                        UpdateMessageString(null, null);
                    }
                    LogGenerate(_log);
                }
                if (RegistryEntries?.Count > 0)
                {
                    _log = new Log() { LogText = ResourceStringTable.LookupString(4998), StartTime = DateTime.Now };
                    _pendingCount = 0;
                    _totalCount = RegistryEntries?.Count ?? 0;
                    // Both flags are computed once for the whole stage. forceLegacy is true only
                    // when all four resolved paths are null or empty.
                    bool is64BitSystem = ProductRegistry.IsRunningOn64BitSystem();
                    bool forceLegacy = string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(5027))) && string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(4175))) && string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(4187))) && string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(4342)));
                    foreach (var item in RegistryEntries)
                    {
                        _pendingCount++;
                        Utility_FileCopied(null, null);
                        _regularMessageStr = Application.Current.Resources[ResourceStringTable.LookupString(4445)].ToString();
                        UpdateMessageString(null, null);
                        item.LogGenerated += Registry_LogGenerated;
                        // A false return from any entry stops the stage and triggers the revert.
                        if (!item.Add(false, forceLegacy, is64BitSystem, null, out _message))
                        {
                            _log.Result = false;
                            _mainLog.SubLogs.Add(_log);
                            throw new Exception();
                        }
                    }
                    LogGenerate(_log);
                }
                // Toolbox installation is optional. A false result throws, and its log goes
                // straight into _mainLog through ToolBox_LogGenerated rather than into a stage
                // log.
                if (ToolBox != null)
                {
                    ToolBox.LogGenerated += ToolBox_LogGenerated;
                    if (!ToolBox.InstallToolBoxItems(Version, DirectoryManager.ResolvePath(ResourceStringTable.LookupString(4412))))
                        throw new Exception();
                }
                // No handler adds sub-logs to this stage, so LogGenerate marks it true: All over
                // an empty list is true.
                _log = new Log() { LogText = ResourceStringTable.LookupString(4486), StartTime = DateTime.Now };
                if (Directories?.Count > 0)
                {
                    foreach (var item in Directories)
                        item.NotifyAssemblyChange();
                }
                LogGenerate(_log);
                // The final backup clearing ignores RemoveBackUp's result, so a failure here
                // cannot trigger a revert.
                _totalCount = backUpDirectories == null ? 0 : backUpDirectories.Count;
                _pendingCount = 0;
                _log = new Log() { LogText = ResourceStringTable.LookupString(11878), StartTime = DateTime.Now };
                if (backUpDirectories?.Count > 0)
                {
                    foreach (var item in backUpDirectories)
                    {
                        _pendingCount++;
                        Utility_FileCopied(null, null);
                        _pendingMessage = string.Format(Application.Current.Resources[ResourceStringTable.LookupString(551)].ToString(), _pendingCount, _totalCount);
                        _uiUpdateMessageText?.Invoke(new MessageArg() { Message = _pendingMessage });
                        DirectoryManager.RemoveBackUp(item, false);
                    }
                }
                LogGenerate(_log);
                // The download folder is removed here on success, and in the catch on failure.
                DirectoryManager.DeleteDirectory(downloadPath);
                // Closes _mainLog: its Result comes from all sub-logs and its error text is empty.
                SetMessageStatus("");
                // Records the run as an Activity with a new GUID, the current UTC ticks and this
                // Version. Only the success path passes it on.
                _activity = new Activity() { ID = Guid.NewGuid().ToString(), Time = DateTime.UtcNow.Ticks, Type = 3, Version = Version };
                OperationCompleted?.Invoke(this, new OperationArg() { Succeeded = true, LogEntry = _mainLog, CurrentActivity = _activity });
            }
            catch (Exception ex)
            {
                // The revert's own exceptions are swallowed so the failure report below still goes
                // out.
                try { RevertInstallation(backUpDirectories, gacDlls, c1Directory); } catch { }
                // For the bare exceptions thrown above, this is the default Exception message,
                // which ends up in _mainLog.Error.
                SetMessageStatus(ex.Message);
                DirectoryManager.DeleteDirectory(downloadPath);
                OperationCompleted?.Invoke(this, new OperationArg() { Succeeded = false, LogEntry = _mainLog });
            }
        }
        /// <summary>
        /// Undoes the run from the outside in: backups, GAC entries, registry entries, then toolbox
        /// items. No step's result is checked and nothing here throws on purpose. Its stage logs
        /// are added to the same _mainLog as the failed run.
        /// </summary>
        void RevertInstallation(List<BackUpDirectory> backUpDirectories, List<GacDll> gacDlls, string c1Directory)
        {
            _pendingCount = 0;
            _totalCount = backUpDirectories == null ? 0 : backUpDirectories.Count;
            _log = new Log() { LogText = ResourceStringTable.LookupString(11184), StartTime = DateTime.Now };
            DirectoryManager.Completed += _utility_LogGenerated4;
            if (backUpDirectories?.Count > 0)
            {
                foreach (var item in backUpDirectories)
                {
                    _pendingCount++;
                    _pendingMessage = string.Format(Application.Current.Resources[ResourceStringTable.LookupString(10341)].ToString(), _pendingCount, _totalCount);
                    _uiUpdateMessageText?.Invoke(new MessageArg() { Message = _pendingMessage });
                    Utility_FileCopied(null, null);
                    DirectoryManager.RemoveBackUp(item, true);
                    // For each backup, RemoveBackUp is called and then BackUpDirectory, both with
                    // true, unlike the false used in Update.
                    DirectoryManager.BackUpDirectory(item, true);
                }
            }
            LogGenerate(_log);
            DirectoryManager.Completed -= _utility_LogGenerated4;
            if (gacDlls?.Count > 0)
            {
                _log = new Log() { LogText = ResourceStringTable.LookupString(10353), StartTime = DateTime.Now };
                _pendingCount = 1;
                _totalCount = gacDlls?.Count ?? 0;
                _regularMessageStr = Application.Current.Resources[ResourceStringTable.LookupString(10256)].ToString();
                UpdateMessageString(null, null);
                foreach (var item in gacDlls)
                {
                    Utility_FileCopied(null, null);
                    item.LogGenerated += GacDll_LogGenerated1;
                    // The DLL file name is item.Name plus a suffix from the resource table.
                    string dllName = item.Name + ResourceStringTable.LookupString(10289);
                    string searchPath = c1Directory;
                    // Searches the first named subfolder if it exists, otherwise the second,
                    // otherwise c1Directory itself.
                    string subDirectory = Path.Combine(searchPath, ResourceStringTable.LookupString(10446));
                    if (!Directory.Exists(subDirectory))
                    {
                        subDirectory = Path.Combine(searchPath, ResourceStringTable.LookupString(10438));
                        if (!Directory.Exists(subDirectory))
                            subDirectory = searchPath;
                    }
                    try
                    {
                        // The search is recursive and takes the first match; FirstOrDefault yields
                        // null when nothing matches, and that value is passed on. Any exception
                        // for one DLL is swallowed, so the remaining DLLs are still handled.
                        var dllPath = Directory.GetFiles(subDirectory, dllName, SearchOption.AllDirectories)?.FirstOrDefault();
                        item.Gac(dllPath);
                        UpdateMessageString(null, null);
                    }
                    catch { }
                }
                LogGenerate(_log);
            }
            if (RegistryEntries?.Count > 0)
            {
                _log = new Log() { LogText = ResourceStringTable.LookupString(10459), StartTime = DateTime.Now };
                _pendingCount = 0;
                _totalCount = RegistryEntries?.Count ?? 0;
                bool is64BitSystemReg = ProductRegistry.IsRunningOn64BitSystem();
                // The same all-four-paths-empty rule as in Update, using its own resource keys.
                bool forceLegacyReg = string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(10494))) && string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(10425))) && string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(10577))) && string.IsNullOrEmpty(DirectoryManager.ResolvePath(ResourceStringTable.LookupString(10622)));
                foreach (RegistryEntry item in RegistryEntries)
                {
                    _pendingCount++;
                    Utility_FileCopied(null, null);
                    _regularMessageStr = Application.Current.Resources[ResourceStringTable.LookupString(10506)].ToString();
                    UpdateMessageString(null, null);
                    item.LogGenerated += Registry_LogGenerated1;
                    // The result is ignored, so one failed entry does not stop the others.
                    item.Add(false, forceLegacyReg, is64BitSystemReg, null, out _message);
                }
                LogGenerate(_log);
            }
            if (ToolBox != null)
            {
                ToolBox.LogGenerated += ToolBox_LogGenerated;
                ToolBox.InstallToolBoxItems(Version, DirectoryManager.ResolvePath(ResourceStringTable.LookupString(10525)));
            }
        }
        /// <summary>
        /// Toolbox logs go directly into _mainLog. Arguments that are not LogArg make the cast
        /// throw, and the empty catch drops them.
        /// </summary>
        void ToolBox_LogGenerated(object sender, EventArgs e)
        {
            try { _mainLog.SubLogs.Add(((LogArg)e).Log); } catch { }
        }
        /// <summary>
        /// Increments first, then formats. Example with a total of 2: from 1 it moves to 2 and
        /// shows "2 of 2"; a further call moves to 3 and shows nothing.
        /// </summary>
        void UpdateMessageString(object sender, EventArgs e)
        {
            _pendingCount++;
            if (_pendingCount > _totalCount) return;
            _pendingMessage = string.Format(_regularMessageStr, _pendingCount, _totalCount);
            _uiUpdateMessageText?.Invoke(new MessageArg() { Message = _pendingMessage });
        }
        /// <summary>
        /// Runs the same logic for directory state events, which can arrive during both download
        /// and extraction. Each stage's format string is used in turn.
        /// </summary>
        void directory_StateProgressed(object sender, EventArgs e)
        {
            _pendingCount++;
            if (_pendingCount > _totalCount) return;
            _pendingMessage = string.Format(_regularMessageStr, _pendingCount, _totalCount);
            _uiUpdateMessageText?.Invoke(new MessageArg() { Message = _pendingMessage });
        }
        /// <summary>
        /// Adds the logging data to the specified log
        /// </summary>
        /// <param name="sender"> The object raising the event </param>
        /// <param name="e"> Logging data </param>
        /// <param name="log"> The log that receives the logging data </param>
        void LogGenerate(object sender, EventArgs e, Log log)
        {
            try
            {
                // Arguments that are not LogArg make the cast throw, and the empty catch drops the
                // data. Every wrapper below passes the current _log, so entries land in whichever
                // stage is open when the event fires.
                Log logData = ((LogArg)e).Log;
                if (log != null) log.SubLogs.Add(logData);
            }
            catch { }
        }
        void Directory_ExtractionCompleted(object sender, EventArgs e)
        {
        }
        void Directory_DownloadCompleted(object sender, EventArgs e)
        {
            // The cast assumes directories raise DownloadCompleted with DownloadedDataArg.
            DownloadedDataArg downloadedData = (DownloadedDataArg)e;
            // Either failure or cancellation makes Update stop at its next check.
            _downloadFailed = downloadedData.IsFailed || downloadedData.Cancelled;
            if (downloadedData.IsFailed)
            {
                // On failure, the open download stage log is added unclosed and the run is
                // reported as failed with the log.
                _mainLog.SubLogs.Add(_log);
                _mainLog.Result = false;
                OperationCompleted?.Invoke(this, new OperationArg() { Succeeded = false, LogEntry = _mainLog });
            }
            if (downloadedData.Cancelled)
                OperationCompleted?.Invoke(this, new OperationArg() { Succeeded = true, Aborted = true });
        }
        /// <summary>
        /// Adds the specified log to the "mainLog" after setting "EndTime" , "Result" and "TotalTime" properties
        /// </summary>
        /// <param name="log">The "log" instance</param>
        void LogGenerate(Log log)
        {
            try
            {
                // Result is true only if every sub-log succeeded; an empty list gives true.
                log.Result = log.SubLogs.All(a => a.Result);
                log.EndTime = DateTime.Now;
                TimeSpan timeInterval = log.EndTime - log.StartTime;
                // Uses the Minutes, Seconds and Milliseconds components. A stage of 1 h 2 min
                // 3.004 s is therefore formatted from 2, 3 and 4.
                log.TotalTime = string.Format(ResourceStringTable.LookupString(9934), timeInterval.Minutes, timeInterval.Seconds, timeInterval.Milliseconds);
                _mainLog.SubLogs.Add(log);
            }
            catch { }
        }
        void SetMessageStatus(string error = "")
        {
            // Measures the elapsed time from whatever StartTime _mainLog holds. The same component
            // rule applies as in LogGenerate.
            _mainLog.Result = _mainLog.SubLogs.All(a => a.Result);
            _mainLog.Error = error;
            _mainLog.EndTime = DateTime.Now;
            TimeSpan timeInterval = _mainLog.EndTime - _mainLog.StartTime;
            _mainLog.TotalTime = string.Format(ResourceStringTable.LookupString(9950), timeInterval.Minutes, timeInterval.Seconds, timeInterval.Milliseconds);
        }
        void Utility_FileCopied(object sender, EventArgs e)
        {
            // Rounds to the nearest integer: 1 of 3 gives 33.33, reported as 33, and 2 of 3 gives
            // 66.67, reported as 67.
            _uiUpdateDownloadPercentage?.Invoke(new DownloadFileArg() { Percent = Convert.ToInt32(Convert.ToDouble(_pendingCount) / Convert.ToDouble(_totalCount) * 100) });
        }
        /// <summary>
        /// Logs "utility" execution
        /// </summary>
        /// <param name="sender"> The object raising the event </param>
        /// <param name="e"> Logging data </param>
        void _utility_LogGenerated1(object sender, EventArgs e) => LogGenerate(sender, e, _log);
        /// <summary>
        /// Logs "utility" execution
        /// </summary>
        /// <param name="sender"> The object raising the event </param>
        /// <param name="e"> Logging data </param>
        void _utility_LogGenerated2(object sender, EventArgs e) => LogGenerate(sender, e, _log);
        /// <summary>
        /// Logs "utility" execution
        /// </summary>
        /// <param name="sender"> The object raising the event </param>
        /// <param name="e"> Logging data </param>
        void _utility_LogGenerated3(object sender, EventArgs e) => LogGenerate(sender, e, _log);
        /// <summary>
        /// Logs "utility" execution
        /// </summary>
        /// <param name="sender"> The object raising the event </param>
        /// <param name="e"> Logging data </param>
        void _utility_LogGenerated4(object sender, EventArgs e) => LogGenerate(sender, e, _log);
        /// <summary>
        /// Logs "gac" execution
        /// </summary>
        /// <param name="sender"> The object raising the event </param>
        /// <param name="e"> Logging data </param>
        void _global_LogGenerated(object sender, EventArgs e) => LogGenerate(sender, e, _log);
        /// <summary>
        /// Logs "gac" execution
        /// </summary>
        /// <param name="sender"> The object raising the event </param>
        /// <param name="e"> Logging data </param>
        void GacDll_LogGenerated(object sender, EventArgs e) => LogGenerate(sender, e, _log);
        /// <summary>
        /// Logs "gac" execution
        /// </summary>
        /// <param name="sender"> The object raising the event </param>
        /// <param name="e"> Logging data </param>
        void GacDll_LogGenerated1(object sender, EventArgs e) => LogGenerate(sender, e, _log);
        /// <summary>
        /// Logs "registry" execution
        /// </summary>
        /// <param name="sender"> The object raising the event </param>
        /// <param name="e"> Logging data </param>
        void _registry_LogGenerated(object sender, EventArgs e) => LogGenerate(sender, e, _log);
        /// <summary>
        /// Logs "registry" execution
        /// </summary>
        /// <param name="sender"> The object raising the event </param>
        /// <param name="e"> Logging data </param>
        void Registry_LogGenerated(object sender, EventArgs e) => LogGenerate(sender, e, _log);
        /// <summary>
        /// Logs "registry" execution
        /// </summary>
        /// <param name="sender"> The object raising the event </param>
        /// <param name="e"> Logging data </param>
        void Registry_LogGenerated1(object sender, EventArgs e) => LogGenerate(sender, e, _log);
        /// <summary>
        /// Logs "directory" execution
        /// </summary>
        /// <param name="sender"> The object raising the event </param>
        /// <param name="e"> Logging data </param>
        void Directory_LogGenerated(object sender, EventArgs e) => LogGenerate(sender, e, _log);
        #endregion
    }
}
