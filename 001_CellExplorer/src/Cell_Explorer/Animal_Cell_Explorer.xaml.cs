/*
 * A user control for the animal cell: once loaded, it finds the main window's element named SW1
 * and watches manipulations of the nucleus, switching the window to the AnimalLevel3 view state
 * when the nucleus is enlarged past a width threshold. It also starts show and hide storyboards
 * taken from resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using Microsoft.Surface.Presentation.Controls;

namespace Cell_Explorer
{
    public partial class Animal_Cell_Explorer : UserControl
    {
        /// <summary>
        /// Nucleus width that triggers level 3; a width of exactly 205 matches neither branch
        /// below.
        /// </summary>
        private const int DNA_THRESHOLD = 205;
        private SurfaceWindow1 SW1;

        public Animal_Cell_Explorer()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Animal_Cell_Explorer_Loaded);
        }

        private void Animal_Nucleus_ScatterManipulationDelta(object sender, ScatterManipulationDeltaEventArgs e)
        {
            // The state check stops ChangeViewState from being called again on every delta once
            // level 3 is active.
            if (Animal_Nucleus.Width > DNA_THRESHOLD && SW1.ViewState != SurfaceWindow1.ViewStates.AnimalLevel3)
            {
                SW1.ChangeViewState(SurfaceWindow1.ViewStates.AnimalLevel3);
            }
            else if (Animal_Nucleus.Width < DNA_THRESHOLD)
            {
                switch (SW1.ViewState)
                {
                    default:
                        break;
                }
            }
        }

        private void Animal_Cell_Explorer_Loaded(object sender, RoutedEventArgs e)
        {
            this.SW1 = Application.Current.MainWindow.FindName("SW1") as SurfaceWindow1;

            // Attached after the lookup, so deltas are handled only once SW1 has been assigned.
            this.Animal_Nucleus.ScatterManipulationDelta += new ScatterManipulationDeltaEventHandler(Animal_Nucleus_ScatterManipulationDelta);
        }


        #region VisualStates

        public void ShowRootSVI()
        {
            Storyboard sb = FindResource("Show_Animal_SV") as Storyboard;
            sb.Begin();
        }

        public void HideRootSVI()
        {
            Storyboard sb = FindResource("Hide_Animal_SV") as Storyboard;
            sb.Begin();
        }

        #endregion
    }
}
