/*
 * Integer grid point with value equality, vector addition and subtraction, and implicit
 * conversions from an int tuple and from a PointF.
 */
using System.Drawing;

namespace Renbevia.Data
{
    /// <summary>
    /// A point of the circuit's integer grid. A PointF converts to the nearest grid point.
    /// </summary>
    public struct PointI : IEquatable<PointI>
    {
        public int X { get; set; }
        public int Y { get; set; }

        public PointI(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static PointI operator +(PointI a, PointI b) => new(a.X + b.X, a.Y + b.Y);
        public static PointI operator -(PointI a, PointI b) => new(a.X - b.X, a.Y - b.Y);
        public static bool operator ==(PointI a, PointI b) => a.Equals(b);
        public static bool operator !=(PointI a, PointI b) => !a.Equals(b);

        public static implicit operator PointI((int X, int Y) p) => new(p.X, p.Y);
        /// <summary>
        /// Math.Round sends midpoints to the even neighbour, so (2.5, 3.5) becomes (2, 4) and
        /// (-0.5, 0.5) becomes (0, 0).
        /// </summary>
        public static implicit operator PointI(PointF p) => new((int)Math.Round(p.X), (int)Math.Round(p.Y));

        public bool Equals(PointI other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is PointI p && Equals(p);
        /// <summary>
        /// The hash agrees with Equals, so points work as dictionary and set keys.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public override string ToString() => $"({X}, {Y})";
    }
}
