/*
 * Reads and writes PointI as a two-member JSON object; reading matches X and Y case-insensitively,
 * skips other members, and leaves a missing coordinate at the value new PointI() gives it.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Renbevia.Data.Repository
{
    /// <summary>
    /// Writes a PointI as {"X":1,"Y":2}.
    /// </summary>
    public class PointIConverter : JsonConverter<PointI>
    {
        public override PointI Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var point = new PointI();
            // A JSON null or any other non-object token is rejected here.
            if (reader.TokenType != JsonTokenType.StartObject)
                throw new JsonException("PointI object expected");
            // Each step reads a property name, then moves to its value; for example
            // {"y":2,"x":1,"z":[0]} yields X 1 and Y 2 with the array skipped whole.
            while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
            {
                string name = reader.GetString();
                reader.Read();
                if (string.Equals(name, "X", StringComparison.OrdinalIgnoreCase))
                    point.X = reader.GetInt32();
                else if (string.Equals(name, "Y", StringComparison.OrdinalIgnoreCase))
                    point.Y = reader.GetInt32();
                else
                    reader.Skip();
            }
            return point;
        }

        public override void Write(Utf8JsonWriter writer, PointI value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteNumber("X", value.X);
            writer.WriteNumber("Y", value.Y);
            writer.WriteEndObject();
        }
    }
}
