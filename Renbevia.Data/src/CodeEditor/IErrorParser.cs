/*
 * Contract that turns raw error output text into a list of code errors.
 */
using System.Collections.Generic;

namespace Renbevia.Data.CodeEditor
{
    public interface IErrorParser
    {
        List<CodeError> ParseErrors(string errorOutput);
    }
}
