using Renbevia.Data;

namespace Renbevia.Helper
{
    /// <summary>
    /// Readable text of an error or warning: its status and code, then what it refers to.
    /// </summary>
    public static class StatusCodeDictionary
    {
        public static string Message(ErrorOrWarning e) =>
            string.Join(" ", new[] { $"{e.Status} {e.Code}:", e.DeviceOrConnectorName ?? e.DeviceOrConnectorID, e.ParameterName, e.ParameterExpression, e.CompilationError }
                .Where(s => !string.IsNullOrEmpty(s)));
    }
}
