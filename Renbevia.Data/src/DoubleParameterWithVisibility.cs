/*
 * DoubleParameter with an extra Visible flag whose changes go through the base SetProperty, so
 * listeners get a notification. It parses and converts like DoubleParameter.
 */
using org.mariuszgromada.math.mxparser;

namespace Renbevia.Data
{
    public class DoubleParameterWithVisibility : DoubleParameter
    {
        private bool visible;

        /// <summary>
        /// Not part of the stored text; it changes only through this setter.
        /// </summary>
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            { SetProperty(ref visible, value); }
        }

        /// <summary>
        /// Same helper call and arguments as DoubleParameter.TryParseValue.
        /// </summary>
        public override bool TryParseValue(out double value, Expression parser=null)
        {
            return ParameterHelper.TryGetModelValue(UserValue, out value, parser, true);
        }

        public DoubleParameterWithVisibility(string value) : base(value)
        {
        }

        public DoubleParameterWithVisibility()
        {
        }

        public DoubleParameterWithVisibility(double value) : base(value)
        {
        }

        public static implicit operator DoubleParameterWithVisibility(string value)
        {
            return new DoubleParameterWithVisibility(value);
        }

        public static implicit operator DoubleParameterWithVisibility(double value)
        {
            return new DoubleParameterWithVisibility(value);
        }

        /// <summary>
        /// Defined for this type as well, so conversion yields NaN on unparseable text here too.
        /// </summary>
        public static implicit operator double(DoubleParameterWithVisibility param)
        {
            if (!param.TryParseValue(out var value))
                return double.NaN;
            return value;
        }
    }
}
