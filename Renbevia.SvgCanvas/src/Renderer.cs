/*
 * Serves as the base for the per-shape renderers. It holds the canvas-to-display matrix and the
 * SVG namespace, and it supplies colour formatting and point transformation.
 */
using System.Drawing;
using System.Numerics;
using System.Xml.Linq;
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    internal abstract class Renderer
    {
        internal Matrix3x2 TransformMatrix = Matrix3x2.Identity;
        public XNamespace SvgNamespace = "http://www.w3.org/2000/svg";

        public abstract XElement? ToSvg(Shape shape);

        protected string ColorToSvg(Color c, float alphaMul = 1f)
        {
            byte a = (byte)(c.A * alphaMul);
            if (a >= 255)
                return $"#{c.R:X2}{c.G:X2}{c.B:X2}";
            return $"#{c.R:X2}{c.G:X2}{c.B:X2}{a:X2}";
        }

        /// <summary>
        /// Applies the whole affine matrix, translation included. With the default identity matrix,
        /// points pass through unchanged.
        /// </summary>
        protected (float x, float y) CanvasToDisplay(float x, float y)
        {
            var p = Vector2.Transform(new Vector2(x, y), TransformMatrix);
            return (p.X, p.Y);
        }
    }
}
