/*
 * Wraps an integer setting for a PLL controller design choice, stored through IntParameter from
 * text or a number, and converts implicitly to and from string, int and PLLControllerDesignType.
 * Reading the value parses it with TryParseValue and uses a fixed default when that fails.
 */
namespace Renbevia.Data
{
    public class PLLControllerDesignParameter : IntParameter
    {
        #region Public Constructors

        public PLLControllerDesignParameter(string value) : base(value)
        {
        }

        public PLLControllerDesignParameter(int value) : base(value)
        {
        }

        #endregion Public Constructors

        #region Public Operators

        public static implicit operator PLLControllerDesignParameter(string value)
        {
            return new PLLControllerDesignParameter(value);
        }
        public static implicit operator PLLControllerDesignParameter(int value)
        {
            return new PLLControllerDesignParameter(value);
        }

        /// <summary>
        /// An unparseable value reads as 0, which is indistinguishable from a stored 0.
        /// </summary>
        public static implicit operator int(PLLControllerDesignParameter param)
        {
            if (!param.TryParseValue(out int result))
            {
                return 0;
            }
            return result;
        }
        /// <summary>
        /// A failed parse yields PLLControllerDesign_Auto; any parsed integer is cast directly,
        /// whether or not the enum defines it.
        /// </summary>
        public static implicit operator PLLControllerDesignType(PLLControllerDesignParameter param)
        {
            if (!param.TryParseValue(out int result))
            {
                return PLLControllerDesignType.PLLControllerDesign_Auto;
            }
            return (PLLControllerDesignType)result;
        }

        public static implicit operator PLLControllerDesignParameter(PLLControllerDesignType value)
        {
            return new PLLControllerDesignParameter((int)value);
        }

        #endregion Public Operators
    }
}
