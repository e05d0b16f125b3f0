// Stand-in for Farseer Physics 2.x (not served by any registry): the vector and math helpers
// that the programs call. See Physics.cs for what the stand-in does and does not do.
using System;

namespace FarseerGames.FarseerPhysics.Mathematics
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero { get { return new Vector2(0, 0); } }

        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }

        public static float Distance(Vector2 a, Vector2 b) { return (a - b).Length(); }

        internal static float Dot(Vector2 a, Vector2 b) { return a.X * b.X + a.Y * b.Y; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator *(float s, Vector2 a) { return a * s; }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
    }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;

        public static float ToRadians(float degrees) { return degrees * Pi / 180f; }
    }

    public static class Calculator
    {
        public static float Sin(float angle) { return (float)Math.Sin(angle); }
        public static float Cos(float angle) { return (float)Math.Cos(angle); }

        /// <summary>The turning that b gives about a point a away from it: a.X * b.Y - a.Y * b.X.</summary>
        internal static float Cross(Vector2 a, Vector2 b) { return a.X * b.Y - a.Y * b.X; }

        /// <summary>Turns a vector by the angle in radians.</summary>
        public static Vector2 Rotate(Vector2 v, float angle)
        {
            float c = Cos(angle), s = Sin(angle);
            return new Vector2(v.X * c - v.Y * s, v.X * s + v.Y * c);
        }
    }
}
