/*
 * Draws an arrow as a group holding a shaft line and a filled triangular head, both in the same
 * colour. The head's length is a fraction of the transformed arrow length, and its two barbs are
 * the unit direction turned by plus and minus the angle.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    internal sealed class ArrowRenderer : Renderer
    {
        public override XElement? ToSvg(Shape s)
        {
            if (s is not ArrowShape a) return null;

            var (x1, y1) = CanvasToDisplay(a.Start.X, a.Start.Y);
            var (x2, y2) = CanvasToDisplay(a.End.X, a.End.Y);

            // Calculate arrowhead points
            float dx = x2 - x1;
            float dy = y2 - y1;
            float length = MathF.Sqrt(dx * dx + dy * dy);
            // A zero-length arrow has no direction to normalise, so nothing is drawn rather than
            // dividing by zero.
            if (length == 0) return null;

            float ux = dx / length;
            float uy = dy / length;

            // Example: ends (0,0) and (10,0) with Ratio 0.2 give length 10, unit vector (1,0) and
            // a head 2 long.
            float headLength = a.Ratio * length;

            // Rotate ±angle around tip
            float cos = MathF.Cos(a.Angle);
            float sin = MathF.Sin(a.Angle);
            // The shaft stops at the head's base, the point midway between the barbs, rather than
            // at the tip. In the example, the base x is 10 - 2cos(Angle).
            float baseX = x2 - headLength * cos * ux;
            float baseY = y2 - headLength * cos * uy;

            // Rotate direction vector
            var leftX = ux * cos - uy * sin;
            var leftY = ux * sin + uy * cos;
            var rightX = ux * cos + uy * sin;
            var rightY = -ux * sin + uy * cos;

            // In the example, the barbs land at (10 - 2cos, -2sin) and (10 - 2cos, 2sin), mirror
            // images about the shaft.
            float px1 = x2 - headLength * leftX;
            float py1 = y2 - headLength * leftY;
            float px2 = x2 - headLength * rightX;
            float py2 = y2 - headLength * rightY;

            var line = new XElement(SvgNamespace + "line",
                new XAttribute("x1", x1),
                new XAttribute("y1", y1),
                new XAttribute("x2", baseX),
                new XAttribute("y2", baseY),
                new XAttribute("stroke", ColorToSvg(a.Color, a.Alpha)),
                new XAttribute("stroke-width", a.Width),
                new XAttribute("stroke-linecap", "round"));

            var arrowHead = new XElement(SvgNamespace + "polygon",
                new XAttribute("points", string.Create(CultureInfo.InvariantCulture, $"{x2},{y2} {px1},{py1} {px2},{py2}")),
                new XAttribute("fill", ColorToSvg(a.Color, a.Alpha)));

            return new XElement(SvgNamespace + "g", line, arrowHead);
        }
    }
}
