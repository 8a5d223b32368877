using System.Drawing;

namespace Renbevia.Data
{
    /// <summary>
    /// A rectangle of the integer grid whose bounds are inclusive: Right = Left + Width, and a
    /// rectangle of width 0 still covers one column.
    /// </summary>
    public class RectangleI
    {
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }

        public RectangleI(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public RectangleI(PointI topLeft, int width, int height)
            : this(topLeft.X, topLeft.Y, topLeft.X + width, topLeft.Y + height)
        {
        }

        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public PointI TopLeft => new(Left, Top);
        public PointI BottomRight => new(Right, Bottom);
        public PointF Center => new((Left + Right) / 2f, (Top + Bottom) / 2f);

        /// <summary>
        /// Distance from p to the nearest point of the rectangle, 0 inside it.
        /// </summary>
        public double DistanceTo(PointF p)
        {
            double dx = Math.Max(Math.Max(Left - p.X, p.X - Right), 0);
            double dy = Math.Max(Math.Max(Top - p.Y, p.Y - Bottom), 0);
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public bool IsContainedIn(RectangleI r) =>
            Left >= r.Left && Right <= r.Right && Top >= r.Top && Bottom <= r.Bottom;

        /// <summary>
        /// True when the two rectangles share at least one grid point; with strictly, a shared
        /// edge alone does not count.
        /// </summary>
        public bool IsPartiallyContainedIn(RectangleI r, bool strictly) => strictly
            ? Left < r.Right && Right > r.Left && Top < r.Bottom && Bottom > r.Top
            : Left <= r.Right && Right >= r.Left && Top <= r.Bottom && Bottom >= r.Top;

        public static RectangleI operator +(RectangleI r, PointI delta) =>
            new(r.Left + delta.X, r.Top + delta.Y, r.Right + delta.X, r.Bottom + delta.Y);

        public static explicit operator RectangleI(RectangleF r) =>
            new((int)Math.Round(r.Left), (int)Math.Round(r.Top), (int)Math.Round(r.Right), (int)Math.Round(r.Bottom));

        public override bool Equals(object obj) =>
            obj is RectangleI r && Left == r.Left && Top == r.Top && Right == r.Right && Bottom == r.Bottom;
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public override string ToString() => $"({Left}, {Top}, {Right}, {Bottom})";
    }
}
