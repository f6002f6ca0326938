using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using C1.Tools.LanvaVel.Containers;
using C1.Tools.LanvaVel.Operations;
using C1.Tools.LanvaVel.UserControls;
using Newtonsoft.Json;

namespace C1.Tools.LanvaVel.Views
{
    /// <summary>
    /// The control panel's window: the editions to install, repair or remove, the installed
    /// products to update and the apps, with the views that open over them. The views are made
    /// when they open, so each shows the state of that moment.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Fields
        readonly UpdateService updateService = new UpdateService();
        /// <summary>
        /// Editions still to run: they run one after another, since their steps share the
        /// machine's folders and registers.
        /// </summary>
        readonly Queue<Edition> pendingEditions = new Queue<Edition>();
        /// <summary>
        /// The view of the program's own update while it downloads; null once closed, so a later
        /// result is ignored.
        /// </summary>
        AppUpdaterControl appUpdater;
        #endregion

        public MainWindow()
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(ThemeApplicator.OfficeTheme);
            versionText.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString(2);
            updateService.DownloadCompleted += UpdateService_DownloadCompleted;
            updateService.ProgressMessageRaised += UpdateService_ProgressMessageRaised;
            Loaded += MainWindow_Loaded;
        }

        #region Catalogue
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshAccount();
            try
            {
                updateService.DownloadProductJson();
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
            Task.Factory.StartNew(CheckForUpdate);
        }

        private void UpdateService_ProgressMessageRaised(object sender, EventArgs e)
        {
            string message = ((MessageArg)e).Message;
            if (appUpdater != null)
                appUpdater.AppUpdateProgressString = message;
            else
                statusText.Text = message;
        }

        /// <summary>
        /// The catalogue arrives flagged as cached; any other download is the program's own update.
        /// </summary>
        private void UpdateService_DownloadCompleted(object sender, EventArgs e)
        {
            DownloadedDataArg arg = (DownloadedDataArg)e;
            if (arg.IsCached)
                LoadCatalogue(arg);
            else
                AppUpdateDownloaded(arg);
        }

        /// <summary>
        /// Hands the catalogue on to the views, then registers the program with it.
        /// </summary>
        private void LoadCatalogue(DownloadedDataArg arg)
        {
            statusText.Text = string.Empty;
            if (arg.IsFailed)
            {
                ShowError(arg.ErrorMessage);
                return;
            }
            try
            {
                string json = Encoding.UTF8.GetString(arg.DownloadedData);
                ControlPanelData data = JsonConvert.DeserializeObject<ControlPanelData>(json);

                ObservableCollection<Edition> editions = data.Editions ?? new ObservableCollection<Edition>();
                foreach (Edition edition in editions)
                {
                    // Versions may come after ControlPanelEntry in the catalogue, so the installed
                    // version is looked up again once both are in.
                    edition.RePopulateInstalledVersion();
                    edition.PropertyChanged += Edition_PropertyChanged;
                }
                installOptions.Editions = editions;
                ObservableCollection<string> commonItems = new ObservableCollection<string>();
                foreach (string item in data.CommonInstallationItems ?? new List<string>())
                    InstallerHelper.AddUnique(commonItems, item);
                installOptions.CommonInstallItems = commonItems;
                foreach (Edition edition in editions.Where(a => commonItems.Contains(a.Name)))
                {
                    CommonInstalaltionControl common = new CommonInstalaltionControl();
                    common.SetDataContextHandling(edition);
                    commonInstalls.Items.Add(common);
                }

                List<string> licenses = InstallerHelper.GetInstalledEditions()?.ToList() ?? new List<string>();
                foreach (C1LiveSub sub in data.BuildRepository ?? new ObservableCollection<C1LiveSub>())
                {
                    sub.UpdateInstallDetails();
                    sub.InstalledLicenses = licenses;
                    sub.OperationCompleted += LiveSub_OperationCompleted;
                }
                liveSubs.ItemsSource = data.BuildRepository;
                apps.C1Apps = data.Apps ?? new ObservableCollection<C1App>();
                RefreshInstallButton();

                List<FallBackFolder> fallBackFolders = data.FallBackFolders;
                Task.Factory.StartNew(() => InstallerHelper.CleanAndRegister(fallBackFolders, json));
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }
        #endregion

        #region Editions
        private void Edition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(RefreshInstallButton));
        }

        /// <summary>
        /// The install button and the common items follow the check boxes of every edition, which
        /// their bindings do not watch.
        /// </summary>
        private void RefreshInstallButton()
        {
            BindingOperations.GetMultiBindingExpression(installButton, StyleProperty)?.UpdateTarget();
            BindingOperations.GetMultiBindingExpression(commonInstalls, VisibilityProperty)?.UpdateTarget();
        }

        /// <summary>
        /// Installs the checked editions that are not installed, repairs those marked for repair
        /// and removes the installed ones that are unchecked, once Visual Studio is closed and the
        /// licence agreement accepted.
        /// </summary>
        private void InstallButton_Click(object sender, RoutedEventArgs e)
        {
            if (!InstallerHelper.NoBlockingProcesses())
            {
                UpdatingVSControl updating = new UpdatingVSControl();
                updating.CloseClicked += (s, a) => CloseOverlay(updating);
                ShowOverlay(updating);
                return;
            }
            List<Edition> editions = installOptions.Editions.Where(edition =>
                (edition.InstallationStatus?.InstallationState ?? InstallationStates.IsNotInstalled) == InstallationStates.IsNotInstalled
                    ? edition.IsChecked
                    : !edition.IsChecked || edition.IsRepairChecked).ToList();
            if (editions.Count == 0)
                return;
            DisplayEULAControl eula = new DisplayEULAControl();
            eula.EulaClosed += (s, a) => CloseOverlay(eula);
            eula.EulaAccepted += (s, a) =>
            {
                CloseOverlay(eula);
                StartEditions(editions);
            };
            ShowOverlay(eula);
        }

        private void StartEditions(List<Edition> editions)
        {
            foreach (Edition edition in editions)
            {
                edition.IsUpdating = true;
                pendingEditions.Enqueue(edition);
            }
            InstallActionControl action = new InstallActionControl() { Editions = new ObservableCollection<Edition>(editions) };
            action.SetEditionCompletedHandling();
            action.ViewLogClicked += (s, a) => ShowLog(((LogArg)a).Log);
            action.OperationCompleted += (s, a) => Dispatcher.BeginInvoke(new Action(RefreshInstallButton));
            action.CloseButtonClicked += (s, a) => CloseOverlay(action);
            ShowOverlay(action);
            StartNextEdition();
        }

        private void StartNextEdition()
        {
            if (pendingEditions.Count == 0)
                return;
            Edition edition = pendingEditions.Dequeue();
            edition.OperationCompleted -= Edition_OperationCompleted;
            edition.OperationCompleted += Edition_OperationCompleted;
            try
            {
                edition.StartInstallation(false);
            }
            catch (Exception ex)
            {
                edition.OperationCompleted -= Edition_OperationCompleted;
                ShowError(edition.Name + ": " + ex.Message);
                StartNextEdition();
            }
        }

        /// <summary>
        /// Raised on the edition's worker; the next edition starts from the window's thread.
        /// </summary>
        private void Edition_OperationCompleted(object sender, EventArgs e)
        {
            ((Edition)sender).OperationCompleted -= Edition_OperationCompleted;
            Dispatcher.BeginInvoke(new Action(StartNextEdition));
        }
        #endregion

        #region Updates
        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            C1LiveSub sub = (C1LiveSub)button.DataContext;
            string version = (button.Tag as C1LiveVersion)?.Version ?? sub.AvailableUpdate;
            if (string.IsNullOrEmpty(version))
                return;
            try
            {
                sub.IsDownloading = true;
                sub.Update(arg => Dispatcher.BeginInvoke(new Action(() => updateProgress.Value = arg.Percent)),
                    arg => Dispatcher.BeginInvoke(new Action(() => updateMessage.Text = arg.Message)),
                    InstallerHelper.CreateTempDirectory(), version);
            }
            catch (Exception ex)
            {
                sub.IsDownloading = false;
                ShowError(ex.Message);
            }
        }

        private void LiveSub_OperationCompleted(object sender, EventArgs e)
        {
            OperationArg arg = (OperationArg)e;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                updateProgress.Value = 0;
                if (arg.Aborted)
                    return;
                if (arg.Succeeded)
                    ShowSuccess();
                else
                    ShowError(((C1LiveSub)sender).Name + ": the update failed; its log tells which step.");
            }));
        }

        private void AbortUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            ((C1LiveSub)((Button)sender).DataContext).Abort();
        }

        private void UpdateLogButton_Click(object sender, RoutedEventArgs e)
        {
            ShowLog(((C1LiveSub)((Button)sender).DataContext).OperationLog);
        }

        /// <summary>
        /// Downloads the chosen version's archive into the data folder.
        /// </summary>
        private void DownloadZipButton_Click(object sender, RoutedEventArgs e)
        {
            C1LiveVersion version = ((Button)sender).Tag as C1LiveVersion;
            if (string.IsNullOrEmpty(version?.DownloadZip))
                return;
            DownloadFileLiveArg arg = new DownloadFileLiveArg() { Url = version.DownloadZip, TargetPath = Path.Combine(ProductRegistry.GetDataDirectory(), Path.GetFileName(new Uri(version.DownloadZip).LocalPath)) };
            C1LiveUpdaterControl updater = new C1LiveUpdaterControl();
            updater.CloseDisplay += (s, a) => CloseOverlay(updater);
            ShowOverlay(updater);
            Task.Factory.StartNew(() => updater.DownloadZip(arg));
        }
        #endregion

        #region The program's own update
        /// <summary>
        /// Runs on a worker: asks whether a newer LanvaVel is out and offers it.
        /// </summary>
        private void CheckForUpdate()
        {
            string location = Assembly.GetExecutingAssembly().Location;
            string url, controlPanelJsonSha, updatesJsonSha, latestVersion;
            if (updateService.CheckForUpdate(InstallerHelper.ComputeHash(location), FileVersionInfo.GetVersionInfo(location).FileVersion, out url, out controlPanelJsonSha, out updatesJsonSha, out latestVersion))
                Dispatcher.BeginInvoke(new Action(() => OfferAppUpdate(url, latestVersion)));
        }

        private void OfferAppUpdate(string url, string latestVersion)
        {
            AlertDialog alert = new AlertDialog() { Title = "LanvaVel " + latestVersion, Message = "A newer LanvaVel is out. Download it now?", PositiveButtonText = "Download", NegativeButtonText = "Later" };
            alert.NegativeButtonClicked += (s, a) => CloseOverlay(alert);
            alert.PositiveButtonClicked = () =>
            {
                CloseOverlay(alert);
                DownloadAppUpdate(url);
            };
            ShowOverlay(alert);
        }

        private void DownloadAppUpdate(string url)
        {
            if (!updateService.IsUrlReachable(url))
            {
                ShowError("The new LanvaVel cannot be reached at " + url);
                return;
            }
            AppUpdaterControl updater = new AppUpdaterControl() { AppUpdateHeader = "Downloading the new LanvaVel" };
            updater.HideInstall += (s, a) => CloseAppUpdater();
            updater.AbortApp += (s, a) => CloseAppUpdater();
            updater.ViewLog += (s, a) => Process.Start(ProductRegistry.GetDataDirectory());
            appUpdater = updater;
            ShowOverlay(updater);
            updateService.DownloadFile(url, Path.Combine(ProductRegistry.GetDataDirectory(), Path.GetFileName(new Uri(url).LocalPath)), "Downloading the new LanvaVel: {0}%");
        }

        private void CloseAppUpdater()
        {
            CloseOverlay(appUpdater);
            appUpdater = null;
        }

        /// <summary>
        /// Starts the new LanvaVel's installer, which takes over from this instance.
        /// </summary>
        private void AppUpdateDownloaded(DownloadedDataArg arg)
        {
            if (appUpdater == null)
                return;
            if (arg.IsFailed)
            {
                appUpdater.AppUpdateErrored = true;
                appUpdater.AppUpdateProgressString = arg.ErrorMessage ?? string.Empty;
                return;
            }
            File.WriteAllBytes(arg.FilePath, arg.DownloadedData);
            appUpdater.AppDownloadCompleted = true;
            Process.Start(arg.FilePath);
            Application.Current.Shutdown();
        }
        #endregion

        #region Header
        private void RefreshAccount()
        {
            string name, email;
            accountButton.Visibility = ProductRegistry.GetCustomerID(out name, out email) != 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void AccountButton_Click(object sender, RoutedEventArgs e)
        {
            string name, email;
            ProductRegistry.GetCustomerID(out name, out email);
            LoggedInUserControl account = new LoggedInUserControl() { CustomerName = name };
            account.LoggedInUserClosed += (s, a) => CloseOverlay(account);
            account.LoggedOut += (s, a) =>
            {
                CloseOverlay(account);
                RefreshAccount();
            };
            ShowOverlay(account);
        }

        private void ActivateButton_Click(object sender, RoutedEventArgs e)
        {
            LicenseActivateControl activate = new LicenseActivateControl();
            // The activation runs on a worker; the header waits for it.
            activate.OperationStarted += (s, a) => headerPanel.IsEnabled = false;
            activate.OperationEnded += (s, a) => Dispatcher.BeginInvoke(new Action(() => headerPanel.IsEnabled = true));
            Button close = new Button() { Content = "Close", HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            DockPanel frame = new DockPanel() { Background = (Brush)TryFindResource("Office2016.BackgroundBrush") };
            DockPanel.SetDock(close, Dock.Bottom);
            frame.Children.Add(close);
            frame.Children.Add(activate);
            close.Click += (s, a) => CloseOverlay(frame);
            ShowOverlay(frame);
        }

        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            SettingsControl settings = new SettingsControl();
            settings.SettingsClosed += (s, a) => CloseOverlay(settings);
            settings.SettingsUpdateCompleted += (s, a) =>
            {
                MessageArgWithResult result = (MessageArgWithResult)a;
                if (!result.Result)
                {
                    ShowError(result.Message);
                    return;
                }
                CloseOverlay(settings);
                SuccessControlWithShadow saved = new SuccessControlWithShadow();
                saved.CloseButtonClicked += (sender2, args2) => CloseOverlay(saved);
                ShowOverlay(saved);
            };
            ShowOverlay(settings);
        }

        /// <summary>
        /// The header shows the version in short; a click shows it whole.
        /// </summary>
        private void VersionText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FullVersionDisplayControl version = new FullVersionDisplayControl() { DataContext = "LanvaVel " + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion };
            version.CloseButtonClicked += (s, a) => CloseOverlay(version);
            ShowOverlay(version);
        }
        #endregion

        #region Views over the window
        private void ShowLog(Log log)
        {
            if (log == null)
                return;
            LogViewerControl viewer = new LogViewerControl() { OperationLogs = new ObservableCollection<Log>() { log } };
            viewer.ButtonClicked += (s, a) => CloseOverlay(viewer);
            ShowOverlay(viewer);
        }

        private void ShowError(string message)
        {
            ErrorControl error = new ErrorControl() { ErrorMessage = message ?? string.Empty };
            error.CloseButtonClicked += (s, a) => CloseOverlay(error);
            ShowOverlay(error);
        }

        private void ShowSuccess()
        {
            SuccessControl success = new SuccessControl();
            success.CloseButtonClicked += (s, a) => CloseOverlay(success);
            ShowOverlay(success);
        }

        private void ShowOverlay(FrameworkElement view)
        {
            view.HorizontalAlignment = HorizontalAlignment.Center;
            view.VerticalAlignment = VerticalAlignment.Center;
            view.MaxWidth = 640;
            view.Margin = new Thickness(20);
            overlays.Children.Add(view);
            overlays.Visibility = Visibility.Visible;
        }

        private void CloseOverlay(FrameworkElement view)
        {
            overlays.Children.Remove(view);
            overlays.Visibility = overlays.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion
    }
}
