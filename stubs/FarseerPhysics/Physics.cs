// Stand-in for Farseer Physics 2.x, a physics engine that no package registry serves. It holds
// only the members that 001_CellExplorer and 002_Construction call, written from those callers.
// What it does: bodies move from their forces, torques, impulses, gravity and drag; springs pull;
// geoms follow their bodies and raise OnCollision when their bounding boxes overlap.
// What it does not do: there is no collision response, so geoms do not push each other, and
// joints are kept and removed but hold nothing together.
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
        /// Advances the simulation by dt: springs pull, then every body that is not static moves.
        /// The forces and torques applied before the call act over the whole of dt and are cleared
        /// after it; then every pair of geoms that may meet and overlaps is reported.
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
            }
            foreach (Body body in BodyList)
                body.ResetAllForces();
            DetectCollisions();
        }

        private void DetectCollisions()
        {
            Geom[] geoms = GeomList.ToArray();
            foreach (Geom geom in geoms) geom.UpdateBounds();
            for (int i = 0; i < geoms.Length; i++)
            {
                for (int j = i + 1; j < geoms.Length; j++)
                {
                    Geom a = geoms[i], b = geoms[j];
                    if (a.Body == b.Body || !a.CollisionEnabled || !b.CollisionEnabled) continue;
                    if ((a.CollisionCategories & b.CollidesWith) == CollisionCategory.None
                        && (b.CollisionCategories & a.CollidesWith) == CollisionCategory.None) continue;
                    if (!a.Overlaps(b)) continue;
                    ContactList contacts = new ContactList();
                    if (a.OnCollision != null) a.OnCollision(a, b, contacts);
                    if (b.OnCollision != null) b.OnCollision(b, a, contacts);
                }
            }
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
        public void ApplyImpulse(Vector2 impulse) { LinearVelocity += impulse / Mass; }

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
            return Position + Calculator.Rotate(localPosition, Rotation);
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

        internal void Integrate(float dt, Vector2 gravity)
        {
            Vector2 acceleration = (Force - LinearVelocity * LinearDragCoefficient) / Mass;
            if (!IgnoreGravity) acceleration += gravity;
            LinearVelocity += acceleration * dt;
            Position += LinearVelocity * dt;
            if (MomentOfInertia > 0 && !float.IsInfinity(MomentOfInertia))
                AngularVelocity += (Torque - AngularVelocity * RotationalDragCoefficient) / MomentOfInertia * dt;
            Rotation += AngularVelocity * dt;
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
    /// <summary>Joints are kept by the simulator but do not act in the stand-in.</summary>
    public abstract class Joint { }

    public class JointList : List<Joint> { }
    public class RevoluteJoint : Joint { }
    public class AngleJoint : Joint { }
    public class FixedAngleJoint : Joint { }
    public class PinJoint : Joint { }
    public class SliderJoint : Joint { }

    public class AngleLimitJoint : Joint
    {
        public float Softness { get; set; }
        public float BiasFactor { get; set; }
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
