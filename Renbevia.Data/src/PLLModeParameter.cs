/*
 * Wraps an integer PLL mode setting through IntParameter and converts implicitly between it and
 * string, int and PLLModeType. Outgoing conversions parse the stored value and fall back to a
 * default on failure.
 */
namespace Renbevia.Data
{
    public class PLLModeParameter : IntParameter
    {
        #region Public Constructors

        public PLLModeParameter(string value) : base(value)
        {
        }

        public PLLModeParameter(int value) : base(value)
        {
        }

        #endregion Public Constructors

        #region Public Operators

        public static implicit operator PLLModeParameter(string value)
        {
            return new PLLModeParameter(value);
        }
        public static implicit operator PLLModeParameter(int value)
        {
            return new PLLModeParameter(value);
        }

        /// <summary>
        /// An unparseable value reads as 0, the same as a stored 0.
        /// </summary>
        public static implicit operator int(PLLModeParameter param)
        {
            if (!param.TryParseValue(out int result))
            {
                return 0;
            }
            return result;
        }
        /// <summary>
        /// A failed parse yields Enhanced; a parsed integer is cast without a range check.
        /// </summary>
        public static implicit operator PLLModeType(PLLModeParameter param)
        {
            if (!param.TryParseValue(out int result))
            {
                return PLLModeType.Enhanced;
            }
            return (PLLModeType)result;
        }

        public static implicit operator PLLModeParameter(PLLModeType value)
        {
            return new PLLModeParameter((int)value);
        }

        #endregion Public Operators
    }
}
