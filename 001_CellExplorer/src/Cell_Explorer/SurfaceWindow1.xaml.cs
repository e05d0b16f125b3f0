using System;
using System.Windows;
using Microsoft.Surface.Presentation.Controls;

namespace Cell_Explorer
{
    /// <summary>
    /// The main window: it holds the animal level, the plant level, the DNA level and the two
    /// navs, and shows one level at a time.
    /// </summary>
    public partial class SurfaceWindow1 : SurfaceWindow
    {
        /// <summary>
        /// The levels the window can show: the animal cell, its DNA, and the plant cell
        /// </summary>
        public enum ViewStates { AnimalLevel1, AnimalLevel3, PlantLevel1 }

        public class ViewStateEventArgs : EventArgs
        {
            public ViewStates NewViewState { get; private set; }

            public ViewStateEventArgs(ViewStates newViewState)
            {
                this.NewViewState = newViewState;
            }
        }

        /// <summary>
        /// Raised after each change of view state
        /// </summary>
        public event EventHandler<ViewStateEventArgs> ViewStateChanged;

        public ViewStates ViewState { get; private set; }

        private CellNav AnimalNav;
        private CellNav PlantNav;
        private int listeningNavs = 0;
        private bool dnaLevelEntered = false;

        public SurfaceWindow1()
        {
            InitializeComponent();

            // The navs are made here because CellNav's constructor takes its type. Each listens
            // for view changes once it is loaded, and the first view is entered after both do.
            AnimalNav = new CellNav(CellNav.Types.Animal);
            PlantNav = new CellNav(CellNav.Types.Plant);
            AnimalNav.Loaded += new RoutedEventHandler(Nav_Loaded);
            PlantNav.Loaded += new RoutedEventHandler(Nav_Loaded);
            LayoutRoot.Children.Add(AnimalNav);
            LayoutRoot.Children.Add(PlantNav);
        }

        private void Nav_Loaded(object sender, RoutedEventArgs e)
        {
            listeningNavs++;
            if (listeningNavs == 2)
            {
                ChangeViewState(ViewStates.AnimalLevel1);
            }
        }

        public bool IsInPlantView(ViewStates state)
        {
            return state == ViewStates.PlantLevel1;
        }

        public bool IsInAnimalView(ViewStates state)
        {
            return state == ViewStates.AnimalLevel1 || state == ViewStates.AnimalLevel3;
        }

        /// <summary>
        /// Shows the level of the new state, hides the others and tells the listeners. The DNA
        /// level starts again from the beginning each time it is entered after the first.
        /// </summary>
        public void ChangeViewState(ViewStates newState)
        {
            PlantLevel.Visibility = newState == ViewStates.PlantLevel1 ? Visibility.Visible : Visibility.Collapsed;
            DNALevel.Visibility = newState == ViewStates.AnimalLevel3 ? Visibility.Visible : Visibility.Collapsed;

            if (newState == ViewStates.AnimalLevel1)
            {
                AnimalLevel.ShowRootSVI();
            }
            else
            {
                AnimalLevel.HideRootSVI();
            }

            if (newState == ViewStates.AnimalLevel3)
            {
                if (dnaLevelEntered)
                {
                    DNALevel.Reset();
                }
                dnaLevelEntered = true;
            }

            ViewState = newState;
            if (ViewStateChanged != null)
            {
                ViewStateChanged(this, new ViewStateEventArgs(newState));
            }
        }
    }
}
