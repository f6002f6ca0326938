/*
 * Models one installable product entry for data binding: it raises change notifications for its
 * status flags, works out which catalog versions and license versions apply, detects an existing
 * installation on disk, and hands updating to a chosen C1LiveVersion. UpdateInstallDetails sets
 * AvailableUpdate and UpdateableVersions from Versions. It then scans directory patterns formatted
 * with _publishingYearSerial for look-up files, which sets IsInstalled and InstalledVersion.
 * Update picks a version from UpdateableVersions, subscribes to its events and starts its Update
 * on a task; that version's completion refreshes this object's flags, log and install details
 * before being forwarded through this object's own events. Assigning InstalledLicenses recomputes
 * AvailableLicenseUpdate, and toggling IncludePreRelease re-runs that calculation along with the
 * update lists.
 */
using C1.Tools.LanvaVel.Containers;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Only some properties raise notifications: Name, Order, ID, ParentID, Versions, Subs and the
    /// look-up, backup, GAC, registry and license-ID lists are plain storage and raise nothing when
    /// assigned.
    /// </summary>
    public class C1LiveSub : INotifyPropertyChanged
    {
        #region Private Fields
        private string _controlPanelEntry;
        /// <summary>
        /// Text substituted for {0} in each LookUpDirectoryMains pattern; it is re-read whenever
        /// ControlPanelEntry changes, and UpdateInstallDetails fills it with a fallback when it is
        /// still empty.
        /// </summary>
        private string _publishingYearSerial;
        /// <summary>
        /// Directory where the last scan found a look-up file; it is passed as the last argument to
        /// the version's Update and stays null until a scan finds something.
        /// </summary>
        private string _installedDirectory;
        private bool _isInstalled;
        private string _availableUpdate;
        private string _availableLicenseUpdate;
        private bool _isExpanded;
        private bool _isDownloading;
        private bool _isUpdateComplete;
        private bool _isOperationSuccess;
        private bool _includePreRelease;
        private bool _isAborted;
        /// <summary>
        /// Kept from the last Update call so the completion handler can clear the progress text
        /// with an empty message.
        /// </summary>
        private Action<MessageArg> _progressTextChangedEventHandler;
        private EventHandler _operationCompleted;
        private EventHandler _downloadCompleted;
        private string _name;
        private string _order;
        private string _id;
        /// <summary>
        /// Format patterns, not literal paths: each one is passed to String.Format with the
        /// publishing serial as {0} and a sub folder name as {1}.
        /// </summary>
        private List<string> _lookUpFileMains;
        private List<string> _lookUpFileSubs;
        private List<BackUpDirectory> _backedUpDirectories;
        private List<GacDll> _unGacDlls;
        private List<RegistryEntry> _removableRegistries;
        private List<string> _licenseIDs;
        private List<string> _backUpFiles;
        private string _parentID;
        /// <summary>
        /// Catalog of versions; AvailableUpdate and AvailableLicenseUpdate take the first
        /// qualifying entry, so the list order decides the result.
        /// </summary>
        private List<C1LiveVersion> _versions;
        #endregion
        #region Public
        #region Events
        /// <summary>
        /// Event that informs when installation/unistallation/ update operation is finished.
        /// </summary>
        public event EventHandler OperationCompleted
        {
            // Lock-free add: it reads the current delegate, builds the combined one and swaps it
            // in only if the field still holds what was read. If another thread changed the field
            // in the meantime, CompareExchange returns the newer value and the loop retries with
            // it.
            add
            {
                EventHandler operationCompleted;
                EventHandler operationCompleted2 = _operationCompleted;
                do
                {
                    operationCompleted = operationCompleted2;
                    EventHandler value2 = (EventHandler)Delegate.Combine(operationCompleted, value);
                    operationCompleted2 = System.Threading.Interlocked.CompareExchange(ref _operationCompleted, value2, operationCompleted);
                }
                while (operationCompleted2 != operationCompleted);
            }
            // Same compare-and-swap retry as add, using Delegate.Remove; removing a handler that
            // was never added leaves the invocation list unchanged.
            remove
            {
                EventHandler operationCompleted;
                EventHandler operationCompleted2 = _operationCompleted;
                do
                {
                    operationCompleted = operationCompleted2;
                    EventHandler value2 = (EventHandler)Delegate.Remove(operationCompleted, value);
                    operationCompleted2 = System.Threading.Interlocked.CompareExchange(ref _operationCompleted, value2, operationCompleted);
                }
                while (operationCompleted2 != operationCompleted);
            }
        }
        /// <summary>
        /// Event that notifies that the Internet download process is complete.
        /// </summary>
        public event EventHandler DownloadCompleted
        {
            // Same compare-and-swap retry loop as OperationCompleted, so concurrent subscriptions
            // from different threads are not lost.
            add
            {
                EventHandler downloadCompleted;
                EventHandler downloadCompleted2 = _downloadCompleted;
                do
                {
                    downloadCompleted = downloadCompleted2;
                    EventHandler value2 = (EventHandler)Delegate.Combine(downloadCompleted, value);
                    downloadCompleted2 = System.Threading.Interlocked.CompareExchange(ref _downloadCompleted, value2, downloadCompleted);
                }
                while (downloadCompleted2 != downloadCompleted);
            }
            // Retries the removal until no other thread has replaced the delegate between the read
            // and the swap.
            remove
            {
                EventHandler downloadCompleted;
                EventHandler downloadCompleted2 = _downloadCompleted;
                do
                {
                    downloadCompleted = downloadCompleted2;
                    EventHandler value2 = (EventHandler)Delegate.Remove(downloadCompleted, value);
                    downloadCompleted2 = System.Threading.Interlocked.CompareExchange(ref _downloadCompleted, value2, downloadCompleted);
                }
                while (downloadCompleted2 != downloadCompleted);
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets Operation Aborted.
        /// </summary>
        public bool IsAborted
        {
            get
            {
                return _isAborted;
            }
            set
            {
                // Notifies only on an actual change, so setting the same value twice raises
                // PropertyChanged once; the other flag setters follow the same rule.
                if (value != _isAborted)
                {
                    _isAborted = value;
                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("IsAborted"));
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets whether the operation is successful.
        /// </summary>
        public bool IsOperationSuccess
        {
            get
            {
                return _isOperationSuccess;
            }
            set
            {
                if (value != _isOperationSuccess)
                {
                    _isOperationSuccess = value;
                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("IsOperationSuccess"));
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets whether Download is complete.
        /// </summary>
        public bool IsUpdateComplete
        {
            get
            {
                return _isUpdateComplete;
            }
            set
            {
                if (value != _isUpdateComplete)
                {
                    _isUpdateComplete = value;
                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("IsUpdateComplete"));
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets whether currently file is being downloaded.
        /// </summary>
        public bool IsDownloading
        {
            get
            {
                return _isDownloading;
            }
            set
            {
                if (value != _isDownloading)
                {
                    _isDownloading = value;
                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("IsDownloading"));
                    }
                }
            }
        }
        /// <summary>
        /// Gets or Sets Name of the file.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets or Sets order for Name of the file.
        /// </summary>
        public string Order
        {
            get
            {
                return _order;
            }
            set
            {
                _order = value;
            }
        }
        /// <summary>
        /// Gets or Sets Expanded status of control showing list of child items.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("IsExpanded"));
                    }
                }
            }
        }
        /// <summary>
        /// Gets the Versions that will be displayed to update.
        /// </summary>
        public ObservableCollection<C1LiveVersion> UpdateableVersions
        {
            get
            {
                return _updateableVersions;
            }
            set
            {
                // Compared by reference: LoadUpdatableVersions always builds a new collection, so
                // each of its calls raises a notification even when the contents match.
                if (value != _updateableVersions)
                {
                    _updateableVersions = value;
                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("UpdateableVersions"));
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets version of license file available for update
        /// </summary>
        public string AvailableLicenseUpdate
        {
            get
            {
                return _availableLicenseUpdate;
            }
            set
            {
                if (value != _availableLicenseUpdate)
                {
                    _availableLicenseUpdate = value;
                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("AvailableLicenseUpdate"));
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the latest version available for update.
        /// </summary>
        public string AvailableUpdate
        {
            get
            {
                return _availableUpdate;
            }
            set
            {
                if (value != _availableUpdate)
                {
                    _availableUpdate = value;
                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("AvailableUpdate"));
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets ControlPanelEntry which is shown in the Control Panel's list of installed programs.
        /// </summary>
        public string ControlPanelEntry
        {
            get
            {
                return _controlPanelEntry;
            }
            set
            {
                // Changing the entry also re-reads the publishing serial through
                // ProductRegistry.FindProductKeyValue, so later scans format their paths with the
                // serial for this entry. Assigning the same string again skips that lookup.
                if (value != _controlPanelEntry)
                {
                    _controlPanelEntry = value;
                    _publishingYearSerial = ProductRegistry.FindProductKeyValue(_controlPanelEntry);
                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("ControlPanelEntry"));
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets whether PreRelease or Obsolete should be included for AvailableUpdate property 
        /// </summary>
        public bool IncludePreRelease
        {
            get
            {
                return _includePreRelease;
            }
            set
            {
                if (value != _includePreRelease)
                {
                    // The field is stored first because the recalculations below read
                    // IncludePreRelease and must see the new value.
                    _includePreRelease = value;

                    // InstalledLicenses recomputes AvailableLicenseUpdate only when it is given a
                    // different list reference, so it is swapped to an empty list and back. The
                    // restore below then re-runs the license calculation under the new pre-release
                    // setting. The empty list matches no license ID, so the interim assignment
                    // changes nothing but a notification.
                    var tempLicenses = InstalledLicenses;
                    InstalledLicenses = new List<string>();
                    // With pre-releases allowed, the first catalog entry is taken as it is;
                    // otherwise only entries whose Prerelease text equals the looked-up marker
                    // qualify, and AvailableUpdate becomes null when none do.
                    if(value)
                        AvailableUpdate = Versions?.FirstOrDefault()?.Version;
                    else
                        AvailableUpdate = Versions?.Where(a => a.Prerelease == ResourceStringTable.LookupString(4411))?.FirstOrDefault()?.Version;
                    LoadUpdatableVersions();
                    //revert old license value.
                    InstalledLicenses = tempLicenses;


                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("IncludePreRelease"));
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the installed version major version and build verison
        /// </summary>
        public string InstalledVersion
        {
            get
            {
                return _installedVersion;
            }
            set
            {
                if (value != _installedVersion)
                {
                    _installedVersion = value;
                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("InstalledVersion"));
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the identifier of the product.
        /// </summary>
        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        /// <summary>
        /// Gets or sets the main directory patterns searched for the product.
        /// </summary>
        public List<string> LookUpDirectoryMains
        {
            get
            {
                return _lookUpFileMains;
            }
            set
            {
                _lookUpFileMains = value;
            }
        }
        /// <summary>
        /// Gets or sets the sub folder names searched for the product.
        /// </summary>
        public List<string> LookUpDirectorySubs
        {
            get
            {
                return _lookUpFileSubs;
            }
            set
            {
                _lookUpFileSubs = value;
            }
        }
        /// <summary>
        /// Update or uninstall buttons are disabled if this is not installed. If user clicks on update, install task will start instead.
        /// </summary>
        public bool IsInstalled
        {
            get
            {
                return _isInstalled;
            }
            set
            {
                // Unlike the flag setters, this one notifies on every assignment, even when the
                // value is unchanged.
                _isInstalled = value;
                if (_propertyChanged != null)
                {
                    _propertyChanged(this, new PropertyChangedEventArgs("IsInstalled"));
                }
            }
        }
        /// <summary>
        /// Gets the file used to verify existence of the product
        /// </summary>
        public List<string> LookUpFiles

        {
            get
            {
                return _lookUpFiles;
            }
            set
            {
                // Notifies on every assignment without comparing, so re-assigning the same list
                // still raises PropertyChanged.
                _lookUpFiles = value;
                if (_propertyChanged != null)
                {
                    _propertyChanged(this, new PropertyChangedEventArgs("LookUpFiles"));
                }
            }
        }
        /// <summary>
        /// Gets list of local directories to be backedup before update.
        /// </summary>
        public List<BackUpDirectory> BackedUpDirectories
        {
            get
            {
                return _backedUpDirectories;
            }
            set
            {
                _backedUpDirectories = value;
            }
        }
        /// <summary>
        /// Gets list of dlls which needs to be removed from Global Assembly Cache during update or uninstall.
        /// </summary>
        public List<GacDll> UnGacDlls
        {
            get
            {
                return _unGacDlls;
            }
            set
            {
                _unGacDlls = value;
            }
        }
        /// <summary>
        /// Gets list of registries which needs to be removed during uninstallation.
        /// </summary>
        public List<RegistryEntry> RemovableRegistries
        {
            get
            {
                return _removableRegistries;
            }
            set
            {
                _removableRegistries = value;
            }
        }

        /// <summary>
        /// Gets license IDs
        /// </summary>
        public List<string> LicenseIDs
        {
            get
            {
                return _licenseIDs;
            }
            set
            {
                _licenseIDs = value;
            }
        }
        /// <summary>
        /// Gets file paths for backup while performing update.
        /// </summary>
        public List<string> BackUpFiles
        {
            get
            {
                return _backUpFiles;
            }
            set
            {
                _backUpFiles = value;
            }
        }
        /// <summary>
        /// Gets parent CopyOperation list's Id for back up while update.
        /// </summary>
        public string ParentID
        {
            get
            {
                return _parentID;
            }
            set
            {
                _parentID = value;
            }
        }
        /// <summary>
        /// Gets the versions which needs to be shown to the user for update.
        /// </summary>
        public List<C1LiveVersion> Versions
        {
            get
            {
                return _versions;
            }
            set
            {
                _versions = value;
            }
        }
        /// <summary>
        /// Gets list of installed license versions.
        /// </summary>
        public List<string> InstalledLicenses
        {
            get
            {
                return _installedLicenses;
            }
            set
            {
                if (value != _installedLicenses)
                {
                    // Recalculation happens only for a new list reference; adding items to the
                    // current list does not trigger it.
                    _installedLicenses = value;

                    // Each license ID is checked in turn and every match overwrites
                    // AvailableLicenseUpdate, so the last ID with an installed license decides the
                    // result. A null or empty LicenseIDs leaves the value untouched.
                    if (LicenseIDs?.Count > 0)
                    {
                        foreach (var item in LicenseIDs)
                        {
                            var installedLicense = _installedLicenses.Where(a => a.StartsWith(item));
                            if (installedLicense.Count() > 0)
                            {
                                // Only the first installed license starting with the ID is used,
                                // so the order of the list decides which serial is parsed.
                                var latest = installedLicense.First();
                                ParseSerial(latest, out int year, out int ordinal);
                                // Joins the next year and the ordinal as text rather than adding
                                // them: year 15 and ordinal 4 give "164", which becomes the number
                                // 164. A version qualifies when the number before its first dot is
                                // at most this value, so "163.0.5" passes and "165.1" does not.
                                var serial = Convert.ToInt64($"{year + 1}{ordinal}");

                                if (IncludePreRelease)
                                {
                                    // If no version qualifies, FirstOrDefault yields null and
                                    // reading Version throws. The empty catch then leaves
                                    // AvailableLicenseUpdate at its previous value. A version
                                    // whose leading part is not numeric makes int.Parse throw and
                                    // ends the search the same way.
                                    try
                                    {
                                        AvailableLicenseUpdate = Versions?.Where(a => int.Parse(a.Version.Split('.')[0]) <= serial).FirstOrDefault().Version;
                                    }
                                    catch
                                    {

                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // Same threshold as above, limited to entries whose
                                        // Prerelease text equals this looked-up marker.
                                        AvailableLicenseUpdate = Versions?.Where(a => a.Prerelease == ResourceStringTable.LookupString(1310) && int.Parse(a.Version.Split('.')[0]) <= serial)?.FirstOrDefault().Version;
                                    }
                                    catch
                                    {

                                    }
                                }
                            }
                        }
                    }


                    // Raised after the license recalculation, so listeners see
                    // AvailableLicenseUpdate already changed.
                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("InstalledLicenses"));
                    }
                }
            }
        }
        /// <summary>
        /// Gets list of child products.
        /// </summary>
        public ObservableCollection<C1LiveSub> Subs
        {
            get
            {
                return _subs;
            }
            set
            {
                _subs = value;
            }
        }
        /// <summary>
        /// Gets the log of operation.
        /// </summary>
        public Log OperationLog
        {
            get
            {
                return _operationLog;
            }
            set
            {
                if (value != _operationLog)
                {
                    _operationLog = value;
                    if (_propertyChanged != null)
                    {
                        _propertyChanged(this, new PropertyChangedEventArgs("OperationLog"));
                    }
                }
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Updates information about existing version of the product installed in the machine.
        /// </summary>
        public void UpdateInstallDetails()
        {
            #region AvailbleUpdate
            // Without a catalog the update fields are left as they are and only the installation
            // scan runs.
            if (Versions != null)
            {
                // Picks the first entry whose Prerelease text matches the looked-up marker, or
                // null if none does. UpdateableVersions is then rebuilt for the current
                // IncludePreRelease setting.
                AvailableUpdate = Versions.Where(a => a.Prerelease == ResourceStringTable.LookupString(4402)).FirstOrDefault()?.Version;
                LoadUpdatableVersions();
            }
            #endregion
            // When ControlPanelEntry produced no serial, the fallback is the product version from
            // ProductRegistry, or, if that is empty too, the path DirectoryManager resolves for
            // "en-US". GetProductVersion is called a second time when it returns a value.
            if (String.IsNullOrEmpty(_publishingYearSerial))
            {
                _publishingYearSerial = String.IsNullOrEmpty(ProductRegistry.GetProductVersion()) ? DirectoryManager.ResolvePath("en-US") : ProductRegistry.GetProductVersion();
            }
            // Any exception ends the whole scan silently, such as from null look-up lists, a
            // pattern with a bad placeholder, or an unreadable file version. Finding nothing
            // leaves IsInstalled and InstalledVersion as they were.
            try
            {
                foreach (var mainPath in LookUpDirectoryMains)
                {
                    foreach (var subFolderName in LookUpDirectorySubs)
                    {
                        // For example, pattern "D:\Lib\{0}\{1}" with serial "S" and sub folder
                        // "Bin" gives "D:\Lib\S\Bin". The main patterns form the outer loop, so
                        // every sub folder of the first pattern is tried before the second
                        // pattern.
                        var lookUpPath = String.Format(mainPath, _publishingYearSerial, subFolderName);
                        if (Directory.Exists(lookUpPath))
                        {
                            foreach (var item in _lookUpFiles)
                            {
                                // Names starting with the looked-up prefix are searched one level
                                // down: the first character is dropped and the rest is looked for
                                // in each immediate subdirectory of the path.
                                if (item.StartsWith(ResourceStringTable.LookupString(4107)))
                                {
                                    foreach (var subDir in Directory.GetDirectories(lookUpPath))
                                    {
                                        String dll = Path.Combine(subDir, item.Substring(1));
                                        if (File.Exists(dll))
                                        {
                                            _installedDirectory = lookUpPath;
                                            SetInstallationStatus(dll);
                                            // The break only leaves the subdirectory loop;
                                            // scanning continues with the next look-up file and
                                            // later paths, so a later match can overwrite the
                                            // installed directory and version.
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // A plain name is checked directly inside the path, and the
                                    // first hit ends the whole scan through the return below.
                                    string fileVersion = Path.Combine(lookUpPath, item);
                                    if (File.Exists(fileVersion))
                                    {
                                        _installedDirectory = lookUpPath;
                                        SetInstallationStatus(fileVersion);
                                        return;
                                    }
                                }
                            }

                        }
                    } //end of subFolderName
                }
            }
            catch
            {

            }
        }

        private void SetInstallationStatus(string fileVersion)
        {
            IsInstalled = true;
            var version = new Version(System.Diagnostics.FileVersionInfo.GetVersionInfo(fileVersion).FileVersion);
            InstalledVersion = $"{version.Build}.{version.Revision}";
        }
        /// <summary>
        /// Reads the publishing year and the ordinal digit from a license serial number.
        /// </summary>
        /// <param name="serial">serial number</param>
        /// <param name="year">Publishing year</param>
        /// <param name="ordinal">ordinal of the publishing</param>
        private void ParseSerial(string serial, out int year, out int ordinal)
        {
            // Both outputs start at zero, so a serial that is too short or not numeric at those
            // positions yields zeros. If only the ordinal parse fails, the year already parsed is
            // kept.
            year = ordinal = 0;
            try
            {
                // Only the text before the first hyphen is read: characters 3 and 4 hold the year
                // and character 2 holds the ordinal, so the head "XY415" gives ordinal 4 and year
                // 15.
                string head = serial.Split('-')[0];
                year = Int32.Parse(head.Substring(3, 2));
                ordinal = Int32.Parse(head.Substring(2, 1));
            }
            catch
            {

            }
        }
        /// <summary>
        /// Rebuilds UpdateableVersions as a fresh collection on each call. It holds all versions
        /// when pre-releases are included, otherwise only those whose Prerelease text equals the
        /// looked-up marker, which can leave it empty.
        /// </summary>
        private void LoadUpdatableVersions()
        {
            if (Versions == null) return;
            IEnumerable<C1LiveVersion> c1LiveVersions;
            if (!IncludePreRelease)
            {
                c1LiveVersions = Versions.Where(a => a.Prerelease == ResourceStringTable.LookupString(4518));
            }
            else
            {
                c1LiveVersions = Versions;
            }
            if (c1LiveVersions != null)
                UpdateableVersions = new ObservableCollection<C1LiveVersion>(c1LiveVersions);
        }
        /// <summary>
        /// Updates the product to the specified version mentioned in the argument
        /// </summary>
        /// <param name="progresseventHandler">Event handler which monitors the download file progress.</param>
        /// <param name="progressTextChangedEventHandler">Event handler which monitors the download status changed.</param>
        /// <param name="downloadFolder">downloaded folder</param>
        /// <param name="updateVersion">Version to install</param>
        public void Update(Action<DownloadFileArg> progresseventHandler, Action<MessageArg> progressTextChangedEventHandler, string downloadFolder, string updateVersion)
        {
            // First throws InvalidOperationException when updateVersion is not in
            // UpdateableVersions, before any handler or state is changed. The chosen version stays
            // active so Abort targets it.
            _activeC1Version = UpdateableVersions.First(a => a.Version == updateVersion);
            // Clears the abort flag so an earlier Abort does not cancel this run.
            _activeC1Version.IsAborted = false;
            _progressTextChangedEventHandler = progressTextChangedEventHandler;
            // Removing the handlers before adding them keeps a repeated Update of the same version
            // from reporting completion more than once.
            _activeC1Version.OperationCompleted -= _activeF1Version_OperationCompleted;
            _activeC1Version.DownloadCompleted -= _activeF1Version_DownloadCompleted;
            _activeC1Version.OperationCompleted += _activeF1Version_OperationCompleted;
            _activeC1Version.DownloadCompleted += _activeF1Version_DownloadCompleted;
            // The version's Update runs on a task started with Task.Factory.StartNew and this
            // method returns at once; results arrive only through the OperationCompleted and
            // DownloadCompleted handlers.
            Task.Factory.StartNew(() => _activeC1Version.Update(progresseventHandler, progressTextChangedEventHandler, downloadFolder,
                BackedUpDirectories, UnGacDlls, RemovableRegistries,
                _installedDirectory));
        }
        /// <summary>
        /// Cancels the current operation of download.
        /// </summary>
        public void Abort()
        {
            // Only sets the flag on the active version. Before any Update call, this flags the
            // placeholder version created with the object.
            _activeC1Version.IsAborted = true;
        }
        /// <summary>
        /// Event handler for DownloadCompleted to inform user that internet download of the file has completed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _activeF1Version_DownloadCompleted(object sender, EventArgs e)
        {

            // Re-raises with this entry as sender and empty arguments, so subscribers learn which
            // product finished downloading but get no details from the version.
            if (_downloadCompleted != null)
                _downloadCompleted(this, EventArgs.Empty);
        }
        /// <summary>
        /// Event handler for the OperationComplete of the Update method.
        /// If operation aborted or not,
        /// Operation is successful or not is being updated to the corresponding properties.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _activeF1Version_OperationCompleted(object sender, EventArgs e)
        {
            // The event arguments must be an OperationArg; any other type throws
            // InvalidCastException here.
            var data = (OperationArg)e;
            IsDownloading = false;
            IsUpdateComplete = true;
            IsOperationSuccess = data.Succeeded;
            IsAborted = data.Aborted;
            // Clears the progress text through the handler passed to the last Update.
            _progressTextChangedEventHandler?.Invoke(new MessageArg { Message = string.Empty });
            OperationLog = data.LogEntry;
            // The installation is rescanned only after a successful, non-aborted run, which
            // refreshes IsInstalled, InstalledVersion and the update lists before listeners are
            // told.
            if (IsOperationSuccess && !IsAborted)
            {
                UpdateInstallDetails();
            }
            try
            {
                // Writes the log as indented JSON to "<Name>.log" in the data directory, replacing
                // any earlier file. If writing fails, SavedPath keeps its previous value and the
                // error is dropped.
                var path = Path.Combine(ProductRegistry.GetDataDirectory(), Name + ".log");
                File.WriteAllText(path, JsonConvert.SerializeObject(data.LogEntry, Formatting.Indented), Encoding.UTF8);
                OperationLog.SavedPath = path;
            }
            catch { }
            if (data.CurrentActivity != null)
            {
                // Tags the activity with this entry's Name before forwarding.
                data.CurrentActivity.Edition = Name;
            }
            // Forwards the version's OperationArg itself, not empty arguments, with this entry as
            // sender.
            _operationCompleted?.Invoke(this, data);
        }
        #endregion

        #endregion
        #region Private
        #region Private Fields
        List<string> _lookUpFiles = new List<string>();
        List<string> _installedLicenses = new List<string>();
        /// <summary>
        /// The initial text comes from the current WPF Application's resources under a looked-up
        /// key, so constructing an instance needs Application.Current and that resource; without
        /// them a NullReferenceException is thrown.
        /// </summary>
        string _installedVersion = Application.Current.Resources[ResourceStringTable.LookupString(4432)].ToString();
        Log _operationLog = new Log();
        /// <summary>
        /// Placeholder so that Abort called before any Update has an object to flag; Update
        /// replaces it with the chosen version.
        /// </summary>
        C1LiveVersion _activeC1Version = new C1LiveVersion();
        #endregion
        #region Private Fields
        ObservableCollection<C1LiveSub> _subs;
        /// <summary>
        /// Starts as an empty collection rather than null, so binding to UpdateableVersions works
        /// before LoadUpdatableVersions first runs.
        /// </summary>
        ObservableCollection<C1LiveVersion> _updateableVersions = new ObservableCollection<C1LiveVersion>();
        #endregion

        #endregion

        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Same compare-and-swap retry as the other events, so handlers attached from several
            // threads are all kept.
            add
            {
                PropertyChangedEventHandler propertyChanged;
                PropertyChangedEventHandler propertyChanged2 = _propertyChanged;
                do
                {
                    propertyChanged = propertyChanged2;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChanged, value);
                    propertyChanged2 = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, value2, propertyChanged);
                }
                while (propertyChanged2 != propertyChanged);
            }
            remove
            {
                PropertyChangedEventHandler propertyChanged;
                PropertyChangedEventHandler propertyChanged2 = _propertyChanged;
                do
                {
                    propertyChanged = propertyChanged2;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChanged, value);
                    propertyChanged2 = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, value2, propertyChanged);
                }
                while (propertyChanged2 != propertyChanged);
            }
        }
        /// <summary>
        /// Backing delegate read by every notifying setter; it is null while nothing is subscribed,
        /// which each setter checks before raising.
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;
        #endregion
    }
}
