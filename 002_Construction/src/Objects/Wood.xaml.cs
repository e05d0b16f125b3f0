/*
 * A wooden plank: a rectangular body twice the size of the control's layout root with mass 30,
 * added to the canvas and the engine's update list; Update copies its position and converts its
 * rotation to degrees each frame.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;

namespace Construction.Objects
{
	public partial class Wood : UserControl, IUpdateable
	{
        public Body Body { get; set; }
        public Geom Geom { get; set; }

		public Wood(GameEngine engine)
		{
			InitializeComponent();

            //Create the Woodden body
            Body = BodyFactory.Instance.CreateRectangleBody(engine.PhysicsSimulator,
                (float)LayoutRoot.Width * 2, (float)LayoutRoot.Height * 2, 30);
            Body.LinearDragCoefficient = 10;
            // Rotational drag of 100 against linear drag of 10 damps spinning far more than
            // sliding.
            Body.RotationalDragCoefficient = 100;
            Body.IsAutoIdle = true;
            Body.MinimumVelocity = 20f;
			
            //Create the wood's geom
            Geom = GeomFactory.Instance.CreateRectangleGeom(engine.PhysicsSimulator, Body, 
				(float)LayoutRoot.Width * 2, (float)LayoutRoot.Height * 2, 2);
			// The 2 passed above is the collision grid cell size; friction 1 and restitution 0.5
			// make the plank grip and rebound with half its impact speed.
			Geom.FrictionCoefficient = 1;
			Geom.RestitutionCoefficient = 0.5f;

            //Put this in the visual tree
            engine.DrawingCanvas.Children.Add(this);
            engine.Entities.Add(this);
		}

		public void Update(GameEngine engine)
		{
			SetValue(Canvas.LeftProperty, (double)Body.Position.X);
			SetValue(Canvas.TopProperty, (double)Body.Position.Y);
            rotateTransform.Angle = Body.Rotation * 180 / Math.PI;
		}
	}
}
