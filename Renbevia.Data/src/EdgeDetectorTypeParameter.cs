/*
 * Wraps an integer parameter that selects an edge detector type, with implicit conversions among
 * strings, ints, EdgeDetectorTypeParameter and EdgeDetectorType. Each outbound conversion reads
 * the value through the inherited TryParseValue and falls back to a fixed value when parsing
 * fails: 0 for int, Rising for the enum.
 */
using Renbevia.Data.Repository;
using System.Text.Json.Serialization;

namespace Renbevia.Data
{
    public class EdgeDetectorTypeParameter : IntParameter
    {
        public EdgeDetectorTypeParameter(string value) : base(value)
        {
        }
        public EdgeDetectorTypeParameter(int value) : base(value)
        {
        }

        // Implicit conversion from string to EdgeDetectorTypeParameter for easier assignment
        public static implicit operator EdgeDetectorTypeParameter(string value)
            => new EdgeDetectorTypeParameter(value);

        public static implicit operator EdgeDetectorTypeParameter(int value)
            => new EdgeDetectorTypeParameter(value);


        public static implicit operator int(EdgeDetectorTypeParameter param)
        {
            if (!param.TryParseValue(out var result))
            {
                return 0; // default
            }
            return result;
        }


        /// <summary>
        /// The parsed integer is cast without a range check, so a number that matches no
        /// EdgeDetectorType member still comes back as that enum type. Only a failed parse yields
        /// Rising.
        /// </summary>
        public static implicit operator EdgeDetectorType(EdgeDetectorTypeParameter parameter)
        {
            if (!parameter.TryParseValue(out var edgeTypeValue))
            {
                return EdgeDetectorType.Rising; // default
            }
            return (EdgeDetectorType)edgeTypeValue;
        }

        public static implicit operator EdgeDetectorTypeParameter(EdgeDetectorType value)
            => new EdgeDetectorTypeParameter((int)value);
    }
}
