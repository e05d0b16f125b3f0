/*
 * Loads this user control's markup and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Construction.Visuals.Keyboard
{
    public partial class UpDown : UserControl
    {
        public UpDown()
        {
            InitializeComponent();
        }
    }
}
