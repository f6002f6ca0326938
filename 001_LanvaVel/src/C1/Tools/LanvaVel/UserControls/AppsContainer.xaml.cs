using C1.Tools.LanvaVel.Containers;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace C1.Tools.LanvaVel.UserControls
{
    /// <summary>
    /// Interaction logic for AppsContainer.xaml
    /// </summary>
    public partial class AppsContainer : UserControl
    {
        #region Dependency Properties
        /// <summary>
        /// The default collection is created once and shared, so the constructor gives each
        /// container a collection of its own.
        /// </summary>
        public static readonly DependencyProperty ActionableC1Apps = DependencyProperty.Register(
    "C1Apps", typeof(ObservableCollection<C1App>), typeof(AppsContainer), new PropertyMetadata(
        new ObservableCollection<C1App>()));

        /// <summary>
        /// Apps shown in the container.
        /// </summary>
        public ObservableCollection<C1App> C1Apps
        {
            get { return (ObservableCollection<C1App>)GetValue(ActionableC1Apps); }
            set { SetValue(ActionableC1Apps, value); }
        }

        #endregion

        public AppsContainer()
        {
            InitializeComponent();
            C1Apps = new ObservableCollection<C1App>();
        }
    }
}
