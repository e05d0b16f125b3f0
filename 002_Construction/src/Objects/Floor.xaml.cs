/*
 * Creates a ground slab that other bodies rest on. It has maximum mass and ignores gravity, so
 * collisions hardly move it. It is centred horizontally on the canvas and mostly below its bottom
 * edge, has high friction and little bounce, and is registered for drawing and per-frame updates.
 * Its collision category and group are set last, after registration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;

namespace Construction.Objects
{
    public partial class Floor : UserControl, IUpdateable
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

        public Floor(GameEngine engine)
        {
            InitializeComponent();

            // A mass of float.MaxValue makes impacts from other bodies leave the floor effectively
            // unmoved.
            Body = BodyFactory.Instance.CreateRectangleBody(engine.PhysicsSimulator,
                                                           (float)LayoutRoot.Width * 2f,
                                                           (float)LayoutRoot.Height * 2f,
                                                           float.MaxValue);
            Body.IgnoreGravity = true;
            // For example, with a canvas of 800 by 600 and a layout root 60 high, the centre lands
            // at (400, 560). The 120-high body then has its top edge at y 500.
            Body.Position = new Vector2((float)engine.DrawingCanvas.Width/2, (float)engine.DrawingCanvas.Height+(float)LayoutRoot.Height-100);

            Geom = GeomFactory.Instance.CreateRectangleGeom(engine.PhysicsSimulator, Body,
                                                                (float)LayoutRoot.Width * 2f,
                                                                (float)LayoutRoot.Height * 2f,
                                                                5f);
            // Low restitution and high friction let objects land with little bounce and keep them
            // from sliding.
            Geom.RestitutionCoefficient = 0.2f;
            Geom.FrictionCoefficient = 5;

            //Dynamically add ourselfs
            engine.DrawingCanvas.Children.Add(this);

            //Add ourself to the update list
            engine.Entities.Add(this);

            // Gives the floor its own collision category. Every floor shares this non-zero
            // collision group, so floors laid side by side never collide with each other.
            Geom.CollisionCategories = CollisionCategory.Cat10;            
            Geom.CollisionGroup = 0x7ffffdff;   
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
