using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Surface.Presentation;
using Microsoft.Surface.Presentation.Controls;

namespace Cell_Explorer
{
    /// <summary>
    /// A control which lets you navigate back and forth between the plant and animal levels.
    /// </summary>
    public partial class CellNav : UserControl
    {
        /// <summary>
        /// Animal navs sit on the left edge and plant navs on the right. Each is shown only while
        /// the other kind of cell is on view.
        /// </summary>
        public enum Types { Animal, Plant }
        /// <summary>
        /// The type of control this cell nav is for
        /// </summary>
        private Types _NavType;
        /// <summary>
        /// Gets or sets the type of level this nav is for
        /// </summary>
        public Types NavType
        {
            get { return _NavType; }
            set
            {
                // ChangeControlToType works from the value passed in, not from _NavType, so it can
                // run before the field is updated.
                ChangeControlToType(value);
                _NavType = value;
            }
        }
        /// <summary>
        /// Constructor for the CellNav class
        /// </summary>
        /// <param name="type">The type of control this is</param>
        public CellNav(Types type)
        {
            // InitializeComponent must run before NavType is set, because the setter styles
            // StyledImage, which exists only once the XAML is loaded.
            InitializeComponent();
            NavType = type;

            //Attach to events
            this.Loaded += new RoutedEventHandler(CellNav_Loaded);
        }

        /// <summary>
        /// Referenced to surface window
        /// </summary>
        SurfaceWindow1 SW1;
        /// <summary>
        /// Fired when the cell is loaded. Get the reference to the surface window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CellNav_Loaded(object sender, RoutedEventArgs e)
        {
            //Get the reference to the surface windows
            SW1 = Application.Current.MainWindow.FindName("SW1") as SurfaceWindow1;
            //Attach to that its events
            SW1.ViewStateChanged += new EventHandler<SurfaceWindow1.ViewStateEventArgs>(SW1_ViewStateChanged);
        }
        /// <summary>
        /// A new view state is enabled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SW1_ViewStateChanged(object sender, SurfaceWindow1.ViewStateEventArgs e)
        {
            //If new view is a plant view, animal nav must be visible
            if (SW1.IsInPlantView(e.NewViewState) && NavType != Types.Plant)
            {
                // The view shows the other kind of cell, so this nav slides in to offer the
                // switch.
                Show();
            }
            //Else we are in a plant view and PLANT NAV must be hidden
            else if (SW1.IsInPlantView(e.NewViewState) && NavType == Types.Plant)
            {
                // If the new view is neither plant nor animal, no branch matches and the nav stays
                // where it was.
                Hide();
            }
            //Else if new view is an animal view, plant nav must be visible
            else if (SW1.IsInAnimalView(e.NewViewState) && NavType != Types.Animal)
            {
                Show();
            }
            //Else if new view is an animal view, animal nav must be hidden
            else if (SW1.IsInAnimalView(e.NewViewState) && NavType == Types.Animal)
            {
                Hide();
            }
        }


        /// <summary>
        /// Changes the control based on the type passed
        /// </summary>
        /// <param name="type">The type of control</param>
        private void ChangeControlToType(Types type)
        {
            //Animal type has a different location and image
            if (type == Types.Animal)
            {
                //Position on screen
                this.HorizontalAlignment = HorizontalAlignment.Left;
                // Both kinds are vertically centred, so the horizontal alignment alone decides
                // which edge the nav hugs and which way Hide pushes it.
                this.VerticalAlignment = VerticalAlignment.Center;

                //Image
                StyledImage.Style = Application.Current.FindResource("Animal_Style") as Style;
            }
            //Plant type has a different location and image
            else if (type == Types.Plant)
            {
                //Position on screen
                this.HorizontalAlignment = HorizontalAlignment.Right;
                this.VerticalAlignment = VerticalAlignment.Center;

                //Image
                StyledImage.Style = Application.Current.FindResource("Plant_Style") as Style;
            }
        }
        /// <summary>
        /// Slides a nav control into the screen
        /// </summary>
        public void Show()
        {
            //Target x
            double newX = 0;

            //XAxisDoubleAnimation
            var xAnimation = new DoubleAnimation();
            {
                // Only To is set, so the slide starts from the current offset. A Hide cut short by
                // a Show turns back from where it is.
                xAnimation.To = newX;
                xAnimation.Duration = TimeSpan.FromSeconds(1.00f);
                // Deceleration over the whole second means the nav starts fast and eases to a
                // stop.
                xAnimation.DecelerationRatio = 1;
            }

            //Transform
            var transformGroup = this.RenderTransform as TransformGroup;
            //Translation transform is 4'th in the list
            var translateTransform = transformGroup.Children[3] as TranslateTransform;

            //Play the animation
            translateTransform.BeginAnimation(TranslateTransform.XProperty, xAnimation);
        }
        /// <summary>
        /// Slides a nav control off the screen
        /// </summary>
        public void Hide()
        {
            //Target x
            double newX=0;
            //If this is an animal nav, move it off to the left
            if(NavType == Types.Animal)
            {
                // Negative X moves the left-aligned animal nav out past the left edge.
                newX = -100;
            }
            //Else if this is a plant nav, move it off to the right
            else if(NavType == Types.Plant)
            {
                // Positive X moves the right-aligned plant nav out past the right edge.
                newX = 100;
            }

            //XAxisDoubleAnimation
            var xAnimation = new DoubleAnimation();
            {
                xAnimation.To = newX;
                xAnimation.Duration = TimeSpan.FromSeconds(1.00f);
                xAnimation.DecelerationRatio = 1;
            }

            //Transform
            var transformGroup = this.RenderTransform as TransformGroup;
            //Translation transform is 4'th in the list
            var translateTransform = transformGroup.Children[3] as TranslateTransform;

            //Play the animation
            translateTransform.BeginAnimation(TranslateTransform.XProperty, xAnimation);
        }

        /// <summary>
        /// Goes through one of the levels
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_ContactDown(object sender, ContactEventArgs e)
        {
            //If this is an animal nav, go to the first animal level
            if(NavType == Types.Animal)
            {
                // An animal nav is only shown in a plant view, so touching it jumps across to the
                // first animal level.
                SW1.ChangeViewState(SurfaceWindow1.ViewStates.AnimalLevel1);
            }
            //Else if this is a plant nav, go to the first plant level
            else if (NavType == Types.Plant)
            {
                SW1.ChangeViewState(SurfaceWindow1.ViewStates.PlantLevel1);
            }
        }
    }
}
