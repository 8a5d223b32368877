/*
 * Contract for a zoomable, pannable drawing surface. Shapes go onto a main layer or a separate HUD
 * layer, each with its own add, remove and clear calls, and the view is driven through zoom, fit
 * and pan calls. Mouse and resize events, key and button queries, two-way coordinate conversion
 * and PNG export let callers work with any implementation.
 */
using System.Drawing;
using System.IO;

namespace Renbevia.Drawing
{
    public delegate void MouseClickHandler(float x, float y);
    public delegate void MouseMoveHandler(float x, float y);
    public delegate void MouseWheelHandler(float delta, float x, float y);
    public delegate void ResizedDelegate();

    public interface ICanvas
    {
        SizeF GetSize();
        void Clear();
        void ClearHUD();
        void AddShape(Shape shape, bool sendToBack = false);
        void AddShapeToHUD(Shape shape, bool sendToBack = false);
        void RemoveShape(Shape shape);
        void RemoveShapefromHUD(Shape shape);
        void ZoomTo(float zoom, float x, float y);
        void Fit(float minX, float minY, float maxX, float MaxY);
        void StartPan(float x, float y);
        void PanTo(float x, float y);
        /// <summary>
        /// The result is nullable, so callers must handle a null position.
        /// </summary>
        PointF? GetMousePositionInCanvasCoordinate();
        event MouseClickHandler MouseLeftDown;
        event MouseClickHandler MouseLeftUp;
        event MouseClickHandler MouseMiddleUp;
        event MouseClickHandler MouseMiddleDown;
        event ResizedDelegate Resized;
        event MouseMoveHandler MouseMove;
        event MouseWheelHandler MouseWheel;
        bool IsLeftButtonPressed();
        bool IsCtrlKeyDown();
        bool IsShiftKeyDown();
        (float X, float Y) CanvasToWindowCoordinatesConverter(float x, float y);
        (float X, float Y) WindowToCanvasCoordinatesConverter(float x, float y);
        bool SaveAsPNG(Stream stream, float minX, float minY, float maxX, float maxY, int width, int height);
    }
}
