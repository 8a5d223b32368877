/*
 * Converts System.Drawing.Color to and from a JSON string, handing both directions to
 * DefaultColors so reading and writing share one hex format.
 */
using System.Drawing;
using System.Text.Json;
using System.Text.Json.Serialization;
using Renbevia.Data.Drawing;

namespace Renbevia.Data.Repository
{
    /// <summary>
    /// Writes a Color as its hex text, "#RRGGBB" or "#AARRGGBB".
    /// </summary>
    public class ColorConverter : JsonConverter<Color>
    {
        /// <summary>
        /// Expects a string token; all parsing of the text is left to DefaultColors.HexToColor.
        /// </summary>
        public override Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            DefaultColors.HexToColor(reader.GetString());

        public override void Write(Utf8JsonWriter writer, Color value, JsonSerializerOptions options) =>
            writer.WriteStringValue(DefaultColors.ColorToHex(value));
    }
}
