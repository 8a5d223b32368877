/*
 * Four diagonal arrow directions, each naming its start and end corner.
 */
namespace Renbevia.Data
{
    public enum ArrowDirection
    {
        TopLeftToBottomRight,

        BottomRightToTopLeft,

        TopRightToBottomLeft,

        BottomLeftToTopRight,
    }
}
