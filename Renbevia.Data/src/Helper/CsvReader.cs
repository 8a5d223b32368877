using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Renbevia.Data.Helper
{
    /// <summary>
    /// Reads a comma-separated file line by line. A field may be quoted ("1,234.5"), a doubled
    /// quote inside it being one quote; blank lines are skipped and every row must have as many
    /// fields as the header.
    /// </summary>
    public sealed class CsvReader : IDisposable
    {
        private readonly StreamReader _reader;
        private int _columns = -1;

        public int LineNumber { get; private set; }

        public CsvReader(string path) => _reader = new StreamReader(path);

        public bool TryReadHeader(out string[] header, out string error)
        {
            if (!TryReadRow(out header, out error) && error == string.Empty)
                error = "CSV file is empty.";
            if (header != null) _columns = header.Length;
            return header != null;
        }

        /// <summary>
        /// False with an empty error at the end of the file, false with a message for a malformed row.
        /// </summary>
        public bool TryReadRow(out string[] row, out string error)
        {
            row = null;
            error = string.Empty;
            string line;
            do
            {
                line = _reader.ReadLine();
                if (line == null) return false;
                LineNumber++;
            } while (line.Trim().Length == 0);

            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < line.Length && line[i + 1] == '"') field.Append(line[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { fields.Add(field.ToString().Trim()); field.Clear(); }
                else field.Append(c);
            }
            fields.Add(field.ToString().Trim());

            if (quoted)
                error = $"Unterminated quoted field at line {LineNumber}.";
            else if (_columns >= 0 && fields.Count != _columns)
                error = $"Line {LineNumber} has {fields.Count} fields, {_columns} expected.";
            else
                row = fields.ToArray();
            return row != null;
        }

        /// <summary>
        /// The part of the file read so far, between 0 and 1.
        /// </summary>
        public double GetReadProgress() =>
            _reader.BaseStream.Length == 0 ? 1 : (double)_reader.BaseStream.Position / _reader.BaseStream.Length;

        public void Dispose() => _reader.Dispose();
    }
}
