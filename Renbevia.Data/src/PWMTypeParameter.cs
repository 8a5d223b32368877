/*
 * Wraps an integer parameter selecting a PWM type, converting implicitly among strings, ints,
 * PWMTypeParameter and PWMType. Outbound conversions parse through the inherited TryParseValue and
 * fall back to 0 or SPWM on failure.
 */
using Renbevia.Data.Repository;
using System.Text.Json.Serialization;

namespace Renbevia.Data
{
    public class PWMTypeParameter : IntParameter
    {
        public PWMTypeParameter(string value) : base(value)
        {
        }
        public PWMTypeParameter(int value) : base(value)
        {
        }

        // Implicit conversion from string to PWMTypeParameter for easier assignment
        public static implicit operator PWMTypeParameter(string value)
            => new PWMTypeParameter(value);

        public static implicit operator PWMTypeParameter(int value)
            => new PWMTypeParameter(value);


        public static implicit operator int(PWMTypeParameter param)
        {
            if (!param.TryParseValue(out var result))
            {
                return 0; // default
            }
            return result;
        }


        /// <summary>
        /// Only a failed parse reaches SPWM. Any parsed number, whether or not it is in the range
        /// of PWMType, is cast as it is.
        /// </summary>
        public static implicit operator PWMType(PWMTypeParameter param)
        {
            if (!param.TryParseValue(out var pwmTypeValue))
            {
                return PWMType.SPWM; // default
            }
            return (PWMType)pwmTypeValue;
        }

        public static implicit operator PWMTypeParameter(PWMType value)
            => new PWMTypeParameter((int)value);
    }
}
