/*
 * Backs an installation panel. ActionProgress and ToolTipp are stored through the WPF property
 * system so XAML can bind them. HeaderText is a plain field that reports its changes through
 * INotifyPropertyChanged. SetDataContextHandling binds the panel to an Edition and subscribes to
 * that Edition's OperationCompleted event.
 */
using C1.Tools.LanvaVel.Containers;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace C1.Tools.LanvaVel.UserControls
{
    public partial class CommonInstalaltionControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Reads and writes go through the ActionProgresss registration, so the value is 0 until
        /// set. XAML bindings write the stored value directly, without calling this setter.
        /// </summary>
        public int ActionProgress
        {
            get { return (int)GetValue(ActionProgresss); }
            set
            {
                SetValue(ActionProgresss, value);
            }
        }

        public string ToolTipp
        {
            get { return (string)GetValue(ToolTippp); }
            set
            {
                SetValue(ToolTippp, value);
            }
        }

        string _headerText;
        public string HeaderText
        {
            get => _headerText;
            set
            {
                // String equality decides, so assigning an equal string raises no PropertyChanged.
                // Assigning null while the field is still null raises nothing either.
                if (value != _headerText)
                {
                    _headerText = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HeaderText)));
                }
                else
                {
                    return;
                }
            }
        }

        public static readonly DependencyProperty ActionProgresss =
        DependencyProperty.Register(nameof(ActionProgress), typeof(int), typeof(CommonInstalaltionControl),
            new PropertyMetadata(0, OnActionProgressChanged));

        public static readonly DependencyProperty ToolTippp =
        DependencyProperty.Register(nameof(ToolTipp), typeof(string), typeof(CommonInstalaltionControl),
            new PropertyMetadata(string.Empty));

        static void OnActionProgressChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public CommonInstalaltionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only commonInstallPanel gets the Edition as DataContext, not the whole control. A null
        /// argument passes the first assignment and then throws on the event subscription.
        /// </summary>
        public void SetDataContextHandling(Edition commonEdition)
        {
            commonInstallPanel.DataContext = commonEdition;
            commonEdition.OperationCompleted += CommonEdition_OperationCompleted;
        }

        private void CommonEdition_OperationCompleted(object sender, EventArgs e)
        {
        }
    }
}
