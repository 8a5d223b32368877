using System.Text.RegularExpressions;

namespace Renbevia.Data.CodeEditor
{
	/// <summary>
	/// Parser for Python traceback error output.
	/// Parses error messages including file names and line numbers.
	/// </summary>
	public class PythonErrorParser : IErrorParser
	{
		// Pattern to match Python traceback line references
		// Example: File "test.py", line 15, in <module>
		private static readonly Regex TracebackPattern = new Regex(
			@"File\s+""[^""]*"",\s+line\s+(\d+)",
			RegexOptions.Multiline | RegexOptions.Compiled
		);

		// Pattern to match line number in error context
		// Example: line 15, in some_function
		private static readonly Regex SimpleLinePattern = new Regex(
			@"line\s+(\d+)",
			RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase
		);

		// Pattern to match Python error type and message
		// Example: NameError: name 'undefined_var' is not defined
		private static readonly Regex ErrorMessagePattern = new Regex(
			@"^([A-Z]\w+Error|[A-Z]\w+Warning):\s*(.+)$",
			RegexOptions.Multiline | RegexOptions.Compiled
		);

		/// <summary>
		/// Parses Python traceback error output and extracts structured error information.
		/// </summary>
		/// <param name="errorOutput">Raw error output from Python execution.</param>
		/// <returns>List of parsed errors.</returns>
		public List<CodeError> ParseErrors(string errorOutput)
		{
			var errors = new List<CodeError>();

			if (string.IsNullOrWhiteSpace(errorOutput))
				return errors;

			// Extract the error message from the end of the traceback
			string errorMessage = ExtractErrorMessage(errorOutput);

			// Try to find all line numbers referenced in the traceback
			var lineNumbers = new HashSet<int>();

			// First, look for File "...", line X patterns
			var matches = TracebackPattern.Matches(errorOutput);
			// A HashSet collapses repeated frames on the same line into one entry; its enumeration
			// order is not guaranteed to follow the traceback.
			foreach (Match match in matches)
			{
				if (match.Success && match.Groups.Count >= 2)
				{
					if (int.TryParse(match.Groups[1].Value, out int lineNumber))
					{
						lineNumbers.Add(lineNumber);
					}
				}
			}

			// Fall back to simple "line X" patterns
			if (lineNumbers.Count == 0)
			{
				// The looser pattern is case-insensitive and matches "line N" anywhere, including
				// inside the message text itself.
				matches = SimpleLinePattern.Matches(errorOutput);
				foreach (Match match in matches)
				{
					if (match.Success && match.Groups.Count >= 2)
					{
						if (int.TryParse(match.Groups[1].Value, out int lineNumber))
						{
							lineNumbers.Add(lineNumber);
						}
					}
				}
			}

			// Create error entries for each line number found
			foreach (int lineNumber in lineNumbers)
			{
				// Every referenced line gets the same message, so a three-frame traceback yields
				// three identical errors on different lines.
				errors.Add(new CodeError
				{
					LineNumber = lineNumber,
					Severity = ErrorSeverity.Error,
					Message = errorMessage
				});
			}

			// If no line numbers were found but we have an error message, create a generic error
			if (errors.Count == 0 && !string.IsNullOrEmpty(errorMessage))
			{
				// Line 1 is used as a placeholder location so the message still appears in the
				// editor when no line was found.
				errors.Add(new CodeError
				{
					LineNumber = 1,
					Severity = ErrorSeverity.Error,
					Message = errorMessage
				});
			}

			return errors;
		}

		private string ExtractErrorMessage(string errorOutput)
		{
			// Look for the error message pattern (usually at the end of traceback)
			var match = ErrorMessagePattern.Match(errorOutput);
			// Only the first Error or Warning line matches, not the last, when several appear in
			// the output.
			if (match.Success && match.Groups.Count >= 3)
			{
				string errorType = match.Groups[1].Value;
				string message = match.Groups[2].Value.Trim();
				return $"{errorType}: {message}";
			}

			// If no standard error pattern found, return the last non-empty line
			var lines = errorOutput.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			// Scanning backwards returns the last line that is not a frame or traceback header,
			// normally the exception line.
			for (int i = lines.Length - 1; i >= 0; i--)
			{
				string trimmed = lines[i].Trim();
				if (!string.IsNullOrWhiteSpace(trimmed) &&
					!trimmed.StartsWith("File ") &&
					!trimmed.StartsWith("Traceback"))
				{
					return trimmed;
				}
			}

			// Reached only when every line is empty or a File/Traceback line.
			return "Python execution error";
		}
	}
}
