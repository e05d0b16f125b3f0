// Stand-in for Farseer Physics 2.x, a physics engine that no package registry serves. It holds
// only the members that 001_CellExplorer and 002_Construction call, written from those callers.
// What it does: bodies move from their forces, torques, impulses, gravity and drag; springs pull;
// joints hold their bodies; geoms whose outlines overlap raise OnCollision and are pushed apart,
// with restitution and friction. Each step solves joints and contacts a fixed number of times.
// What it does not do: there is no broad-phase grid and no sleeping.
using System;
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Controllers;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Dynamics.Springs;
using FarseerGames.FarseerPhysics.Mathematics;

namespace FarseerGames.FarseerPhysics
{
    public class PhysicsSimulator
    {
        /// <summary>Longest time one integration step covers; Update splits longer times.</summary>
        const float MaxStep = 0.002f;

        /// <summary>Passes in each step over the joints and contacts to set speeds, then over the joints to put positions right.</summary>
        const int VelocityIterations = 20, PositionIterations = 10;

        public Vector2 Gravity { get; set; }
        public float AllowedPenetration { get; set; }
        public int MaxContactsToResolve { get; set; }
        public InactivityController InactivityController { get; private set; }
        public BodyList BodyList { get; private set; }
        public GeomList GeomList { get; private set; }
        public JointList JointList { get; private set; }
        public SpringList SpringList { get; private set; }

        public PhysicsSimulator(Vector2 gravity)
        {
            Gravity = gravity;
            InactivityController = new InactivityController();
            BodyList = new BodyList();
            GeomList = new GeomList();
            JointList = new JointList();
            SpringList = new SpringList();
        }

        public void Add(Body body) { BodyList.Add(body); }
        public void Add(Geom geom) { GeomList.Add(geom); }
        public void Add(Joint joint) { JointList.Add(joint); }
        public void Add(Spring spring) { SpringList.Add(spring); }

        public void Remove(Body body) { BodyList.Remove(body); }
        public void Remove(Geom geom) { GeomList.Remove(geom); }
        public void Remove(Joint joint) { JointList.Remove(joint); }
        public void Remove(Spring spring) { SpringList.Remove(spring); }

        /// <summary>
        /// Advances the simulation by dt. The forces and torques applied before the call act over
        /// the whole of dt and are cleared after it. In each step springs pull and bodies that are
        /// not static gain speed; geoms in contact are reported; joints and contacts then set the
        /// speeds, the bodies move, and contacts and joints put positions right.
        /// </summary>
        public void Update(float dt)
        {
            if (dt <= 0) return;
            int steps = (int)Math.Ceiling(dt / MaxStep);
            float h = dt / steps;
            foreach (Body body in BodyList)
            {
                body.AppliedForce = body.Force;
                body.AppliedTorque = body.Torque;
            }
            for (int s = 0; s < steps; s++)
            {
                foreach (Spring spring in SpringList.ToArray())
                    spring.Update(h);
                foreach (Body body in BodyList)
                {
                    if (!body.IsStatic) body.Integrate(h, Gravity);
                    body.Force = body.AppliedForce;
                    body.Torque = body.AppliedTorque;
                }
                List<Arbiter> arbiters = Collide();
                Joint[] joints = JointList.ToArray();
                for (int i = 0; i < VelocityIterations; i++)
                {
                    foreach (Joint joint in joints) joint.Solve(h, false);
                    foreach (Arbiter arbiter in arbiters) arbiter.Solve();
                }
                foreach (Body body in BodyList)
                {
                    if (body.IsStatic) continue;
                    body.Position += body.LinearVelocity * h;
                    body.Rotation += body.AngularVelocity * h;
                }
                foreach (Arbiter arbiter in arbiters) arbiter.Separate(AllowedPenetration);
                for (int i = 0; i < PositionIterations; i++)
                    foreach (Joint joint in joints) joint.Solve(h, true);
            }
            foreach (Body body in BodyList)
                body.ResetAllForces();
        }

        /// <summary>
        /// Finds every pair of geoms that may meet and whose outlines overlap, raises OnCollision on
        /// both, and returns the pairs to push apart: those with no sensor whose handlers agree.
        /// </summary>
        private List<Arbiter> Collide()
        {
            List<Arbiter> arbiters = new List<Arbiter>();
            Geom[] geoms = GeomList.ToArray();
            foreach (Geom geom in geoms) geom.UpdateBounds();
            for (int i = 0; i < geoms.Length; i++)
            {
                for (int j = i + 1; j < geoms.Length; j++)
                {
                    Geom a = geoms[i], b = geoms[j];
                    if (a.Body == b.Body || !a.CollisionEnabled || !b.CollisionEnabled) continue;
                    if (a.Body.IsImmovable && b.Body.IsImmovable) continue;
                    if (a.CollisionGroup != 0 && a.CollisionGroup == b.CollisionGroup) continue;
                    if ((a.CollisionCategories & b.CollidesWith) == CollisionCategory.None
                        && (b.CollisionCategories & a.CollidesWith) == CollisionCategory.None) continue;
                    if (!a.Overlaps(b)) continue;
                    ContactList contacts = a.Collide(b);
                    if (contacts.Count == 0) continue;
                    bool resolve = !a.IsSensor && !b.IsSensor;
                    if (a.OnCollision != null) resolve &= a.OnCollision(a, b, contacts);
                    if (b.OnCollision != null) resolve &= b.OnCollision(b, a, contacts);
                    if (resolve) arbiters.Add(new Arbiter(a, b, contacts));
                }
            }
            return arbiters;
        }
    }
}

namespace FarseerGames.FarseerPhysics.Controllers
{
    /// <summary>Holds the settings for putting idle bodies to sleep; the stand-in never does.</summary>
    public class InactivityController
    {
        public float ActivationDistance { get; set; }
        public float MaxIdleTime { get; set; }
    }
}

namespace FarseerGames.FarseerPhysics.Dynamics
{
    public class Body
    {
        float _mass = 1;
        /// <summary>The rotation that cos and sin were last worked out for.</summary>
        float turnedBy, cos = 1, sin;

        public Vector2 Position { get; set; }
        public float Rotation { get; set; }
        public Vector2 LinearVelocity { get; set; }
        public float AngularVelocity { get; set; }
        public Vector2 Force { get; internal set; }
        public float Torque { get; internal set; }
        internal Vector2 AppliedForce;
        internal float AppliedTorque;
        public float MomentOfInertia { get; set; }
        public float LinearDragCoefficient { get; set; }
        public float RotationalDragCoefficient { get; set; }
        public bool IgnoreGravity { get; set; }
        public bool IsStatic { get; set; }
        public bool IsAutoIdle { get; set; }
        public float MinimumVelocity { get; set; }

        /// <summary>Changing the mass scales the moment of inertia with it.</summary>
        public float Mass
        {
            get { return _mass; }
            set
            {
                MomentOfInertia *= value / _mass;
                _mass = value;
            }
        }

        public void ApplyForce(Vector2 force) { Force += force; }
        public void ApplyTorque(float torque) { Torque += torque; }
        /// <summary>
        /// Changes the speed by the impulse over the mass squared, not over the mass: Farseer 2.x
        /// stored an impulse already divided by the mass and divided it again when it applied it,
        /// and the game's figures (6E7 on the crane of mass 50) are set for that.
        /// </summary>
        public void ApplyImpulse(Vector2 impulse) { LinearVelocity += impulse / (Mass * Mass); }

        /// <summary>A force at a point in the world, which also turns the body.</summary>
        public void ApplyForceAtWorldPoint(Vector2 force, Vector2 point)
        {
            Vector2 r = point - Position;
            Force += force;
            Torque += r.X * force.Y - r.Y * force.X;
        }

        /// <summary>The velocity of a point fixed to the body.</summary>
        public Vector2 GetVelocityAtWorldPoint(Vector2 point)
        {
            Vector2 r = point - Position;
            return LinearVelocity + new Vector2(-AngularVelocity * r.Y, AngularVelocity * r.X);
        }

        public Vector2 GetWorldPosition(Vector2 localPosition)
        {
            if (Rotation != turnedBy)
            {
                turnedBy = Rotation;
                cos = Calculator.Cos(Rotation);
                sin = Calculator.Sin(Rotation);
            }
            return Position + new Vector2(localPosition.X * cos - localPosition.Y * sin, localPosition.X * sin + localPosition.Y * cos);
        }

        internal Vector2 GetLocalPosition(Vector2 worldPosition)
        {
            return Calculator.Rotate(worldPosition - Position, -Rotation);
        }

        /// <summary>A static body, or one of the largest mass (the game's floor): contacts and joints never move it.</summary>
        internal bool IsImmovable { get { return IsStatic || Mass == float.MaxValue; } }

        internal float InverseMass { get { return IsImmovable ? 0 : 1 / Mass; } }

        internal float InverseInertia
        {
            get { return IsImmovable || MomentOfInertia <= 0 || float.IsInfinity(MomentOfInertia) ? 0 : 1 / MomentOfInertia; }
        }

        /// <summary>Applies an impulse and an angular impulse to the speeds, or, over positions, moves and turns the body by them.</summary>
        internal void Move(Vector2 impulse, float angularImpulse, bool positions)
        {
            if (positions)
            {
                Position += impulse * InverseMass;
                Rotation += angularImpulse * InverseInertia;
            }
            else
            {
                LinearVelocity += impulse * InverseMass;
                AngularVelocity += angularImpulse * InverseInertia;
            }
        }

        public void ResetAllForces()
        {
            Force = Vector2.Zero;
            Torque = 0;
        }

        public void ResetRotation()
        {
            Rotation = 0;
            AngularVelocity = 0;
        }

        /// <summary>Changes the speeds by the forces, drag and gravity over dt; the simulator then moves the body.</summary>
        internal void Integrate(float dt, Vector2 gravity)
        {
            Vector2 acceleration = (Force - LinearVelocity * LinearDragCoefficient) / Mass;
            if (!IgnoreGravity) acceleration += gravity;
            LinearVelocity += acceleration * dt;
            AngularVelocity += (Torque - AngularVelocity * RotationalDragCoefficient) * InverseInertia * dt;
        }
    }

    /// <summary>
    /// One measure by which a joint or contact holds two bodies: how far the point r2 from body2's
    /// centre lies beyond the point r1 from body1's along the direction n, or, when n is zero, how
    /// far body2 is turned beyond body1.
    /// </summary>
    internal struct Row
    {
        /// <summary>The share of an error that one pass over positions puts right.</summary>
        const float Correction = 0.5f;

        readonly Body body1, body2;
        readonly Vector2 n;
        readonly float a1, a2;
        /// <summary>The impulse that changes the measure's speed by one.</summary>
        internal readonly float Mass;

        internal Row(Body body1, Body body2, Vector2 n, Vector2 r1, Vector2 r2)
            : this(body1, body2, n, Calculator.Cross(r1, n), Calculator.Cross(r2, n)) { }

        internal Row(Body body1, Body body2) : this(body1, body2, Vector2.Zero, 1, 1) { }

        Row(Body body1, Body body2, Vector2 n, float a1, float a2)
        {
            this.body1 = body1;
            this.body2 = body2;
            this.n = n;
            this.a1 = a1;
            this.a2 = a2;
            float k = (body1.InverseMass + body2.InverseMass) * Vector2.Dot(n, n)
                + body1.InverseInertia * a1 * a1 + body2.InverseInertia * a2 * a2;
            Mass = k > 0 ? 1 / k : 0;
        }

        internal float Velocity
        {
            get { return Vector2.Dot(n, body2.LinearVelocity - body1.LinearVelocity) + a2 * body2.AngularVelocity - a1 * body1.AngularVelocity; }
        }

        internal void Apply(float impulse, bool positions)
        {
            body1.Move(n * -impulse, -a1 * impulse, positions);
            body2.Move(n * impulse, a2 * impulse, positions);
        }

        /// <summary>
        /// Keeps the measure, now c, within [min, max]. Over positions it moves the bodies back
        /// toward the range; over velocities it lets the measure leave the range no further and
        /// reach a bound no faster than in one step of dt.
        /// </summary>
        internal void Keep(float c, float min, float max, float dt, bool positions)
        {
            if (positions)
            {
                Apply((Math.Max(min, Math.Min(max, c)) - c) * Mass * Correction, true);
                return;
            }
            float v = Velocity;
            float target = Math.Max(Math.Min(0, (min - c) / dt), Math.Min(Math.Max(0, (max - c) / dt), v));
            Apply((target - v) * Mass, false);
        }
    }

    public class BodyList : List<Body> { }

    /// <summary>The links that ComplexFactory makes, with what joins them.</summary>
    public class Path
    {
        public BodyList Bodies { get; private set; }
        public GeomList Geoms { get; private set; }
        public JointList Joints { get; private set; }
        public SpringList Springs { get; private set; }

        public Path()
        {
            Bodies = new BodyList();
            Geoms = new GeomList();
            Joints = new JointList();
            Springs = new SpringList();
        }
    }
}

namespace FarseerGames.FarseerPhysics.Dynamics.Joints
{
    /// <summary>Holds bodies together while it is in the simulator's JointList.</summary>
    public abstract class Joint
    {
        /// <summary>One pass over the bodies' speeds, or over their positions.</summary>
        internal abstract void Solve(float dt, bool positions);
    }

    public class JointList : List<Joint> { }

    /// <summary>Keeps a point of each body, both at the anchor when the joint was made, together.</summary>
    public class RevoluteJoint : Joint
    {
        readonly Body body1, body2;
        readonly Vector2 anchor1, anchor2;

        internal RevoluteJoint(Body body1, Body body2, Vector2 anchor)
        {
            this.body1 = body1;
            this.body2 = body2;
            anchor1 = body1.GetLocalPosition(anchor);
            anchor2 = body2.GetLocalPosition(anchor);
        }

        internal override void Solve(float dt, bool positions)
        {
            for (int axis = 0; axis < 2; axis++)
            {
                Vector2 p1 = body1.GetWorldPosition(anchor1), p2 = body2.GetWorldPosition(anchor2);
                Vector2 n = axis == 0 ? new Vector2(1, 0) : new Vector2(0, 1);
                new Row(body1, body2, n, p1 - body1.Position, p2 - body2.Position).Keep(Vector2.Dot(n, p2 - p1), 0, 0, dt, positions);
            }
        }
    }

    /// <summary>Keeps the distance between an anchor on each body, given in the body's own frame, within [min, max].</summary>
    public class PinJoint : Joint
    {
        readonly Body body1, body2;
        readonly Vector2 anchor1, anchor2;
        readonly float min, max;

        internal PinJoint(Body body1, Vector2 anchor1, Body body2, Vector2 anchor2, float min, float max)
        {
            this.body1 = body1;
            this.body2 = body2;
            this.anchor1 = anchor1;
            this.anchor2 = anchor2;
            this.min = min;
            this.max = max;
        }

        internal override void Solve(float dt, bool positions)
        {
            Vector2 p1 = body1.GetWorldPosition(anchor1), p2 = body2.GetWorldPosition(anchor2);
            float length = Vector2.Distance(p1, p2);
            if (length < 1e-6f) return;
            new Row(body1, body2, (p2 - p1) / length, p1 - body1.Position, p2 - body2.Position).Keep(length, min, max, dt, positions);
        }
    }

    public class SliderJoint : PinJoint
    {
        internal SliderJoint(Body body1, Vector2 anchor1, Body body2, Vector2 anchor2, float min, float max)
            : base(body1, anchor1, body2, anchor2, min, max) { }
    }

    /// <summary>Keeps body2's rotation less body1's within [min, max].</summary>
    public class AngleJoint : Joint
    {
        readonly Body body1, body2;
        readonly float min, max;

        internal AngleJoint(Body body1, Body body2, float min, float max)
        {
            this.body1 = body1;
            this.body2 = body2;
            this.min = min;
            this.max = max;
        }

        internal override void Solve(float dt, bool positions)
        {
            new Row(body1, body2).Keep(body2.Rotation - body1.Rotation, min, max, dt, positions);
        }
    }

    /// <summary>A hard limit: the stand-in keeps Softness and BiasFactor but does not use them.</summary>
    public class AngleLimitJoint : AngleJoint
    {
        internal AngleLimitJoint(Body body1, Body body2, float min, float max) : base(body1, body2, min, max) { }

        public float Softness { get; set; }
        public float BiasFactor { get; set; }
    }

    /// <summary>Keeps its body at the angle it had when the joint was made.</summary>
    public class FixedAngleJoint : AngleJoint
    {
        /// <summary>An immovable body that never turns, to hold the angle against.</summary>
        static readonly Body Ground = new Body { IsStatic = true };

        internal FixedAngleJoint(Body body) : base(Ground, body, body.Rotation, body.Rotation) { }
    }
}

namespace FarseerGames.FarseerPhysics.Dynamics.Springs
{
    /// <summary>A spring adds its forces to its bodies each time the simulator asks.</summary>
    public abstract class Spring
    {
        public float SpringConstant { get; set; }
        public float DampingConstant { get; set; }

        public abstract void Update(float dt);
    }

    public class SpringList : List<Spring> { }

    /// <summary>
    /// Joins a point of one body to a point of another and keeps them at the distance they had
    /// when the spring was made.
    /// </summary>
    public class LinearSpring : Spring
    {
        public Body Body1 { get; private set; }
        public Body Body2 { get; private set; }
        public Vector2 AttachPoint1 { get; private set; }
        public Vector2 AttachPoint2 { get; private set; }
        public float RestLength { get; set; }

        public LinearSpring(Body body1, Vector2 attachPoint1, Body body2, Vector2 attachPoint2, float springConstant, float dampingConstant)
        {
            Body1 = body1;
            Body2 = body2;
            AttachPoint1 = attachPoint1;
            AttachPoint2 = attachPoint2;
            SpringConstant = springConstant;
            DampingConstant = dampingConstant;
            RestLength = Vector2.Distance(body1.GetWorldPosition(attachPoint1), body2.GetWorldPosition(attachPoint2));
        }

        public override void Update(float dt)
        {
            Vector2 p1 = Body1.GetWorldPosition(AttachPoint1);
            Vector2 p2 = Body2.GetWorldPosition(AttachPoint2);
            Vector2 d = p2 - p1;
            float length = d.Length();
            if (length < 1e-6f) return;
            Vector2 n = d / length;
            Vector2 dv = Body2.GetVelocityAtWorldPoint(p2) - Body1.GetVelocityAtWorldPoint(p1);
            float pull = SpringConstant * (length - RestLength) + DampingConstant * (dv.X * n.X + dv.Y * n.Y);
            Body1.ApplyForceAtWorldPoint(n * pull, p1);
            Body2.ApplyForceAtWorldPoint(n * -pull, p2);
        }
    }

    /// <summary>Turns a body back toward the angle it had when the spring was made.</summary>
    public class FixedAngleSpring : Spring
    {
        public Body Body { get; private set; }
        public float TargetAngle { get; set; }

        public FixedAngleSpring(Body body, float springConstant, float dampingConstant)
        {
            Body = body;
            TargetAngle = body.Rotation;
            SpringConstant = springConstant;
            DampingConstant = dampingConstant;
        }

        public override void Update(float dt)
        {
            Body.ApplyTorque(-SpringConstant * (Body.Rotation - TargetAngle) - DampingConstant * Body.AngularVelocity);
        }
    }
}
