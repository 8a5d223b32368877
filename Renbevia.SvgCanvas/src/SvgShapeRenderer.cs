/*
 * Renders an SVG shape in one of two ways. If its markup parses to an svg root, a copy of that
 * element is nested into the shape's display box, scaled to fit and centred. Otherwise its path
 * data is drawn inside a group transform that fits the declared width and height to the same box.
 * Both ways keep the source aspect ratio by taking the smaller axis scale. The inline size comes
 * from a viewBox, then width and height attributes, then the shape's SVG_width and SVG_height,
 * then 1.
 */
using System;
using System.Globalization;
using System.Numerics;
using System.Xml.Linq;
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    internal sealed partial class SvgShapeRenderer : Renderer
    {
        public override XElement? ToSvg(Shape s)
        {
            if (s is not SVGShape svg) return null;

            // The markup wins whenever it yields an element; any failure there falls through to
            // the path data.
            if (TryRenderInlineSvg(svg, out var inlineSvg))
                return inlineSvg;

            return RenderPathSvg(svg);
        }

        private bool TryRenderInlineSvg(SVGShape svg, out XElement? element)
        {
            element = null;
            if (string.IsNullOrWhiteSpace(svg.SVG_markup))
                return false;

            // Any exception from parsing or attribute handling is caught and turned into false, so
            // malformed markup only sends rendering to the path fallback.
            try
            {
                var root = XElement.Parse(svg.SVG_markup);
                // Only a root named svg, in any letter case, is embedded.
                if (!string.Equals(root.Name.LocalName, "svg", StringComparison.OrdinalIgnoreCase))
                    return false;

                // Clone the svg element so we don't mutate the shape
                var svgElement = new XElement(root);
                // Markup written without a namespace is moved into the SVG namespace, so it is
                // not embedded with xmlns="".
                foreach (var e in svgElement.DescendantsAndSelf().Where(e => e.Name.Namespace == XNamespace.None))
                    e.Name = SvgNamespace + e.Name.LocalName;

                if (!TryGetSourceBounds(svgElement, svg.SVG_width, svg.SVG_height,
                    out var vbX, out var vbY, out var sourceWidth, out var sourceHeight))
                    return false;

                // Like the other renderers, the target box is passed through CanvasToDisplay,
                // so it is in display units.
                var (targetLeft, targetTop) = CanvasToDisplay(svg.Left, svg.Top);
                var (targetRight, targetBottom) = CanvasToDisplay(svg.Right, svg.Bottom);
                var targetWidth = Math.Max(0, targetRight - targetLeft);
                var targetHeight = Math.Max(0, targetBottom - targetTop);
                // Max clamps an inverted box to zero, as when the transform flips an axis, and an
                // empty box leaves nothing to fit into.
                if (targetWidth <= 0 || targetHeight <= 0)
                    return false;

                // Fit example: a 200 by 100 target and a 50 by 50 source give scale min(4, 2) = 2
                // and a 100 by 100 result, offset 50 across and 0 down inside the target.
                var scale = Math.Min(targetWidth / sourceWidth, targetHeight / sourceHeight);
                var scaledWidth = sourceWidth * scale;
                var scaledHeight = sourceHeight * scale;
                var offsetX = targetLeft + (targetWidth - scaledWidth) / 2f;
                var offsetY = targetTop + (targetHeight - scaledHeight) / 2f;

                svgElement.SetAttributeValue("x", offsetX.ToString(CultureInfo.InvariantCulture));
                svgElement.SetAttributeValue("y", offsetY.ToString(CultureInfo.InvariantCulture));
                svgElement.SetAttributeValue("width", scaledWidth.ToString(CultureInfo.InvariantCulture));
                svgElement.SetAttributeValue("height", scaledHeight.ToString(CultureInfo.InvariantCulture));
                svgElement.SetAttributeValue("preserveAspectRatio", "xMidYMid meet");

                // An existing viewBox is kept as written. One is added only when it is missing, so
                // the content maps onto the new width and height.
                if (svgElement.Attribute("viewBox") == null)
                    svgElement.SetAttributeValue("viewBox",
                        $"{vbX.ToString(CultureInfo.InvariantCulture)} {vbY.ToString(CultureInfo.InvariantCulture)} {sourceWidth.ToString(CultureInfo.InvariantCulture)} {sourceHeight.ToString(CultureInfo.InvariantCulture)}");

                element = svgElement;
                return true;
            }
            catch
            {
                return false;
            }
        }

        private XElement? RenderPathSvg(SVGShape svg)
        {
            if (string.IsNullOrWhiteSpace(svg.SVG_d))
                return null;

            // Non-positive declared sizes become 1, which keeps the scale divisions finite.
            float width = svg.SVG_width > 0 ? svg.SVG_width : 1f;
            float height = svg.SVG_height > 0 ? svg.SVG_height : 1f;
            var (targetLeft, targetTop) = CanvasToDisplay(svg.Left, svg.Top);
            var (targetRight, targetBottom) = CanvasToDisplay(svg.Right, svg.Bottom);
            float targetWidth = Math.Max(0, targetRight - targetLeft);
            float targetHeight = Math.Max(0, targetBottom - targetTop);
            if (targetWidth <= 0 || targetHeight <= 0)
                return null;

            float scale = Math.Min(targetWidth / width, targetHeight / height);
            float offsetX = targetLeft + (targetWidth - width * scale) / 2f;
            float offsetY = targetTop + (targetHeight - height * scale) / 2f;

            var path = new XElement(SvgNamespace + "path",
                new XAttribute("d", svg.SVG_d));

            if (svg.FillColor.HasValue)
                path.SetAttributeValue("fill", ColorToSvg(svg.FillColor.Value, svg.Alpha));
            else
                path.SetAttributeValue("fill", "none");

            if (svg.StrokeColor.HasValue)
            {
                path.SetAttributeValue("stroke", ColorToSvg(svg.StrokeColor.Value, svg.Alpha));
                // The stroke width is in source units, so the group's scale also scales the
                // stroke.
                path.SetAttributeValue("stroke-width", svg.StrokeWidth);
            }

            // Translate is listed before scale, so each path point is scaled first and then moved
            // by the offset.
            return new XElement(SvgNamespace + "g",
                new XAttribute("transform",
                    $"translate({offsetX.ToString(CultureInfo.InvariantCulture)},{offsetY.ToString(CultureInfo.InvariantCulture)}) scale({scale.ToString(CultureInfo.InvariantCulture)})"),
                path);
        }

        /// <summary>
        /// Returns true on every path, and each path leaves width and height above zero.
        /// </summary>
        private static bool TryGetSourceBounds(XElement root, float fallbackWidth, float fallbackHeight,
            out float x, out float y, out float width, out float height)
        {
            x = 0; y = 0; width = 0; height = 0;

            if (TryParseViewBox(root, out x, out y, out width, out height))
                return true;

            // These attributes are reached only without a valid viewBox. Both lengths must come
            // out positive, or else the shape's own sizes, or 1, are used.
            var widthAttr = root.Attribute("width")?.Value;
            var heightAttr = root.Attribute("height")?.Value;
            width = TryParseLength(widthAttr);
            height = TryParseLength(heightAttr);
            if (width > 0 && height > 0)
                return true;

            width = fallbackWidth > 0 ? fallbackWidth : 1f;
            height = fallbackHeight > 0 ? fallbackHeight : 1f;
            return true;
        }

        private static bool TryParseViewBox(XElement root, out float x, out float y, out float width, out float height)
        {
            x = 0; y = 0; width = 0; height = 0;
            string? viewBox = root.Attribute("viewBox")?.Value;
            if (string.IsNullOrWhiteSpace(viewBox))
                return false;

            // Commas and whitespace both separate viewBox numbers, so 0,0 24 24 becomes four
            // parts; a null separator array splits on whitespace.
            string[] parts = viewBox.Replace(',', ' ')
                .Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 4)
                return false;

            // All four numbers must parse under invariant culture, and a zero or negative width or
            // height rejects the viewBox.
            return float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
                && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out width)
                && float.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out height)
                && width > 0 && height > 0;
        }
    }
}
