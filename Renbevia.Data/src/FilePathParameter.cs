using Renbevia.Data.Repository;
using System.Text.Json.Serialization;

namespace Renbevia.Data
{
    /// <summary>
    /// JSON goes through FilePathParameterConverter rather than the plain string parameter
    /// handling.
    /// </summary>
    [JsonConverter(typeof(FilePathParameterConverter))]
    /// <summary>
    /// Represents a parameter that holds a file system path value.
    /// </summary>
    /// <remarks>The FilePathParameter class extends the StringParameter class and is intended for use
    /// when a string parameter represents a file path. It allows for specialized handling and conversion of file
    /// paths, ensuring that the value is treated as a file system path rather than just a generic string. This class
    /// can be used in scenarios where file paths need to be stored, validated, or processed.</remarks>
    public class FilePathParameter : StringParameter
    {
        /// <summary>
        /// Only tags a StringParameter as a file path; the stored text is the same as for a plain
        /// string.
        /// </summary>
        public FilePathParameter(string value) : base(value)
        {
        }

        public FilePathParameter() : base()
        {
        }

        // Implicit conversion from string to FilePathParameter for easier assignment
        public static implicit operator FilePathParameter(string value)
            => new FilePathParameter(value);
    }
}
