using System.Windows;
using C1.Tools.LanvaVel.Views;

namespace C1.Tools.LanvaVel
{
    /// <summary>
    /// The control panel application.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new MainWindow().Show();
        }
    }
}
