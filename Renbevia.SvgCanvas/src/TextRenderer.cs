/*
 * Places a text shape in its transformed layout box. The horizontal alignment picks the left edge,
 * the right edge or the centre as the anchor x. The vertical alignment picks the top, the bottom
 * or the centre, each with a matching baseline. The font size is scaled by M11, multi-line text
 * becomes one tspan per line spaced 1.2 em apart, and vertical text is turned a quarter turn about
 * the box centre.
 */
using System.Globalization;
using System.Xml.Linq;
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    internal sealed class TextRenderer : Renderer
    {
        public override XElement? ToSvg(Shape s)
        {
            if (s is not TextShape t) return null;

            var (x1, y1) = CanvasToDisplay(t.Layout.Left, t.Layout.Top);
            var (x2, y2) = CanvasToDisplay(t.Layout.Right, t.Layout.Bottom);

            float centerX = (x1 + x2) / 2;
            float centerY = (y1 + y2) / 2;

            // M11, the horizontal scale term, sizes the font; for example, FontSize 12 at M11 1.5
            // gives 18.
            float zoom = TransformMatrix.M11;
            float displayFontSize = t.FontSize * zoom;

            // x: horizontal anchor position
            float x = t.HorizontalAlignment switch
            {
                TextShape.HorizontalTextAlignment.Left => x1,
                TextShape.HorizontalTextAlignment.Right => x2,
                _ => centerX
            };

            // y: vertical position with dominant-baseline
            float y = t.VerticalAlignment switch
            {
                TextShape.VerticalTextAlignment.Top => y1,
                TextShape.VerticalTextAlignment.Bottom => y2,
                _ => centerY
            };

            // Shift the alphabetic baseline down by 0.35em for vertical centering
            if (t.VerticalAlignment == TextShape.VerticalTextAlignment.Middle)
                y += 0.35f * displayFontSize;

            // The text comes from the handler's result when a handler is set and returns non-null,
            // otherwise from Text, otherwise from the empty string.
            var textContent = t.GetTextHandler?.Invoke() ?? t.Text ?? "";

            // Each line of a multi-line text gets its own tspan, one line height below the one
            // before; the first line moves up so the block keeps its vertical alignment.
            var lines = textContent.Split('\n');
            float lineHeight = 1.2f * displayFontSize;
            // Example: three lines with a line height of 12 move y up by 0 for Top, 12 for middle
            // and 24 for Bottom. The first line, the middle line or the last line then sits where
            // a single line would.
            y -= (lines.Length - 1) * lineHeight * t.VerticalAlignment switch
            {
                TextShape.VerticalTextAlignment.Top => 0f,
                TextShape.VerticalTextAlignment.Bottom => 1f,
                _ => 0.5f
            };

            var text = new XElement(SvgNamespace + "text",
                new XAttribute("x", x.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("y", y.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("font-family", t.FontFamilyName),
                new XAttribute("font-size", displayFontSize),
                new XAttribute("text-anchor", GetTextAnchor(t.HorizontalAlignment)),
                new XAttribute("dominant-baseline", GetDominantBaseline(t.VerticalAlignment)),
                new XAttribute("fill", ColorToSvg(t.Color, t.Alpha)));
            // A single line is added as plain text. Several lines each get a tspan that resets x
            // to the anchor and moves down by dy: 0 for the first line and one line height for
            // each later one.
            if (lines.Length == 1)
                text.Add(textContent);
            else
                for (int i = 0; i < lines.Length; i++)
                    text.Add(new XElement(SvgNamespace + "tspan",
                        new XAttribute("x", x.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute("dy", (i == 0 ? 0 : lineHeight).ToString(CultureInfo.InvariantCulture)),
                        lines[i]));

            // Top and bottom also set alignment-baseline to the same edge, while middle leaves it
            // out and relies on dominant-baseline.
            var alignmentBaseline = GetAlignmentBaseline(t.VerticalAlignment);
            if (alignmentBaseline != null)
            {
                text.SetAttributeValue("alignment-baseline", alignmentBaseline);
            }

            // The rotation turns about the box centre rather than the anchor, so left- or
            // right-aligned text also pivots on the middle of its box. A negative SVG angle turns
            // counterclockwise on screen.
            if (t.VerticalText)
            {
                // Rotate -90° around center for vertical text
                float cx = (x1 + x2) / 2;
                float cy = (y1 + y2) / 2;
                text.SetAttributeValue("transform", $"rotate(-90 {cx.ToString(CultureInfo.InvariantCulture)} {cy.ToString(CultureInfo.InvariantCulture)})");
            }

            return text;
        }

        private static string GetTextAnchor(TextShape.HorizontalTextAlignment alignment) => alignment switch
        {
            TextShape.HorizontalTextAlignment.Left => "start",
            TextShape.HorizontalTextAlignment.Center => "middle",
            TextShape.HorizontalTextAlignment.Right => "end",
            _ => "middle"
        };

        /// <summary>
        /// Middle maps to alphabetic because the anchor y has already been moved down 0.35 em for
        /// that case.
        /// </summary>
        private static string GetDominantBaseline(TextShape.VerticalTextAlignment alignment) => alignment switch
        {
            TextShape.VerticalTextAlignment.Top => "text-before-edge",
            TextShape.VerticalTextAlignment.Middle => "alphabetic",
            TextShape.VerticalTextAlignment.Bottom => "text-after-edge",
            _ => "alphabetic"
        };

        private static string? GetAlignmentBaseline(TextShape.VerticalTextAlignment alignment) => alignment switch
        {
            TextShape.VerticalTextAlignment.Top => "text-before-edge",
            TextShape.VerticalTextAlignment.Bottom => "text-after-edge",
            _ => null // Use dominant-baseline for middle
        };
    }
}
