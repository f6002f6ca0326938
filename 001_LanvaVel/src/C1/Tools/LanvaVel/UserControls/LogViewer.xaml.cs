/*
 * Shows operation logs and hands user actions to the host. A retry button raises ButtonClicked
 * with a progress argument. An open-folder button starts the saved path of the first log. Wheel
 * input over the tree is passed on to the outer scroll viewer.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using C1.Tools.LanvaVel.Containers;

namespace C1.Tools.LanvaVel.UserControls
{
    public partial class LogViewerControl : UserControl
    {
        /// <summary>
        /// This default collection is created once and shared, so the constructor gives each
        /// instance a collection of its own.
        /// </summary>
        public static readonly DependencyProperty OperationLogProperty = DependencyProperty.Register(
            nameof(OperationLogs), typeof(ObservableCollection<Log>), typeof(LogViewerControl),
            new PropertyMetadata(new ObservableCollection<Log>()));

        public LogViewerControl()
        {
            InitializeComponent();
            OperationLogs = new ObservableCollection<Log>();
        }

        public event EventHandler ButtonClicked;

        public ObservableCollection<Log> OperationLogs
        {
            get => (ObservableCollection<Log>)GetValue(OperationLogProperty);
            set => SetValue(OperationLogProperty, value);
        }

        private void ButtonTryAgain_OnClick(object sender, RoutedEventArgs e)
        {
            // Subscribers get the EventArgs as a ProgressArg set to progress 1, with a message
            // looked up from the string table.
            ButtonClicked?.Invoke(this,
                new ProgressArg {ProgressPercentage = 1, ProgressMessage = ResourceStringTable.LookupString(29756)});
        }

        private void ButtonOpenLogInFolder_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the first entry's SavedPath is opened. An empty collection or a failed
                // start throws, and the catch turns the click into a no-op.
                Process.Start(OperationLogs.First().SavedPath);
            }
            catch
            {
            }
        }

        private void TreeView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta != 0)
            {
                // Preview events tunnel, so this runs before the tree handles the wheel. A Delta
                // of 120 at offset 300 scrolls to 180, and setting Handled stops the tree from
                // also scrolling.
                c1ScrollViewer.ScrollToVerticalOffset(c1ScrollViewer.VerticalOffset - e.Delta);
                e.Handled = true;
            }
        }
    }
}
