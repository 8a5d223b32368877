namespace Renbevia.Data.CodeEditor
{
	/// <summary>
	/// Represents a code compilation or execution error with detailed location information.
	/// </summary>
	public class CodeError
	{
		/// <summary>
		/// Line number where the error occurred (1-based).
		/// </summary>
		public int LineNumber { get; set; }

		/// <summary>
		/// Column number where the error starts (1-based), if available.
		/// </summary>
		public int? ColumnStart { get; set; }

		/// <summary>
		/// Column number where the error ends (1-based), if available.
		/// </summary>
		public int? ColumnEnd { get; set; }

		/// <summary>
		/// Error message describing the problem.
		/// </summary>
		public string Message { get; set; } = string.Empty;

		/// <summary>
		/// Severity level of the error.
		/// </summary>
		public ErrorSeverity Severity { get; set; } = ErrorSeverity.Error;

		/// <summary>
		/// Returns a formatted string representation of the error.
		/// </summary>
		public override string ToString()
		{
			// ColumnEnd is never shown; the column appears only when ColumnStart is set, e.g.
			// "Error: Line 15, Col 12 - expected ';'".
			var location = ColumnStart.HasValue
				? $"Line {LineNumber}, Col {ColumnStart}"
				: $"Line {LineNumber}";

			// Severity is printed by enum name, so renaming an ErrorSeverity member changes this
			// text.
			return $"{Severity}: {location} - {Message}";
		}
	}
}
