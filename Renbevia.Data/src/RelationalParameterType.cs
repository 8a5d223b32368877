/*
 * Stores a relational operator choice as an integer through IntParameter and turns it into
 * RelationalOperatorOperator through ToOperator, the only conversion defined here.
 */
using System.Text.Json.Serialization;

namespace Renbevia.Data
{
    public class RelationalParameterType : IntParameter
    {
        #region Public Methods

        /// <summary>
        /// A null parameter or unparseable value yields Equal; any parsed integer is cast directly.
        /// </summary>
        public static RelationalOperatorOperator ToOperator(RelationalParameterType param)
        {
            if (param is null || !param.TryParseValue(out var operator_int))
                return RelationalOperatorOperator.Equal;

            return (RelationalOperatorOperator)operator_int;
        }

        #endregion Public Methods
        #region Public Constructors

        public RelationalParameterType(string value) : base(value)
        {
        }
        public RelationalParameterType(int value) : base(value)
        {
        }

        #endregion Public Constructors
    }
}
