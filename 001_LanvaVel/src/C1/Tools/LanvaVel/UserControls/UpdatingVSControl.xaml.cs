using System;
using System.Windows;
using System.Windows.Controls;

namespace C1.Tools.LanvaVel.UserControls
{
    /// <summary>
    /// Interaction logic for UpdatingVSControl.xaml
    /// </summary>
    public partial class UpdatingVSControl : UserControl
    {
        #region Events
        /// <summary>
        /// Triggers when close button clicked
        /// </summary>
        internal event EventHandler CloseClicked;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public UpdatingVSControl()
        {
            // The animation frames are set after InitializeComponent, because the named
            // hourGlassControl element exists only once the markup has loaded.
            InitializeComponent();
            hourGlassControl.AnimatedBitmap = Properties.Resources.ResourceBitmap1;
        }

        /// <summary>
        /// handles the close button clicked event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Only raises the event; whoever listens decides how the panel is closed.
            CloseClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
