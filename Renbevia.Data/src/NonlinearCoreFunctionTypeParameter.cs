/*
 * Wraps an integer parameter that picks a nonlinear core function type, converting implicitly
 * among strings, ints, NonlinearCoreFunctionTypeParameter and NonlinearCore_FunctionType. Each
 * outbound conversion reads the value through the inherited TryParseValue and substitutes a fixed
 * fallback when that fails.
 */
using Renbevia.Data.Repository;
using System.Text.Json.Serialization;

namespace Renbevia.Data
{
    public class NonlinearCoreFunctionTypeParameter : IntParameter
    {
        public NonlinearCoreFunctionTypeParameter(string value) : base(value)
        {
        }
        public NonlinearCoreFunctionTypeParameter(int value) : base(value)
        {
        }

        // Implicit conversion from string to NonlinearCoreFunctionTypeParameter for easier assignment
        public static implicit operator NonlinearCoreFunctionTypeParameter(string value)
            => new NonlinearCoreFunctionTypeParameter(value);

        public static implicit operator NonlinearCoreFunctionTypeParameter(int value)
            => new NonlinearCoreFunctionTypeParameter(value);


        /// <summary>
        /// On a failed parse this yields 0, separately from the Coth fallback used by the enum
        /// conversion.
        /// </summary>
        public static implicit operator int(NonlinearCoreFunctionTypeParameter param)
        {
            if (!param.TryParseValue(out var result))
            {
                return 0; // default
            }
            return result;
        }


        /// <summary>
        /// The parsed integer is cast with no range check. For example, a parse returning 7 gives
        /// (NonlinearCore_FunctionType)7 even if no member has that value.
        /// </summary>
        public static implicit operator NonlinearCore_FunctionType(NonlinearCoreFunctionTypeParameter parameter)
        {
            if (!parameter.TryParseValue(out var coreFunctionTypeValue))
            {
                return NonlinearCore_FunctionType.Coth; // default
            }
            return (NonlinearCore_FunctionType)coreFunctionTypeValue;
        }

        public static implicit operator NonlinearCoreFunctionTypeParameter(NonlinearCore_FunctionType value)
            => new NonlinearCoreFunctionTypeParameter((int)value);
    }
}
