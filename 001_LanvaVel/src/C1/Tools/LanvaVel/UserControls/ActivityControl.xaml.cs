using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace C1.Tools.LanvaVel.UserControls
{
    /// <summary>
    /// Interaction logic for ActivityControl.xaml
    /// </summary>
    public partial class ActivityControl : UserControl
    {
        #region Dependency Properties
        /// <summary>
        /// Activity to display on the work area.
        /// </summary>
        public static readonly DependencyProperty DisplayActivityy = DependencyProperty.Register(
    "DisplayActivity", typeof(Containers.Activity), typeof(ActivityControl), new PropertyMetadata(new Containers.Activity()));

        /// <summary>
        /// Activity to display on the work area.
        /// </summary>
        public Containers.Activity DisplayActivity
        {
            // Until a value is set, this returns the one Activity created at registration, because
            // WPF shares a reference-type metadata default across every ActivityControl instance.
            get { return (Containers.Activity)GetValue(DisplayActivityy); }
            set { SetValue(DisplayActivityy, value); }
        }

        #endregion

        public ActivityControl()
        {
            InitializeComponent();
        }
    }
}
