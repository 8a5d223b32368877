namespace Renbevia.Data
{
    /// <summary>
    /// Reads the ids the solver builds for devices of subcircuits (solved in parallel).
    /// </summary>
    public static class SubcircuitParallelHelper
    {
        /// <summary>
        /// The GUID a path segment starts with, in braces or bare, whatever follows it (e.g.
        /// "{guid}_CurrentScope"); null when it starts with no GUID (e.g. "a1.1").
        /// </summary>
        public static Guid? TryParseGuidWithSuffix(string segment)
        {
            var s = segment.Trim();
            s = s.StartsWith('{') && s.IndexOf('}') > 0 ? s[1..s.IndexOf('}')] : s[..Math.Min(36, s.Length)];
            return Guid.TryParse(s, out var guid) ? guid : null;
        }
    }
}
