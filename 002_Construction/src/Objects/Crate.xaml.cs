/*
 * Builds a rectangular physics body and geometry for a crate at twice the size of its XAML layout,
 * and registers the control with the engine. On each Update the control is moved and rotated to
 * follow the body.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;


namespace Construction.Objects
{
    public partial class Crate : UserControl, IUpdateable
    {
        public Body Body { get; set; }
        public Geom Geom { get; set; }


        public Crate(GameEngine engine)
        {
            // Required to initialize variables
            InitializeComponent();


            //Add physics properties
            Body = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateRectangleBody(engine.PhysicsSimulator, (float)LayoutRoot.Width*2, (float)LayoutRoot.Height*2, 10);
            Body.LinearDragCoefficient = 10;
            Body.RotationalDragCoefficient = 2;
            // With auto idle on, the simulator may put the crate to rest once its speed drops
            // below the MinimumVelocity of 20.
            Body.IsAutoIdle = true;
            Body.MinimumVelocity = 20;
            Geom = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateRectangleGeom(engine.PhysicsSimulator, Body, (float)LayoutRoot.Width * 2, (float)LayoutRoot.Height * 2, 5);
            Geom.FrictionCoefficient = 1f;

            engine.DrawingCanvas.Children.Add(this);
            engine.Entities.Add(this);
        }


        public void Update(GameEngine engine)
        {
            SetValue(Canvas.LeftProperty, (double)Body.Position.X);
            SetValue(Canvas.TopProperty, (double)Body.Position.Y);
            // Converts radians to degrees, so π becomes 180.
            rotateTransform.Angle = (Body.Rotation * 180 / Math.PI);
        }
    }
}
