using org.mariuszgromada.math.mxparser;
using Renbevia.Data.Repository;
using System.Text.Json.Serialization;

namespace Renbevia.Data
{
    /// <summary>
    /// Represents a parameter that stores the file path to a Functional Mock-up Unit (FMU) as a string, providing
    /// implicit conversions between strings and FMUPathParameter instances.
    /// </summary>
    /// <remarks>FMUPathParameter enables seamless use of FMU file paths in parameter sets and supports both
    /// explicit construction and implicit conversion from string values. Inherits from Parameter&lt;string&gt; and
    /// returns the entered text unchanged as its value.</remarks>
    public class FMUPathParameter : Parameter<string>
    {
        public FMUPathParameter(string value) : base(value)
        {
        }

        public FMUPathParameter() : base()
        {

        }

        // Implicit conversion from string to FMUPathParameter for easier assignment
        public static implicit operator FMUPathParameter(string value)
            => new FMUPathParameter(value);

        public override bool TryParseValue(out string value, Expression parser = null)
        {
            // Any text, including an empty string, is accepted as the value unchanged, so this
            // never reports a failure.
            value = UserValue;
            return true;
        }

        public static implicit operator string(FMUPathParameter param)
        {
            if (!param.TryParseValue(out var result))
            {
                // Cannot be reached while TryParseValue always succeeds; kept so the pattern
                // matches the other parameters.
                return ""; // default
            }
            return result;
        }
    }
}
