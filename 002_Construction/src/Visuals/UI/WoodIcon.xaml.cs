/*
 * Switches the control between the "Hover" and "Normal" visual states, with transitions, as the
 * mouse enters and leaves its rectangle.
 */
using System.Windows;
using System.Windows.Controls;

namespace Construction.Visuals.UI
{
    public partial class WoodIcon : UserControl
    {
        public WoodIcon()
        {
            InitializeComponent();
        }

        private void rectangle_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            VisualStateManager.GoToState(this, "Hover", true);
        }

        private void rectangle_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            VisualStateManager.GoToState(this, "Normal", true);
        }
    }
}
