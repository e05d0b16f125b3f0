/*
 * A clickable text entry that highlights on hover and raises LevelClicked when pressed, but only
 * while Enabled is true. Disabled entries use a dimmer text colour and ignore hover and clicks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Construction.Visuals.UI
{
    public partial class LevelName : UserControl
    {
        /// <summary>
        /// Starts false, but the constructor sets Enabled to true through the property, so the
        /// white text colour is applied at once.
        /// </summary>
        private bool enabled = false;
        

        public LevelName()
        {
            // Required to initialize variables
            InitializeComponent();
            Enabled = true;

            //Transparent background
            LayoutRoot.Background = (SolidColorBrush)App.Current.Resources["Transparent"];
        }

        //EVENTS
        public event EventHandler LevelClicked;



        //PROPERTIES
        public bool Enabled 
        { 
            get { return enabled; }
            set
            {
                enabled = value;

                // Resource lookups by key are cast to SolidColorBrush, so each keyed resource must
                // be one.
                if (enabled) lblText.Foreground = (SolidColorBrush)App.Current.Resources["White"];
                else lblText.Foreground = (SolidColorBrush)App.Current.Resources["Middle"];
            }
        }
        
        public string Text 
        {
            get { return lblText.Text; }
            set { lblText.Text = value; }
        }



        private void LayoutRoot_MouseEnter(object sender, MouseEventArgs e)
        {
            if(Enabled)
                LayoutRoot.Background = (SolidColorBrush)App.Current.Resources["Middle"];
        }

        private void LayoutRoot_MouseLeave(object sender, MouseEventArgs e)
        {
            // Resets even while disabled, so a highlight left over from before disabling is
            // cleared.
            LayoutRoot.Background = (SolidColorBrush)App.Current.Resources["Transparent"];
        }

        private void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Nothing is raised when no handler is attached, and the event args passed are null.
            if (Enabled)
            if (LevelClicked != null) LevelClicked(this, null);
        }
    }
}
