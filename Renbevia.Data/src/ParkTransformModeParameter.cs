/*
 * Wraps an integer Park transform mode through IntParameter and converts implicitly between it and
 * string, int and ParkTransformModeType. Reading the value parses it with TryParseValue and falls
 * back to a default when that fails.
 */
namespace Renbevia.Data
{
    public class ParkTransformModeParameter : IntParameter
    {
        #region Public Constructors

        public ParkTransformModeParameter(string value) : base(value)
        {
        }

        public ParkTransformModeParameter(int value) : base(value)
        {
        }

        #endregion Public Constructors

        #region Public Operators

        public static implicit operator ParkTransformModeParameter(string value)
        {
            return new ParkTransformModeParameter(value);
        }
        public static implicit operator ParkTransformModeParameter(int value)
        {
            return new ParkTransformModeParameter(value);
        }

        /// <summary>
        /// An unparseable value reads as 0, the same as a stored 0.
        /// </summary>
        public static implicit operator int(ParkTransformModeParameter param)
        {
            if (!param.TryParseValue(out int result))
            {
                return 0;
            }
            return result;
        }
        /// <summary>
        /// A failed parse yields PowerInvariant; a parsed integer is cast directly, so a number
        /// with no matching member still converts.
        /// </summary>
        public static implicit operator ParkTransformModeType(ParkTransformModeParameter param)
        {
            if (!param.TryParseValue(out int result))
            {
                return ParkTransformModeType.PowerInvariant;
            }
            return (ParkTransformModeType)result;
        }

        public static implicit operator ParkTransformModeParameter(ParkTransformModeType value)
        {
            return new ParkTransformModeParameter((int)value);
        }

        #endregion Public Operators
    }
}
