/*
 * Converts FilePathParameter to and from a plain JSON string holding the parameter's user text,
 * with no path handling in either direction.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Renbevia.Data.Repository
{
    /// <summary>
    /// Writes a FilePathParameter as its path text.
    /// </summary>
    public class FilePathParameterConverter : JsonConverter<FilePathParameter>
    {
        /// <summary>
        /// A JSON null gives a parameter built from null; any non-string token makes GetString
        /// throw.
        /// </summary>
        public override FilePathParameter Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            new FilePathParameter(reader.GetString());

        public override void Write(Utf8JsonWriter writer, FilePathParameter value, JsonSerializerOptions options) =>
            writer.WriteStringValue(value.UserValue);
    }
}
