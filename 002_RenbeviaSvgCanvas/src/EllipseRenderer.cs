using System.Xml.Linq;
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    internal sealed class EllipseRenderer : Renderer
    {
        public override XElement? ToSvg(Shape s)
        {
            if (s is not EllipseShape e) return null;

            // Only the centre is transformed; rx and ry stay in canvas units, unlike the rounded
            // rectangle's radii.
            var (cx, cy) = CanvasToDisplay(e.Center.X, e.Center.Y);
            float rx = e.RadiusX;
            float ry = e.RadiusY;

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

            // Without a stroke colour no stroke attributes are written, so SVG's default of no
            // stroke applies.
            if (e.StrokeColor.HasValue)
            {
                ellipse.SetAttributeValue("stroke", ColorToSvg(e.StrokeColor.Value, e.Alpha));
                ellipse.SetAttributeValue("stroke-width", e.StrokeWidth);
            }

            return ellipse;
        }
    }
}
