// Stand-in for Farseer Physics 2.x (not served by any registry): geoms, their outlines and
// collision categories. Overlaps are reported, never resolved: see Physics.cs.
using System;
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Mathematics;

namespace FarseerGames.FarseerPhysics.Collisions
{
    [Flags]
    public enum CollisionCategory
    {
        None = 0,
        Cat1 = 1 << 0, Cat2 = 1 << 1, Cat3 = 1 << 2, Cat4 = 1 << 3, Cat5 = 1 << 4,
        Cat6 = 1 << 5, Cat7 = 1 << 6, Cat8 = 1 << 7, Cat9 = 1 << 8, Cat10 = 1 << 9,
        Cat11 = 1 << 10, Cat12 = 1 << 11, Cat13 = 1 << 12, Cat14 = 1 << 13, Cat15 = 1 << 14,
        Cat16 = 1 << 15, Cat17 = 1 << 16, Cat18 = 1 << 17, Cat19 = 1 << 18, Cat20 = 1 << 19,
        Cat21 = 1 << 20, Cat22 = 1 << 21, Cat23 = 1 << 22, Cat24 = 1 << 23, Cat25 = 1 << 24,
        Cat26 = 1 << 25, Cat27 = 1 << 26, Cat28 = 1 << 27, Cat29 = 1 << 28, Cat30 = 1 << 29,
        Cat31 = 1 << 30,
        All = int.MaxValue
    }

    /// <summary>An outline, in order, in the body's own frame.</summary>
    public class Vertices : List<Vector2>
    {
        public Vertices() { }
        public Vertices(IEnumerable<Vector2> points) : base(points) { }

        /// <summary>A width by height rectangle centred on the origin.</summary>
        public static Vertices CreateRectangle(float width, float height)
        {
            return new Vertices
            {
                new Vector2(-width / 2, -height / 2), new Vector2(width / 2, -height / 2),
                new Vector2(width / 2, height / 2), new Vector2(-width / 2, height / 2)
            };
        }
    }

    /// <summary>The contacts of an overlap; the stand-in reports overlaps without contact points.</summary>
    public class ContactList : List<Vector2> { }

    /// <summary>Called on each geom of an overlapping pair; the return value is not used.</summary>
    public delegate bool CollisionEventHandler(Geom geom1, Geom geom2, ContactList contactList);

    public class GeomList : List<Geom> { }

    public class Geom
    {
        float minX, minY, maxX, maxY;

        public Body Body { get; private set; }
        public Vertices LocalVertices { get; private set; }
        public CollisionCategory CollisionCategories { get; set; }
        public CollisionCategory CollidesWith { get; set; }
        public int CollisionGroup { get; set; }
        public bool CollisionEnabled { get; set; }
        public bool IsSensor { get; set; }
        public float FrictionCoefficient { get; set; }
        public float RestitutionCoefficient { get; set; }
        public object Tag { get; set; }
        public CollisionEventHandler OnCollision;

        public Geom(Body body, Vertices localVertices)
        {
            Body = body;
            LocalVertices = localVertices;
            CollisionCategories = CollisionCategory.Cat1;
            CollidesWith = CollisionCategory.All;
            CollisionEnabled = true;
        }

        public Vector2 Position { get { return Body.Position; } }

        /// <summary>The outline where the body now stands and as it is now turned.</summary>
        public Vertices WorldVertices
        {
            get
            {
                Vertices world = new Vertices();
                foreach (Vector2 v in LocalVertices) world.Add(Body.GetWorldPosition(v));
                return world;
            }
        }

        internal void UpdateBounds()
        {
            minX = minY = float.MaxValue;
            maxX = maxY = float.MinValue;
            foreach (Vector2 v in WorldVertices)
            {
                minX = Math.Min(minX, v.X); maxX = Math.Max(maxX, v.X);
                minY = Math.Min(minY, v.Y); maxY = Math.Max(maxY, v.Y);
            }
        }

        internal bool Overlaps(Geom other)
        {
            return minX < other.maxX && other.minX < maxX && minY < other.maxY && other.minY < maxY;
        }
    }
}
