using System.Globalization;

namespace Renbevia.SvgCanvas
{
    internal sealed partial class SvgShapeRenderer
    {
        /// <summary>
        /// Reads an SVG width or height attribute such as "100" or "100px". Anything else, a
        /// missing attribute or a relative unit such as "%" or "em", gives 0 so the caller falls
        /// back to the shape's own size.
        /// </summary>
        private static float TryParseLength(string? text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return 0;
            text = text.Trim();
            if (text.EndsWith("px", StringComparison.OrdinalIgnoreCase))
                text = text[..^2].TrimEnd();
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var length) ? length : 0;
        }
    }
}
