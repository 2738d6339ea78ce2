// Stand-in for the Microsoft.Maui.Maps types of Microsoft.Maui.Controls.Maps, which no registry
// serves: a distance on the ground, as the app passes it to MapSpan.FromCenterAndRadius.
namespace Microsoft.Maui.Maps
{
    /// <summary>
    /// A distance held in metres. The app builds it from metres (<c>new Distance(4000)</c>) and reads
    /// a span's radius in kilometres.
    /// </summary>
    public readonly struct Distance : IEquatable<Distance>
    {
        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Kilometers => Meters / 1000d;

        public bool Equals(Distance other) => Meters.Equals(other.Meters);

        public override bool Equals(object obj) => obj is Distance other && Equals(other);

        public override int GetHashCode() => Meters.GetHashCode();

        public static bool operator ==(Distance left, Distance right) => left.Equals(right);

        public static bool operator !=(Distance left, Distance right) => !left.Equals(right);

        public override string ToString() => $"{Meters} m";
    }
}
