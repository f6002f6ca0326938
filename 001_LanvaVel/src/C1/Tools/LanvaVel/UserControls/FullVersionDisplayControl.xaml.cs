using System;
using System.Windows;
using System.Windows.Controls;

namespace C1.Tools.LanvaVel.UserControls
{
    /// <summary>
    /// Interaction logic for FullVersionDisplayControl.xaml
    /// </summary>
    public partial class FullVersionDisplayControl : UserControl
    {
        /// <summary>
        /// Close button clicked event.
        /// </summary>
        public event EventHandler CloseButtonClicked;

        /// <summary>
        /// Initializes a new instance of the <see cref="FullVersionDisplayControl"/> class.
        /// </summary>
        public FullVersionDisplayControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handler for the close button; it only raises CloseButtonClicked and leaves hiding or
        /// removing this panel to the host.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The null-conditional call lets the panel be closed with no subscriber attached; the
            // sender passed is this control, not the button.
            CloseButtonClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
