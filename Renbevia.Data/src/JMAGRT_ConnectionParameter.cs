using Renbevia.Data.Repository;

namespace Renbevia.Data
{
    /// <summary>
    /// Represents a parameter for configuring the connection type of a JMAG RT device.
    /// </summary>
    /// <remarks>This class is used to set the connection mode for JMAG RT devices. It inherits from
    /// <see cref="IntParameter"/> and provides additional functionality to convert the parameter to and from <see
    /// cref="JMAG_RT_ConnectionType"/>. An instance of this class can be created using either a string or an integer
    /// value, representing the desired connection type.</remarks>
    public class JMAGRT_ConnectionParameter : IntParameter
    {
        public JMAGRT_ConnectionParameter(string value) : base(value)
        {
        }

        public JMAGRT_ConnectionParameter(int value) : base(value)
        {
        }

        // Implicit conversion from string to JMAGRT_ConnectionParameter for easier assignment
        public static implicit operator JMAGRT_ConnectionParameter(string value)
            => new JMAGRT_ConnectionParameter(value);

        public static implicit operator JMAGRT_ConnectionParameter(int value)
            => new JMAGRT_ConnectionParameter(value);


        /// <summary>
        /// Unparsable text gives 0 here, independent of the enum fallback below.
        /// </summary>
        public static implicit operator int(JMAGRT_ConnectionParameter param)
        {
            if (!param.TryParseValue(out var result))
            {
                return 0; // default
            }
            return result;
        }

        public static implicit operator JMAG_RT_ConnectionType(JMAGRT_ConnectionParameter param)
        {
            if (!param.TryParseValue(out var result))
            {
                // An unparsable entry falls back to Star; numeric entries are cast without a range
                // check, so callers must handle undefined JMAG_RT_ConnectionType values.
                return JMAG_RT_ConnectionType.Star; // default
            }
            return (JMAG_RT_ConnectionType)result;
        }

        public static implicit operator JMAGRT_ConnectionParameter(JMAG_RT_ConnectionType value)
            => new JMAGRT_ConnectionParameter((int)value);
    }
}
