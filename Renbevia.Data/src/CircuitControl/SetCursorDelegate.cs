/*
 * Callback signature that asks the host to show a given cursor shape.
 */
namespace Renbevia.Data.CircuitControl
{
    public delegate void SetCursorDelegate(Cursors cursor);
}
