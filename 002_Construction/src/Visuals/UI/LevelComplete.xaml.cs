/*
 * A level-complete control that starts the storyboard named loop once the control has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Construction.Visuals.UI
{
	public partial class LevelComplete : UserControl
	{
		public LevelComplete()
		{
			// Required to initialize variables
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			loop.Begin();
		}
	}
}
