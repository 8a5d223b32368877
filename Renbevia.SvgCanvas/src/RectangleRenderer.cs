/*
 * Emits an SVG rect from two opposite corners in display units. It is filled with the fill colour
 * or none, and stroked only when a stroke colour is set, with the width left unscaled.
 */
using System.Xml.Linq;
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    internal sealed class RectangleRenderer : Renderer
    {
        public override XElement? ToSvg(Shape s)
        {
            if (s is not RectangleShape r) return null;

            var (x1, y1) = CanvasToDisplay(r.Point0.X, r.Point0.Y);
            var (x2, y2) = CanvasToDisplay(r.Point1.X, r.Point1.Y);

            // An SVG rect needs a top-left corner and a non-negative size, so the corners are
            // sorted per axis. Example: Point0 (10,20) and Point1 (4,5) give x 4, y 5, width 6 and
            // height 15.
            float x = System.Math.Min(x1, x2);
            float y = System.Math.Min(y1, y2);
            float w = System.Math.Abs(x2 - x1);
            float h = System.Math.Abs(y2 - y1);

            var rect = new XElement(SvgNamespace + "rect",
                new XAttribute("x", x),
                new XAttribute("y", y),
                new XAttribute("width", w),
                new XAttribute("height", h));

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
                rect.SetAttributeValue("stroke-width", r.StrokeWidth);
            }

            return rect;
        }
    }
}
