/*
 * Assembles a physics bulldozer from a rectangular chassis, two wheels and an arm joined by
 * revolute joints, and keeps the chassis visual in step with the simulation. Every part is placed
 * relative to the chassis position, so the chassis must be positioned before the wheels and arm
 * are built. The collision properties fan one value out to all four geoms, which exist only once
 * the wheels and arm are created. Update copies the chassis position and rotation onto the control
 * each frame.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Controllers;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Factories;
using System.Windows.Media.Imaging;
using FarseerGames.FarseerPhysics.Mathematics;

namespace Construction.Objects
{
	public partial class Bulldozer : UserControl, IUpdateable
	{
        public Body Body { get; set; }
        public Geom Geom { get; set; }

        public BulldozerWheel Wheel1 { get; set; }
        public BulldozerWheel Wheel2 { get; set; }

        public RevoluteJoint Wheel1Joint { get; set; }
        public RevoluteJoint Wheel2Joint { get; set; }

        public BulldozerArm Arm { get; set; }
        public RevoluteJoint ArmJoint { get; set; }
        public AngleLimitJoint ArmLimitJoint { get; set; }

        /// <summary>
        /// The getter reads only the chassis geom; the setter writes all four geoms and throws
        /// NullReferenceException if a wheel or the arm is still unassigned.
        /// </summary>
        public CollisionCategory CollisionCategories
        {
            get
            {
                return Geom.CollisionCategories;
            }
            set
            {
                Geom.CollisionCategories = value;
                Wheel1.Geom.CollisionCategories = value;
                Wheel2.Geom.CollisionCategories = value;
                Arm.Geom.CollisionCategories = value;
            }
        }

        public CollisionCategory CollidesWith
        {
            get
            {
                return Geom.CollidesWith;
            }
            set
            {
                Geom.CollidesWith = value;
                Wheel1.Geom.CollidesWith = value;
                Wheel2.Geom.CollidesWith = value;
                Arm.Geom.CollidesWith = value;
            }
        }

        public Bulldozer(GameEngine engine)
		{
			InitializeComponent();
            //Create the Bulldozer's body
            Body = BodyFactory.Instance.CreateRectangleBody(engine.PhysicsSimulator, 
                (float)LayoutRoot.Width * 2, (float)LayoutRoot.Height * 2, 500);
            Body.LinearDragCoefficient = 500;
            Body.RotationalDragCoefficient = 2;
            Body.Position = new Vector2(50, 340);

            //Create the Bulldozer's geom
            Geom = GeomFactory.Instance.CreateRectangleGeom(engine.PhysicsSimulator, Body, (float)LayoutRoot.Width * 2, (float)LayoutRoot.Height * 2);

            //Place the Bulldozer's "image" in the visual tree
            engine.DrawingCanvas.Children.Add(this); //Draw Code
            engine.Entities.Add(this);  //Update Code

            //Add wheels
            Wheel1 = new BulldozerWheel(engine);
            // With the chassis at 50, 340 this wheel sits at 120, 370 and the other at -20, 370;
            // each revolute joint pins its wheel to the chassis at the wheel centre so it can spin
            // freely.
            Wheel1.Body.Position = new Vector2(Body.Position.X + 70, Body.Position.Y + 30);
            Wheel1Joint = JointFactory.Instance.CreateRevoluteJoint(
                engine.PhysicsSimulator,
                Body, Wheel1.Body, Wheel1.Body.Position);

            Wheel2 = new BulldozerWheel(engine);
            Wheel2.Body.Position = new Vector2(Body.Position.X - 70, Body.Position.Y + 30);
            Wheel2Joint = JointFactory.Instance.CreateRevoluteJoint(
                engine.PhysicsSimulator,
                Body, Wheel2.Body, Wheel2.Body.Position);

            //Add arm
            Arm = new BulldozerArm(engine);
            Arm.Body.Position = new Vector2(Body.Position.X + 110, Body.Position.Y + 25);
            // The arm body starts at 160, 365 but pivots at 30, 365, 130 units behind its own
            // centre.
            ArmJoint = JointFactory.Instance.CreateRevoluteJoint(
                engine.PhysicsSimulator,
                Body, Arm.Body, new Vector2(Body.Position.X - 20, Body.Position.Y + 25));

            // Limits the arm's angle relative to the chassis to between -40 degrees (about -0.698
            // rad) and -1 degree (about -0.017 rad).
            ArmLimitJoint = JointFactory.Instance.CreateAngleLimitJoint(
                engine.PhysicsSimulator,
                Body, Arm.Body, -(float)Math.PI * 40 / 180, (float)-Math.PI / 180);
            ArmLimitJoint.Softness = 0.00001f;
            ArmLimitJoint.BiasFactor = 0.4f;

            CollisionCategories = CollisionCategory.Cat1;
            // Every part is in Cat1 and collides with everything except Cat1, so the chassis,
            // wheels and arm never collide with each other.
            CollidesWith = CollisionCategory.All & ~CollisionCategory.Cat1;
		}

		public void Update(GameEngine engine)
		{
			SetValue(Canvas.LeftProperty, (double)Body.Position.X);
            SetValue(Canvas.TopProperty, (double)Body.Position.Y);
			// Farseer rotation is in radians while RotateTransform expects degrees, e.g. 0.5236
			// rad becomes 30.
			rotateTransform.Angle = Body.Rotation * 180 / Math.PI;
		}
	}
}
