using System.Windows;

namespace C1.Tools.LanvaVel.Views
{
    /// <summary>
    /// The control panel's window.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
