using VoronatorSharp;

namespace Valsano.Tests.Stubs
{
    /// <summary>
    /// The VoronatorSharp replacement: each point's Voronoi cell, clipped to the box.
    /// </summary>
    public class VoronatorTests
    {
        private const float Tolerance = 1e-4f;

        [Fact]
        public void TwoPointsSplitTheSquareInHalf()
        {
            var voronator = new Voronator(new List<Vector2> { new(0.25f, 0.5f), new(0.75f, 0.5f) }, new Vector2(0, 0), new Vector2(1, 1));

            var left = voronator.GetClippedPolygon(0);
            var right = voronator.GetClippedPolygon(1);

            AssertSameCorners(new[] { new Vector2(0, 0), new Vector2(0.5f, 0), new Vector2(0.5f, 1), new Vector2(0, 1) }, left);
            AssertSameCorners(new[] { new Vector2(0.5f, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0.5f, 1) }, right);
            Assert.Equal(0.5, Area(left), 4);
            Assert.Equal(0.5, Area(right), 4);
        }

        [Fact]
        public void TheCentreOfFivePointsGetsADiamond()
        {
            var points = new List<Vector2>
            {
                new(0.1f, 0.1f), new(0.9f, 0.1f), new(0.9f, 0.9f), new(0.1f, 0.9f), new(0.5f, 0.5f)
            };
            var voronator = new Voronator(points, new Vector2(0, 0), new Vector2(1, 1));

            var centre = voronator.GetClippedPolygon(4);

            AssertSameCorners(new[] { new Vector2(0.5f, 0.1f), new Vector2(0.9f, 0.5f), new Vector2(0.5f, 0.9f), new Vector2(0.1f, 0.5f) }, centre);
            Assert.Equal(0.32, Area(centre), 4);
        }

        [Fact]
        public void EachCellHoldsItsOwnPointOnlyAndTheCellsFillTheBox()
        {
            // The box the map screen uses: longitude as x, latitude as y.
            var min = new Vector2(-179.9f, -89.5f);
            var max = new Vector2(179.9f, 89.5f);
            var random = new Random(7);
            var points = Enumerable.Range(0, 40)
                .Select(_ => new Vector2((float)(random.NextDouble() * 340 - 170), (float)(random.NextDouble() * 160 - 80)))
                .ToList();
            var voronator = new Voronator(points, min, max);

            var total = 0d;
            for (var i = 0; i < points.Count; i++)
            {
                var cell = voronator.GetClippedPolygon(i);
                Assert.True(cell.Count >= 3);
                Assert.True(Area(cell) > 0, "corners run counter-clockwise");
                Assert.True(Contains(cell, points[i]));
                for (var j = 0; j < points.Count; j++)
                {
                    if (j != i)
                        Assert.False(Contains(cell, points[j]));
                }
                Assert.All(cell, v =>
                {
                    Assert.InRange(v.x, min.x - Tolerance, max.x + Tolerance);
                    Assert.InRange(v.y, min.y - Tolerance, max.y + Tolerance);
                });
                total += Area(cell);
            }

            Assert.Equal((max.x - min.x) * (double)(max.y - min.y), total, 0);
        }

        [Fact]
        public void ARepeatedPointIsGivenItsCellOnce()
        {
            var voronator = new Voronator(new List<Vector2> { new(0.25f, 0.5f), new(0.25f, 0.5f), new(0.75f, 0.5f) }, new Vector2(0, 0), new Vector2(1, 1));

            Assert.Equal(0.5, Area(voronator.GetClippedPolygon(0)), 4);
            Assert.Empty(voronator.GetClippedPolygon(1));
            Assert.Equal(0.5, Area(voronator.GetClippedPolygon(2)), 4);
        }

        /// <summary>Signed area (shoelace): positive for counter-clockwise corners.</summary>
        private static double Area(IReadOnlyList<Vector2> polygon)
        {
            var sum = 0d;
            for (var k = 0; k < polygon.Count; k++)
            {
                var a = polygon[k];
                var b = polygon[(k + 1) % polygon.Count];
                sum += (double)a.x * b.y - (double)b.x * a.y;
            }
            return sum / 2;
        }

        /// <summary>Strictly inside a counter-clockwise convex polygon.</summary>
        private static bool Contains(IReadOnlyList<Vector2> polygon, Vector2 p)
        {
            for (var k = 0; k < polygon.Count; k++)
            {
                var a = polygon[k];
                var b = polygon[(k + 1) % polygon.Count];
                var cross = ((double)b.x - a.x) * ((double)p.y - a.y) - ((double)b.y - a.y) * ((double)p.x - a.x);
                if (cross <= 0)
                    return false;
            }
            return true;
        }

        private static void AssertSameCorners(IReadOnlyList<Vector2> expected, IReadOnlyList<Vector2> actual)
        {
            Assert.Equal(expected.Count, actual.Count);
            foreach (var corner in expected)
            {
                Assert.Contains(actual, v => Math.Abs(v.x - corner.x) < Tolerance && Math.Abs(v.y - corner.y) < Tolerance);
            }
        }
    }
}
