// Stand-in for the WPF helpers for Farseer Physics 2.x (FarseerPhysics.Utilities), which no
// registry serves: only what 001_CellExplorer's DNACopyControl calls. A render loop steps the
// simulator once a frame, sprites draw bodies on a canvas, and a contact picker lets a touch
// pull a geom about with a spring.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Dynamics.Springs;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerPhysics.Utilities.RenderSystem;
using Microsoft.Surface.Presentation;

namespace FarseerPhysics.Utilities
{
    /// <summary>Makes the simulator and starts the loop that steps it.</summary>
    public class GameController
    {
        public PhysicsSimulator Physics { get; private set; }
        public RenderLoop RenderLoop { get; private set; }

        public void Initialize(Vector2 gravity)
        {
            Physics = new PhysicsSimulator(gravity);
            RenderLoop = new RenderLoop(Physics);
        }
    }

    /// <summary>Converts between display units (pixels) and simulation units.</summary>
    public static class ConvertUnits
    {
        static float displayUnitsPerSimUnit = 1;

        public static void SetDisplayUnitToSimUnitRatio(float displayUnitsPerSimUnit)
        {
            ConvertUnits.displayUnitsPerSimUnit = displayUnitsPerSimUnit;
        }

        public static float ToSimUnits(float displayUnits) { return displayUnits / displayUnitsPerSimUnit; }
        public static float ToSimUnits(double displayUnits) { return (float)displayUnits / displayUnitsPerSimUnit; }
        public static Vector2 ToSimUnits(double x, double y) { return new Vector2(ToSimUnits(x), ToSimUnits(y)); }
        public static float ToDisplayUnits(float simUnits) { return simUnits * displayUnitsPerSimUnit; }
        public static Vector2 ToDisplayUnits(Vector2 simUnits) { return simUnits * displayUnitsPerSimUnit; }
    }

    public static class ShapeFactory
    {
        public static Rectangle CreateRectangle(float width, float height, Color fill, Color stroke, float strokeThickness)
        {
            return new Rectangle
            {
                Width = width,
                Height = height,
                Fill = new SolidColorBrush(fill),
                Stroke = new SolidColorBrush(stroke),
                StrokeThickness = strokeThickness
            };
        }
    }

    /// <summary>Four static walls, edge thick, around a width by height area centred on center.</summary>
    public class CollisionBorder
    {
        readonly float width, height, edge;
        readonly Vector2 center;

        public CollisionBorder(float width, float height, float edge, Vector2 center)
        {
            this.width = width;
            this.height = height;
            this.edge = edge;
            this.center = center;
            Geom = new List<Geom>();
        }

        public List<Geom> Geom { get; private set; }

        public void Initialize(PhysicsSimulator physicsSimulator)
        {
            AddWall(physicsSimulator, width, edge, new Vector2(0, -height / 2));
            AddWall(physicsSimulator, width, edge, new Vector2(0, height / 2));
            AddWall(physicsSimulator, edge, height, new Vector2(-width / 2, 0));
            AddWall(physicsSimulator, edge, height, new Vector2(width / 2, 0));
        }

        void AddWall(PhysicsSimulator physicsSimulator, float wallWidth, float wallHeight, Vector2 offset)
        {
            Body body = BodyFactory.Instance.CreateRectangleBody(physicsSimulator, wallWidth, wallHeight, 1);
            body.IsStatic = true;
            body.Position = center + offset;
            Geom.Add(GeomFactory.Instance.CreateRectangleGeom(physicsSimulator, body, wallWidth, wallHeight));
        }
    }
}

namespace FarseerPhysics.Utilities.RenderSystem
{
    /// <summary>Each frame that WPF renders: steps the simulator by the time since the last frame, then raises Update and Draw.</summary>
    public class RenderLoop
    {
        /// <summary>The longest step taken at once, so that a stalled frame does not throw bodies far.</summary>
        static readonly TimeSpan MaxStep = TimeSpan.FromSeconds(1 / 30.0);
        readonly PhysicsSimulator physics;
        TimeSpan last = TimeSpan.Zero;

        public delegate void StepEventHandler(TimeSpan elapsedTime);

        public event StepEventHandler Update;
        public event StepEventHandler Draw;

        public RenderLoop(PhysicsSimulator physics)
        {
            this.physics = physics;
            CompositionTarget.Rendering += CompositionTarget_Rendering;
        }

        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            TimeSpan now = ((RenderingEventArgs)e).RenderingTime;
            TimeSpan elapsed = last == TimeSpan.Zero ? TimeSpan.Zero : now - last;
            last = now;
            if (elapsed <= TimeSpan.Zero) return;
            if (elapsed > MaxStep) elapsed = MaxStep;
            physics.Update((float)elapsed.TotalSeconds);
            if (Update != null) Update(elapsed);
            if (Draw != null) Draw(elapsed);
        }
    }

    /// <summary>Content on a canvas whose Origin point stands at Position, turned by Rotation degrees about it.</summary>
    public class Sprite : ContentControl
    {
        Vector2 position, origin;
        readonly RotateTransform rotation = new RotateTransform();

        public Sprite(UIElement content)
        {
            Content = content;
            RenderTransform = rotation;
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; Place(); }
        }

        public Vector2 Origin
        {
            get { return origin; }
            set
            {
                origin = value;
                rotation.CenterX = value.X;
                rotation.CenterY = value.Y;
                Place();
            }
        }

        public float Rotation
        {
            get { return (float)rotation.Angle; }
            set { rotation.Angle = value; }
        }

        void Place()
        {
            Canvas.SetLeft(this, position.X - origin.X);
            Canvas.SetTop(this, position.Y - origin.Y);
        }
    }
}

namespace FarseerPhysics.Utilities.ElementPickers
{
    public class GeomEventArgs : EventArgs
    {
        public GeomEventArgs(Geom geom) { Geom = geom; }

        public Geom Geom { get; private set; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// A contact on the canvas that lands on a geom raises GeomContacted; unless a handler marks it
    /// handled, a spring of DefaultSpringConstant then pulls that point of the geom after the
    /// contact until the contact is lifted.
    /// </summary>
    public class ContactPicker
    {
        readonly PhysicsSimulator physics;
        readonly Canvas canvas;
        readonly Dictionary<Microsoft.Surface.Presentation.Contact, ContactSpring> springs = new Dictionary<Microsoft.Surface.Presentation.Contact, ContactSpring>();

        public ContactPicker(PhysicsSimulator physics, Canvas canvas, bool enabled)
        {
            this.physics = physics;
            this.canvas = canvas;
            DefaultSpringConstant = 100;
            if (!enabled) return;
            canvas.AddHandler(Contacts.ContactDownEvent, new ContactEventHandler(Canvas_ContactDown), true);
            canvas.AddHandler(Contacts.ContactChangedEvent, new ContactEventHandler(Canvas_ContactChanged), true);
            canvas.AddHandler(Contacts.ContactUpEvent, new ContactEventHandler(Canvas_ContactUp), true);
        }

        public float DefaultSpringConstant { get; set; }

        public event EventHandler<GeomEventArgs> GeomContacted;

        public void BreakAllContactSprings()
        {
            foreach (ContactSpring spring in springs.Values) physics.Remove(spring);
            springs.Clear();
        }

        Vector2 PointOf(ContactEventArgs e)
        {
            Point p = e.GetPosition(canvas);
            return ConvertUnits.ToSimUnits(p.X, p.Y);
        }

        void Canvas_ContactDown(object sender, ContactEventArgs e)
        {
            Vector2 point = PointOf(e);
            Geom picked = null;
            foreach (Geom geom in physics.GeomList)
                if (geom.Contains(point)) picked = geom;
            if (picked == null) return;

            GeomEventArgs args = new GeomEventArgs(picked);
            if (GeomContacted != null) GeomContacted(this, args);
            if (args.Handled) return;

            ContactSpring spring = new ContactSpring(picked.Body, point, DefaultSpringConstant);
            springs[e.Contact] = spring;
            physics.Add(spring);
        }

        void Canvas_ContactChanged(object sender, ContactEventArgs e)
        {
            ContactSpring spring;
            if (springs.TryGetValue(e.Contact, out spring)) spring.Target = PointOf(e);
        }

        void Canvas_ContactUp(object sender, ContactEventArgs e)
        {
            ContactSpring spring;
            if (!springs.TryGetValue(e.Contact, out spring)) return;
            physics.Remove(spring);
            springs.Remove(e.Contact);
        }

        /// <summary>Pulls the point of the body where the contact landed toward the contact.</summary>
        class ContactSpring : Spring
        {
            readonly Body body;
            readonly Vector2 localPoint;

            public ContactSpring(Body body, Vector2 worldPoint, float springConstant)
            {
                this.body = body;
                localPoint = Calculator.Rotate(worldPoint - body.Position, -body.Rotation);
                Target = worldPoint;
                SpringConstant = springConstant;
                DampingConstant = springConstant / 20;
            }

            public Vector2 Target { get; set; }

            public override void Update(float dt)
            {
                Vector2 point = body.GetWorldPosition(localPoint);
                Vector2 pull = (Target - point) * SpringConstant - body.GetVelocityAtWorldPoint(point) * DampingConstant;
                body.ApplyForceAtWorldPoint(pull, point);
            }
        }
    }
}
