using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Renbevia.Data.Helper
{
    public static class ArrayParser
    {
        /// <summary>
        /// Parses a rectangular csv file into a 2D string array.
        /// </summary>
        /// <param name="path">Path to csv file, rectangular</param>
        /// <param name="data">returned csv contents</param>
        /// <returns>true if successful</returns>
        public static bool Load2DStringArrayFromCSVFile(string path, out string[,] data)
        {
            try
            {
                // Lines are split on every comma with no handling of quoted fields, so a quoted
                // value that contains a comma becomes extra columns.
                var rows = WriteSafeReadAllLines(path).Select(line => line.Split(',')).ToArray();
                data = To2D(rows);
                return true;
            }
            catch (Exception)
            {
                // Any failure, whether a missing file, a locked file or rows of unequal width,
                // gives an empty 0x0 array and false rather than an exception.
                data = new string[0, 0];
                return false;
            }
        }

        /// <summary>
        /// Read all lines without exclusive file access.
        /// Source: <see href="https://stackoverflow.com/questions/1351599/open-file-for-reading-but-do-not-lock-the-file/1351820#1351820"/>.
        /// </summary>
        /// <param name="path">File path.</param>
        /// <returns>Lines of the read file.</returns>
        private static string[] WriteSafeReadAllLines(String path)
        {
            // FileShare.ReadWrite lets the file be read while another process still has it open
            // for writing.
            using (var csv = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var sr = new StreamReader(csv))
            {
                List<string> file = new List<string>();
                // A trailing newline does not add an empty last row, but a blank line inside the
                // file yields a one-column row and makes the table non-rectangular.
                while (!sr.EndOfStream)
                {
                    file.Add(sr.ReadLine());
                }
                return file.ToArray();
            }
        }

        /// <summary>
        /// Converts a jagged array to a rectangular 2D array.
        /// Source: <see href="https://stackoverflow.com/questions/1057803/how-do-i-convert-a-jagged-array-to-two-dimensional-array"/>.
        /// </summary>
        /// <param name="source">Jagged array data.</param>
        /// <param name="trim">State whether to Trim each element</param>
        /// <returns>Rectangular 2D array.</returns>
        private static string[,] To2D(string[][] source, bool trim = true)
        {
            try
            {
                var firstDim = source.Length;
                // Single throws when rows differ in length, and also when there are no rows at
                // all, so an empty file is reported as not rectangular.
                var secondDim = source.GroupBy(row => row.Length).Single().Key; // throws InvalidOperationException if source is not rectangular

                var result = new string[firstDim, secondDim];
                for (int i = 0; i < firstDim; ++i)
                    for (int j = 0; j < secondDim; ++j)
                    {
                        if (trim)
                            result[i, j] = source[i][j].Trim();
                        else
                            result[i, j] = source[i][j];
                    }
                return result;
            }
            catch (InvalidOperationException)
            {
                throw new InvalidOperationException("The given jagged array is not rectangular.");
            }
        }
    }
} // ArrayParser
