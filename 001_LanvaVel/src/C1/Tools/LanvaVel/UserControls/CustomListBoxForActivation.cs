/*
 * List box that takes keyboard focus when loaded and sets IsOpen to false whenever its selection
 * changes, raising PropertyChanged so bound listeners see the change.
 */
namespace C1.Tools.LanvaVel.UserControls
{
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;

	public class CustomListBoxForActivation : System.Windows.Controls.ListBox, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// NotifyProp raises this event for IsOpen, the only property it reports.
		/// </summary>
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

		public CustomListBoxForActivation()
		{
			this.Loaded += this.CustomListBoxForActivation_Loaded;
			this.SelectionChanged += this.CustomListBoxForActivation_SelectionChanged;
		}

		private void CustomListBoxForActivation_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.IsOpen = false;
		}

		private void NotifyProp(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		private void CustomListBoxForActivation_Loaded(object sender, RoutedEventArgs e)
		{
			this.Focus();
		}

		private bool _isOpen;
	}
}
