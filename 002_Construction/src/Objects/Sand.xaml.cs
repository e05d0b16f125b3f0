/*
 * A sand grain: a light circular body with a low-friction geom, added to the canvas and the
 * engine's update list; Update moves the control to the body position without rotating it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;

namespace Construction.Objects
{
	public partial class Sand : UserControl, IUpdateable
	{
		public Body Body { get; set; }
		public Geom Geom { get; set; }

		public Sand(GameEngine engine)
		{
			InitializeComponent();
			Body = BodyFactory.Instance.CreateCircleBody(engine.PhysicsSimulator, (float)LayoutRoot.Width, 0.5f);
			// Auto-idle lets the body sleep once its speed falls below 20, so grains at rest stop
			// costing simulation work.
			Body.IsAutoIdle = true;
			Body.MinimumVelocity = 20f;

			Geom = GeomFactory.Instance.CreateCircleGeom(engine.PhysicsSimulator, Body, (float)LayoutRoot.Width, 6, 5);
			Geom.FrictionCoefficient = 0.01f;
			
			engine.DrawingCanvas.Children.Add(this);
			engine.Entities.Add(this);			
		}

		public void Update(GameEngine engine)
		{
			SetValue(Canvas.LeftProperty, (double)Body.Position.X);			
            SetValue(Canvas.TopProperty, (double)Body.Position.Y);
		}
	}
}
