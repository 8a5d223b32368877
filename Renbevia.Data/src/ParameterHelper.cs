/*
 * Converts user-entered parameter strings into numbers, booleans, arrays and matrices. Every
 * numeric path first passes a value through ExtractMetricSuffix, which removes one trailing SI
 * prefix letter and returns its factor. The remainder is then evaluated with an mXparser
 * Expression or, for large matrices, with double.TryParse, and the result is multiplied by that
 * factor. Array and matrix parsers strip an optional bracket pair, collapse whitespace to single
 * spaces and split on spaces and semicolons, then parse each element through the scalar overload.
 * ResizeArray copies a string matrix into new dimensions.
 */
using org.mariuszgromada.math.mxparser;
using Renbevia.Drawing;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Renbevia.Data
{
    internal static class ParameterHelper
    {
        /// <summary>
        /// Checks if the last character of the expression is an SI metric, and returns the corresponding expression without metric, and its multiplicator
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        private static (string, double) ExtractMetricSuffix(string expression)
        {
            double multiplicator = 1;
            if (expression == null)
            {
                return (expression, multiplicator);
            }
            expression = expression.Trim();
            // Strings shorter than two characters are returned as they are, so "m" alone is not
            // read as milli.
            if (expression.Length < 2)
            {
                return (expression, multiplicator);
            }
            //We check whether the second to last character isn't a letter 
            //to avoid considering common expression functions (etc: log(10), exp(1)) metrics
            char lastChar = expression[expression.Length - 1];
            char secondToLastChar = expression[expression.Length - 2];
            // For example, "10u" gives ("10", 1e-6) and "2k" gives ("2", 1000). "exp" keeps its
            // 'p' because 'x' is a letter, and "log(10)" ends in ')' and is left untouched.
            if (char.IsLetter(lastChar) && !char.IsLetter(secondToLastChar))
            {
                switch (lastChar)
                {
                    case 'p':
                        multiplicator = 1e-12;
                        break;
                    case 'n':
                        multiplicator = 1e-9;
                        break;
                    case 'u':
                        multiplicator = 1e-6;
                        break;
                    case 'µ':
                        multiplicator = 1e-6;
                        break;
                    // Case matters: 'm' is milli but 'M' is mega.
                    case 'm':
                        multiplicator = 1e-3;
                        break;
                    case 'k':
                        multiplicator = 1e3;
                        break;
                    case 'M':
                        multiplicator = 1e6;
                        break;
                    case 'G':
                        multiplicator = 1e9;
                        break;
                    default:
                        break;
                }
                // A letter outside the table leaves the factor at 1, so the letter stays in the
                // expression, e.g. "5x" is passed on whole.
                if (multiplicator != 1)
                {
                    expression = expression.Remove(expression.Length - 1, 1);
                }
            }
            return (expression, multiplicator);
        }

        /// <summary>
        /// Converts a string to an expression result with metrics. The string can only represent a single number. <br/>
        /// eg: "100+10", "10u", "exp(10)" 
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool TryGetModelValue(string expression, out double value, Expression parser = null, bool allowExpression = true)
        {
            // Null fails with NaN. The suffix factor multiplies the whole evaluated remainder, not
            // just its last number: "100+10k" becomes ("100+10", 1000) and evaluates to 110000.
            if (expression == null)
            {
                value = double.NaN;
                return false;
            }

            double multiplicator;
            (expression, multiplicator) = ExtractMetricSuffix(expression);

            if (allowExpression)
            {
                // A caller-supplied parser is reused, with its expression string replaced on each
                // call; otherwise a fresh Expression is built for this value.
                if (parser == null)
                {
                    parser = new Expression();
                }
                parser.setExpressionString(expression);
                // Only syntax is checked here; the value is whatever calculate returns, multiplied
                // by the suffix factor.
                if (parser.checkSyntax())
                {
                    value = multiplicator * parser.calculate();
                    return true;
                }
                else
                {
                    value = double.NaN;
                    return false;
                }
            }
            else
            {
                // Without expressions, only a plain number in the current culture's format is
                // accepted, still scaled by any suffix, e.g. "4.7k" gives 4700.
                if (double.TryParse(expression, out value))
                {
                    value *= multiplicator;
                    return true;
                }
                value = double.NaN;
                return false;
            }
        }
        /// <summary>
        /// Value as integer
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="value"></param>
        /// <param name="parser"></param>
        /// <returns></returns>
        public static bool TryGetModelValue(string expression, out int value, Expression parser = null)
        {
            // Scales the evaluated result and then truncates toward zero, so "1.9" gives 1, "-1.9"
            // gives -1 and "3u" gives 0. On failure, value is 0.
            double multiplicator;
            (expression, multiplicator) = ExtractMetricSuffix(expression);

            if (parser == null)
            {
                parser = new Expression();
            }
            parser.setExpressionString(expression);
            if (parser.checkSyntax())
            {
                value = (int)(multiplicator * parser.calculate());
                return true;
            }
            else
            {
                value = 0;
                return false;
            }
        }

        /// <summary>
        /// Reads space-separated values with optional brackets, e.g. "[1 2k 3]" gives {1, 2000, 3}.
        /// Splitting is on spaces, so "1 + 2" becomes three elements.
        /// </summary>
        /// <summary>
        /// "true"/"false" in any case, or a number or expression that is true when not zero, as
        /// BoolParameter stores "1" and "0".
        /// </summary>
        public static bool TryGetModelValue(string expression, out bool value)
        {
            // bool.TryParse ignores case and surrounding spaces, so "True" and "FALSE" are
            // accepted first. Otherwise the text is evaluated as a double: "2" gives true, "0"
            // gives false, and a failed parse gives false with a false return.
            if (bool.TryParse(expression?.Trim(), out value))
                return true;
            bool parsed = TryGetModelValue(expression, out double number);
            value = parsed && number != 0;
            return parsed;
        }

        /// <summary>
        /// Requires a non-null expression, since Trim is called on it directly. On failure it
        /// returns at the first bad element, leaving values sized to the element count with only
        /// the earlier elements filled.
        /// </summary>
        public static bool TryGetModelValue(string expression, out double[] values, Expression e = null)
        {
            // format expression string to obtain a valid array of values
            string clean_expr = expression;
            clean_expr = clean_expr.Trim();
            if (clean_expr.StartsWith("["))
            {
                clean_expr = clean_expr.Substring(1);
            }
            if (clean_expr.EndsWith("]"))
            {
                clean_expr = clean_expr.Remove(clean_expr.Length - 1, 1);
            }
            clean_expr = clean_expr.Trim();
            // Collapsing whitespace runs first means tabs or repeated spaces between elements do
            // not create empty elements.
            clean_expr = Regex.Replace(clean_expr, @"\s+", " ");

            string[] str_values = clean_expr.Split(' ');

            values = new double[str_values.Length];
            for (int i = 0; i < str_values.Length; ++i)
            {
                if (!TryGetModelValue(str_values[i], out double value, e))
                {
                    return false;
                }
                values[i] = value;
            }
            return true;
        }
        public static bool TryGetModelValue(string[,] strMatrix, out double[,] values, Expression e = null)
        {
            int n = strMatrix.GetLength(0);
            int m = strMatrix.GetLength(1);

            // Expressions are evaluated only below 1000 cells. A 31×32 matrix (992 cells) allows
            // "exp(1)", but a 32×32 matrix (1024 cells) accepts only plain numbers, with metric
            // suffixes still applied.
            bool allowExpression = (n * m) < 1000;

            values = new double[n, m];
            for (int i = 0; i < n; ++i)
            {
                for (int j = 0; j < m; ++j)
                {
                    // Stops at the first failing cell; cells after it keep the default 0.
                    if (!TryGetModelValue(strMatrix[i, j], out double value, e, allowExpression))
                    {
                        return false;
                    }
                    values[i, j] = value;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns a double[,] from a string representation, with the following format : <br/>
        /// 1 2 3; <br/>
        /// 4 5 6 <br/>
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="values"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TryGetModelValue(string expression, out double[,] values, Expression e = null)
        {
            // Requires non-null input. Rows are separated by ';' and the first row fixes the
            // column count, so "1 2 3; 4 5" fails on the second row. A trailing ';' adds an empty
            // row, which fails the count check when rows have more than one column.
            string clean_expr = expression;
            clean_expr = clean_expr.Trim();
            if (clean_expr.StartsWith("["))
            {
                clean_expr = clean_expr.Substring(1);
            }
            if (clean_expr.EndsWith("]"))
            {
                clean_expr = clean_expr.Remove(clean_expr.Length - 1, 1);
            }
            clean_expr = clean_expr.Trim();
            // Whitespace is collapsed before splitting, so a line break after each ';' is allowed;
            // it is trimmed away with each row.
            clean_expr = Regex.Replace(clean_expr, @"\s+", " ");
            //Splits each row
            string[] rows = clean_expr.Split(';');
            int n = rows.Length;
            if (n == 0)
            {
                values = new double[0, 0];
                return false;
            }
            //splits the first row to get how many colums we have
            int m = rows[0].Trim().Split(' ').Length;
            if (m == 0)
            {
                values = new double[0, 0];
                return false;
            }
            values = new double[n, m];
            for (int i = 0; i < n; ++i)
            {
                string[] vals = rows[i].Trim().Split(' ');
                // A row whose element count differs from the first row's returns false, with
                // values only partly filled.
                if (vals.Length != m)
                {
                    return false;
                }
                for (int j = 0; j < vals.Length; ++j)
                {
                    // Elements are always evaluated as expressions here, whatever the matrix size,
                    // unlike the string[,] overload.
                    if (!TryGetModelValue(vals[j], out double value, e))
                    {
                        return false;
                    }
                    values[i, j] = value;
                }
            }
            return true;
        }
        /// <summary>
        /// Splits exactly like the double matrix parser and applies the same row-length rule, but
        /// stores the raw element strings without evaluating them.
        /// </summary>
        public static bool TryGetModelValue(string expression, out string[,] values)
        {
            // format expression string to obtain a valid array of values
            string clean_expr = expression;
            clean_expr = clean_expr.Trim();
            if (clean_expr.StartsWith("["))
            {
                clean_expr = clean_expr.Substring(1);
            }
            if (clean_expr.EndsWith("]"))
            {
                clean_expr = clean_expr.Remove(clean_expr.Length - 1, 1);
            }
            clean_expr = clean_expr.Trim();
            clean_expr = Regex.Replace(clean_expr, @"\s+", " ");
            //Splits each row
            string[] rows = clean_expr.Split(';');
            int n = rows.Length;
            if (n == 0)
            {
                values = new string[0, 0];
                return false;
            }
            //splits the first row to get how many colums we have
            int m = rows[0].Trim().Split(' ').Length;
            if (m == 0)
            {
                values = new string[0, 0];
                return false;
            }
            values = new string[n, m];
            for (int i = 0; i < n; ++i)
            {
                string[] vals = rows[i].Trim().Split(' ');
                if (vals.Length != m)
                {
                    return false;
                }
                for (int j = 0; j < vals.Length; ++j)
                {
                    values[i, j] = vals[j];
                }
            }
            return true;
        }

        /// <summary>
        /// Requires a non-null original. Copies the overlapping top-left block, then fills every
        /// cell in added rows and added columns with default_value; shrinking drops cells. Growing
        /// 2×2 to 3×3 keeps [0..1,0..1], fills row 2 and column 2 entirely, and writes [2,2] twice.
        /// </summary>
        public static string[,] ResizeArray(string[,] original, int rows, int cols, string default_value)
        {
            string[,] newArray = new string[rows, cols];
            int minRows = Math.Min(rows, original.GetLength(0));
            int minCols = Math.Min(cols, original.GetLength(1));
            for (int i = 0; i < minRows; i++)
                for (int j = 0; j < minCols; j++)
                    newArray[i, j] = original[i, j];


            for (int i = minRows; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    newArray[i, j] = default_value;
            for (int j = minCols; j < cols; j++)
                for (int i = 0; i < rows; i++)
                    newArray[i, j] = default_value;


            return newArray;
        }
    }
}
