/*
 * Stores a list of doubles as a bracketed text value such as "[1 2.5 3]" in UserValue. Reading
 * goes through ParameterHelper.TryGetModelValue, optionally with an expression parser. Writing,
 * from an array or a string, always replaces the whole text.
 */
using org.mariuszgromada.math.mxparser;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;

namespace Renbevia.Data
{
    public class DoubleArrayParameter : Parameter<double[]>
    {
        public override bool TryParseValue(out double[] value, Expression parser = null)
        {
            return ParameterHelper.TryGetModelValue(UserValue, out value, parser);
        }


        public DoubleArrayParameter(string value) : base(value)
        {
        }

        public DoubleArrayParameter()
        {
        }

        public void Set(double[] value)
        {
            UserValue = new DoubleArrayParameter(value).UserValue;
        }

        /// <summary>
        /// Builds "[1 2.5]" from {1, 2.5} using invariant-culture numbers joined by single spaces;
        /// the trailing space is trimmed, so an empty array gives "[]".
        /// </summary>
        public DoubleArrayParameter(double[] value)
        {
            var newValue = "[";
            foreach (var number in value)
                newValue += number.ToString(CultureInfo.InvariantCulture) + " ";
            if (newValue.EndsWith(" "))
                newValue = newValue.Remove(newValue.Length - 1, 1);
            newValue += "]";
            UserValue = newValue;
        }

        public static implicit operator DoubleArrayParameter(string value)
        {
            return new DoubleArrayParameter(value);
        }

        public static implicit operator DoubleArrayParameter(double[] value)
        {
            return new DoubleArrayParameter(value);
        }

        /// <summary>
        /// Unparseable text converts to an empty array, so callers cannot tell invalid input from a
        /// genuinely empty list.
        /// </summary>
        public static implicit operator double[](DoubleArrayParameter param)
        {
            if (!param.TryParseValue(out var value))
                return new double[0];
            return value;
        }

        /// <summary>
        /// False when the text fails to parse or p2 is null; otherwise the elements are compared in
        /// order.
        /// </summary>
        public static bool operator ==(DoubleArrayParameter p1, double[] p2)
        {
            if (!p1.TryParseValue(out var value))
                return false;
            return p2 != null && value.SequenceEqual(p2);
        }

        public static bool operator !=(DoubleArrayParameter p1, double[] p2)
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
    }
}
