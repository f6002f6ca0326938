/*
 * Bindable model of one installable product edition that drives its own install run and reports
 * progress and results to a WPF view. Assigning ControlPanelEntry asks ProductRegistry for the
 * current installation state, which sets InstalledVersion and IsChecked. Assigning SelectedVersion
 * or InstallableVersion rebuilds the InstallOptions tree for that version. StartInstallation picks
 * the matching EditionVersion as the updater, copies this edition's settings into it, subscribes
 * to its completion events and calls PerformAction with progress callbacks. When the updater
 * finishes, the completion handler re-reads the registry, writes the log as JSON and re-raises
 * OperationCompleted. The button command uses the updater, so StartInstallation must have run
 * first.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using System.Text;
using System;
using System.Windows;
using System.Windows.Input;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Each property setter raises PropertyChanged only when the new value differs from the stored
    /// one, so assigning the same value again sends no notification.
    /// </summary>
    public class Edition : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by every notifying setter below; this is what lets WPF bindings refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler DownloadProgressChanged;
        public event EventHandler ProgressTextChanged;
        public event EventHandler DownloadCompleted;
        /// <summary>
        /// Raised as the last step of Updater_OperationCompleted with the updater's OperationArg,
        /// after all state on this edition has been refreshed.
        /// </summary>
        public event EventHandler OperationCompleted;

        /// <summary>
        /// Starts as the localized "not installed" text; it is replaced when the registry reports
        /// an installed or older version that matches an entry in Versions, and set back once an
        /// action leaves nothing installed.
        /// </summary>
        private string installedVersion = Application.Current.Resources["_NotInstalled"].ToString();

        #region instance variables
        #region static display data

        // These don't change, though they may for a specific user session.
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Used in several places: it is the key looked up in the license resource, the productSku
        /// of the MSI arguments, the updater's ProductSku and the SKU stamped on the finished
        /// activity.
        /// </summary>
        public string SKU { get; set; }
        /// <summary>
        /// Copied as is into the chosen EditionVersion by StartInstallation.
        /// </summary>
        public bool UpdateJsIntellispell { get; set; }
        /// <summary>
        /// When true, StartInstallation builds MsiInstallArgs for PerformAction; otherwise it
        /// passes null.
        /// </summary>
        public bool IsMsi { get; set; }
        /// <summary>
        /// Sent only as the actions value of the MSI arguments, so it has no effect unless IsMsi is
        /// true.
        /// </summary>
        public int InstallActions { get; set; }
        public string GettingStarted { get; set; }
        public string LearnMore { get; set; }

        /// <summary>
        /// Starts true. In the code shown, only CheckInstallConditions sets it to false.
        /// </summary>
        private bool isInstallable = true;

        /// <summary>
        /// Install Feature will be disabled if IsInstallable =false
        /// </summary>
        public bool IsInstallable {
            get => this.isInstallable;
            set {
                if (value != this.isInstallable)
                {
                    this.isInstallable = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsInstallable"));
                }
            }
        }

        private ObservableCollection<string> installCondition;

        /// <summary>
        /// The condition user needs to fulfill to install this Component
        /// </summary>
        public ObservableCollection<string> InstallCondition {
            get => this.installCondition;
            set {
                if (value != this.installCondition)
                {
                    this.installCondition = value;
                    // A null or empty collection skips the check. The check runs only when a new
                    // collection is assigned, so adding items to the existing collection later
                    // does not re-run it.
                    if (this.installCondition?.Count() > 0)
                    {
                        CheckInstallConditions();
                    }
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InstallCondition"));
                }
            }
        }



        /// <summary>
        /// Files(.json) which are common for all the versions
        /// </summary>
        public List<string> CommonInstallationItems { get; set; }
        /// <summary>
        /// Installation status
        /// </summary>
        public bool InstallationStatusChanged { get; set; }


        private ObservableCollection<InstallOption> installOptions;

        /// <summary>
        /// Holds a single root option, built by the InstallableVersion setter. StartInstallation
        /// reads the checked direct children of that root as install tags.
        /// </summary>
        public ObservableCollection<InstallOption> InstallOptions {
            get => this.installOptions;
            set {
                if (value != this.installOptions)
                {
                    this.installOptions = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InstallOptions"));
                }
            }
        }
        #endregion
        #region installation specific data
        /// <summary>
        /// This is for show actual VelteNor Installed Version
        /// </summary>
        public string InstalledVersion {
            get => this.installedVersion;
            set {
                if (value != this.installedVersion)
                {
                    this.installedVersion = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InstalledVersion"));
                }
            }

        }

        /// <summary>
        /// Registries to remove
        /// </summary>
        public List<RegistryEntry> RemovableRegistries { get; set; }
        /// <summary>
        /// Factory providers to remove
        /// </summary>
        public List<DbFactoryProvider> RemoveDBFactories { get; set; }
        /// <summary>
        /// Which directories (if any) should be backed up before installing
        /// </summary>
        public List<BackUpDirectory> BackedUpDirectories { get; set; }
        /// <summary>
        /// Which files (if any) we need to back up, for any other reason
        /// </summary>
        public List<BackupFile> BackedUpFiles { get; set; }

        /// <summary>
        /// Available versions
        /// </summary>
        public ObservableCollection<EditionVersion> Versions { get; set; }

        /// <summary>
        /// Dlls (if any) to remove from the GAC
        /// </summary>
        public List<GacDll> UnGacDlls { get; set; }

        /// <summary>
        /// Product codes (if any) to uninstall as QFE
        /// </summary>
        public List<string> UninstallPGuids { get; set; }

        /// <summary>
        /// Toolbox items associated with this edition
        /// </summary>
        public ToolBox ToolBox { get; set; }

        public string Group { get; set; }
        /// <summary>
        /// Copied into the updater as IsTrial.
        /// </summary>
        public bool ShowInTrial { get; set; }

        /// <summary>
        /// If this Component is Hotfix or TrialVersion.
        /// </summary>
        public string InstallationType { get; set; }
        #endregion

        /// <summary>
        /// Finds the Versions entry whose DisplayVersion equals the new value. First throws if
        /// Versions is null or has no match, so Versions must be filled before this is set. The
        /// root option's label joins the localized framework text, Name and the version with two
        /// spaces: for Name "Alpha" and version "2.1" it reads "&lt;framework text&gt;  Alpha
        /// 2.1".
        /// </summary>
        public string InstallableVersion {
            get => installableVersion;
            set {
                if (value != installableVersion)
                {
                    installableVersion = value;
                    var initialVersion = Versions.First(a => a.DisplayVersion == installableVersion);

                    InstallOption controlPanelBasicInstallOption = new InstallOption()
                    {
                        Display = Application.Current.Resources["_Framework"].ToString() + "  " + Name + "  " + installableVersion,
                        IsExpanded = true,
                        IsSelected = true,
                        Level = 0,
                        InstallOptions = new ObservableCollection<InstallOption>()
                    };
                    // The root is expanded by the helper using the version's framework list, the
                    // current InstallationStatus and the version's default-checked frameworks, and
                    // the result replaces the root.
                    controlPanelBasicInstallOption = InstallerHelper.BuildInstallOptions(controlPanelBasicInstallOption, initialVersion.FrameWorkVersions, InstallationStatus, initialVersion.DefaultCheckFrameWorks);


                    // Assigning a new collection raises InstallOptions through its setter before
                    // the root is added. The Add itself is signalled only by the collection's own
                    // change event.
                    InstallOptions = new ObservableCollection<InstallOption>();
                    InstallOptions.Add(controlPanelBasicInstallOption);
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InstallableVersion"));
                }
            }
        }
        /// <summary>
        /// Created once in the constructor and read-only afterwards.
        /// </summary>
        public ICommand ButtonActionCommand { get; }

        public bool IsAborted {
            get => isAborted;
            set {
                if (value != isAborted)
                {
                    isAborted = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsAborted"));
                }
            }
        }

        public string ActionText {
            get => actionText;
            set {
                if (value != actionText)
                {
                    actionText = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ActionText"));
                }
            }
        }
        public bool IsOperationSuccess {
            get => isOperationSuccess;
            set {
                if (value != isOperationSuccess)
                {
                    isOperationSuccess = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsOperationSuccess"));
                }
            }
        }
        public string ToolTipp {
            get => toolTipMessage;
            set {
                if (value != toolTipMessage)
                {
                    toolTipMessage = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ToolTipp"));
                }
            }
        }

        public bool IsSuccessFullyInstalled {
            get => isSuccessFullyInstalled; set {
                if (value != isSuccessFullyInstalled)
                {
                    isSuccessFullyInstalled = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSuccessFullyInstalled"));
                }
            }
        }

        public bool IsUpdateComplete {
            get => isUpdateComplete;
            set {
                if (value != isUpdateComplete)
                {
                    isUpdateComplete = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsUpdateComplete"));
                }
            }
        }


        /// <summary>
        /// Set only by StartInstallation. OnButtonActionCommandExecuted dereferences it, so that
        /// command needs at least one earlier StartInstallation.
        /// </summary>
        private EditionVersion updater;
        private string installableVersion;
        private bool isAborted;
        private string actionText;
        private bool isOperationSuccess;
        private string toolTipMessage;
        private bool isSuccessFullyInstalled;
        private bool isUpdateComplete;
        private EditionVersion selectedVersion;
        private bool isDownloading;
        private bool isUpdating;
        private int actionProgress;
        private bool isChecked;
        private bool isRepairChecked;
        private string controlPanelEntry;
        private EditionInstallationStatus installationStatus;
        private Log operationLog;

        /// <summary>
        /// A change forwards the version's DisplayVersion to InstallableVersion, which rebuilds
        /// InstallOptions. The new value must not be null, because its DisplayVersion is read
        /// straight away.
        /// </summary>
        public EditionVersion SelectedVersion {
            get => selectedVersion;
            set {
                if (value != selectedVersion)
                {
                    selectedVersion = value;
                    InstallableVersion = selectedVersion.DisplayVersion;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedVersion"));
                }
            }
        }

        public bool IsDownloading {
            get => isDownloading;
            set {
                if (value != isDownloading)
                {
                    isDownloading = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsDownloading"));
                }
            }
        }

        public bool IsUpdating {
            get => isUpdating;
            set {
                if (value != isUpdating)
                {
                    isUpdating = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsUpdating"));
                }
            }
        }

        public int ActionProgress {
            get => actionProgress;
            set {
                if (value != actionProgress)
                {
                    actionProgress = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ActionProgress"));
                }
            }
        }
        public bool IsChecked {
            get => isChecked;
            set {
                if (value != isChecked)
                {
                    isChecked = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
                }
            }
        }
        public bool IsRepairChecked {
            get => isRepairChecked;
            set {
                if (value != isRepairChecked)
                {
                    isRepairChecked = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsRepairChecked"));
                }
            }
        }
        /// <summary>
        /// Passed with ControlPanelEntry to every registry query, so it should be assigned before
        /// ControlPanelEntry.
        /// </summary>
        public string LatestVersion { get; set; }

        /// <summary>
        /// A change queries the registry at once. When an installed or older version is reported,
        /// the reported version string is matched against Versions[i].Version and that entry's
        /// DisplayVersion is shown. IsChecked then mirrors whether anything is installed.
        /// </summary>
        public string ControlPanelEntry {
            get => controlPanelEntry;
            set {
                if (value != controlPanelEntry)
                {
                    controlPanelEntry = value;
                    InstallationStatus = ProductRegistry.GetInstalledVersion(ControlPanelEntry, LatestVersion);
                    if (InstallationStatus.InstallationState == InstallationStates.IsInstalled ||
                        InstallationStatus.InstallationState == InstallationStates.IsOlderVersionInstalled)
                    {
                        try
                        {
                            // When Versions is null or nothing matches, FirstOrDefault gives null
                            // and the member access throws. The empty catch then leaves
                            // InstalledVersion at its previous value.
                            InstalledVersion = Versions?.Where(a => a.Version == InstallationStatus.InstalledVersion.ToString()).FirstOrDefault().DisplayVersion;
                        }
                        catch { }
                    }
                    IsChecked = InstallationStatus.InstallationState == InstallationStates.IsInstalled ||
                        InstallationStatus.InstallationState == InstallationStates.IsOlderVersionInstalled;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ControlPanelEntry"));
                }
            }
        }

        /// <summary>
        /// Written by ControlPanelEntry and by the completion handler. It is read when building
        /// install options, by the button command and by PerformAction.
        /// </summary>
        public EditionInstallationStatus InstallationStatus {
            get => installationStatus;
            set {
                if (value != installationStatus)
                {
                    installationStatus = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InstallationStatus"));
                }
            }
        }

        public Log OperationLog {
            get => operationLog;
            set {
                if (value != operationLog)
                {
                    operationLog = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OperationLog"));
                }
            }
        }
        #endregion
        #region constructor/initialization

        public Edition()
        {
            // Every button press is routed to OnButtonActionCommandExecuted with the command
            // parameter, which that method ignores.
            ButtonActionCommand = new RelayCommand(p => OnButtonActionCommandExecuted(p), null);
        }

        private void CheckInstallConditions()
        {
            // Only the exact text "VisualStudioIsInstalled" triggers the probes. Any other
            // condition is ignored here.
            foreach (var condition in InstallCondition)
            {
                if (condition.ToString() == "VisualStudioIsInstalled")
                {
                    try
                    {
                        string findVs10InProgressFiles = @"C:\ProgramData\Microsoft\VisualStudio\Packages\VisualStudio.10.0.Start";
                        // A marker file that is present (a Visual Studio setup in progress) blocks
                        // installation. Each probe sits in its own try so that an I/O error skips
                        // only that probe.
                        if (File.Exists(findVs10InProgressFiles))
                        {
                            // The return exits the whole method, so the first marker found decides
                            // the tooltip and the later probes and conditions are skipped.
                            this.IsInstallable = false;
                            this.ToolTipp = Application.Current.Resources["_VisualStudioIsInstallingToolTip"].ToString();
                            return;
                        }
                    }
                    catch { }
                    try
                    {
                        // Second probe, reached only if the first marker was absent or its check
                        // threw.
                        string findVs11InProgressFiles = @"C:\ProgramData\Microsoft\VisualStudio\Packages\VisualStudio.11.0.Start";
                        if (File.Exists(findVs11InProgressFiles))
                        {
                            this.IsInstallable = false;
                            this.ToolTipp = Application.Current.Resources["_VisualStudioIsInstallingToolTip"].ToString();
                            return;
                        }
                    }
                    catch { }
                    try
                    {
                        // Third and last probe. If no marker exists, IsInstallable and ToolTipp
                        // are left untouched.
                        string findVs12InProgressFiles = @"C:\ProgramData\Microsoft\VisualStudio\Packages\VS.12.0.Start";
                        if (File.Exists(findVs12InProgressFiles))
                        {
                            this.IsInstallable = false;
                            this.ToolTipp = Application.Current.Resources["_VisualStudioIsInstallingToolTip"].ToString();
                            return;
                        }
                    }
                    catch { }


                }
            }
        }

        #endregion

        #region command execution stuff
        /// <summary>
        /// Reads a localized resource as comma-separated "key:value" pairs and returns the value
        /// whose key equals SKU. For the text "A:x,B:y" and SKU "B" the result is "y". A missing
        /// resource, no matching pair, an empty value or any exception gives an empty string.
        /// </summary>
        private string GetLicFilter()
        {
            try
            {
                string lc = Application.Current.Resources["_C1LicCrypto"]?.ToString();

                if (string.IsNullOrEmpty(lc))
                {
                    return string.Empty;
                }
                string[] licenseList = lc.Split(',');
                var skuLicenses = licenseList.Select(a => a.Split(':'));
                // Pairs that do not split into exactly two parts, such as "A:x:z", are never
                // matched. When several pairs share the key, the first one wins.
                string[] skuLicense = skuLicenses.FirstOrDefault(a => a.Length == 2 && a[0] == this.SKU);

                if (!string.IsNullOrEmpty(skuLicense?[1]))
                {
                    return skuLicense[1];
                }
            }
            catch { }
            return string.Empty;
        }


        /// <summary>
        /// Calls ResetXml on the updater, clears the repair flag and recomputes IsChecked from the
        /// last known installation state.
        /// </summary>
        private void OnButtonActionCommandExecuted(object p)
        {

            this.updater.ResetXml();
            this.IsRepairChecked = false;
            this.IsChecked = this.InstallationStatus.InstallationState == InstallationStates.IsInstalled ||
                this.InstallationStatus.InstallationState == InstallationStates.IsOlderVersionInstalled;
        }

        /// <summary>
        /// Before anything else, the updater is chosen: the first version when InstallableVersion
        /// is empty, otherwise the version with that DisplayVersion. If there is no match, the next
        /// line throws on null.
        /// </summary>
        internal void StartInstallation(bool useOldVersion, List<string> earlierInstallation = null)
        {
            this.IsSuccessFullyInstalled = false;
            this.updater = string.IsNullOrEmpty(this.InstallableVersion) ? this.Versions.FirstOrDefault() : this.Versions.FirstOrDefault(a => a.DisplayVersion == this.InstallableVersion);
            this.updater.UngacDlls = this.UnGacDlls;
            this.updater.RemoveDbFactories = this.RemoveDBFactories;
            this.updater.RemoveRegistryEntries = this.RemovableRegistries;
            this.updater.UpdateJsIntellispell = this.UpdateJsIntellispell;
            this.updater.ControlPanelEntry = this.ControlPanelEntry;
            this.updater.ToolBox = this.ToolBox;
            this.updater.IsTrial = ShowInTrial;
            this.updater.ProductSku = SKU;
            // The license-filter value from GetLicFilter; it is empty when this SKU has no entry.
            this.updater.SpecialSku = GetLicFilter();
            // Removing before adding keeps exactly one handler on each event, even when the same
            // EditionVersion is reused across runs. Removing a handler that was never attached
            // does nothing.
            this.updater.OperationCompleted -= Updater_OperationCompleted;
            this.updater.DownloadCompleted -= Updater_DownloadCompleted;
            this.updater.OperationCompleted += Updater_OperationCompleted;
            this.updater.DownloadCompleted += Updater_DownloadCompleted;

            // IsChecked controls two things: whether the downloading flag is raised here, and the
            // inverted flag passed to PerformAction below.
            if (this.IsChecked)
            {
                this.IsDownloading = true;
            }
            this.IsAborted = false;
            this.IsUpdateComplete = false;
            this.IsUpdating = true;
            MsiInstallArgs msiOption = null;
            if (IsMsi)
            {
                msiOption = new MsiInstallArgs()
                {
                    actions = this.InstallActions,
                    productGuids = this.UninstallPGuids,
                    productSku = this.SKU
                };
            }
            List<string> tags = null;
            // Only direct children of the root option are checked for selection, and their Tag
            // values become the list. Deeper levels are not read. The list is null when
            // InstallOptions is null, and First throws when the collection is empty.
            tags = this.InstallOptions?.First().InstallOptions.Where(a => a.IsChecked == true)?.Select(a => a.Tag)?.ToList();
            // Each call gets a fresh working folder from ExecutedPath. The optional
            // earlierInstallation list and the MSI arguments may be null.
            this.updater.PerformAction(OnDownloadProgressChanged,
                OnProgressTextChanged,
                ExecutedPath(),
                this.BackedUpDirectories,
                this.BackedUpFiles,
                !IsChecked,
                msiOption, earlierInstallation, tags, this.InstallationStatus, useOldVersion);
        }

        /// <summary>
        /// Re-applies the registry-reported version to InstalledVersion using the last stored
        /// InstallationStatus, without querying the registry. A null status is tolerated. When
        /// nothing is installed, InstalledVersion is left unchanged.
        /// </summary>
        internal void RePopulateInstalledVersion()
        {
            if (this.InstallationStatus?.InstallationState == InstallationStates.IsInstalled ||
                this.InstallationStatus?.InstallationState == InstallationStates.IsOlderVersionInstalled)
            {
                try
                {
                    InstalledVersion = Versions?.Where(a => a.Version == InstallationStatus.InstalledVersion.ToString()).FirstOrDefault().DisplayVersion;
                }
                catch { }
            }
        }

        /// <summary>
        /// Called by the updater when its download ends. It clears the downloading flag.
        /// </summary>
        private void Updater_DownloadCompleted(object sender, EventArgs e)
        {
            this.IsDownloading = false;
        }


        /// <summary>
        /// The cast requires the updater to send an OperationArg; any other EventArgs type throws
        /// here.
        /// </summary>
        private void Updater_OperationCompleted(object sender, EventArgs e)
        {
            var args = (OperationArg)e;
            this.IsDownloading = false;
            this.IsUpdateComplete = true;
            this.IsOperationSuccess = args.Succeeded;
            this.IsAborted = args.Aborted;
            this.ActionText = string.Empty;
            this.OperationLog = args.LogEntry;
            this.IsRepairChecked = false;
            // State is refreshed early only for a successful, non-aborted run. Only this path sets
            // InstallationStatusChanged, and it never clears it.
            if (this.IsOperationSuccess && !this.IsAborted)
            {
                this.InstallationStatus = ProductRegistry.GetInstalledVersion(ControlPanelEntry, LatestVersion);
                this.IsChecked = InstallationStatus.InstallationState == InstallationStates.IsInstalled ||
                    InstallationStatus.InstallationState == InstallationStates.IsOlderVersionInstalled;
                this.IsSuccessFullyInstalled = InstallationStatus.InstallationState == InstallationStates.IsInstalled ||
                    InstallationStatus.InstallationState == InstallationStates.IsOlderVersionInstalled;
                this.InstallationStatusChanged = true;
            }
            try
            {
                // write to log file.
                var pathToLog = Path.Combine(ProductRegistry.GetDataDirectory(), this.Name + ".json");

                // The log is written to a file named after the edition, so each run overwrites the
                // previous log of this edition. It is serialized before SavedPath is set, so the
                // file does not contain its own path. With a null log entry, the SavedPath
                // assignment throws into the empty catch.
                File.WriteAllText(pathToLog, JsonConvert.SerializeObject(args.LogEntry, Formatting.Indented), Encoding.UTF8);
                this.OperationLog.SavedPath = pathToLog;
            }
            catch
            {

            }
            // The activity is stamped with this edition's name and SKU before OperationCompleted
            // is raised, so listeners see those values.
            if (args.CurrentActivity != null)
            {
                args.CurrentActivity.Edition = Name;
                args.CurrentActivity.ProductSKU = this.SKU;
            }
            // The registry is queried again on every outcome, so after a failed or aborted run the
            // installed state still matches the machine. When nothing is installed,
            // InstalledVersion goes back to the localized "not installed" text.
            this.InstallationStatus = ProductRegistry.GetInstalledVersion(ControlPanelEntry, LatestVersion);
            if (this.InstallationStatus.InstallationState == InstallationStates.IsInstalled ||
                this.InstallationStatus.InstallationState == InstallationStates.IsOlderVersionInstalled)
            {
                try
                {
                    InstalledVersion = Versions?.Where(a => a.Version == InstallationStatus.InstalledVersion.ToString()).FirstOrDefault().DisplayVersion;
                }
                catch
                {

                }
            }
            else
                InstalledVersion = Application.Current.Resources["_NotInstalled"].ToString();
            this.IsChecked = this.InstallationStatus.InstallationState == InstallationStates.IsInstalled ||
                this.InstallationStatus.InstallationState == InstallationStates.IsOlderVersionInstalled;
            // Raised last, so handlers read fully updated flags, log and version.
            this.OperationCompleted?.Invoke(this, args);
        }

        /// <summary>
        /// Each call makes a new folder under the data directory, named by a random GUID, so
        /// concurrent or repeated runs never share a working folder. The folder exists before its
        /// path is returned.
        /// </summary>
        private string ExecutedPath()
        {
            var path = Path.Combine(ProductRegistry.GetDataDirectory(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(path);
            return path;
        }

        #endregion
        /// <summary>
        /// A percent above 100 is shown as 100 and leaves the tooltip alone. A percent equal to the
        /// current one, such as 42 while at 42, changes nothing. Any other value, including a drop,
        /// updates both the progress and the tooltip, which shows the file path.
        /// </summary>
        protected virtual void OnDownloadProgressChanged(DownloadFileArg e)
        {
            if (e.Percent > 100)
            {
                this.ActionProgress = 100;
                return;
            }
            else if (e.Percent == this.ActionProgress)
            {
                return;
            }
            else
            {
                this.ActionProgress = e.Percent;
                this.ToolTipp = e.FilePath;
            }
        }

        /// <summary>
        /// Shows the latest status message; the completion handler clears it to an empty string.
        /// </summary>
        protected virtual void OnProgressTextChanged(MessageArg e)
        {
            this.ActionText = e.Message;
        }
    }
}
