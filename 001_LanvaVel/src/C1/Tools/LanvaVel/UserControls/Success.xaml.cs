/*
 * Shows a success confirmation. Its close button only raises CloseButtonClicked, and the host
 * decides what closing does.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace C1.Tools.LanvaVel.UserControls
{
    public partial class SuccessControl : UserControl
    {
        public event EventHandler CloseButtonClicked;

        public SuccessControl()
        {
            this.InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseButtonClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
