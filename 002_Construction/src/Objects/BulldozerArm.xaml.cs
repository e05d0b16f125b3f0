/*
 * Gives the bulldozer arm a physics body shaped like a polygon drawn in its XAML, and keeps the
 * on-screen control in step with that body. The constructor builds the body and geometry from that
 * polygon, then adds the control to the engine's canvas and entity list. Update then copies the
 * body's position and rotation onto the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;


namespace Construction.Objects
{
    public partial class BulldozerArm : UserControl, IUpdateable
    {
        public Body Body { get; set; }
        public Geom Geom { get; set; }


        public BulldozerArm(GameEngine engine)
        {
            // Required to initialize variables
            InitializeComponent();



            //Setup the collision polygon
            FarseerGames.FarseerPhysics.Collisions.Vertices collPoly = new FarseerGames.FarseerPhysics.Collisions.Vertices();
            // Only the first figure of the path is read, and its start point becomes the first
            // vertex.
            PathFigure fig = ((PathGeometry)collisionPolygon.Data).Figures[0];
            collPoly.Add(new FarseerGames.FarseerPhysics.Mathematics.Vector2((float)fig.StartPoint.X, (float)fig.StartPoint.Y));
            // Each segment must be a LineSegment or the cast in this loop throws; each segment's
            // end point adds one vertex.
            foreach (LineSegment seg in fig.Segments)
            {
                collPoly.Add(new FarseerGames.FarseerPhysics.Mathematics.Vector2((float)seg.Point.X, (float)seg.Point.Y));
            }

            //Add physics properties
            Body = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreatePolygonBody(engine.PhysicsSimulator, collPoly, 70);
            Body.LinearDragCoefficient = 2;
            Body.RotationalDragCoefficient = 4;
            Geom = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreatePolygonGeom(engine.PhysicsSimulator, Body, collPoly, 1);


            engine.DrawingCanvas.Children.Add(this);
            engine.Entities.Add(this);
        }


        public void Update(GameEngine engine)
        {
            SetValue(Canvas.LeftProperty, (double)Body.Position.X);
            SetValue(Canvas.TopProperty, (double)Body.Position.Y);
            // Farseer gives rotation in radians and RotateTransform takes degrees, so π/2 becomes
            // 90.
            rotateTransform.Angle = (Body.Rotation * 180 / Math.PI);
        }
    }
}
