using System.Text.Json;
using System.Text.Json.Serialization;

namespace Renbevia.Data.Repository
{
    /// <summary>
    /// Writes a BoolParameter as its text; reads that text, or a JSON true/false or number.
    /// </summary>
    public class BoolParameterConverter : JsonConverter<BoolParameter>
    {
        public override BoolParameter Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => reader.TokenType switch
        {
            JsonTokenType.True => new BoolParameter(true),
            JsonTokenType.False => new BoolParameter(false),
            JsonTokenType.Number => new BoolParameter(reader.GetDouble() != 0),
            _ => new BoolParameter(reader.GetString()),
        };

        public override void Write(Utf8JsonWriter writer, BoolParameter value, JsonSerializerOptions options) =>
            writer.WriteStringValue(value.UserValue);
    }
}
