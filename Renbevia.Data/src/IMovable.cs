using System.Collections.Generic;

namespace Renbevia.Data
{
    /// <summary>
    /// Grid-placed item; moves are in virtual pixels and are checked for intersections before they
    /// are applied.
    /// </summary>
    public interface IMovable
    {
        /// <summary>
        /// Asks if the element can move by the specified amount of virtual pixels.
        /// </summary>
        /// <param name="delta">Move that is ask if allowed.</param>
        /// <param name="rotationAngle">Rotation angle applied.</param>
        /// <param name="itemsToIgnore">Elements to be ignored in intersection tests.</param>
        bool CanMove(PointI? delta, int rotationAngle, bool horizontalFlip, bool verticalFlip, IList<IMovable> itemsToIgnore);

        /// <summary>
        /// Asks if the element can move by the specified amount of virtual pixels.
        /// </summary>
        /// <param name="deltaX">Horizontal move that is ask if allowed.</param>
        /// <param name="deltaY">Vertical move that is ask if allowed.</param>
        /// <param name="rotationAngle">Rotation angle applied.</param>
        /// <param name="itemsToIgnore">Elements to be ignored in intersection tests.</param>
        bool CanMove(int deltaX, int deltaY, int rotationAngle, bool horizontalFlip, bool verticalFlip, IList<IMovable> itemsToIgnore);

        /// <summary>
        /// Moves the object by specified amount of virtual pixels.
        /// </summary>
        /// <param name="delta">Move to be applied.</param>
        /// <param name="rotationAngle">Rotation to be applied.</param>
        bool Move(PointI? delta, int rotationAngle = 0, bool horizontalFlip=false, bool verticalFlip=false);

        /// <summary>
        /// Moves the object by specified amount of virtual pixels.
        /// </summary>
        /// <param name="deltaX">Horizontal move to be applied.</param>
        /// <param name="deltaY">Vertical move to be applied.</param>
        /// <param name="rotationAngle">Rotation to be applied.</param>
        bool Move(int deltaX, int deltaY, int rotationAngle, bool horizontalFlip = false, bool verticalFlip = false);

        /// <summary>
        /// Position and Footprint are read-only; the Move methods are the way to change them.
        /// </summary>
        PointI Position { get; }
        RectangleI Footprint { get; }
    }
}
