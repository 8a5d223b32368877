/*
 * Formats a colour as #RRGGBB, or as #RRGGBBAA when the colour's alpha times the multiplier
 * truncates below 255. Example: an alpha of 255 at 0.5 gives 7F.
 */
using System.Drawing;

namespace Renbevia.SvgCanvas
{
    internal static class ColorExtensions
    {
        public static string ToSvgHex(this Color c, float alpha = 1f)
        {
            byte alphaByte = (byte)(alpha * c.A);
            if (alphaByte >= 255)
                return $"#{c.R:X2}{c.G:X2}{c.B:X2}";
            return $"#{c.R:X2}{c.G:X2}{c.B:X2}{alphaByte:X2}";
        }
    }
}
