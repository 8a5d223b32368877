/*
 * Emits an SVG polygon from the three transformed corners. Fill is the fill colour or none, and a
 * stroke is written only when a stroke colour is set.
 */
using System.Globalization;
using System.Xml.Linq;
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    internal sealed class TriangleRenderer : Renderer
    {
        public override XElement? ToSvg(Shape s)
        {
            if (s is not TriangleShape t) return null;

            var (x1, y1) = CanvasToDisplay(t.Point0.X, t.Point0.Y);
            var (x2, y2) = CanvasToDisplay(t.Point1.X, t.Point1.Y);
            var (x3, y3) = CanvasToDisplay(t.Point2.X, t.Point2.Y);

            // Invariant culture keeps the coordinates as x,y pairs with dot decimals, because a
            // comma decimal would break the pair syntax.
            var points = string.Create(CultureInfo.InvariantCulture, $"{x1},{y1} {x2},{y2} {x3},{y3}");

            var poly = new XElement(SvgNamespace + "polygon",
                new XAttribute("points", points));

            if (t.FillColor.HasValue)
            {
                poly.SetAttributeValue("fill", ColorToSvg(t.FillColor.Value, t.Alpha));
            }
            else
            {
                poly.SetAttributeValue("fill", "none");
            }

            if (t.StrokeColor.HasValue)
            {
                poly.SetAttributeValue("stroke", ColorToSvg(t.StrokeColor.Value, t.Alpha));
                // The corners go through the full transform, but the stroke width is scaled by M11
                // alone; for example, width 2 at M11 3 gives 6.
                poly.SetAttributeValue("stroke-width", t.StrokeWidth * TransformMatrix.M11);
            }

            return poly;
        }
    }
}
