/*
 * Wraps an integer three-phase PLL mode through IntParameter and converts implicitly between it
 * and string, int and ThreePhasePLLModeType. Reading the value parses it with TryParseValue and
 * falls back to a default when that fails.
 */
namespace Renbevia.Data
{
    public class ThreePhasePLLModeParameter : IntParameter
    {
        #region Public Constructors

        public ThreePhasePLLModeParameter(string value) : base(value)
        {
        }

        public ThreePhasePLLModeParameter(int value) : base(value)
        {
        }

        #endregion Public Constructors

        #region Public Operators

        public static implicit operator ThreePhasePLLModeParameter(string value)
        {
            return new ThreePhasePLLModeParameter(value);
        }
        public static implicit operator ThreePhasePLLModeParameter(int value)
        {
            return new ThreePhasePLLModeParameter(value);
        }

        /// <summary>
        /// An unparseable value reads as 0, the same as a stored 0.
        /// </summary>
        public static implicit operator int(ThreePhasePLLModeParameter param)
        {
            if (!param.TryParseValue(out int result))
            {
                return 0;
            }
            return result;
        }
        /// <summary>
        /// A failed parse yields SRF; a parsed integer is cast directly, so a number with no
        /// matching member still converts.
        /// </summary>
        public static implicit operator ThreePhasePLLModeType(ThreePhasePLLModeParameter param)
        {
            if (!param.TryParseValue(out int result))
            {
                return ThreePhasePLLModeType.SRF;
            }
            return (ThreePhasePLLModeType)result;
        }

        public static implicit operator ThreePhasePLLModeParameter(ThreePhasePLLModeType value)
        {
            return new ThreePhasePLLModeParameter((int)value);
        }

        #endregion Public Operators
    }
}
