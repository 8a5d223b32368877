using Renbevia.Data.Repository;

namespace Renbevia.Data
{
    /// <summary>
    /// Represents a parameter that holds a folder path as a string value.
    /// </summary>
    /// <remarks>FolderPathParameter extends StringParameter, adding folder-specific context while
    /// inheriting all string parameter capabilities and conversions. It is suitable for representing and working with
    /// folder paths in scenarios where string-based parameter management is required.</remarks>
    public class FolderPathParameter : StringParameter
    {
        /// <summary>
        /// Only tags a StringParameter as a folder path, so that a different editor or handling can
        /// be chosen by type.
        /// </summary>
        public FolderPathParameter(string value) : base(value)
        {
        }

        public FolderPathParameter() : base()
        {
        }

        // Implicit conversion from string to FolderPathParameter for easier assignment
        public static implicit operator FolderPathParameter(string value)
            => new FolderPathParameter(value);
    }
}
