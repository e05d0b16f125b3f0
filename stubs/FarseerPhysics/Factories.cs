// Stand-in for Farseer Physics 2.x (not served by any registry): the factories that make bodies,
// geoms, joints, springs and chains and register them with the simulator they are given.
using System;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Dynamics.Springs;
using FarseerGames.FarseerPhysics.Mathematics;

namespace FarseerGames.FarseerPhysics.Factories
{
    /// <summary>
    /// Each factory is reached through its static Instance. Body makers work out a moment of
    /// inertia from the shape and mass. Geom makers turn a rectangle, or a circle drawn as a
    /// regular polygon of numberOfEdges sides, into vertices. The angle and pin joint makers take
    /// the bodies' present angle or distance as both limits. ComplexFactory lays links along each
    /// segment, centring link i at start plus i + 0.5 steps, and joins each neighbouring pair with
    /// one spring and two revolute joints, half the height either side of their midpoint. Only the
    /// overloads given a simulator register the Path, bodies first and springs last, and the
    /// LinkType argument changes nothing.
    /// </summary>
    public enum LinkType { DoubleChain }

    public class BodyFactory
    {
        public static readonly BodyFactory Instance = new BodyFactory();

        Body Create(PhysicsSimulator physicsSimulator, float mass, float momentOfInertia)
        {
            Body body = new Body { Mass = mass, MomentOfInertia = momentOfInertia };
            physicsSimulator.Add(body);
            return body;
        }

        internal static float RectangleInertia(float width, float height, float mass)
        {
            return mass * (width * width + height * height) / 12f;
        }

        public Body CreateRectangleBody(PhysicsSimulator physicsSimulator, float width, float height, float mass)
        {
            return Create(physicsSimulator, mass, RectangleInertia(width, height, mass));
        }

        public Body CreateCircleBody(PhysicsSimulator physicsSimulator, float radius, float mass)
        {
            return Create(physicsSimulator, mass, mass * radius * radius / 2f);
        }

        /// <summary>The moment of inertia is taken from the mean squared distance of the vertices.</summary>
        public Body CreatePolygonBody(PhysicsSimulator physicsSimulator, Vertices vertices, float mass)
        {
            float sum = 0;
            foreach (Vector2 v in vertices) sum += v.X * v.X + v.Y * v.Y;
            return Create(physicsSimulator, mass, mass * sum / Math.Max(1, vertices.Count) / 2f);
        }
    }

    public class GeomFactory
    {
        public static readonly GeomFactory Instance = new GeomFactory();

        public Geom CreateRectangleGeom(PhysicsSimulator physicsSimulator, Body body, float width, float height)
        {
            return CreateRectangleGeom(physicsSimulator, body, width, height, 0);
        }

        public Geom CreateRectangleGeom(PhysicsSimulator physicsSimulator, Body body, float width, float height, float collisionGridSize)
        {
            return CreatePolygonGeom(physicsSimulator, body, Vertices.CreateRectangle(width, height), collisionGridSize);
        }

        public Geom CreateCircleGeom(PhysicsSimulator physicsSimulator, Body body, float radius, int numberOfEdges)
        {
            return CreateCircleGeom(physicsSimulator, body, radius, numberOfEdges, 0);
        }

        public Geom CreateCircleGeom(PhysicsSimulator physicsSimulator, Body body, float radius, int numberOfEdges, float collisionGridSize)
        {
            Vertices vertices = new Vertices();
            for (int i = 0; i < numberOfEdges; i++)
            {
                float angle = 2 * MathHelper.Pi * i / numberOfEdges;
                vertices.Add(new Vector2(radius * Calculator.Cos(angle), radius * Calculator.Sin(angle)));
            }
            return CreatePolygonGeom(physicsSimulator, body, vertices, collisionGridSize);
        }

        /// <summary>The grid size tuned Farseer's narrow phase; the stand-in tests each vertex against the outline and ignores it.</summary>
        public Geom CreatePolygonGeom(PhysicsSimulator physicsSimulator, Body body, Vertices vertices, float collisionGridSize)
        {
            Geom geom = new Geom(body, new Vertices(vertices));
            physicsSimulator.Add(geom);
            return geom;
        }
    }

    public class JointFactory
    {
        public static readonly JointFactory Instance = new JointFactory();

        T Add<T>(PhysicsSimulator physicsSimulator, T joint) where T : Joint
        {
            physicsSimulator.Add(joint);
            return joint;
        }

        /// <summary>The anchor is a world point; each body keeps its own point there.</summary>
        public RevoluteJoint CreateRevoluteJoint(PhysicsSimulator physicsSimulator, Body body1, Body body2, Vector2 initialAnchorPosition)
        {
            return Add(physicsSimulator, new RevoluteJoint(body1, body2, initialAnchorPosition));
        }

        public AngleLimitJoint CreateAngleLimitJoint(PhysicsSimulator physicsSimulator, Body body1, Body body2, float min, float max)
        {
            return Add(physicsSimulator, new AngleLimitJoint(body1, body2, min, max));
        }

        public FixedAngleJoint CreateFixedAngleJoint(PhysicsSimulator physicsSimulator, Body body)
        {
            return Add(physicsSimulator, new FixedAngleJoint(body));
        }

        /// <summary>Keeps the angle between the bodies as it is now.</summary>
        public AngleJoint CreateAngleJoint(PhysicsSimulator physicsSimulator, Body body1, Body body2)
        {
            float angle = body2.Rotation - body1.Rotation;
            return Add(physicsSimulator, new AngleJoint(body1, body2, angle, angle));
        }

        /// <summary>The anchors are in each body's own frame; their distance is kept as it is now.</summary>
        public PinJoint CreatePinJoint(PhysicsSimulator physicsSimulator, Body body1, Vector2 anchor1, Body body2, Vector2 anchor2)
        {
            float distance = Vector2.Distance(body1.GetWorldPosition(anchor1), body2.GetWorldPosition(anchor2));
            return Add(physicsSimulator, new PinJoint(body1, anchor1, body2, anchor2, distance, distance));
        }

        public SliderJoint CreateSliderJoint(PhysicsSimulator physicsSimulator, Body body1, Vector2 anchor1, Body body2, Vector2 anchor2, float min, float max)
        {
            return Add(physicsSimulator, new SliderJoint(body1, anchor1, body2, anchor2, min, max));
        }
    }

    public class SpringFactory
    {
        public static readonly SpringFactory Instance = new SpringFactory();

        public LinearSpring CreateLinearSpring(PhysicsSimulator physicsSimulator, Body body1, Vector2 attachPoint1, Body body2, Vector2 attachPoint2, float springConstant, float dampingConstant)
        {
            LinearSpring spring = new LinearSpring(body1, attachPoint1, body2, attachPoint2, springConstant, dampingConstant);
            physicsSimulator.Add(spring);
            return spring;
        }

        public FixedAngleSpring CreateFixedAngleSpring(PhysicsSimulator physicsSimulator, Body body, float springConstant, float dampingConstant)
        {
            FixedAngleSpring spring = new FixedAngleSpring(body, springConstant, dampingConstant);
            physicsSimulator.Add(spring);
            return spring;
        }
    }

    /// <summary>
    /// Makes chains: rectangular links, width long and height tall, one every width units from
    /// start to end. Each is joined to the next by a linear spring of SpringConstant and
    /// DampingConstant and, as a DoubleChain, by a revolute joint at each end of the edge they share.
    /// </summary>
    public class ComplexFactory
    {
        public static readonly ComplexFactory Instance = new ComplexFactory();

        public float SpringConstant { get; set; }
        public float DampingConstant { get; set; }

        public Path CreateDoubleChain(PhysicsSimulator physicsSimulator, Vector2 start, Vector2 end, float width, float height, float mass, int collisionGroup, LinkType type)
        {
            Path path = CreateDoubleChain(start, end, width, height, mass, false, false, collisionGroup, type);
            AddToSimulator(physicsSimulator, path);
            return path;
        }

        /// <summary>Makes the chain without adding it to a simulator; the first or last link may be pinned in place.</summary>
        public Path CreateDoubleChain(Vector2 start, Vector2 end, float width, float height, float mass, bool pinStart, bool pinEnd, int collisionGroup, LinkType type)
        {
            Path path = new Path();
            AddLinks(path, start, end, width, height, mass, collisionGroup);
            JoinLinks(path, height, false);
            if (pinStart && path.Bodies.Count > 0) path.Bodies[0].IsStatic = true;
            if (pinEnd && path.Bodies.Count > 0) path.Bodies[path.Bodies.Count - 1].IsStatic = true;
            return path;
        }

        /// <summary>A chain along each edge of the outline in turn; an endless track joins the last link to the first.</summary>
        public Path CreateTrack(PhysicsSimulator physicsSimulator, Vertices points, float width, float height, float mass, bool endless, int collisionGroup, LinkType type)
        {
            Path path = new Path();
            int edges = endless ? points.Count : points.Count - 1;
            for (int i = 0; i < edges; i++)
                AddLinks(path, points[i], points[(i + 1) % points.Count], width, height, mass, collisionGroup);
            JoinLinks(path, height, endless);
            AddToSimulator(physicsSimulator, path);
            return path;
        }

        void AddLinks(Path path, Vector2 start, Vector2 end, float width, float height, float mass, int collisionGroup)
        {
            float length = Vector2.Distance(start, end);
            // As many links as it takes to reach the end: 360 units of 20-unit links make 18.
            int count = (int)Math.Ceiling(length / width - 0.001f);
            if (count == 0) return;
            Vector2 step = (end - start) / length * width;
            for (int i = 0; i < count; i++)
            {
                Body body = new Body { Mass = mass, MomentOfInertia = BodyFactory.RectangleInertia(width, height, mass) };
                body.Position = start + step * (i + 0.5f);
                Geom geom = new Geom(body, Vertices.CreateRectangle(width, height));
                geom.CollisionGroup = collisionGroup;
                path.Bodies.Add(body);
                path.Geoms.Add(geom);
            }
        }

        void JoinLinks(Path path, float height, bool closed)
        {
            int links = closed ? path.Bodies.Count : path.Bodies.Count - 1;
            for (int i = 0; i < links; i++)
            {
                Body body1 = path.Bodies[i], body2 = path.Bodies[(i + 1) % path.Bodies.Count];
                path.Springs.Add(new LinearSpring(body1, Vector2.Zero, body2, Vector2.Zero, SpringConstant, DampingConstant));
                Vector2 middle = (body1.Position + body2.Position) / 2, along = body2.Position - body1.Position;
                Vector2 across = new Vector2(-along.Y, along.X) * (height / 2 / along.Length());
                path.Joints.Add(new RevoluteJoint(body1, body2, middle + across));
                path.Joints.Add(new RevoluteJoint(body1, body2, middle - across));
            }
        }

        void AddToSimulator(PhysicsSimulator physicsSimulator, Path path)
        {
            foreach (Body body in path.Bodies) physicsSimulator.Add(body);
            foreach (Geom geom in path.Geoms) physicsSimulator.Add(geom);
            foreach (Joint joint in path.Joints) physicsSimulator.Add(joint);
            foreach (Spring spring in path.Springs) physicsSimulator.Add(spring);
        }
    }
}
