/*
 * Stores a matrix as text in UserValue, written as "[a b; c d]" with spaces between columns and ";
 * " between rows. Reading it is two-staged and lazy: the text is parsed into a string cell matrix,
 * then that is converted into doubles. Each stage is cached in a private field. The caches are
 * cleared by ResetMatrix whenever UserValue changes through OnPropertyChanged, Set, a constructor
 * or a resize, so reads never return a matrix for older text. The NotMapped properties only
 * configure the matrix editor and resize the stored matrix.
 */
using org.mariuszgromada.math.mxparser;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Renbevia.Data
{
    public class DoubleMatrixParameter : Parameter<double[,]>
    {
        /// <summary>
        /// Cached cells of UserValue; null until first parsed, after a reset, or while the text
        /// does not parse.
        /// </summary>
        private string[,] stringMatrixValue;
        /// <summary>
        /// Cached numbers derived from stringMatrixValue; null under the same conditions, or when a
        /// cell fails numeric conversion.
        /// </summary>
        private double[,] doubleMatrixValue;

        // How the matrix editor shows this parameter; not saved.
        [NotMapped] public bool AllowCurveCapture { get; set; } = true;
        [NotMapped] public bool ShowChartInMatrixEditor { get; set; } = true;
        [NotMapped] public int MatrixEditorMinWidth { get; set; }
        [NotMapped] public int MatrixEditorColumnWidth { get; set; }
        [NotMapped] public int? FixedColumnCount { get; set; }
        [NotMapped] public int? FixedRowCount { get; set; }
        [NotMapped] public string[] ColumnLabels { get; set; }
        [NotMapped] public string[] RowLabels { get; set; }

        /// <summary>
        /// Returns 0 when the text does not parse. Setting keeps the column count and passes "0" as
        /// the fill for new cells, so a 2x3 matrix set to 4 becomes 4x3; the setter does nothing on
        /// unparseable text.
        /// </summary>
        [NotMapped]
        public int NumberOfLines
        {
            get
            {
                var matrix = GetStringMatrixValue();
                if (matrix != null)
                    return matrix.GetLength(0);
                return 0;
            }
            set
            {
                var matrix = GetStringMatrixValue();
                if (matrix != null)
                {
                    var resizedMatrix = ParameterHelper.ResizeArray(matrix, value, matrix.GetLength(1), "0");
                    UserValue = new DoubleMatrixParameter(resizedMatrix).UserValue;
                    ResetMatrix();
                }
            }
        }

        /// <summary>
        /// Same as NumberOfLines but on the column dimension: a 2x3 matrix set to 5 becomes 2x5,
        /// padded with "0".
        /// </summary>
        [NotMapped]
        public int NumberOfColumns
        {
            get
            {
                var matrix = GetStringMatrixValue();
                if (matrix != null)
                    return matrix.GetLength(1);
                return 0;
            }
            set
            {
                var matrix = GetStringMatrixValue();
                if (matrix != null)
                {
                    var resizedMatrix = ParameterHelper.ResizeArray(matrix, matrix.GetLength(0), value, "0");
                    UserValue = new DoubleMatrixParameter(resizedMatrix).UserValue;
                    ResetMatrix();
                }
            }
        }

        /// <summary>
        /// The parser is used only when the number cache is empty; once cached, later calls return
        /// the stored matrix no matter which parser is passed.
        /// </summary>
        public override bool TryParseValue(out double[,] value, Expression parser = null)
        {
            value = GetDoubleMatrixValue(parser);
            return value != null;
        }

        public bool TryParseValue(out string[,] value)
        {
            value = GetStringMatrixValue();
            return value != null;
        }

        /// <summary>
        /// Cells are appended as they are, not validated, so {{"1","x"},{"2","3"}} becomes "[1 x; 2
        /// 3]"; zero rows gives "[]".
        /// </summary>
        public DoubleMatrixParameter(string[,] value)
        {
            var rows = value.GetLength(0);
            var columns = value.GetLength(1);
            var sb = new StringBuilder();
            var columnSeparator = " ";
            var multiRowSeparator = "; ";
            sb.Append("[");
            for (var i = 0; i < rows; i++)
            {
                for (var j = 0; j < columns; j++)
                {
                    sb.Append(value[i, j]);
                    if (j < columns - 1)
                        sb.Append(columnSeparator);
                }
                if (i < rows - 1)
                    sb.Append(multiRowSeparator);
            }
            sb.Append("]");
            UserValue = sb.ToString();
            ResetMatrix();
        }

        /// <summary>
        /// Uses no expression parser, so cells that need one may report invalid here.
        /// </summary>
        public bool ValidMatrixSyntax()
        {
            return GetDoubleMatrixValue() != null;
        }

        public DoubleMatrixParameter(string value) : base(value)
        {
        }

        public DoubleMatrixParameter()
        {
        }

        public void Set(double[,] value)
        {
            UserValue = new DoubleMatrixParameter(value).UserValue;
            ResetMatrix();
        }

        public void Set(string[,] value)
        {
            UserValue = new DoubleMatrixParameter(value).UserValue;
            ResetMatrix();
        }

        /// <summary>
        /// Numbers use the invariant culture, so 1.5 is written "1.5" whatever the current locale;
        /// a 2x2 gives "[1 2; 3 4]".
        /// </summary>
        public DoubleMatrixParameter(double[,] value)
        {
            var newValue = "[";
            var rows = value.GetLength(0);
            var columns = value.GetLength(1);
            for (var i = 0; i < rows; i++)
            {
                for (var j = 0; j < columns; j++)
                {
                    var number = value[i, j];
                    newValue += number.ToString(CultureInfo.InvariantCulture);
                    if (j < columns - 1)
                        newValue += " ";
                }
                if (i < rows - 1)
                    newValue += "; ";
            }
            newValue += "]";
            UserValue = newValue;
            ResetMatrix();
        }

        public static implicit operator DoubleMatrixParameter(string value)
        {
            return new DoubleMatrixParameter(value);
        }

        public static implicit operator DoubleMatrixParameter(double[,] value)
        {
            return new DoubleMatrixParameter(value);
        }

        public static implicit operator DoubleMatrixParameter(string[,] value)
        {
            return new DoubleMatrixParameter(value);
        }

        /// <summary>
        /// Text that does not parse converts to a 0x0 array.
        /// </summary>
        public static implicit operator double[,](DoubleMatrixParameter param)
        {
            if (!param.TryParseValue(out double[,] value))
                return new double[0, 0];
            return value;
        }

        /// <summary>
        /// Two nulls are equal and one null is unequal; otherwise a parse failure yields false
        /// before values are compared.
        /// </summary>
        public static bool operator ==(DoubleMatrixParameter p1, double[,] p2)
        {
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null))
                return ReferenceEquals(p1, null) && ReferenceEquals(p2, null);
            if (!p1.TryParseValue(out double[,] value))
                return false;
            return SequenceEquals(value, p2);
        }

        public static bool operator !=(DoubleMatrixParameter p1, double[,] p2)
        {
            return !(p1 == p2);
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Checks rank and every dimension length before comparing the flattened elements, because
        /// a 2x3 and a 3x2 flatten to sequences of equal length.
        /// </summary>
        public static bool SequenceEquals(double[,] a, double[,] b)
        {
            return a.Rank == b.Rank &&
                   Enumerable.Range(0, a.Rank).All(d =>
                       a.GetLength(d) == b.GetLength(d)) &&
                   a.Cast<double>().SequenceEqual(b.Cast<double>());
        }

        /// <summary>
        /// A failed parse leaves the field null, so invalid text is parsed again on every call
        /// instead of being cached.
        /// </summary>
        private string[,] GetStringMatrixValue()
        {
            if (stringMatrixValue == null && !ParameterHelper.TryGetModelValue(UserValue, out stringMatrixValue))
                stringMatrixValue = null;
            return stringMatrixValue;
        }

        /// <summary>
        /// Number conversion is tried only if the text parse succeeded.
        /// </summary>
        private double[,] GetDoubleMatrixValue(Expression parser=null)
        {
            if (doubleMatrixValue == null)
            {
                var matrix = GetStringMatrixValue();
                if (matrix != null && !ParameterHelper.TryGetModelValue(matrix, out doubleMatrixValue, parser))
                    doubleMatrixValue = null;
            }
            return doubleMatrixValue;
        }

        /// <summary>
        /// Clears both caches before the base class raises its notification, so handlers reading
        /// the matrix see the new text.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(UserValue))
                ResetMatrix();
            base.OnPropertyChanged(e);
        }

        private void ResetMatrix()
        {
            stringMatrixValue = null;
            doubleMatrixValue = null;
        }
    }
}
