using System.Text.Json;

namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// Metadata for a signal, containing information to track it over time.
    /// </summary>
    public sealed class SignalMetadata
    {
        /// <summary>
        /// Values are stored as given, with no checks on null or empty.
        /// </summary>
        public SignalMetadata(string name, string unit, string scopeId)
        {
            Name = name;
            Unit = unit;
            ScopeId = scopeId;
        }

        public string Name { get; }
        public string Unit { get; }
        public string ScopeId { get; }
    }
}
