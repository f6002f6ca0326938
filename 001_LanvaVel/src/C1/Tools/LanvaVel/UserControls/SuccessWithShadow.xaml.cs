/*
 * Shows the shadowed success confirmation. Its close button only raises CloseButtonClicked,
 * leaving the host to remove or hide the view.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace C1.Tools.LanvaVel.UserControls
{
    public partial class SuccessControlWithShadow : UserControl
    {
        public event EventHandler CloseButtonClicked;

        public SuccessControlWithShadow()
        {
            this.InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseButtonClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
