/*
 * Shows a footer whose privacy link opens the value of the C1PrivacyPolicy application resource.
 * That value is read again on every click.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace C1.Tools.LanvaVel.UserControls
{
    public partial class WindowFooter : UserControl
    {
        public WindowFooter()
        {
            this.InitializeComponent();
        }

        private void OpenPrivacyPolicy_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(Application.Current.Resources["C1PrivacyPolicy"].ToString());
        }
    }
}
