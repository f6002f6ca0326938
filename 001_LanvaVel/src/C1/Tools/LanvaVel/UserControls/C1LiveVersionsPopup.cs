/*
 * Each time the popup opens, it is placed to the right of its templated parent drop-down, with the
 * placement rectangle shifted by the parent's width and raised by its height.
 */
namespace C1.Tools.LanvaVel.UserControls
{
	using C1.Tools.LanvaVel.Containers;
	using C1.WPF;
	using System;
	using System.Windows.Controls.Primitives;

	public class C1LiveVersionsPopup : System.Windows.Controls.Primitives.Popup
	{
		public C1LiveVersionsPopup()
		{
			this.Opened += this.C1LiveVersionsPopup_Opened;
		}

		private void C1LiveVersionsPopup_Opened(object sender, EventArgs e)
		{
			var parent = this.TemplatedParent as C1DropDown;
			PlacementTarget = parent;
			PlacementRectangle = new System.Windows.Rect(parent.ActualWidth, -1 * parent.ActualHeight, 0, 0);
			Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
		}
	}
}
