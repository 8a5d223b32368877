/*
 * Wraps an integer switch state through IntParameter and converts implicitly between it and
 * string, int and SwitchState. Outgoing conversions parse the stored value and use a default when
 * parsing fails.
 */
namespace Renbevia.Data
{
    public class SwitchStateParameter : IntParameter
    {
        #region Public Constructors

        public SwitchStateParameter(string value) : base(value)
        {
        }

        public SwitchStateParameter(int value) : base(value)
        {
        }

        #endregion Public Constructors

        #region Public Operators

        public static implicit operator SwitchStateParameter(string value)
        {
            return new SwitchStateParameter(value);
        }
        public static implicit operator SwitchStateParameter(int value)
        {
            return new SwitchStateParameter(value);
        }

        /// <summary>
        /// An unparseable value reads as 0, which cannot be told apart from a stored 0.
        /// </summary>
        public static implicit operator int(SwitchStateParameter param)
        {
            if (!param.TryParseValue(out int result))
            {
                return 0;
            }
            return result;
        }
        /// <summary>
        /// A failed parse yields Open; a parsed integer is cast without a range check.
        /// </summary>
        public static implicit operator SwitchState(SwitchStateParameter param)
        {
            if (!param.TryParseValue(out int result))
            {
                return SwitchState.Open;
            }
            return (SwitchState)result;
        }

        public static implicit operator SwitchStateParameter(SwitchState value)
        {
            return new SwitchStateParameter((int)value);
        }

        #endregion Public Operators
    }
}
