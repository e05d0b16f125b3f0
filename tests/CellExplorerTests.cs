/*
 * Unit tests for DNAProto1 code: one checks the outline CircleBounds builds for a radius-10
 * semicircle of four segments, the other joins two rectangle geoms in a gravity-free simulator and
 * checks the pair's bond point, its joints and their removal.
 */
using DNAProto1;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using Xunit;

namespace Tests
{
    public class CellExplorerTests
    {
        /// <summary>
        /// Compares each coordinate to three decimal places, so float rounding from the
        /// trigonometry cannot fail a match.
        /// </summary>
        static void AssertPoint(float x, float y, Vector2 actual)
        {
            Assert.Equal(x, actual.X, 3);
            Assert.Equal(y, actual.Y, 3);
        }

        [Fact]
        public void ConcaveSemiCircleRunsFromRightOverTheTopAndClosesThroughTheBoxCorners()
        {
            Vertices outline = CircleBounds.CreateConcaveSemiCircle(10, 4);

            Assert.Equal(8, outline.Count);
            AssertPoint(10, 0, outline[0]);
            // Four segments over 180 degrees step by 45, giving 10 × cos 45° ≈ 7.071 in x and
            // −7.071 in y.
            AssertPoint(7.071f, -7.071f, outline[1]);
            AssertPoint(0, -10, outline[2]);
            AssertPoint(-10, 0, outline[4]);
            AssertPoint(-10, -10, outline[5]);
            AssertPoint(10, -10, outline[6]);
            AssertPoint(10, 0, outline[7]);
        }

        static Geom CreateGeom(PhysicsSimulator physics, float x, float y)
        {
            Body body = BodyFactory.Instance.CreateRectangleBody(physics, 20, 47, 1);
            body.Position = new Vector2(x, y);
            return GeomFactory.Instance.CreateRectangleGeom(physics, body, 20, 47);
        }

        [Fact]
        public void PairBondsAtTheMidpointUntilBreakRemovesItsJoints()
        {
            PhysicsSimulator physics = new PhysicsSimulator(Vector2.Zero);
            DNAPair pair = new DNAPair(physics, CreateGeom(physics, 0, 0), CreateGeom(physics, 4, 2), DNAPair.DNABaseType.A, DNAPair.DNABaseType.C);

            // The geoms sit at (0,0) and (4,2), so their midpoint is (2,1).
            AssertPoint(2, 1, pair.BondPoint);
            Assert.False(pair.Broken);
            Assert.Equal(3, physics.JointList.Count);

            pair.Break();

            Assert.True(pair.Broken);
            Assert.Empty(physics.JointList);
        }
    }
}
