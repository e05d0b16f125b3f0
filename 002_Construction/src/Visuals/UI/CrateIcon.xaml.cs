/*
 * A crate icon that switches to its Hover visual state while the pointer is over the rectangle and
 * back to Normal when it leaves, with animated transitions.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Construction.Visuals.UI
{
	public partial class CrateIcon : UserControl
	{
		public CrateIcon()
		{
			// Required to initialize variables
			InitializeComponent();
		}

		private void rectangle_MouseEnter(object sender, MouseEventArgs e)
		{
			VisualStateManager.GoToState(this, "Hover", true);
		}

		private void rectangle_MouseLeave(object sender, MouseEventArgs e)
		{
			VisualStateManager.GoToState(this, "Normal", true);
		}
	}
}
