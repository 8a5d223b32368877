/*
 * Names eight adorner positions around a box, two start/end adorners, and two kinds of resizable
 * item.
 */
namespace Renbevia.Data
{
    public enum AdornerDirection
    {
        TopLeft,

        TopCenter,

        TopRight,

        CenterRight,

        BottomRight,

        BottomCenter,

        BottomLeft,

        CenterLeft,

        TwoAddornersStart,

        TwoAddornersEnd
    }

    public enum ResizableType
    {
        TwoAdorners,

        HeightAdorners
    }
}
