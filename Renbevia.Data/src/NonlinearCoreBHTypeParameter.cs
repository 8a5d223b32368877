/*
 * Wraps an integer parameter selecting a NonlinearCore_BHType, with implicit conversions between
 * it and strings, ints and the enum. Outbound conversions call the inherited TryParseValue and
 * substitute a fallback when it fails.
 */
using Renbevia.Data.Repository;
using System.Text.Json.Serialization;

namespace Renbevia.Data
{
    public class NonlinearCoreBHTypeParameter : IntParameter
    {
        public NonlinearCoreBHTypeParameter(string value) : base(value)
        {
        }
        public NonlinearCoreBHTypeParameter(int value) : base(value)
        {
        }

        // Implicit conversion from string to NonlinearCoreBHTypeParameter for easier assignment
        public static implicit operator NonlinearCoreBHTypeParameter(string value)
            => new NonlinearCoreBHTypeParameter(value);

        public static implicit operator NonlinearCoreBHTypeParameter(int value)
            => new NonlinearCoreBHTypeParameter(value);


        /// <summary>
        /// A failed parse returns 0 here, while the enum conversion below returns Table. The two
        /// fallbacks are chosen separately.
        /// </summary>
        public static implicit operator int(NonlinearCoreBHTypeParameter param)
        {
            if (!param.TryParseValue(out var result))
            {
                return 0; // default
            }
            return result;
        }


        /// <summary>
        /// A parsed number is cast without a check, so values outside the enum's members pass
        /// through unchanged.
        /// </summary>
        public static implicit operator NonlinearCore_BHType(NonlinearCoreBHTypeParameter parameter)
        {
            if (!parameter.TryParseValue(out var coreBHTypeValue))
            {
                return NonlinearCore_BHType.Table; // default
            }
            return (NonlinearCore_BHType)coreBHTypeValue;
        }

        public static implicit operator NonlinearCoreBHTypeParameter(NonlinearCore_BHType value)
            => new NonlinearCoreBHTypeParameter((int)value);
    }
}
