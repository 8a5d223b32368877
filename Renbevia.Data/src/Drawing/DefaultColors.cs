/*
 * Supplies the drawing palette, with named colours parsed from #RRGGBB strings when the class is
 * first used. SetColors picks a stroke colour per signal type with one shared fill, and a fixed
 * palette cycles colours for sampling times. ColorToHex and HexToColor turn colours into text and
 * back. A malformed string in any initializer would throw during static initialisation and leave
 * the whole class unusable.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Renbevia.Data.Drawing
{
    public static class DefaultColors
    {
        /// <summary>
        /// Converts a web hex color string to a Color.
        /// </summary>
        /// <param name="hexString">Hex string color following the form #RRGGBB</param>
        public static Color TranslateColor(string hexString)
        {
            // The pattern requires a '#' followed by six hex digits that end at a word boundary;
            // the substrings below then read the two digits at positions 1, 3 and 5.
            if (!Regex.IsMatch(hexString, @"[#]([0-9]|[a-f]|[A-F]){6}\b"))
                throw new ArgumentException();

            int r, g, b;
            // For example, "#0A0B0C" gives r = 10, g = 11 and b = 12, and FromArgb makes the
            // colour fully opaque.
            r = int.Parse(hexString.Substring(1, 2), NumberStyles.HexNumber);
            g = int.Parse(hexString.Substring(3, 2), NumberStyles.HexNumber);
            b = int.Parse(hexString.Substring(5, 2), NumberStyles.HexNumber);

            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Pick a stroke and a fill color for a given signal type
        /// </summary>
        /// <param name="type">Signal type</param>
        /// <param name="strokeColor">Output stroke color</param>
        /// <param name="fillColor">Output fill color</param>
        public static void SetColors(SignalType type, out Color strokeColor, out Color fillColor)
        {
            // Fill is DeviceFillColor in every case; ControlIn and ControlOut share one stroke,
            // and signal types not listed get a black stroke.
            switch (type)
            {
                case SignalType.Electrical:
                    strokeColor = ElectricalDevice;
                    fillColor = DeviceFillColor;
                    break;
                case SignalType.RotationalMechanical:
                    strokeColor = RotationalMechanicalDevice;
                    fillColor = DeviceFillColor;
                    break;
                case SignalType.Thermal:
                    strokeColor = ThermalDevice;
                    fillColor = DeviceFillColor;
                    break;
                case SignalType.ControlIn:
                    strokeColor = ControlDevice;
                    fillColor = DeviceFillColor;
                    break;
                case SignalType.ControlOut:
                    strokeColor = ControlDevice;
                    fillColor = DeviceFillColor;
                    break;
                case SignalType.Auto:
                    strokeColor = AutomaticType;
                    fillColor = DeviceFillColor;
                    break;
                case SignalType.Magnetic:
                    strokeColor = MagneticDevice;
                    fillColor = DeviceFillColor;
                    break;
                default:
                    strokeColor = Color.Black;
                    fillColor = DeviceFillColor;
                    break;
            }
        }

        /// <summary>
        /// Static property initializers run in the order written, so properties that copy another,
        /// such as ContextMenuStroke and AdornerStroke, must stay after RubberBandSelectionStroke
        /// or they would copy an uninitialised default colour.
        /// </summary>
        public static Color ElectricalDevice { get; private set; } = TranslateColor("#0081BC");
        public static Color ControlDevice { get; private set; } = TranslateColor("#04B404");
        public static Color RotationalMechanicalDevice { get; private set; } = TranslateColor("#FF0000");
        public static Color ThermalDevice { get; private set; } = TranslateColor("#E59400");
        public static Color AutomaticType { get; private set; } = TranslateColor("#3C3C3C");
        public static Color DeviceFillColor { get; private set; } = Color.GhostWhite;
        public static Color CircuitBackground { get; private set; } = Color.White;
        public static Color MouseOverBackgroundFill { get; private set; } = TranslateColor("#E5F3FF");
        public static Color ItemSelectedBackgroundFill { get; private set; } = TranslateColor("#CCE8FF");
        public static Color TextTooSmallFillColor { get; private set; } = Color.Gray;
        public static Color ItemSelectedStroke { get; private set; } = TranslateColor("#99D1FF");
        public static Color RubberBandSelectionBackgroundFill { get; private set; } = TranslateColor("#AACCEE");
        public static Color RubberBandSelectionStroke { get; private set; } = TranslateColor("#0078D7");
        public static Color BackgroundGrid { get; private set; } = Color.Gray;
        public static Color ContextMenuFill { get; private set; } = Color.White;
        public static Color ContextMenuStroke { get; private set; } = RubberBandSelectionStroke;
        public static Color ZoomMenuFill { get; private set; } = TranslateColor("#EDEDED");
        public static Color ZoomMenuStroke { get; private set; } = TranslateColor("#373737");
        public static Color MagneticDevice { get; private set; } = TranslateColor("#8E44AD");
        public static Color MagneticLightFillDevice { get; private set; } = TranslateColor("#EBDEF0");
        public static Color ControlDeviceWithSamplingTime { get; private set; } = TranslateColor("#027A02");
        public static Color SamplingTimeBackgroundDevice { get; private set; } = TranslateColor("#E8F8E8");
        public static Color SamplingTimeLegendFill { get; private set; } = Color.White;
        public static Color SamplingTimeLegendStroke { get; private set; } = Color.Gray;
        public static Color SamplingTimeLegendText { get; private set; } = Color.Black;
        public static Color AdornerFill { get; private set; } = Color.White;
        public static Color AdornerStroke { get; private set; } = RubberBandSelectionStroke;
        public static Color UnconnectedConnectorStroke { get; private set; } = Color.Red;

        /// <summary>
        /// Eight colours. SamplingTimePaletteColor wraps any index with a double modulo so
        /// negatives work too: index 9 gives colour 1, and index -1 gives (-1 % 8 + 8) % 8 = 7, the
        /// last colour.
        /// </summary>
        private static readonly Color[] SamplingTimePalette =
        {
            TranslateColor("#1F77B4"), TranslateColor("#FF7F0E"), TranslateColor("#2CA02C"), TranslateColor("#D62728"),
            TranslateColor("#9467BD"), TranslateColor("#8C564B"), TranslateColor("#E377C2"), TranslateColor("#17BECF"),
        };

        /// <summary>
        /// One colour per sampling time; the palette repeats after its last colour.
        /// </summary>
        public static Color SamplingTimePaletteColor(int index) =>
            SamplingTimePalette[((index % SamplingTimePalette.Length) + SamplingTimePalette.Length) % SamplingTimePalette.Length];

        /// <summary>
        /// "#RRGGBB" for an opaque colour, "#AARRGGBB" otherwise.
        /// </summary>
        public static string ColorToHex(Color color) => color.A == 255
            ? $"#{color.R:X2}{color.G:X2}{color.B:X2}"
            : $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";

        /// <summary>
        /// Reads what ColorToHex writes; an empty text gives Color.Empty.
        /// </summary>
        public static Color HexToColor(string hex)
        {
            // A null text also gives Color.Empty.
            if (string.IsNullOrEmpty(hex))
                return Color.Empty;
            // Leading '#' characters are stripped and the rest is parsed as one hex number. A
            // 7-character text such as "#102030" has no alpha, so 0xFF is ORed into the top byte
            // to make it opaque; a 9-character text keeps its own alpha byte.
            uint argb = uint.Parse(hex.TrimStart('#'), NumberStyles.HexNumber);
            return Color.FromArgb(hex.Length == 7 ? (int)(argb | 0xFF000000) : (int)argb);
        }
    }
}
