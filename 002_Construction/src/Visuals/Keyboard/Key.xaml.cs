/*
 * A key cap control whose Char property sets a text label. Setting it to null or empty shows an
 * arrow glyph instead, and any other text hides the arrow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Construction.Visuals.Keyboard
{
    public partial class Key : UserControl
    {
        public string Char
        {
            get { return lblChar.Text; }
            set
            {
                lblChar.Text = value;
                if (string.IsNullOrEmpty(value)) arrow.Visibility = Visibility.Visible;
                else arrow.Visibility = Visibility.Collapsed;
            }
        }
        
        public Key()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
