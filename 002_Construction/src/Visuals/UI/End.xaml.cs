/*
 * Loads this user control's XAML markup and adds nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace Construction.Visuals.UI
{
    public partial class End : UserControl
    {
        public End()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
