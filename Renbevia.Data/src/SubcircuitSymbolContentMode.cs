/*
 * Subcircuit symbol content with explicit values 0 to 3.
 */
namespace Renbevia.Data
{
    public enum SubcircuitSymbolContentMode
    {
        None = 0,
        CustomSvg = 1,
        CircuitSnapshot = 2,
        CustomImage = 3
    }
}
