/*
 * Code-behind for a XAML user control; the constructor only loads its markup, which supplies all
 * of its content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Construction.Visuals.Keyboard
{
    public partial class CraneKeys : UserControl
    {
        public CraneKeys()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
