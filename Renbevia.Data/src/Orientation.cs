/*
 * Layout orientation: vertical or horizontal.
 */
namespace Renbevia.Data
{
    public enum Orientation
    {
        Vertical,

        Horizontal
    }
}
