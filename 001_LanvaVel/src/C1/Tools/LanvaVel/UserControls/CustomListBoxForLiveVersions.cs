/*
 * Behaves like the activation list box: it focuses itself on load and clears IsOpen on each
 * selection change, notifying PropertyChanged listeners.
 */
namespace C1.Tools.LanvaVel.UserControls
{
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;

	public class CustomListBoxForLiveVersions : System.Windows.Controls.ListBox, System.ComponentModel.INotifyPropertyChanged
	{
		public new event PropertyChangedEventHandler PropertyChanged;
		public bool IsOpen
		{
			get
			{
				return _isOpen;
			}

			set
			{
				_isOpen = value;
				this.NotifyProp("IsOpen");
			}
		}

		public CustomListBoxForLiveVersions()
		{
			this.Loaded += this.SaleList_Loaded;
			this.SelectionChanged += this.CustomListBoxForLiveVersions_SelectionChanged;
		}

		private void NotifyProp(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		private void SaleList_Loaded(object sender, RoutedEventArgs e)
		{
			// Only takes focus; unlike CustomListBox, no version is preselected here.
			this.Focus();
		}

		private void CustomListBoxForLiveVersions_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.IsOpen = false;
		}

		private bool _isOpen;
	}
}
