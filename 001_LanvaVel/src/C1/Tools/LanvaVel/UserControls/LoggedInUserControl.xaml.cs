/*
 * Shows the signed-in customer's name and company through bindable properties. It reports two
 * things to its host through internal events: a click on the panel to dismiss it, and a log-out
 * request.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace C1.Tools.LanvaVel.UserControls
{
    public partial class LoggedInUserControl : UserControl
    {
        public LoggedInUserControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Both properties default to an empty string, so unset bindings show blank text instead of
        /// null.
        /// </summary>
        public static readonly DependencyProperty CustomerNamed = DependencyProperty.Register(nameof(CustomerName),
            typeof(string), typeof(LoggedInUserControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty CustomerCompanyNamed =
            DependencyProperty.Register(nameof(CustomerCompanyName), typeof(string), typeof(LoggedInUserControl),
                new PropertyMetadata(string.Empty));

        public string CustomerName
        {
            get { return (string)this.GetValue(CustomerNamed); }

            set { this.SetValue(CustomerNamed, (string)value); }
        }

        public string CustomerCompanyName
        {
            get { return (string)this.GetValue(CustomerCompanyNamed); }

            set { this.SetValue(CustomerCompanyNamed, (string)value); }
        }

        internal event EventHandler LoggedInUserClosed;

        internal event EventHandler LoggedOut;

        private void DockPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The control does not hide itself on a left click. It only signals, and the host
            // decides how to close it.
            LoggedInUserClosed?.Invoke(this, EventArgs.Empty);
        }

        private void ButtonLogOut_Click(object sender, RoutedEventArgs e)
        {
            // The user marker is removed before LoggedOut fires, so handlers already find the
            // stored sign-in cleared.
            ProductRegistry.RemoveUserMarker();
            LoggedOut?.Invoke(this, EventArgs.Empty);
        }
        
    }
}
