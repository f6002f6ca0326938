/*
 * Backs an app-update panel. The host pushes a header, progress text, a percent and three status
 * flags in through dependency properties. The control sends the user's close, view-log and abort
 * clicks back out as plain events. Each wrapper property only forwards to GetValue or SetValue on
 * a static field registered at the end of the class, so bindings and code share one stored value.
 * What a click leads to is left to subscribers, and with none a click does nothing.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace C1.Tools.LanvaVel.UserControls
{
    /// <summary>
    /// Interaction logic for AppUpdaterControl.xaml
    /// </summary>
    public partial class AppUpdaterControl : UserControl, INotifyPropertyChanged
    {
        #region properties

        public bool AppDownloadCompleted
        {
            get { return (bool)GetValue(AppDownloadCompletedd); }
            set { SetValue(AppDownloadCompletedd, value); }
        }

        /// <summary>
        /// Default is 0 and no coercion is registered, so any int, even one outside 0–100, is
        /// stored as given.
        /// </summary>
        public int AppUpdatePercent
        {
            get { return (int)GetValue(UpdatePercentage); }
            set { SetValue(UpdatePercentage, value); }
        }

        public string AppUpdateHeader
        {
            // The registered default is string.Empty, so an unset header reads back as an empty
            // string.
            get { return GetValue(AppUpdateHeaderr).ToString(); }
            set { SetValue(AppUpdateHeaderr, value); }
        }

        public string AppUpdateProgressString
        {
            get { return GetValue(ProgresssString).ToString(); }
            set { SetValue(ProgresssString, value); }
        }

        public bool AppAborted 
        {
            get { return (bool)GetValue(AppAbortedd); }
            set { SetValue(AppAbortedd, value); }
        }

        public bool AppUpdateErrored
        {
            get { return (bool)GetValue(AppUpdateErroredd); }
            set { SetValue(AppUpdateErroredd, value); }
        }
        #endregion

        #region events

        /// <summary>
        /// Raised with the control as sender and EventArgs.Empty, so handlers learn which button
        /// was pressed but get no other data.
        /// </summary>
        public event EventHandler HideInstall;
        public event EventHandler ViewLog;
        public event EventHandler AbortApp;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        public AppUpdaterControl()
        {
            InitializeComponent();
        }


        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.HideInstall?.Invoke(this, EventArgs.Empty);
        }

        private void ViewLogButton_Click(object sender, RoutedEventArgs e)
        {
            this.ViewLog?.Invoke(this, EventArgs.Empty);
        }

        private void AbortButton_Click(object sender, RoutedEventArgs e)
        {
            this.AbortApp?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The name given to Register matches the wrapper's name; XAML bindings find the property
        /// by that name and bypass the wrapper, so renaming one without the other breaks bindings.
        /// </summary>
        public static readonly DependencyProperty AppUpdateHeaderr = DependencyProperty.Register(
    "AppUpdateHeader", typeof(string), typeof(AppUpdaterControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ProgresssString = DependencyProperty.Register(
    "AppUpdateProgressString", typeof(string), typeof(AppUpdaterControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty UpdatePercentage = DependencyProperty.Register(
    "AppUpdatePercent", typeof(int), typeof(AppUpdaterControl), new PropertyMetadata(0));

        public static readonly DependencyProperty AppAbortedd = DependencyProperty.Register(
    "AppAborted", typeof(bool), typeof(AppUpdaterControl), new PropertyMetadata(false));

        public static readonly DependencyProperty AppUpdateErroredd = DependencyProperty.Register(
    "AppUpdateErrored", typeof(bool), typeof(AppUpdaterControl), new PropertyMetadata(false));

        public static readonly DependencyProperty AppDownloadCompletedd = DependencyProperty.Register(
    "AppDownloadCompleted", typeof(bool), typeof(AppUpdaterControl), new PropertyMetadata(false));

    }
}
