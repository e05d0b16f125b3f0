/*
 * Shows a target spot that a crate must reach. It is a gravity-free sensor rectangle drawn on the
 * canvas and updated through the engine's entity list. IsGoalFulfilled scans every entity for a
 * Crate whose centre lies within Tolerance of the marker's centre on both axes. It colours the
 * marker's outline green on a match and white otherwise, so each check also refreshes the marker's
 * look.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;

namespace Construction.Objects
{
    public partial class CrateGoal : UserControl, IUpdateable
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
        /// The bounds are strict: an offset of 7.9 on x and -3 on y counts, but an offset of
        /// exactly 8 on either axis does not.
        /// </summary>
        public const int Tolerance = 8;

        public CrateGoal(GameEngine engine)
        {
            InitializeComponent();

            Body = BodyFactory.Instance.CreateRectangleBody(engine.PhysicsSimulator,
                                                                (float)LayoutRoot.Width * 2f,
                                                                (float)LayoutRoot.Height * 2f,
                                                                20f);
            Body.IgnoreGravity = true;


            Geom = GeomFactory.Instance.CreateRectangleGeom(engine.PhysicsSimulator, Body,
                                                                (float)LayoutRoot.Width * 2f,
                                                                (float)LayoutRoot.Height * 2f,
                                                                5f);
            // As a sensor, the marker lets crates pass through it instead of pushing them away.
            Geom.IsSensor = true;


            //Dynamically add ourselfs
            engine.DrawingCanvas.Children.Add(this);

            //Add ourself to the update list
            engine.Entities.Add(this);
        }

        public bool IsGoalFulfilled(GameEngine engine)
        {
            // Returns at the first matching crate. In Level9 the markers are 60 apart, so a crate
            // within 8 units can satisfy only one of them.
            foreach (IUpdateable item in engine.Entities)
            {
                if (item is Crate)
                {
                    Crate crate = (Crate)item;
                    if (crate.Body.Position.X - this.Body.Position.X > -Tolerance
                        && crate.Body.Position.X - this.Body.Position.X < Tolerance
                        && crate.Body.Position.Y - this.Body.Position.Y > -Tolerance
                        && crate.Body.Position.Y - this.Body.Position.Y < Tolerance)
                    {
                        rect.Stroke = (Brush)Application.Current.Resources["Green"];
                        return true;
                    }
                }
            }
            // Also reached when the engine holds no crates at all.
            rect.Stroke = (Brush)Application.Current.Resources["White"];
            return false;
        }

        // Called each frame
        public void Update(GameEngine engine)
        {
            // Update physics
            SetValue(Canvas.LeftProperty, (double)Body.Position.X);
            SetValue(Canvas.TopProperty, (double)Body.Position.Y);
            rotateTransform.Angle = (Body.Rotation * 180.0 / System.Math.PI);
        }
    }
}
