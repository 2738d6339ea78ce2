// Replacement for VoronatorSharp, which no registry serves: the package's own 2D point type, with the
// lower-case x and y fields the app reads.
namespace VoronatorSharp
{
    /// <summary>A point or direction in the plane.</summary>
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(Vector2 other) => x.Equals(other.x) && y.Equals(other.y);

        public override bool Equals(object obj) => obj is Vector2 other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(x, y);

        public static bool operator ==(Vector2 a, Vector2 b) => a.Equals(b);

        public static bool operator !=(Vector2 a, Vector2 b) => !a.Equals(b);

        public override string ToString() => $"({x}, {y})";
    }
}
