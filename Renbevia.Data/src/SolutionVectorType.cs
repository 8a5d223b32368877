/*
 * Which solution vector is meant: power or control.
 */
namespace Renbevia.Data
{
    public enum SolutionVectorType
    {
        Power,

        Control
    }
}
