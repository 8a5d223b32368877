/*
 * A plain value struct of integer fields; the explicit conversion to PointI keeps only X and Y and
 * drops the rest.
 */
using Renbevia.Data;
using Renbevia.Drawing;

namespace Renbevia.Data
{
    public struct PathFinderNode
    {
        public int F;
        public int G;
        public int H;
        public int X;
        public int Y;
        public int PX;
        public int PY;

        public static explicit operator PointI(PathFinderNode n) => new PointI()
        {
            X = n.X,
            Y = n.Y
        };
    }
}
