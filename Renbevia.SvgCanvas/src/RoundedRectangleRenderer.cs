/*
 * Emits a rounded SVG rect. Its corners go through the transform as the plain rectangle's do,
 * while the corner radii and the stroke width are scaled by the matrix's M11 term alone.
 */
using System;
using System.Xml.Linq;
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    internal sealed class RoundedRectangleRenderer : Renderer
    {
        public override XElement? ToSvg(Shape s)
        {
            if (s is not RoundedRectangleShape r) return null;

            var (x1, y1) = CanvasToDisplay(r.Point0.X, r.Point0.Y);
            var (x2, y2) = CanvasToDisplay(r.Point1.X, r.Point1.Y);

            // Sorting the corners per axis keeps width and height non-negative, whichever corner
            // Point0 is.
            float x = Math.Min(x1, x2);
            float y = Math.Min(y1, y2);
            float w = Math.Abs(x2 - x1);
            float h = Math.Abs(y2 - y1);

            // M11, the horizontal scale term, scales both radii. Example: M11 2 and Radius (3,4)
            // give rx 6 and ry 8, and a stroke width of 1.5 becomes 3.
            float zoom = TransformMatrix.M11;
            float rxDisplay = r.Radius.X * zoom;
            float ryDisplay = r.Radius.Y * zoom;

            var rect = new XElement(SvgNamespace + "rect",
                new XAttribute("x", x),
                new XAttribute("y", y),
                new XAttribute("width", w),
                new XAttribute("height", h),
                new XAttribute("rx", rxDisplay),
                new XAttribute("ry", ryDisplay));

            if (r.FillColor.HasValue)
            {
                rect.SetAttributeValue("fill", ColorToSvg(r.FillColor.Value, r.Alpha));
            }
            else
            {
                rect.SetAttributeValue("fill", "none");
            }

            if (r.StrokeColor.HasValue)
            {
                rect.SetAttributeValue("stroke", ColorToSvg(r.StrokeColor.Value, r.Alpha));
                rect.SetAttributeValue("stroke-width", r.StrokeWidth * zoom);
            }

            return rect;
        }
    }
}
