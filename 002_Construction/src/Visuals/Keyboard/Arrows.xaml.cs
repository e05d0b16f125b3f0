/*
 * Code-behind for the Arrows user control; its constructor only loads the content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Construction.Visuals.Keyboard
{
    public partial class Arrows : UserControl
    {
        public Arrows()
        {
            InitializeComponent();
        }
    }
}
