/*
 * Builds the outline of a concave shape: a half-circle arc of the given radius below the x axis,
 * closed by the two lower corners of its bounding square.
 */
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics;

namespace DNAProto1
{
    public class CircleBounds
    {
        public static Vertices CreateConcaveSemiCircle(float radius, int numberOfEdges)
        {
            float stepSize = MathHelper.Pi / numberOfEdges;
            Vertices Piece = new Vertices();

            Piece.Add(new Vector2(radius, 0));

            // With radius 1 and 2 edges the step is Pi/2, adding (0,-1) then (-1,0).
            for (int i = 1; i < numberOfEdges + 1; i++)
            {
                Piece.Add(new Vector2(radius * Calculator.Cos(stepSize * i),
                        -radius * Calculator.Sin(stepSize * i)));
            }

            // The corners close the shape, and the last vertex repeats the first.
            Piece.Add(new Vector2(-radius, -radius));
            Piece.Add(new Vector2(radius, -radius));
            Piece.Add(new Vector2(radius, 0));

            return Piece;
        }
    }
}
