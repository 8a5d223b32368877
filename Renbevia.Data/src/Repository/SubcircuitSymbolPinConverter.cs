/*
 * Converts a subcircuit symbol pin to and from a JSON object. Reading matches property names
 * case-insensitively, skips unknown ones, and keeps the pin flagged as missing its location until
 * a non-null Location arrives. Writing uses fixed property names, leaves out DefinitionPinId when
 * it has no value, and hands the point to one shared PointIConverter.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Renbevia.Data.Repository
{
    /// <summary>
    /// Writes a SubcircuitSymbolPin as an object; a pin read without Location is flagged so
    /// SubcircuitSymbolService gives it a fallback location.
    /// </summary>
    public class SubcircuitSymbolPinConverter : JsonConverter<SubcircuitSymbolPin>
    {
        private static readonly PointIConverter pointConverter = new();

        public override SubcircuitSymbolPin Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType != JsonTokenType.StartObject)
                throw new JsonException("SubcircuitSymbolPin object expected");
            // The flag starts true and only a non-null Location clears it, so an absent or null
            // Location leaves it set.
            var pin = new SubcircuitSymbolPin { LocationWasMissingInSerializedData = true };
            while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
            {
                // The current token is taken as a property name; the following Read moves onto its
                // value.
                string name = reader.GetString();
                reader.Read();
                switch (name?.ToLowerInvariant())
                {
                    case "definitionpinid": pin.DefinitionPinId = reader.TokenType == JsonTokenType.Null ? null : reader.GetGuid(); break;
                    case "pinname": pin.PinName = reader.GetString() ?? string.Empty; break;
                    // Direction travels as the enum's integer value, the same number Write emits.
                    case "direction": pin.Direction = (Direction)reader.GetInt32(); break;
                    case "showlabel": pin.ShowLabel = reader.GetBoolean(); break;
                    case "location" when reader.TokenType != JsonTokenType.Null:
                        pin.Location = pointConverter.Read(ref reader, typeof(PointI), options);
                        pin.LocationWasMissingInSerializedData = false;
                        break;
                    // Unknown properties and a null Location both land here; Skip steps over the
                    // whole value, nested objects or arrays included.
                    default: reader.Skip(); break;
                }
            }
            return pin;
        }

        public override void Write(Utf8JsonWriter writer, SubcircuitSymbolPin value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            // An absent DefinitionPinId is not written as null but left out, and Read then leaves
            // it at its default.
            if (value.DefinitionPinId.HasValue)
                writer.WriteString("DefinitionPinId", value.DefinitionPinId.Value);
            writer.WriteString("PinName", value.PinName);
            writer.WriteNumber("Direction", (int)value.Direction);
            writer.WritePropertyName("Location");
            pointConverter.Write(writer, value.Location, options);
            writer.WriteBoolean("ShowLabel", value.ShowLabel);
            writer.WriteEndObject();
        }
    }
}
