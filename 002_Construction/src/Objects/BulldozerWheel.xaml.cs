/*
 * Creates a round physics body and geometry for a bulldozer wheel, both sized from
 * LayoutRoot.Width. It then adds the control to the engine's canvas and entities, and on each
 * Update moves and turns the control to match the body.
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
    public partial class BulldozerWheel : UserControl, IUpdateable
    {
        public Body Body { get; set; }
        public Geom Geom { get; set; }


        public BulldozerWheel(GameEngine engine)
        {
            // Required to initialize variables
            InitializeComponent();

            
            //Add physics properties
            Body = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateCircleBody(engine.PhysicsSimulator, (float)LayoutRoot.Width, 60);
            Body.LinearDragCoefficient = 2;
            Body.RotationalDragCoefficient = 10;
            Geom = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateCircleGeom(engine.PhysicsSimulator, Body, (float)LayoutRoot.Width, 60);
            // A friction coefficient of 30 gives the wheel far more grip than a crate, which uses
            // 1.
            Geom.FrictionCoefficient = 30;

            // Registration comes only after Body is set, because Update reads Body.
            engine.DrawingCanvas.Children.Add(this);
            engine.Entities.Add(this);
        }


        public void Update(GameEngine engine)
        {
            SetValue(Canvas.LeftProperty, (double)Body.Position.X);
            SetValue(Canvas.TopProperty, (double)Body.Position.Y);
            rotateTransform.Angle = (Body.Rotation * 180 / Math.PI);
        }
    }
}
