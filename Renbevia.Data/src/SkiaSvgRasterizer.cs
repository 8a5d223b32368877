/*
 * Renders an SVG file to a PNG of a fixed pixel size using SkiaSharp and Svg.Skia.
 * RenderSvgFileToPngFile validates its arguments and confirms that the native Skia library loads,
 * using a result computed once and cached. It then parses the SVG as XML and rewrites an in-memory
 * copy before Svg.Skia loads it: eight-digit hex fill and stroke colors become rgba(), and
 * vertically centered text is moved and set to an alphabetic baseline. The resulting picture is
 * scaled uniformly to fit the target, centered with transparent margins, and encoded as PNG.
 */
using SkiaSharp;
using Svg.Skia;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Renbevia.Data
{
    public static class SkiaSvgRasterizer
    {
        /// <summary>
        /// Lazy's default thread-safe mode runs the check at most once. A null result means the
        /// library loaded; a failure is kept and handed to every later caller instead of being
        /// retried.
        /// </summary>
        private static readonly Lazy<Exception> nativeLoadError = new(CheckNativeAvailability);

        /// <summary>
        /// The first call triggers the native check. Returns true only when the cached result is
        /// null; otherwise loadError receives the stored exception.
        /// </summary>
        public static bool IsNativeAvailable(out Exception loadError)
        {
            loadError = nativeLoadError.Value;
            return loadError == null;
        }

        public static void RenderSvgFileToPngFile(
            string svgPath,
            string pngPath,
            int targetWidth,
            int targetHeight)
        {
            if (string.IsNullOrWhiteSpace(svgPath))
                throw new ArgumentException("SVG path is required.", nameof(svgPath));

            if (string.IsNullOrWhiteSpace(pngPath))
                throw new ArgumentException("PNG path is required.", nameof(pngPath));

            if (!File.Exists(svgPath))
                throw new FileNotFoundException("SVG file not found.", svgPath);

            // A bad width or a bad height is reported under the targetWidth parameter name.
            if (targetWidth <= 0 || targetHeight <= 0)
                throw new ArgumentOutOfRangeException(nameof(targetWidth), "Target PNG size must be positive.");

            if (!IsNativeAvailable(out Exception nativeError))
                throw new InvalidOperationException("SkiaSharp native library is unavailable.", nativeError);

            // For a bare file name GetDirectoryName returns an empty string, so no directory is
            // created and the PNG is written relative to the current directory.
            string pngDirectory = Path.GetDirectoryName(pngPath);
            if (!string.IsNullOrEmpty(pngDirectory))
                Directory.CreateDirectory(pngDirectory);

            XDocument doc = XDocument.Parse(File.ReadAllText(svgPath));
            // Both rewrites change only the parsed tree, never the file on disk, and they must run
            // before the tree is serialized for Svg.Skia below.
            NormalizeSvgEightDigitHexColors(doc);
            NormalizeSvgTextBaselinesForPng(doc);

            using SKSvg svg = new();
            // The rewritten tree is serialized back to UTF-8 bytes so Svg.Skia sees the normalized
            // markup rather than the original file.
            using (MemoryStream stream = new(System.Text.Encoding.UTF8.GetBytes(doc.ToString())))
            {
                svg.Load(stream);
            }

            if (svg.Picture == null)
                throw new InvalidOperationException("Loaded SVG produced no picture.");

            (float X, float Y, float Width, float Height)? viewBox = TryReadViewBox(doc.Root);

            // Without a viewBox, the cull rect's own bounds become the source region, and they may
            // start away from the origin.
            SKRect cullRect = svg.Picture.CullRect;
            // Svg.Skia already maps the viewBox onto the viewport at (0,0) (the root's width and
            // height, else the viewBox size), the cull rect's size.
            float sourceX = viewBox != null ? 0f : cullRect.Left;
            float sourceY = viewBox != null ? 0f : cullRect.Top;
            float sourceRight = viewBox != null ? cullRect.Width : cullRect.Right;
            float sourceBottom = viewBox != null ? cullRect.Height : cullRect.Bottom;

            // Clamped to at least 1 so that an empty or inverted picture cannot divide by zero in
            // the scale below.
            float sourceWidth = Math.Max(1f, sourceRight - sourceX);
            float sourceHeight = Math.Max(1f, sourceBottom - sourceY);

            // Uniform fit: a 200x100 source into a 400x400 target gives min(2, 4) = 2, so it
            // renders at 400x200.
            float scale = Math.Min(
                targetWidth / sourceWidth,
                targetHeight / sourceHeight);

            SKImageInfo info = new(
                targetWidth,
                targetHeight,
                SKColorType.Rgba8888,
                SKAlphaType.Premul);

            using SKSurface surface = SKSurface.Create(info);
            SKCanvas canvas = surface.Canvas;

            // Clearing to transparent keeps the letterbox margins and any undrawn areas
            // transparent in the PNG.
            canvas.Clear(SKColors.Transparent);

            float renderedWidth = sourceWidth * scale;
            float renderedHeight = sourceHeight * scale;

            // Continuing the example, offsetY = (400 - 200) / 2 - 0 = 100, which centers the
            // picture vertically. Subtracting source*scale shifts a source origin that is not zero
            // onto the edge of the centered area.
            float offsetX = (targetWidth - renderedWidth) / 2f - (sourceX * scale);
            float offsetY = (targetHeight - renderedHeight) / 2f - (sourceY * scale);

            // The translation is applied before the scale, so the offsets are in output pixels
            // rather than source units.
            canvas.Translate(offsetX, offsetY);
            canvas.Scale(scale);
            canvas.DrawPicture(svg.Picture);
            canvas.Flush();

            using SKImage image = surface.Snapshot();
            using SKData data = image.Encode(SKEncodedImageFormat.Png, 100);
            using FileStream output = File.Create(pngPath);

            data.SaveTo(output);
        }

        /// <summary>
        /// Any exception, such as a missing or incompatible native library, is captured and
        /// returned rather than thrown. Null signals success.
        /// </summary>
        private static Exception CheckNativeAvailability()
        {
            try
            {
                SkiaSharpVersion.CheckNativeLibraryCompatible(true);
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        /// <summary>
        /// Only text elements whose dominant-baseline, or else alignment-baseline, contains
        /// "central" or "middle" are changed. The element is skipped if it lacks a y that parses as
        /// a single number or a positive font size.
        /// </summary>
        private static void NormalizeSvgTextBaselinesForPng(XDocument doc)
        {
            foreach (XElement element in doc.Descendants())
            {
                if (!string.Equals(element.Name.LocalName, "text", StringComparison.OrdinalIgnoreCase))
                    continue;

                // The unqualified attribute is tried first, then one in the element's own
                // namespace.
                string dominantBaseline = element.Attribute("dominant-baseline")?.Value
                                          ?? element.Attribute(XName.Get("dominant-baseline", element.Name.NamespaceName))?.Value;
                string alignmentBaseline = element.Attribute("alignment-baseline")?.Value
                                           ?? element.Attribute(XName.Get("alignment-baseline", element.Name.NamespaceName))?.Value;

                bool centeredBaseline = false;

                if (!string.IsNullOrEmpty(dominantBaseline))
                {
                    string value = dominantBaseline.ToLowerInvariant();
                    // The match is a case-insensitive substring test, so "middle" and "central"
                    // qualify, as does any value containing either word.
                    if (value.Contains("central") || value.Contains("middle"))
                        centeredBaseline = true;
                }

                if (!centeredBaseline && !string.IsNullOrEmpty(alignmentBaseline))
                {
                    string value = alignmentBaseline.ToLowerInvariant();
                    if (value.Contains("central") || value.Contains("middle"))
                        centeredBaseline = true;
                }

                if (!centeredBaseline)
                    continue;

                // A y holding a list of coordinates fails to parse, and the element is left
                // untouched.
                XAttribute yAttribute = element.Attribute("y") ?? element.Attribute(XName.Get("y", element.Name.NamespaceName));
                if (yAttribute == null)
                    continue;

                if (!float.TryParse(yAttribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                    continue;

                float fontSize = 0f;
                XAttribute fontSizeAttribute = element.Attribute("font-size")
                                               ?? element.Attribute(XName.Get("font-size", element.Name.NamespaceName));
                if (fontSizeAttribute != null)
                {
                    // Only a "px" suffix is stripped. Other units fail to parse and leave fontSize
                    // at 0, which falls through to the style check.
                    string raw = fontSizeAttribute.Value.Trim().ToLowerInvariant();
                    if (raw.EndsWith("px"))
                        raw = raw[..^2];

                    float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize);
                }

                if (fontSize <= 0f)
                {
                    string styleValue = element.Attribute("style")?.Value ?? string.Empty;
                    // Used only when the attribute gave no positive size. It takes the first
                    // font-size in the style that has a p after the number; for example,
                    // "font-size: 12px" yields 12.
                    Match match = Regex.Match(styleValue, @"font-size\s*:\s*([0-9]*\.?[0-9]+)px?");
                    if (match.Success)
                        float.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize);
                }

                if (fontSize <= 0f)
                    continue;

                // For centered text, approximate middle by moving the baseline DOWN
                // by ~35% of the font-size, then use the alphabetic baseline.
                float offset = 0.35f * fontSize;
                // Example: y = 50 and font-size 20 give an offset of 7, so y becomes 57.
                float adjustedY = y + offset;

                // Written with the invariant culture so that the decimal separator is always a
                // dot.
                yAttribute.Value = adjustedY.ToString(CultureInfo.InvariantCulture);

                // Always switch to an explicit alphabetic baseline so that
                // our manual adjustment is honoured by Skia.
                element.SetAttributeValue("dominant-baseline", "alphabetic");
                // Only the unqualified alignment-baseline is removed, so a namespaced one stays in
                // place.
                element.Attribute("alignment-baseline")?.Remove();
            }
        }

        /// <summary>
        /// Only fill and stroke attributes are rewritten; colors set inside style attributes are
        /// left as they are.
        /// </summary>
        private static void NormalizeSvgEightDigitHexColors(XDocument doc)
        {
            foreach (XElement element in doc.Descendants())
            {
                NormalizeColorAttribute(element, "fill");
                NormalizeColorAttribute(element, "stroke");
            }
        }

        /// <summary>
        /// Only a '#' followed by eight characters is converted, read as RRGGBBAA. For example,
        /// "#FF000080" becomes "rgba(255, 0, 0, 0.50196078)". Six-digit colors are left unchanged.
        /// </summary>
        private static void NormalizeColorAttribute(XElement element, string colorAttributeName)
        {
            XAttribute attribute = element.Attribute(colorAttributeName);
            if (attribute == null || attribute.Value.Length != 9 || attribute.Value[0] != '#')
                return;

            // If any pair fails to parse as hex, the value is left as it was.
            if (!byte.TryParse(attribute.Value.AsSpan(1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte red) ||
                !byte.TryParse(attribute.Value.AsSpan(3, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte green) ||
                !byte.TryParse(attribute.Value.AsSpan(5, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte blue) ||
                !byte.TryParse(attribute.Value.AsSpan(7, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte alpha))
            {
                return;
            }

            // Alpha is scaled to the range 0 to 1 and written with at most eight decimals, so 255
            // becomes 1 and 0 becomes 0.
            attribute.Value = string.Create(CultureInfo.InvariantCulture, $"rgba({red}, {green}, {blue}, {alpha / 255d:0.########})");
        }

        /// <summary>
        /// Returns null if the root or attribute is missing, if there are not exactly four numbers,
        /// if width or height is not positive, or if any parse throws.
        /// </summary>
        private static (float X, float Y, float Width, float Height)? TryReadViewBox(XElement root)
        {
            try
            {
                if (root == null)
                    return null;

                XAttribute viewBoxAttribute = root.Attribute("viewBox");
                if (viewBoxAttribute == null)
                    return null;

                string[] parts = viewBoxAttribute.Value
                    .Replace(',', ' ')
                    .Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

                if (parts.Length != 4)
                    return null;

                float x = float.Parse(parts[0], CultureInfo.InvariantCulture);
                float y = float.Parse(parts[1], CultureInfo.InvariantCulture);
                float width = float.Parse(parts[2], CultureInfo.InvariantCulture);
                float height = float.Parse(parts[3], CultureInfo.InvariantCulture);

                if (width <= 0 || height <= 0)
                    return null;

                return (x, y, width, height);
            }
            catch
            {
                return null;
            }
        }
    }
}
