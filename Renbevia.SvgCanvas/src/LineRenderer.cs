/*
 * Turns a line shape into an SVG line between its two transformed end points, with no fill and a
 * stroke in the shape's colour, alpha and width.
 */
using System.Xml.Linq;
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    internal sealed class LineRenderer : Renderer
    {
        public override XElement? ToSvg(Shape s)
        {
            if (s is not LineShape l) return null;

            var (x1, y1) = CanvasToDisplay(l.Point0.X, l.Point0.Y);
            var (x2, y2) = CanvasToDisplay(l.Point1.X, l.Point1.Y);

            var line = new XElement(SvgNamespace + "line",
                new XAttribute("x1", x1),
                new XAttribute("y1", y1),
                new XAttribute("x2", x2),
                new XAttribute("y2", y2),
                new XAttribute("fill", "none"),
                new XAttribute("stroke", ColorToSvg(l.Color, l.Alpha)),
                new XAttribute("stroke-width", l.Width));

            // Round caps reach half the stroke width past each end point.
            line.SetAttributeValue("stroke-linecap", "round");

            return line;
        }
    }
}
