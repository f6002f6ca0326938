/*
 * Code-behind for an error view. ErrorMessage holds the text as a dependency property so XAML can
 * bind it, and pressing the close button raises CloseButtonClicked so the host decides how to
 * dismiss the view.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace C1.Tools.LanvaVel.UserControls
{
    /// <summary>
    /// Interaction logic for ErrorControl.xaml
    /// </summary>
    public partial class ErrorControl : UserControl, INotifyPropertyChanged
    {
        public event EventHandler CloseButtonClicked;

        public event PropertyChangedEventHandler PropertyChanged;

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageString); }
            set
            {
                SetValue(ErrorMessageString, value);
            }
        }

        /// <summary>
        /// Registered with an empty-string default, so ErrorMessage reads as empty rather than null
        /// until a caller sets it.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageString =
       DependencyProperty.Register(nameof(ErrorMessage), typeof(string), typeof(ErrorControl),
       new PropertyMetadata(string.Empty));

        public ErrorControl()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseButtonClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
