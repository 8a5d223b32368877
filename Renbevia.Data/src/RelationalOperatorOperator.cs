/*
 * Comparison operators available to a relational operator block.
 */
namespace Renbevia.Data
{
    public enum RelationalOperatorOperator
    {
        Equal,

        NotEqual,

        Less,

        LessOrEqual,

        GreaterOrEqual,

        Greater,
    }
}
