namespace Renbevia.Data
{
    /// <summary>
    /// A user's Python script kept in the project; PythonScriptJob runs it and sets LastExecutionError.
    /// </summary>
    public class PythonScript : EntityBase
    {
        private string name = "";
        public string Name { get => name; set => SetProperty(ref name, value); }

        private string code = "";
        public string Code { get => code; set => SetProperty(ref code, value); }

        private ErrorOrWarning lastExecutionError;
        public ErrorOrWarning LastExecutionError { get => lastExecutionError; set => SetProperty(ref lastExecutionError, value); }
    }
}
