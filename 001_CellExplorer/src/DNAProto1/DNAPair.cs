using System.Collections.Generic;
using System.Linq;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Factories;

namespace DNAProto1
{
    /// <summary>
    /// Two base geometries held together by three joints until Break removes them.
    /// </summary>
    public class DNAPair
    {
        public Geom B1 { get; private set; }
        public Geom B2 { get; private set; }
        public DNABaseType Type1 { get; private set; }
        public DNABaseType Type2 { get; private set; }
        /// <summary>
        /// Midpoint of the two geometries, e.g. (0,0) and (4,2) give (2,1).
        /// </summary>
        public Vector2 BondPoint { get { return (B1.Position + B2.Position) * .5f; } }
        public bool Broken { get; private set; }

        /// <summary>
        /// The different types of DNA bases relevant to our investigation
        /// </summary>
        public enum DNABaseType { T, G, A, C, U, None };

        /// <summary>
        /// Kept so Break can take every joint out of the simulator.
        /// </summary>
        List<Joint> BondingJoints { get; set; }
        PhysicsSimulator Physics { get; set; }

        /// <summary>
        /// Constructor to create the bond between two bodies, and knowing what and where their types are
        /// </summary>
        public DNAPair(PhysicsSimulator sim, Geom b1, Geom b2, DNABaseType type1, DNABaseType type2)
        {
            B1 = b1;
            B2 = b2;
            Type1 = type1;
            Type2 = type2;
            Physics = sim;
            BondingJoints = new List<Joint>();

            Join(b1.Body, b2.Body);
        }

        /// <summary>
        /// Join these two bodies, using an angle joint, a pin joint, and a revolute joint- holds the bodies at fixed
        /// distance and angle from each other, and stops them spinning around eachother like mad when we set a start velocity
        /// </summary>
        private void Join(Body b1, Body b2)
        {
            // The revolute anchor is fixed at the midpoint at the moment of joining.
            Vector2 center = (b1.Position + b2.Position) / 2;

            BondingJoints.Add(JointFactory.Instance.CreateAngleJoint(Physics, b1, b2));
            // Pinning the body origins keeps their distance fixed, while the angle joint holds
            // their relative rotation.
            BondingJoints.Add(JointFactory.Instance.CreatePinJoint(Physics, b1, Vector2.Zero, b2, Vector2.Zero));
            BondingJoints.Add(JointFactory.Instance.CreateRevoluteJoint(Physics, b1, b2, center));

            Broken = false;
        }

        /// <summary>
        /// Remove all bonding joints from the engine
        /// </summary>
        public void Break()
        {
            // The joints stay in the list after removal; Broken is the only record of the break.
            foreach(Joint j in BondingJoints)
            {
                Physics.Remove(j);
            }

            Broken = true;
        }
    }
}
