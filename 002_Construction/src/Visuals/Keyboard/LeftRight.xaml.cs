/*
 * Loads a XAML user control's markup in its constructor and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Construction.Visuals.Keyboard
{
    public partial class LeftRight : UserControl
    {
        public LeftRight()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
