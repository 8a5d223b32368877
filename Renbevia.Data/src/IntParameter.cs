/*
 * Parameter holding an integer as text, parsed on demand with an optional expression parser.
 */
using org.mariuszgromada.math.mxparser;

namespace Renbevia.Data
{
    public class IntParameter : Parameter<int>
    {
        public override bool TryParseValue(out int value, Expression parser=null)
        {
            // Unlike DoubleParameter, no final true argument is passed to the helper.
            return ParameterHelper.TryGetModelValue(UserValue, out value, parser);
        }


        public IntParameter(string value) : base(value)
        {
        }

        public IntParameter()
        {
        }

        public IntParameter(int value) : base(value)
        {
        }

        public static implicit operator IntParameter(string value)
        {
            return new IntParameter(value);
        }

        public static implicit operator IntParameter(int value)
        {
            return new IntParameter(value);
        }

        /// <summary>
        /// Unparseable text converts to 0, which callers cannot tell apart from a stored 0.
        /// </summary>
        public static implicit operator int(IntParameter param)
        {
            if (!param.TryParseValue(out var value))
                return 0;
            return value;
        }
    }
}
