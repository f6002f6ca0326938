/*
 * List box for an Edition data context. When it loads without a selection, it preselects a
 * version, and on each selection change it copies the chosen version's DisplayVersion into the
 * edition's InstallableVersion and sets IsOpen to false.
 */
namespace C1.Tools.LanvaVel.UserControls
{
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using C1.Tools.LanvaVel.Containers;

	public class CustomListBox : System.Windows.Controls.ListBox, System.ComponentModel.INotifyPropertyChanged
	{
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

		public CustomListBox()
		{
			this.Loaded += this.SaleList_Loaded;
			this.SelectionChanged += this.CustomListBox_SelectionChanged;
		}
		#region NotifyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		private void NotifyProp(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		private void SaleList_Loaded(object sender, RoutedEventArgs e)
		{
			this.Focus();
			if (this.SelectedItem != null)
			{
				return;
			}

			// Installed or older-installed editions select the version matching InstalledVersion,
			// which may find none; otherwise the first version is chosen, or none if the list is
			// empty.
			var edition = (Containers.Edition) DataContext;
			if (edition.InstallationStatus.InstallationState == InstallationStates.IsInstalled || edition.InstallationStatus.InstallationState == InstallationStates.IsOlderVersionInstalled)
			{
				SelectedItem = edition.Versions.FirstOrDefault(a => a.DisplayVersion == edition.InstalledVersion);
			}
			else
			{
				SelectedItem = edition.Versions.FirstOrDefault();
			}

			if (SelectedItem != null)
			{
				edition.InstallableVersion = ((Containers.EditionVersion) SelectedItem).DisplayVersion;
			}
		}

		private void CustomListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				var edition = (Containers.Edition) DataContext;
				edition.InstallableVersion = ((Containers.EditionVersion) SelectedItem).DisplayVersion;
			}
			catch
			{
			}

			this.IsOpen = false;
		}
		#endregion
		private bool _isOpen;
	}
}
