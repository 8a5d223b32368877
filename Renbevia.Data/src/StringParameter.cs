/*
 * Treats the stored string as the value itself, so TryParseValue always succeeds and returns
 * UserValue unchanged. The implicit conversions let a plain string and a StringParameter stand in
 * for each other in assignments and arguments.
 */
using org.mariuszgromada.math.mxparser;

namespace Renbevia.Data
{
    public class StringParameter : Parameter<string>
    {
        public override bool TryParseValue(out string value, Expression parser = null)
        {
            value = UserValue;
            return true;
        }

        public StringParameter(string value) : base(value)
        {

        }

        public StringParameter()
        {

        }

        public static implicit operator StringParameter(string value)
        {
            return new StringParameter(value);
        }

        public static implicit operator string(StringParameter param)
        {
            return (param.TryParseValue(out string value)) ? value : "";
        }
    }
}
