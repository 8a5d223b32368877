using Renbevia.Data.CodeEditor;

namespace Renbevia.Data
{
    /// <summary>
    /// One error or warning reported by a job, the solver or an import, with what it refers to.
    /// </summary>
    public class ErrorOrWarning
    {
        public Status Status { get; set; }
        public ErrorOrWarningCode Code { get; set; }
        public string CompilationError { get; set; }
        public string DeviceOrConnectorID { get; set; }
        public string DeviceOrConnectorName { get; set; }
        public string ParameterName { get; set; }
        public string ParameterExpression { get; set; }
        public List<CodeError> CodeErrors { get; set; }
    }
}
