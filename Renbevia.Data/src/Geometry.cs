using System.Drawing;
using System.Numerics;

namespace Renbevia.Data
{
    /// <summary>
    /// Grid geometry shared by devices, parameters and wires. Angles are in degrees; a positive
    /// angle turns clockwise on screen (y pointing down), so South + 90 gives West as Direction
    /// says.
    /// </summary>
    public static class Geometry
    {
        /// <summary>
        /// Maps the device's unit square to the circuit: scaled to width x height, flipped inside
        /// that box, moved to topLeft, then rotated about center.
        /// </summary>
        public static Matrix3x2 TransformationMatrix((int X, int Y) topLeft, PointF center, int rotationAngle,
            int width, int height, bool horizontalFlip, bool verticalFlip)
        {
            var matrix = Matrix3x2.CreateScale(width, height);
            if (horizontalFlip)
                matrix *= Matrix3x2.CreateScale(-1, 1, new Vector2(width / 2f, 0));
            if (verticalFlip)
                matrix *= Matrix3x2.CreateScale(1, -1, new Vector2(0, height / 2f));
            matrix *= Matrix3x2.CreateTranslation(topLeft.X, topLeft.Y);
            return matrix * Rotation(rotationAngle, new Vector2(center.X, center.Y));
        }

        public static PointF TransformPointF(PointF p, Matrix3x2 matrix)
        {
            var v = Vector2.Transform(new Vector2(p.X, p.Y), matrix);
            return new PointF(v.X, v.Y);
        }

        public static PointI RotateVector(PointI v, int angle)
        {
            var (sin, cos) = SinCos(angle);
            return new PointF(v.X * cos - v.Y * sin, v.X * sin + v.Y * cos);
        }

        /// <summary>
        /// The footprint after moving by delta and turning by rotationAngle about its own centre.
        /// </summary>
        public static RectangleI NewFootPrint(RectangleI footprint, PointI delta, int rotationAngle)
        {
            var rotation = Rotation(rotationAngle, new Vector2(footprint.Center.X, footprint.Center.Y));
            var a = Vector2.Transform(new Vector2(footprint.Left, footprint.Top), rotation);
            var b = Vector2.Transform(new Vector2(footprint.Right, footprint.Bottom), rotation);
            return new RectangleI(
                (int)Math.Round(Math.Min(a.X, b.X)) + delta.X, (int)Math.Round(Math.Min(a.Y, b.Y)) + delta.Y,
                (int)Math.Round(Math.Max(a.X, b.X)) + delta.X, (int)Math.Round(Math.Max(a.Y, b.Y)) + delta.Y);
        }

        /// <summary>
        /// Where the segment from 'from' to 'to' crosses the border of r; 'to' itself when it does
        /// not cross it.
        /// </summary>
        public static PointF GetRectangleLineIntersection(RectangleI r, PointF from, PointF to)
        {
            float dx = to.X - from.X, dy = to.Y - from.Y;
            float best = float.PositiveInfinity;
            foreach (var (t, along, min, max) in new[]
            {
                ((r.Left - from.X) / dx, from.Y + (r.Left - from.X) / dx * dy, r.Top, r.Bottom),
                ((r.Right - from.X) / dx, from.Y + (r.Right - from.X) / dx * dy, r.Top, r.Bottom),
                ((r.Top - from.Y) / dy, from.X + (r.Top - from.Y) / dy * dx, r.Left, r.Right),
                ((r.Bottom - from.Y) / dy, from.X + (r.Bottom - from.Y) / dy * dx, r.Left, r.Right),
            })
            {
                if (t >= 0 && t <= 1 && along >= min && along <= max && t < best)
                    best = t;
            }
            return float.IsInfinity(best) ? to : new PointF(from.X + best * dx, from.Y + best * dy);
        }

        /// <summary>
        /// Transforms the points in place; a null matrix leaves them as they are.
        /// </summary>
        public static void TransformPoints(this Matrix3x2? matrix, PointF[] points)
        {
            if (matrix is not { } m)
                return;
            for (int i = 0; i < points.Length; i++)
                points[i] = TransformPointF(points[i], m);
        }

        /// <summary>
        /// Like TransformPoints without the translation, for sizes and directions.
        /// </summary>
        public static void TransformVectors(this Matrix3x2? matrix, PointF[] vectors)
        {
            if (matrix is not { } m)
                return;
            for (int i = 0; i < vectors.Length; i++)
            {
                var v = Vector2.TransformNormal(new Vector2(vectors[i].X, vectors[i].Y), m);
                vectors[i] = new PointF(v.X, v.Y);
            }
        }

        private static Matrix3x2 Rotation(int angle, Vector2 center)
        {
            var (sin, cos) = SinCos(angle);
            return Matrix3x2.CreateTranslation(-center) * new Matrix3x2(cos, sin, -sin, cos, 0, 0) * Matrix3x2.CreateTranslation(center);
        }

        /// <summary>
        /// Exact for the quarter turns the editor uses.
        /// </summary>
        private static (float Sin, float Cos) SinCos(int angle)
        {
            return (((angle % 360) + 360) % 360) switch
            {
                0 => (0, 1),
                90 => (1, 0),
                180 => (0, -1),
                270 => (-1, 0),
                _ => ((float)Math.Sin(angle * Math.PI / 180), (float)Math.Cos(angle * Math.PI / 180))
            };
        }
    }
}
