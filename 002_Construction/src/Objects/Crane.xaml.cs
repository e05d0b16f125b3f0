/*
 * Models a crane as a gravity-free, heavily damped rectangle that is held at a fixed angle and
 * drawn on the engine canvas. The engine updates it each frame through its entity list. Link hangs
 * a body from it on two linear springs, anchored 30 units below the crane's centre and running to
 * mirrored points on the held body. Unlink takes those springs out of the simulator. Update moves
 * the visual to the body and draws a rope line along each spring while something is held, hiding
 * the ropes otherwise.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;


using FarseerGames.FarseerPhysics.Controllers;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Dynamics.Springs;

namespace Construction.Objects
{
    public partial class Crane : UserControl, IUpdateable
    {
        Body _body;
        public Body Body
        {
            get { return _body; }
            set { _body = value; }
        }

        Geom _geom;
        public Geom Geom
        {
            get { return _geom; }
            set { _geom = value; }
        }

        /// <summary>
        /// Null means nothing is held; Update uses this to decide whether the rope lines are shown.
        /// </summary>
        Body _heldBody;
        public Body HeldBody
        {
            get { return _heldBody; }
            set { _heldBody = value; }
        }

        /// <summary>
        /// Anchor in the held body's local space; the second spring uses it with X negated.
        /// </summary>
        Vector2 _heldBodyLocalPosition;
        public Vector2 HeldBodyLocalPosition
        {
            get { return _heldBodyLocalPosition; }
            set { _heldBodyLocalPosition = value; }
        }

        LinearSpring _spring1;
        public LinearSpring Spring1
        {
            get { return _spring1; }
            set { _spring1 = value; }
        }

        LinearSpring _spring2;
        public LinearSpring Spring2
        {
            get { return _spring2; }
            set { _spring2 = value; }
        }

        Line _lineSpring1;
        public Line LineSpring1
        {
            get { return _lineSpring1; }
            set { _lineSpring1 = value; }
        }

        Line _lineSpring2;
        public Line LineSpring2
        {
            get { return _lineSpring2; }
            set { _lineSpring2 = value; }
        }

        public Crane(GameEngine engine)
        {
            InitializeComponent();

            // The body is twice the layout root's width and height, with mass 50.
            Body = BodyFactory.Instance.CreateRectangleBody(engine.PhysicsSimulator,
                                                           (float)LayoutRoot.Width * 2f,
                                                           (float)LayoutRoot.Height * 2f,
                                                           50f);

            // The very high drag makes the crane stop almost at once when it is no longer pushed,
            // and ignoring gravity keeps it hanging in the air.
            Body.LinearDragCoefficient = 10000f;
            Body.RotationalDragCoefficient = 200f;
            Body.IgnoreGravity = true;
            Body.Position = new Vector2(300, -70);

            Geom = GeomFactory.Instance.CreateRectangleGeom(engine.PhysicsSimulator, Body,
                                                                (float)LayoutRoot.Width * 2f,
                                                                (float)LayoutRoot.Height * 2f,
                                                                5f);
            Geom.FrictionCoefficient = 1f;

            // Locks the crane's rotation, so the rope start points in Update can use a fixed +30
            // offset below the centre.
            JointFactory.Instance.CreateFixedAngleJoint(engine.PhysicsSimulator, Body);

            //Dynamically add ourselfs
            engine.DrawingCanvas.Children.Add(this);

            //Add ourself to the update list
            engine.Entities.Add(this);

            // The rope lines are created once here; Update only moves them and toggles their
            // visibility.
            LineSpring1 = new Line();
            LineSpring1.StrokeThickness = 3;
            LineSpring1.Stroke = (Brush)Application.Current.Resources["RopeStroke"];
            engine.DrawingCanvas.Children.Add(LineSpring1);

            LineSpring2 = new Line();
            LineSpring2.StrokeThickness = 3;
            LineSpring2.Stroke = (Brush)Application.Current.Resources["RopeStroke"];
            engine.DrawingCanvas.Children.Add(LineSpring2);
        }

        /// <summary>
        /// Both springs start at crane-local (0, 30) and use stiffness and damping of 500. For
        /// example, a local position of (20, -10) gives held-body anchors (20, -10) and (-20, -10),
        /// which forms a V-shaped sling that keeps the load level.
        /// </summary>
        public void Link(GameEngine engine, Body body, Vector2 heldBodyLocalPosition)
        {
            HeldBody = body;
            HeldBodyLocalPosition = heldBodyLocalPosition;

            Spring1 = SpringFactory.Instance.CreateLinearSpring(engine.PhysicsSimulator,
                                                Body, new Vector2(0, 30f),
                                                body, new Vector2(HeldBodyLocalPosition.X, HeldBodyLocalPosition.Y),
                                                500f, 500f);

            Spring2 = SpringFactory.Instance.CreateLinearSpring(engine.PhysicsSimulator,
                                                Body, new Vector2(0, 30f),
                                                body, new Vector2(-HeldBodyLocalPosition.X, HeldBodyLocalPosition.Y),
                                                500f, 500f);
        }

        /// <summary>
        /// Clearing HeldBody makes the next Update collapse both rope lines.
        /// </summary>
        public void Unlink(GameEngine engine)
        {
            engine.PhysicsSimulator.Remove(Spring1);
            engine.PhysicsSimulator.Remove(Spring2);
            Spring1 = null;
            Spring2 = null;
            HeldBody = null;
        }

        // Called each frame
        public void Update(GameEngine engine)
        {
            // Update physics
            SetValue(Canvas.LeftProperty, (double)Body.Position.X);
            SetValue(Canvas.TopProperty, (double)Body.Position.Y);
            // Converts the physics angle from radians to degrees for the render transform.
            rotateTransform.Angle = (Body.Rotation * 180.0 / System.Math.PI);
            if (HeldBody != null)
            {
                LineSpring1.Visibility = Visibility.Visible;
                LineSpring1.X1 = Body.Position.X;
                // The +30 matches the crane-side spring anchor; this is valid because the crane
                // cannot rotate.
                LineSpring1.Y1 = Body.Position.Y + 30f;
                // The rope end is recomputed in world space every frame, so it follows the held
                // body as it swings and turns.
                LineSpring1.X2 = HeldBody.GetWorldPosition(new Vector2(HeldBodyLocalPosition.X, HeldBodyLocalPosition.Y)).X;
                LineSpring1.Y2 = HeldBody.GetWorldPosition(new Vector2(HeldBodyLocalPosition.X, HeldBodyLocalPosition.Y)).Y;

                LineSpring2.Visibility = Visibility.Visible;
                LineSpring2.X1 = Body.Position.X;
                LineSpring2.Y1 = Body.Position.Y + 30f;
                // Mirrors the X of the first rope, matching Spring2's anchor.
                LineSpring2.X2 = HeldBody.GetWorldPosition(new Vector2(-HeldBodyLocalPosition.X, HeldBodyLocalPosition.Y)).X;
                LineSpring2.Y2 = HeldBody.GetWorldPosition(new Vector2(-HeldBodyLocalPosition.X, HeldBodyLocalPosition.Y)).Y;
            }
            else
            {
                // Collapsed rather than removed, so Link can show the same lines again later.
                LineSpring1.Visibility = Visibility.Collapsed;
                LineSpring2.Visibility = Visibility.Collapsed;
            }
        }
    }
}
