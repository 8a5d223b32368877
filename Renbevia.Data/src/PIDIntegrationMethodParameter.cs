/*
 * Wraps an integer setting for a PID integration method, stored through IntParameter from text or
 * a number, and converts implicitly to and from string, int and PIDIntegrationMethodType. Outgoing
 * conversions parse the stored value with TryParseValue and fall back to a fixed default when
 * parsing fails.
 */
namespace Renbevia.Data
{
    public class PIDIntegrationMethodParameter : IntParameter
    {
        #region Public Constructors

        public PIDIntegrationMethodParameter(string value) : base(value)
        {
        }

        public PIDIntegrationMethodParameter(int value) : base(value)
        {
        }

        #endregion Public Constructors

        #region Public Operators

        public static implicit operator PIDIntegrationMethodParameter(string value)
        {
            return new PIDIntegrationMethodParameter(value);
        }
        public static implicit operator PIDIntegrationMethodParameter(int value)
        {
            return new PIDIntegrationMethodParameter(value);
        }

        /// <summary>
        /// An unparseable value reads as 0, so callers cannot tell it apart from a stored 0.
        /// </summary>
        public static implicit operator int(PIDIntegrationMethodParameter param)
        {
            if (!param.TryParseValue(out int result))
            {
                return 0;
            }
            return result;
        }
        /// <summary>
        /// A failed parse yields NoAntiWindup; a parsed number is cast as is, so a number with no
        /// matching member still converts.
        /// </summary>
        public static implicit operator PIDIntegrationMethodType(PIDIntegrationMethodParameter param)
        {
            if (!param.TryParseValue(out int result))
            {
                return PIDIntegrationMethodType.NoAntiWindup;
            }
            return (PIDIntegrationMethodType)result;
        }

        public static implicit operator PIDIntegrationMethodParameter(PIDIntegrationMethodType value)
        {
            return new PIDIntegrationMethodParameter((int)value);
        }

        #endregion Public Operators
    }
}
