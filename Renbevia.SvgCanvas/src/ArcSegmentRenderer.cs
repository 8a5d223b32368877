/*
 * Builds an SVG path for an elliptical arc. Only the start and end points go through the
 * renderer's transform; the radii and rotation angle are written as stored. The result is stroked
 * and not filled.
 */
using System.Globalization;
using System.Xml.Linq;
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    internal sealed class ArcSegmentRenderer : Renderer
    {
        public override XElement? ToSvg(Shape s)
        {
            if (s is not ArcSegmentShape a) return null;

            var (x1, y1) = CanvasToDisplay(a.Start.X, a.Start.Y);
            var (x2, y2) = CanvasToDisplay(a.End.X, a.End.Y);

            // SVG arc flags must be 0 or 1, so any size other than Large, and any direction other
            // than ClockWise, gives 0.
            int largeArc = a.ArcSize == ArcSegmentShape.Size.Large ? 1 : 0;
            int sweep = a.SweepDirection == ArcSegmentShape.Direction.ClockWise ? 1 : 0;

            string d = string.Create(CultureInfo.InvariantCulture,
                $"M {x1} {y1} A {a.RadiusX} {a.RadiusY} {a.RotationAngle} {largeArc} {sweep} {x2} {y2}");

            return new XElement(SvgNamespace + "path",
                new XAttribute("d", d),
                new XAttribute("fill", "none"),
                new XAttribute("stroke", ColorToSvg(a.Color, a.Alpha)),
                new XAttribute("stroke-width", a.StrokeWidth));
        }
    }
}
