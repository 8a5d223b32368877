/*
 * Outcome of a symbol image import; Success holds exactly when ErrorMessage is empty or
 * whitespace, so any message means failure.
 */
using Renbevia.Data.Repository;
using System.Xml.Serialization;

namespace Renbevia.Data
{
    public sealed class SubcircuitSymbolImageImportResult
    {
        public bool Success => string.IsNullOrWhiteSpace(ErrorMessage);
        public string SvgMarkup { get; init; } = string.Empty;
        public string FileName { get; init; } = string.Empty;
        public string ErrorMessage { get; init; } = string.Empty;
    }
}
