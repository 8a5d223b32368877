using org.mariuszgromada.math.mxparser;
using Renbevia.Data.Repository;
using System.Text.Json.Serialization;

namespace Renbevia.Data
{
    /// <summary>
    /// Represents a boolean parameter with support for JSON serialization and deserialization.
    /// </summary>
    /// <remarks>The BoolParameter class encapsulates a boolean value along with its parsing logic.
    /// It provides implicit conversion operators to and from bool and string types for ease of use.</remarks>
    [JsonConverter(typeof(BoolParameterConverter))]
    public class BoolParameter : Parameter<bool>
    {
        /// <summary>
        /// Parsing is delegated to ParameterHelper.TryGetModelValue, so which text entries count as
        /// true or false is decided there and not in this class.
        /// </summary>
        public override bool TryParseValue(out bool value, Expression parser = null)
        {
            return ParameterHelper.TryGetModelValue(UserValue, out value);
        }

        public BoolParameter(string value) : base(value)
        {
        }
        
        public BoolParameter() : base()
        {
        }

        /// <summary>
        /// A bool is stored as the text "1" or "0", so a value built from a bool and the same value
        /// typed as text give the same UserValue.
        /// </summary>
        public BoolParameter(bool value) : base(value ? "1" : "0")
        {
        }

        // Implicit conversion from string to BoolParameter for easier assignment
        public static implicit operator BoolParameter(string value)
            => new BoolParameter(value);

        public static implicit operator BoolParameter(bool value)
            => new BoolParameter(value);

        public static implicit operator bool(BoolParameter param)
        {
            // Text that cannot be parsed reads as false, so a mistyped entry and a deliberate
            // false cannot be told apart after conversion.
            if (!param.TryParseValue(out var result))
            {
                return false; // default
            }
            return result;
        }
    }
}
