/*
 * Carries the JMAG RT accuracy choice as an integer parameter and converts it implicitly to and
 * from int, string and JMAG_RT_AccuracyType. Both outbound conversions parse through the inherited
 * TryParseValue. A failure gives 0 for int and LdLqTable for the enum.
 */
using Renbevia.Data.Repository;

namespace Renbevia.Data
{
    public class JMAGRT_AccuracyParameter : IntParameter
    {
        public JMAGRT_AccuracyParameter(string value) : base(value)
        {
        }

        public JMAGRT_AccuracyParameter(int value) : base(value)
        {
        }

        // Implicit conversion from string to JMAGRT_AccuracyParameter for easier assignment
        public static implicit operator JMAGRT_AccuracyParameter(string value)
            => new JMAGRT_AccuracyParameter(value);

        public static implicit operator JMAGRT_AccuracyParameter(int value)
            => new JMAGRT_AccuracyParameter(value);


        public static implicit operator int(JMAGRT_AccuracyParameter param)
        {
            if (!param.TryParseValue(out var result))
            {
                return 0; // default
            }
            return result;
        }

        public static implicit operator JMAG_RT_AccuracyType(JMAGRT_AccuracyParameter param)
        {
            if (!param.TryParseValue(out var result))
            {
                return JMAG_RT_AccuracyType.LdLqTable; // default
            }
            return (JMAG_RT_AccuracyType)result;
        }

        /// <summary>
        /// Passing the enum's underlying int lets the enum conversion above cast the parsed number
        /// straight back to the same member.
        /// </summary>
        public static implicit operator JMAGRT_AccuracyParameter(JMAG_RT_AccuracyType value)
            => new JMAGRT_AccuracyParameter((int)value);
    }
}
