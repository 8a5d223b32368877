/*
 * Severity levels for code editor errors: info, warning or error.
 */
namespace Renbevia.Data.CodeEditor
{
    public enum ErrorSeverity
    {
        Info,
        Warning,
        Error
    }
}
