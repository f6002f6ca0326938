/*
 * Hosts two collections, one of strings and one of Edition objects, as dependency properties so
 * the XAML can bind lists to them, and takes over mouse wheel scrolling of its c1ScrollViewer. The
 * wheel handler moves the viewer by the raw wheel delta and marks the event handled.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.CodeDom.Compiler;
using C1.Tools.LanvaVel.Containers;
using System.Collections.ObjectModel;

namespace C1.Tools.LanvaVel.UserControls
{
    /// <summary>
    /// Interaction logic for InstallOptionsControl.xaml
    /// </summary> 
    public partial class InstallOptionsControl : UserControl
    {
        /// <summary>
        /// CommonInstall dependency property
        /// </summary>
        public static readonly DependencyProperty CommonInstalls = DependencyProperty.Register(
            nameof(CommonInstalls),
            typeof(ObservableCollection<string>),
            typeof(InstallOptionsControl),
            new PropertyMetadata(new ObservableCollection<string>()));

        /// <summary>
        /// CommonInstall item list
        /// </summary>
        public ObservableCollection<string> CommonInstallItems
        {
            // Reads through the dependency property system, so a value set on CommonInstalls by a
            // binding or style is what this returns.
            get { return (ObservableCollection<string>)this.GetValue(CommonInstalls); }
            set { this.SetValue(CommonInstalls, value); }
        }

        /// <summary>
        /// ActionableEditions dependency property
        /// </summary>
        public static readonly DependencyProperty ActionableEditions = DependencyProperty.Register(
            nameof(ActionableEditions), 
            typeof(ObservableCollection<Edition>), 
            typeof(InstallOptionsControl), 
            new PropertyMetadata(new ObservableCollection<Edition>()));

        /// <summary>
        /// Actioanable products list
        /// </summary>
        public ObservableCollection<Edition> Editions
        {
            get { return (ObservableCollection<Edition>)this.GetValue(ActionableEditions); }
            set { this.SetValue(ActionableEditions, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallOptionsControl"/> class.
        /// </summary>
        public InstallOptionsControl()
        {
            InitializeComponent();
        }

        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs mouseWheelEventArg)
        {
            // A zero delta leaves the event unhandled, so it keeps routing.
            if (mouseWheelEventArg.Delta != 0)
            {
                // A positive delta means the wheel turned up, so the offset drops: an offset of
                // 300 with a delta of 120 becomes 180.
                c1ScrollViewer.ScrollToVerticalOffset(c1ScrollViewer.VerticalOffset - mouseWheelEventArg.Delta);
                // Marking the preview event handled keeps the bubbling wheel event from scrolling
                // the viewer a second time.
                mouseWheelEventArg.Handled = true;
            }
        }
    }
}
