/*
 * Holds a subcircuit symbol's size, content mode, markup variants, scale and pins as plain
 * serializable data. Clone produces an independent copy with each pin cloned, and ContentEquals
 * compares every stored field plus the pins in order. The write-only SvgMarkup property lets
 * serialized data that carries a single markup field switch the symbol to custom SVG mode.
 */
using Renbevia.Data.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Renbevia.Data
{
    // Structured data for a subcircuit symbol.
    //
    // This type intentionally contains no WPF, SVG parsing,
    // SVG serialization, drawing, or editor logic.
    public sealed class SubcircuitSymbol
    {
        /// <summary>
        /// The initial ContentScale of every new symbol.
        /// </summary>
        public const double DefaultContentScale = 1.0;

        // Logical symbol size in model coordinate units.
        public int Width { get; set; }
        public int Height { get; set; }

        public SubcircuitSymbolContentMode ContentMode { get; set; }

        // User-authored SVG body content only.
        //
        // Must not include:
        //   <?xml ...?>
        //   <svg>
        //   </svg>
        //
        // Used only when ContentMode is CustomSvg.
        public string CustomSvgMarkup { get; set; } = string.Empty;

        // Imported schematic-symbol alternative. This stores one imported SVG document.
        public string CustomImageSvgMarkup { get; set; } = string.Empty;
        public string CustomImageFileName { get; set; } = string.Empty;

        /// <summary>
        /// The getter always returns null, so with WhenWritingNull this property is never written
        /// out; it is only read on input.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string SvgMarkup
        {
            get { return null; }
            set
            {
                // Blank input is ignored, leaving the current ContentMode and CustomSvgMarkup as
                // they are.
                if (string.IsNullOrWhiteSpace(value))
                    return;

                // A non-blank value forces custom SVG mode, in addition to storing the markup.
                ContentMode = SubcircuitSymbolContentMode.CustomSvg;
                CustomSvgMarkup = value;
            }
        }

        // Last generated symbol markup.
        public string GeneratedSvgMarkup { get; set; } = string.Empty;

        // Symbol-body visual scale.
        //
        // 1.0 = normal.
        // 2.0 = symbol body drawn twice as large.
        public double ContentScale { get; set; } = DefaultContentScale;

        // Pin presentation data.
        public List<SubcircuitSymbolPin> Pins { get; set; } = new List<SubcircuitSymbolPin>();

        /// <summary>
        /// Strings are immutable and can be shared, but each pin is cloned, so editing the clone's
        /// pin list or pins does not affect this symbol.
        /// </summary>
        public SubcircuitSymbol Clone()
        {
            return new SubcircuitSymbol
            {
                Width = Width,
                Height = Height,

                ContentMode = ContentMode,

                CustomSvgMarkup = CustomSvgMarkup,
                CustomImageSvgMarkup = CustomImageSvgMarkup,
                CustomImageFileName = CustomImageFileName,
                GeneratedSvgMarkup = GeneratedSvgMarkup,
                ContentScale = ContentScale,

                Pins = Pins.Select(pin => pin.Clone()).ToList()
            };
        }

        /// <summary>
        /// A null argument returns false. ContentScale uses exact double equality, and pins are
        /// compared by position, so the same pins in a different order are unequal.
        /// </summary>
        public bool ContentEquals(SubcircuitSymbol other)
        {
            if (other == null)
                return false;

            if (Width != other.Width ||
                Height != other.Height ||
                ContentMode != other.ContentMode ||
                !string.Equals(
                    CustomSvgMarkup,
                    other.CustomSvgMarkup,
                    StringComparison.Ordinal) ||
                !string.Equals(
                    CustomImageSvgMarkup,
                    other.CustomImageSvgMarkup,
                    StringComparison.Ordinal) ||
                !string.Equals(
                    CustomImageFileName,
                    other.CustomImageFileName,
                    StringComparison.Ordinal) ||
                !string.Equals(
                    GeneratedSvgMarkup,
                    other.GeneratedSvgMarkup,
                    StringComparison.Ordinal) ||
                ContentScale != other.ContentScale)
            {
                return false;
            }

            if (Pins.Count != other.Pins.Count)
                return false;

            for (int i = 0; i < Pins.Count; i++)
            {
                if (!Pins[i].ContentEquals(other.Pins[i]))
                    return false;
            }

            return true;
        }
    }
}
