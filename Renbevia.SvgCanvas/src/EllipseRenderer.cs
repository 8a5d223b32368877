/*
 * Emits an SVG ellipse whose centre and radii are both in display units. Fill falls back to none,
 * and a stroke with its unchanged width is written only when a stroke colour is set.
 */
using System;
using System.Xml.Linq;
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    internal sealed class EllipseRenderer : Renderer
    {
        public override XElement? ToSvg(Shape s)
        {
            if (s is not EllipseShape e) return null;

            // The centre is transformed, and rx and ry are mapped to display units through the
            // same transform, like the rounded rectangle's radii.
            var (cx, cy) = CanvasToDisplay(e.Center.X, e.Center.Y);
            // Only the x of the first mapped point and the y of the second are used, and Abs keeps
            // the radii positive if the transform flips an axis. Example: a scale of 2, centre
            // (5,5) and RadiusX 3 give cx 10, an end x of 16 and rx 6.
            var (rxEndX, _) = CanvasToDisplay(e.Center.X + e.RadiusX, e.Center.Y);
            var (_, ryEndY) = CanvasToDisplay(e.Center.X, e.Center.Y + e.RadiusY);
            float rx = Math.Abs(rxEndX - cx);
            float ry = Math.Abs(ryEndY - cy);

            var ellipse = new XElement(SvgNamespace + "ellipse",
                new XAttribute("cx", cx),
                new XAttribute("cy", cy),
                new XAttribute("rx", rx),
                new XAttribute("ry", ry));

            if (e.FillColor.HasValue)
            {
                ellipse.SetAttributeValue("fill", ColorToSvg(e.FillColor.Value, e.Alpha));
            }
            else
            {
                ellipse.SetAttributeValue("fill", "none");
            }

            if (e.StrokeColor.HasValue)
            {
                ellipse.SetAttributeValue("stroke", ColorToSvg(e.StrokeColor.Value, e.Alpha));
                ellipse.SetAttributeValue("stroke-width", e.StrokeWidth);
            }

            return ellipse;
        }
    }
}
