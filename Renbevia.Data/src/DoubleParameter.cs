/*
 * Parameter holding a double as text, parsed on demand with an optional expression parser.
 */
using org.mariuszgromada.math.mxparser;

namespace Renbevia.Data
{
    public class DoubleParameter : Parameter<double>
    {
        /// <summary>
        /// Passes true as the final helper argument, which the int and array parameters do not
        /// pass.
        /// </summary>
        public override bool TryParseValue(out double value, Expression parser=null)
        {
            return ParameterHelper.TryGetModelValue(UserValue, out value, parser, true);
        }

        public DoubleParameter(string value) : base(value)
        {
        }

        public DoubleParameter()
        {
        }

        public DoubleParameter(double value) : base(value)
        {
        }

        public static implicit operator DoubleParameter(string value)
        {
            return new DoubleParameter(value);
        }

        public static implicit operator DoubleParameter(double value)
        {
            return new DoubleParameter(value);
        }

        /// <summary>
        /// Text that does not parse converts to NaN rather than throwing.
        /// </summary>
        public static implicit operator double(DoubleParameter param)
        {
            if (!param.TryParseValue(out var value))
                return double.NaN;
            return value;
        }
    }
}
