// Replacement for VoronatorSharp, which no registry serves: computes each point's Voronoi cell
// clipped to a box.
using System.Collections.Generic;

namespace VoronatorSharp
{
    /// <summary>
    /// The Voronoi diagram of a set of points inside the box [min, max]. The cell of point i is the
    /// part of the box nearer to point i than to any other point; it is built by starting from the
    /// box and cutting it, for every other point, by the half-plane on point i's side of the
    /// perpendicular bisector between the two (Sutherland–Hodgman clipping). That is O(n) per cell,
    /// O(n²) for all of them, which is plenty for the app's few thousand pins.
    /// </summary>
    public class Voronator
    {
        private readonly Vector2[] _points;
        private readonly Vector2 _min;
        private readonly Vector2 _max;

        public Voronator(IList<Vector2> points, Vector2 min, Vector2 max)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));

            _points = new Vector2[points.Count];
            points.CopyTo(_points, 0);
            _min = new Vector2(Math.Min(min.x, max.x), Math.Min(min.y, max.y));
            _max = new Vector2(Math.Max(min.x, max.x), Math.Max(min.y, max.y));
        }

        /// <summary>
        /// The i-th point's cell clipped to the box, as its corners in counter-clockwise order (for
        /// x to the right and y up). Empty when nothing of the cell lies in the box, for example
        /// when the point is outside the box and another point is nearer to all of it; a point that
        /// repeats an earlier point gets an empty cell, so the shared cell is given once.
        /// </summary>
        public List<Vector2> GetClippedPolygon(int i)
        {
            if (i < 0 || i >= _points.Length)
                throw new ArgumentOutOfRangeException(nameof(i));

            var p = _points[i];
            // The box, counter-clockwise, in double precision.
            var polygon = new List<(double X, double Y)>
            {
                (_min.x, _min.y),
                (_max.x, _min.y),
                (_max.x, _max.y),
                (_min.x, _max.y),
            };

            for (var j = 0; j < _points.Length && polygon.Count > 0; j++)
            {
                if (j == i)
                    continue;

                var q = _points[j];
                if (q == p)
                {
                    // Two equal points share one cell: the first one keeps it.
                    if (j < i)
                        return new List<Vector2>();
                    continue;
                }

                // A point v is nearer to p than to q when (v - m) · (q - p) <= 0, m the midpoint.
                var nx = (double)q.x - p.x;
                var ny = (double)q.y - p.y;
                var c = nx * ((double)p.x + q.x) / 2d + ny * ((double)p.y + q.y) / 2d;
                polygon = Clip(polygon, nx, ny, c);
            }

            var cell = new List<Vector2>(polygon.Count);
            foreach (var (x, y) in polygon)
                cell.Add(new Vector2((float)x, (float)y));
            return cell;
        }

        /// <summary>
        /// Keeps the part of a convex polygon where nx·x + ny·y <= c (one Sutherland–Hodgman pass),
        /// keeping the corners' order.
        /// </summary>
        private static List<(double X, double Y)> Clip(List<(double X, double Y)> polygon, double nx, double ny, double c)
        {
            var result = new List<(double X, double Y)>(polygon.Count + 1);
            for (var k = 0; k < polygon.Count; k++)
            {
                var a = polygon[k];
                var b = polygon[(k + 1) % polygon.Count];
                var da = nx * a.X + ny * a.Y - c;
                var db = nx * b.X + ny * b.Y - c;

                if (da <= 0)
                    result.Add(a);

                // The edge crosses the line strictly: add the crossing point.
                if ((da < 0 && db > 0) || (da > 0 && db < 0))
                {
                    var t = da / (da - db);
                    result.Add((a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y)));
                }
            }

            // A cut that leaves only a point or a segment leaves no area.
            return result.Count >= 3 ? result : new List<(double X, double Y)>();
        }
    }
}
