// Stand-in for Farseer Physics 2.x (not served by any registry): geoms, their outlines and
// collision categories, the points where two outlines overlap, and the impulses that push
// them apart: see Physics.cs.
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

    /// <summary>
    /// A vertex of one outline that lies inside the other: the outward normal of the other's
    /// nearest edge, turned to point from the pair's first geom to its second, and the depth.
    /// </summary>
    public class Contact
    {
        internal Vector2 Position, Normal;
        internal float Depth, NormalImpulse, TangentImpulse, Bounce;
    }

    /// <summary>The contacts of two geoms that overlap.</summary>
    public class ContactList : List<Contact> { }

    /// <summary>Called on each geom of a pair in contact; if either returns false, the pair is not pushed apart.</summary>
    public delegate bool CollisionEventHandler(Geom geom1, Geom geom2, ContactList contactList);

    /// <summary>Two geoms in contact, and the impulses that keep them apart within one step.</summary>
    internal class Arbiter
    {
        readonly Body body1, body2;
        readonly ContactList contacts;
        readonly float friction;

        internal Arbiter(Geom geom1, Geom geom2, ContactList contacts)
        {
            body1 = geom1.Body;
            body2 = geom2.Body;
            this.contacts = contacts;
            friction = (float)Math.Sqrt(geom1.FrictionCoefficient * geom2.FrictionCoefficient);
            float restitution = Math.Max(geom1.RestitutionCoefficient, geom2.RestitutionCoefficient);
            foreach (Contact contact in contacts)
            {
                float closing = Row(contact, contact.Normal).Velocity;
                contact.Bounce = closing < 0 ? -restitution * closing : 0;
            }
        }

        Row Row(Contact contact, Vector2 direction)
        {
            return new Row(body1, body2, direction, contact.Position - body1.Position, contact.Position - body2.Position);
        }

        /// <summary>
        /// One pass over the contacts: an impulse along the normal stops the bodies closing, or
        /// parts them as fast as they met times the restitution; one across it resists sliding,
        /// up to the friction times the normal impulse.
        /// </summary>
        internal void Solve()
        {
            foreach (Contact contact in contacts)
            {
                Row normal = Row(contact, contact.Normal);
                float impulse = Math.Max((contact.Bounce - normal.Velocity) * normal.Mass, -contact.NormalImpulse);
                contact.NormalImpulse += impulse;
                normal.Apply(impulse, false);

                Row tangent = Row(contact, new Vector2(-contact.Normal.Y, contact.Normal.X));
                float limit = friction * contact.NormalImpulse;
                impulse = Math.Max(-limit, Math.Min(limit, contact.TangentImpulse - tangent.Velocity * tangent.Mass)) - contact.TangentImpulse;
                contact.TangentImpulse += impulse;
                tangent.Apply(impulse, false);
            }
        }

        /// <summary>Moves the bodies apart along the deepest contact's normal by the depth beyond the allowed, shared by inverse mass.</summary>
        internal void Separate(float allowedPenetration)
        {
            Contact deepest = contacts[0];
            foreach (Contact contact in contacts)
                if (contact.Depth > deepest.Depth) deepest = contact;
            float inverseMass = body1.InverseMass + body2.InverseMass;
            if (deepest.Depth <= allowedPenetration || inverseMass == 0) return;
            Vector2 push = deepest.Normal * ((deepest.Depth - allowedPenetration) / inverseMass);
            body1.Move(-push, 0, true);
            body2.Move(push, 0, true);
        }
    }

    public class GeomList : List<Geom> { }

    public class Geom
    {
        float minX, minY, maxX, maxY;
        /// <summary>The world outline that the bounds were last worked out from.</summary>
        Vertices outline;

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
            outline = WorldVertices;
            foreach (Vector2 v in outline)
            {
                minX = Math.Min(minX, v.X); maxX = Math.Max(maxX, v.X);
                minY = Math.Min(minY, v.Y); maxY = Math.Max(maxY, v.Y);
            }
        }

        internal bool Overlaps(Geom other)
        {
            return minX < other.maxX && other.minX < maxX && minY < other.maxY && other.minY < maxY;
        }

        /// <summary>Whether the world point lies inside the outline: a ray from it crosses the edges an odd number of times, so concave outlines count too.</summary>
        public bool Contains(Vector2 point)
        {
            return Contains(WorldVertices, point);
        }

        static bool Contains(Vertices outline, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
            {
                Vector2 a = outline[i], b = outline[j];
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>
        /// Each vertex of either outline, as UpdateBounds found them, that lies inside the other,
        /// with normals that point from this geom to the other.
        /// </summary>
        internal ContactList Collide(Geom other)
        {
            ContactList contacts = new ContactList();
            AddContacts(contacts, outline, other.outline, -1);
            AddContacts(contacts, other.outline, outline, 1);
            return contacts;
        }

        /// <summary>Adds the points that lie inside the outline, each with the outward normal of the nearest edge times sign.</summary>
        static void AddContacts(ContactList contacts, Vertices points, Vertices outline, float sign)
        {
            // The winding, from the signed area, tells which side of each edge is outside.
            float area = 0;
            for (int i = 0; i < outline.Count; i++)
                area += Calculator.Cross(outline[i], outline[(i + 1) % outline.Count]);
            sign *= Math.Sign(area);
            foreach (Vector2 p in points)
            {
                if (!Contains(outline, p)) continue;
                Contact contact = new Contact { Position = p, Depth = float.MaxValue };
                for (int i = 0; i < outline.Count; i++)
                {
                    Vector2 a = outline[i], edge = outline[(i + 1) % outline.Count] - a;
                    float length = edge.Length();
                    if (length == 0) continue;
                    float along = Math.Max(0, Math.Min(length, Vector2.Dot(p - a, edge) / length));
                    float depth = Vector2.Distance(p, a + edge * (along / length));
                    if (depth >= contact.Depth) continue;
                    contact.Depth = depth;
                    contact.Normal = new Vector2(edge.Y, -edge.X) * (sign / length);
                }
                contacts.Add(contact);
            }
        }
    }
}
