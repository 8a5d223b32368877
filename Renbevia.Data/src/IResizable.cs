/*
 * Contract for movable, selectable items resized through an adorner direction and position.
 */
namespace Renbevia.Data;

public interface IResizable : IMovable, ISelectable
{
    ResizableType ResizeType();

    AdornerDirection Resize( AdornerDirection direction, PointI position );

    (PointI, PointI) Extremities();
}
