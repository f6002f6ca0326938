using System;
using System.Windows;
using System.Windows.Controls;

namespace C1.Tools.LanvaVel.UserControls
{
    public partial class AlertDialog : UserControl
    {
        #region Dependency Properties
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
    "Title", typeof(string), typeof(AlertDialog), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Gets or sets the title on the Message Box. Default is a blank string.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }


        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
    "Message", typeof(string), typeof(AlertDialog), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Gets or sets the message in the Message Box. Default is a blank string.
        /// </summary>
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }


        /// <summary>
        /// Bindings and styles resolve the registered name "PositiveButtonText", not this field's
        /// name, so the wrapper below must keep exactly that name.
        /// </summary>
        public static readonly DependencyProperty Button1TextProperty = DependencyProperty.Register(
    "PositiveButtonText", typeof(string), typeof(AlertDialog), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Gets or sets the Positive Button's text. Default is a blank string.
        /// </summary>
        public string PositiveButtonText
        {
            get { return (string)GetValue(Button1TextProperty); }
            set { SetValue(Button1TextProperty, value); }
        }


        /// <summary>
        /// Registered as "NegativeButtonText"; renaming either the registered name or the wrapper
        /// breaks XAML bindings that target it.
        /// </summary>
        public static readonly DependencyProperty Button2TextProperty = DependencyProperty.Register(
    "NegativeButtonText", typeof(string), typeof(AlertDialog), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Gets or sets the Negative Button's text. Default is a blank string.
        /// </summary>
        public string NegativeButtonText
        {
            get { return (string)GetValue(Button2TextProperty); }
            set { SetValue(Button2TextProperty, value); }
        }

        #endregion

        /// <summary>
        /// Fires the Positive Button's click event.
        /// </summary>
        public Action PositiveButtonClicked;

        /// <summary>
        /// Fires the Negative Button's click event.
        /// </summary>
        public event RoutedEventHandler NegativeButtonClicked;

        public AlertDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires PositiveButtonClicked; with no action set the click has no effect.
        /// </summary>
        private void C1Button_Click(object sender, RoutedEventArgs e)
        {
            PositiveButtonClicked?.Invoke();
        }

        /// <summary>
        /// Forwards the button's routed event args but with this dialog as sender, so handlers see
        /// the dialog rather than the inner button. With no subscribers the click has no effect.
        /// </summary>
        private void C2Button_Click(object sender, RoutedEventArgs e)
        {
            NegativeButtonClicked?.Invoke(this, e);
        }
    }
}
