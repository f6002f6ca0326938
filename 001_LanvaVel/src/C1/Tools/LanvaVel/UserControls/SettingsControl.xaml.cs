using System;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using C1.Tools.LanvaVel.Containers;

namespace C1.Tools.LanvaVel.UserControls
{
	/// <summary>
	/// Interaction logic for SettingsControl.xaml
	/// </summary>
	public partial class SettingsControl : UserControl, INotifyPropertyChanged
    {

        #region Private variables
        /// <summary>
        /// Bound two-way to the samples folder field; cleared of its error text whenever a new path
        /// is set.
        /// </summary>
        private string samplesFolder;

        private string assemblyFolder;

        private string downloadFolder;

        private string errorSamplesFolder;

        private string errorAssemblyFolder;

        private string errorDownloadFolder;

        private bool sendUsageData;

        private bool sendMachineInfo;

        private bool isSamplesFolderSetInRegistry;

        private bool isAssembliesFolderSetInRegistry;

        /// <summary>
        /// Shared out slot for the three Set* calls in OKButton_Click; each call overwrites the
        /// message left by the one before.
        /// </summary>
        private string lastErrorMessage;
        #endregion

        #region Public Members

        /// <summary>
		/// The implementation of the INotifyPropertyChanged interface.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// flag, True if assemblies folder is set through registry
        /// </summary>
        public bool IsAssembliesFolderSetinRegistry
        {
            get { return isAssembliesFolderSetInRegistry; }
            set
            {
                if (value != isAssembliesFolderSetInRegistry)
                {
                    isAssembliesFolderSetInRegistry = value;
                    // Raises only on an actual change, so rebinding the same value does not
                    // refresh the view.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ResourceStringTable.LookupString(29866)));
                }
            }
        }
        /// <summary>
        /// flag, True if samples folder is set through registry 
        /// </summary>
        public bool IsSamplesFolderSetinRegistry
        {
            get { return isSamplesFolderSetInRegistry; }
            set
            {
                if (value != isSamplesFolderSetInRegistry)
                {
                    isSamplesFolderSetInRegistry = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ResourceStringTable.LookupString(30043)));
                }
            }
        }
        /// <summary>
        /// Contains error message of Assembly folder path.
        /// </summary>
        public string ErrorAssemblyFolder
        {
            get { return errorAssemblyFolder; }
            set
            {
                if (value != errorAssemblyFolder)
                {
                    errorAssemblyFolder = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ResourceStringTable.LookupString(29230)));
                }
            }
        }
        /// <summary>
        /// Contains error message of samples folder path.
        /// </summary>
        public string ErrorSamplesFolder
        {
            get { return errorSamplesFolder; }
            set
            {
                if (value != errorSamplesFolder)
                {
                    errorSamplesFolder = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ResourceStringTable.LookupString(29402)));
                }
            }
        }
        /// <summary>
        /// Contains error message of Download folder path.
        /// </summary>
        public string ErrorDownloadFolder
        {
            get { return errorDownloadFolder; }
            set
            {
                if (value != errorDownloadFolder)
                {
                    errorDownloadFolder = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ResourceStringTable.LookupString(29482)));
                }
            }
        }
        /// <summary>
        /// Flag holds if machine information can be shared.
        /// </summary>
        public bool SendMachineInfo
        {
            get { return sendMachineInfo; }
            set
            {
                if (value != sendMachineInfo)
                {
                    sendMachineInfo = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ResourceStringTable.LookupString(29640)));
                }
            }
        }
        /// <summary>
        /// Flag holds if usage information can be shared.
        /// </summary>
        public bool SendUsageData
        {
            get { return sendUsageData; }
            set
            {
                if (value != sendUsageData)
                {
                    sendUsageData = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ResourceStringTable.LookupString(29677)));
                }
            }
        }
        /// <summary>
        /// Holds the path of download folder.
        /// </summary>
        public string DownloadFolder
        {
            get { return downloadFolder; }
            set
            {
                // Setting a new path clears the error shown for the old one; setting the same path
                // keeps the error in place.
                if (value != downloadFolder)
                {
                    downloadFolder = value;
                    ErrorDownloadFolder = string.Empty;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ResourceStringTable.LookupString(28786)));
                }
            }
        }
        /// <summary>
        /// Holds the path of Assemblies folder.
        /// </summary>
        public string AssemblyFolder
        {
            get { return assemblyFolder; }
            set
            {
                if (value != assemblyFolder)
                {
                    assemblyFolder = value;
                    ErrorAssemblyFolder = string.Empty;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ResourceStringTable.LookupString(28726)));
                }
            }
        }
        /// <summary>
        /// Holds the path of Samples folder.
        /// </summary>
        public string SamplesFolder
        {
            get { return samplesFolder; }
            set
            {
                if (value != samplesFolder)
                {
                    samplesFolder = value;
                    ErrorSamplesFolder = string.Empty;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ResourceStringTable.LookupString(2625)));
                }
            }
        }

        #endregion

        #region Events

        internal event EventHandler SettingsUpdateCompleted;
        internal event EventHandler SettingsClosed;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsControl()
        {
            InitializeComponent();
            // The samples and assemblies folders report whether the value came from the registry,
            // and that flag is stored so the view can react to it.
            SamplesFolder = ProductRegistry.GetDocumentsInstallPath(out bool isInRegistry);
            IsSamplesFolderSetinRegistry = isInRegistry;
            AssemblyFolder = ProductRegistry.GetInstallDirectory(out isInRegistry);
            IsAssembliesFolderSetinRegistry = isInRegistry;
            DownloadFolder = ProductRegistry.GetDataDirectory();
            // Passing true makes the box start checked when no choice has been stored yet.
            SendUsageData = ProductRegistry.ReadUserToggle(true); //default checked on first time.
            SendMachineInfo = ProductRegistry.ReadUserFlag(true); //default checked on first time.
            // The data context is set last, after every property has its starting value, so the
            // first binding pass reads filled-in values.
            settingsPanel.DataContext = this;
        }
        #endregion

        /// <summary>
        /// Handles the Click event of the link button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Hyperlink_RequestNavigate(object sender, RoutedEventArgs e)
        {
            Process.Start(Application.Current.Resources[ResourceStringTable.LookupString(2604)].ToString());
        }

        /// <summary>
        /// Handles the Click event of the OK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // All three folder writes always run, even when an earlier one fails, so every bad
            // path gets its own error text in a single click; the texts of the last click go first.
            ErrorSamplesFolder = ErrorAssemblyFolder = ErrorDownloadFolder = string.Empty;
            if (!ProductRegistry.SetDocumentsInstallPath(SamplesFolder, out lastErrorMessage))
            {
                ErrorSamplesFolder = lastErrorMessage;
            }
            if (!ProductRegistry.SetInstallDirectory(AssemblyFolder, out lastErrorMessage))
            {
                ErrorAssemblyFolder = lastErrorMessage;
            }
            if (!ProductRegistry.SetDataDirectory(DownloadFolder, out lastErrorMessage))
            {
                ErrorDownloadFolder = lastErrorMessage;
            }
            // A failed sharing-flag write ends the save at once and reports Result = false with
            // the message; the folder checks below are skipped.
            if (!ProductRegistry.WriteUserToggle(SendUsageData, out lastErrorMessage))
            {
                SettingsUpdateCompleted?.Invoke(this, new MessageArgWithResult() { Message = lastErrorMessage, Result = false });
                return;
            }
            if (!ProductRegistry.WriteUserFlag(SendMachineInfo, out lastErrorMessage))
            {
                SettingsUpdateCompleted?.Invoke(this, new MessageArgWithResult() { Message = lastErrorMessage, Result = false });
                return;
            }
            // Success is raised only when no folder kept an error. If a folder write failed, no
            // event is raised at all, and the inline error text is the only feedback.
            if (string.IsNullOrEmpty(ErrorDownloadFolder) && string.IsNullOrEmpty(ErrorSamplesFolder) && string.IsNullOrEmpty(ErrorAssemblyFolder))
            {
                SettingsUpdateCompleted?.Invoke(this, new MessageArgWithResult() { Result = true });
            }
        }

        /// <summary>
        /// Handles the Click event of the Button control for folder path.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag picks which folder gets the chosen path; a Tag matching none of the
            // three keys leaves every folder unchanged.
            object tag = ((Button)sender).Tag;
            using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // Cancel or close leaves the current path and its error text as they are.
                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string folderTag = tag as string;
                    if (folderTag == ResourceStringTable.LookupString(2914))
                    {
                        AssemblyFolder = folderBrowserDialog.SelectedPath;
                    }
                    else if (folderTag == ResourceStringTable.LookupString(2064))
                    {
                        SamplesFolder = folderBrowserDialog.SelectedPath;
                    }
                    else if (folderTag == ResourceStringTable.LookupString(2066))
                    {
                        DownloadFolder = folderBrowserDialog.SelectedPath;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the click event of the close element
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SettingsClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles the TextBlock_MouseLeftButtonDown event in which allow user click on text
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
		private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the label text flips the matching option, like clicking its checkbox;
            // unknown tags do nothing.
            string optionTag = ((TextBlock)sender).Tag as string;
            if (optionTag == ResourceStringTable.LookupString(2092))
            {
                SendUsageData = !SendUsageData;
            }
            else if (optionTag == ResourceStringTable.LookupString(2344))
            {
                SendMachineInfo = !SendMachineInfo;
            }
        }
    }
}
