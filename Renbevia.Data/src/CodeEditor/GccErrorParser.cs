using System.Text.RegularExpressions;

namespace Renbevia.Data.CodeEditor
{
	/// <summary>
	/// Parser for GCC/Clang compiler error output.
	/// Parses error messages in the format: filename:line:column: severity: message
	/// </summary>
	public class GccErrorParser : IErrorParser
	{
		// Pattern to match GCC/Clang error format with line:column
		// Example: test_code.c:15:12: error: expected ';' after expression
		private static readonly Regex ErrorPattern = new Regex(
			@"(\d+):(\d+):\s*(?:fatal\s+)?(error|warning|note):\s*(.+)",
			RegexOptions.Multiline | RegexOptions.Compiled
		);

		// Alternative pattern for errors without column information
		// Example: test_code.c:15: error: message
		private static readonly Regex SimpleErrorPattern = new Regex(
			@"(\d+):\s*(?:fatal\s+)?(error|warning|note):\s*(.+)",
			RegexOptions.Multiline | RegexOptions.Compiled
		);

		/// <summary>
		/// Parses GCC/Clang compiler error output and extracts structured error information.
		/// </summary>
		/// <param name="errorOutput">Raw error output from the compiler.</param>
		/// <returns>List of parsed errors.</returns>
		public List<CodeError> ParseErrors(string errorOutput)
		{
			var errors = new List<CodeError>();

			if (string.IsNullOrWhiteSpace(errorOutput))
				return errors;

			// Try to match errors with line and column information
			var matches = ErrorPattern.Matches(errorOutput);

			// The fallback runs only when no line:column match exists at all, so mixed output
			// keeps only the errors that have columns.
			if (matches.Count > 0)
			{
				foreach (Match match in matches)
				{
					// Groups.Count counts group 0 too, so 5 means all four capture groups of
					// ErrorPattern are present.
					if (match.Success && match.Groups.Count >= 5)
					{
						// Digits that overflow int fail TryParse and that match is dropped
						// silently.
						if (int.TryParse(match.Groups[1].Value, out int lineNumber) &&
							int.TryParse(match.Groups[2].Value, out int columnNumber))
						{
							// Lowercasing keeps ParseSeverity's literal cases working; the pattern
							// itself only matches lowercase words.
							var severityStr = match.Groups[3].Value.ToLowerInvariant();
							var message = match.Groups[4].Value.Trim();

							errors.Add(new CodeError
							{
								LineNumber = lineNumber,
								ColumnStart = columnNumber,
								Severity = ParseSeverity(severityStr),
								Message = message
							});
						}
					}
				}
			}
			else
			{
				// Fall back to simple error pattern
				matches = SimpleErrorPattern.Matches(errorOutput);

				foreach (Match match in matches)
				{
					if (match.Success && match.Groups.Count >= 4)
					{
						if (int.TryParse(match.Groups[1].Value, out int lineNumber))
						{
							var severityStr = match.Groups[2].Value.ToLowerInvariant();
							var message = match.Groups[3].Value.Trim();

							errors.Add(new CodeError
							{
								LineNumber = lineNumber,
								Severity = ParseSeverity(severityStr),
								Message = message
							});
						}
					}
				}
			}

			return errors;
		}

		/// <summary>
		/// Unknown severities default to Error, so unexpected compiler labels are never hidden as
		/// less serious.
		/// </summary>
		private ErrorSeverity ParseSeverity(string severity)
		{
			return severity switch
			{
				"error" => ErrorSeverity.Error,
				"warning" => ErrorSeverity.Warning,
				"note" => ErrorSeverity.Info,
				_ => ErrorSeverity.Error
			};
		}
	}
}
