/*
 * Code-behind for the license-agreement view that turns two UI actions into events for its host. A
 * mouse press on the display area raises EulaClosed, and the accept button raises EulaAccepted,
 * each with empty event arguments.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace C1.Tools.LanvaVel.UserControls
{
    /// <summary>
    /// Interaction logic for DisplayEULAControl.xaml
    /// </summary>
    public partial class DisplayEULAControl : UserControl
    {
        public event EventHandler EulaClosed;

        public event EventHandler EulaAccepted;

        public DisplayEULAControl()
        {
            InitializeComponent();
        }

        private void Display_MouseDown(object sender, MouseButtonEventArgs e)
        {
            EulaClosed?.Invoke(this, EventArgs.Empty);
        }

        private void AcceptEulaButton_Click(object sender, RoutedEventArgs e)
        {
            EulaAccepted?.Invoke(this, EventArgs.Empty);
        }
    }
}
