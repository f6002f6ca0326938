using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using C1.Tools.LanvaVel.Operations;
using C1.Tools.LanvaVel.UserControls;
using C1.Tools.LanvaVel.Views;

namespace C1.Tools.LanvaVel
{
    /// <summary>
    /// The control panel application: one instance at a time; started with the uninstall argument
    /// it removes LanvaVel from the machine, otherwise it opens the main window.
    /// </summary>
    public partial class App : Application
    {
        private Mutex instanceMutex;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The catalogue is read from the test address only when this is set.
            Properties[ResourceStringTable.LookupString(21677)] = false;

            // A previous instance holds the mutex until it ends.
            if (!InstallerHelper.TryAcquireInstanceMutex(TimeSpan.FromSeconds(30)))
            {
                Shutdown();
                return;
            }
            instanceMutex = new Mutex(false, ResourceStringTable.LookupString(12054));
            try { instanceMutex.WaitOne(); }
            catch (AbandonedMutexException) { }

            if (e.Args.Contains(ProductRegistry.UninstallArgument, StringComparer.OrdinalIgnoreCase))
                RunUninstall();
            else
                new MainWindow().Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            instanceMutex?.ReleaseMutex();
            base.OnExit(e);
        }

        /// <summary>
        /// Shows the uninstall's progress in a window of its own; closing it ends the program. Until the
        /// uninstall ends, the view is disabled and the window does not close.
        /// </summary>
        private void RunUninstall()
        {
            AppUpdaterControl progress = new AppUpdaterControl() { AppUpdateHeader = "Removing LanvaVel" };
            Window window = new Window() { Title = "LanvaVel", Content = progress, Width = 420, SizeToContent = SizeToContent.Height, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            window.Resources.MergedDictionaries.Add(ThemeApplicator.OfficeTheme);
            progress.IsEnabled = false;
            progress.HideInstall += (sender, args) => window.Close();
            progress.AbortApp += (sender, args) => window.Close();
            progress.ViewLog += (sender, args) => Process.Start(ProductRegistry.GetDataDirectory());
            window.Closing += (sender, args) => args.Cancel = !progress.IsEnabled;
            window.Show();
            Task.Factory.StartNew(() =>
            {
                string error;
                bool removed;
                try
                {
                    removed = InstallerHelper.Uninstall(arg => Dispatcher.Invoke(() =>
                    {
                        progress.AppUpdatePercent = arg.Percentage;
                        progress.AppUpdateProgressString = arg.Message ?? string.Empty;
                    }), out error);
                }
                catch (Exception ex)
                {
                    removed = false;
                    error = ex.Message;
                }
                Dispatcher.Invoke(() =>
                {
                    progress.IsEnabled = true;
                    progress.AppDownloadCompleted = removed;
                    progress.AppUpdateErrored = !removed;
                    progress.AppUpdateProgressString = removed ? "LanvaVel has been removed." : error ?? string.Empty;
                });
            });
        }
    }
}
